/*
 * Damage settings asset whose equality and hash both use the asset name, so separate assets that
 * share a name count as equal.
 */
using UnityEngine;

public class DamageType : ScriptableObject 
{
	public enum DamageSource
	{
		Default = 0,
		Bot = 1,
		Turret = 2,
	};
	
	public float m_rigidBodyPushForce;
	public ForceMode m_forceMode;
	public DamageSource m_damageSource = DamageSource.Default;
	public bool m_causesDamageEffects = true;
	public int m_damageOverride = -1; // -1 is none
	
	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		
		DamageType damageType = obj as DamageType;
		// Casting to System.Object tests the reference itself instead of using
		// UnityEngine.Object's overloaded null check.
		if ((System.Object) damageType == null)
		{
			return false;
		}
		
		return name.Equals(damageType.name);
	}
	
	public override int GetHashCode()
	{
        return name.GetHashCode();
    }
}
