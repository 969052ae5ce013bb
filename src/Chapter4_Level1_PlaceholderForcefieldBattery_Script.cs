/*
 * A hittable target that only takes damage of one configured type. On death, it plays its effects,
 * unlocks and opens a door, and notifies the level script. ModifyDamage filters incoming hits, and
 * both effect overrides add optional sounds and spawned prefabs on top of the base behaviour. The
 * effect overrides do nothing while the component is disabled.
 */
using UnityEngine;

public class Chapter4_Level1_PlaceholderForcefieldBattery_Script : Hittable
{	
		
	public SoundSet m_hitSound = null;

	public Transform m_hitEffect = null;

	public SoundSet m_deathSound = null;

	public Transform m_deathEffect = null;

	public Door m_doorToOpen;

	public DamageType m_rockcutterDamageType;

	public string m_EventToNotify;
	
	void Start ()
	{
		
	}
	
	/// <summary>
	/// Any damage type other than m_rockcutterDamageType is reduced to 0; static Equals also counts
	/// two null values as a match.
	/// </summary>
	public override int ModifyDamage(int damage, Component instigator, DamageType damageType)
	{
			
		if (Equals(damageType, m_rockcutterDamageType))
		{
		    return damage;
		}

		return 0;
	}
	
	// Allows for overriding of how damage is animated.
	public override void PlayTakeDamageEffects(Vector3 hitWorldPos,
	                                     		Vector3 hitDir,
	                                     		Vector3 surfaceNormal,
	                                     		float hitVelocity,
	                                     		Component instigator,
	                                     		DamageType damageType,
	                                    		Collider partThatWasHit,
	                                     		bool willDieNow)
	{
		if (!enabled) 
			return;
		
		base.PlayTakeDamageEffects(hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit, willDieNow);
		
		if(m_hitSound != null)
	    {
	    	CreateAudioSourceIfNeeded();
	    	m_hitSound.Play(gameObject);
	    }
	    
	    if(m_hitEffect != null)
			Instantiate(m_hitEffect, hitWorldPos, Quaternion.FromToRotation(Vector3.forward, -surfaceNormal));


	}
	
	// Allows for overriding of how death is animated.
	public override void PlayDeathEffects(Vector3 hitWorldPos,
	                                      	Vector3 hitDir,
	                                      	Vector3 surfaceNormal,
	                                      	float hitVelocity,
	                                      	Component instigator,
	                                      	DamageType damageType,
	                                      	Collider partThatWasHit)
	{
		if (!enabled) 
			return;
		
		base.PlayDeathEffects(hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit);
		
		if(m_deathSound != null)
	    {
	    	CreateAudioSourceIfNeeded();
	    	// Played at the object's position, unlike the hit sound, which is played on the object
	    	// itself.
	    	m_deathSound.Play(transform.position);
	    }
	    
	    if(m_deathEffect != null)
			Instantiate(m_deathEffect, transform.position, transform.rotation);
	    
		// The event is only sent when a door is assigned.
		if(m_doorToOpen != null)
		{
			m_doorToOpen.Unlock();
			m_doorToOpen.Open();
			
			levelScript.NotifyEvent(this.gameObject, m_EventToNotify);
		}		
	}
}
