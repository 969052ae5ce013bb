/*
 * Radial damage settings extended with a frequency, a repeat count and an over-time kind such as
 * Fire.
 */
using UnityEngine;

public class OverTimeRadialDamageType : RadialDamageType 
{

	public enum OverTimeType
	{
		Default = 0,
		Fire = 1,
	};

	public float m_frequency;
	public int m_repeat;
	public OverTimeType m_overTimeType  = OverTimeType.Default;
}
