/*
 * Abstract base asset listing the physic materials that an effect applies to.
 */
using UnityEngine;



public abstract class MaterialEffect : ScriptableObject
{
	public PhysicMaterial[] m_materialTypes;
}
