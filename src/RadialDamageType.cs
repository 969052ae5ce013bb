/*
 * Radial damage settings for explosion effect, sound, radius and upward force.
 * GetBlockingLayerMask turns the m_blockedByLayers names into a layer bitmask each time it is
 * called.
 */
using UnityEngine;

public class RadialDamageType : DamageType 
{
	public enum ImpactType
	{
		Default = 0,
		ExplosiveCrate = 1,
		Mine = 2,
		Grenade = 3,
		GravityCoil = 4,
	};
	
	public Transform m_explosionEffect;
	public SoundSet m_explosionSound;
	
	public float m_blastRadius;
	public float m_forceUpwardsModifier = 2.0f;
	
	public bool m_gradientDamage;
	public string[] m_blockedByLayers = new string[] { "Default", "ForceField_Energy", "ForceField_Omni" };
	
	public ImpactType m_impactType  = ImpactType.Default;

	public int GetBlockingLayerMask()
	{
		int blockingLayers = 0;
		
		{
			int layer;
			for (int a = 0; a < m_blockedByLayers.Length; a++)
			{
				// Unknown names log a warning and are left out. For example, layers 0 and 9 give 1
				// | 512 = 513, and an empty list gives 0.
				layer = LayerMask.NameToLayer(m_blockedByLayers[a]);
				if (layer < 0)
				{
					Debug.LogWarning(name + ": Couldn't find Layer[" + a + "] named " + m_blockedByLayers[a]);
				}
				else
				{
					blockingLayers |= 1 << layer;
				}
			}
		}
		
		return blockingLayers;
	}
}
