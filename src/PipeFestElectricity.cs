/*
 * Groups four serializable arrays of power-state togglers, assignable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class PipeFestElectricity
{
	public PowerStateObjectToggler[] m_electricity01;
	public PowerStateObjectToggler[] m_electricity02;
	public PowerStateObjectToggler[] m_electricity03;
	public PowerStateObjectToggler[] m_electricity04;
}
