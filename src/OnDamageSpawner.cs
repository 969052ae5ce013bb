/*
 * Adds sounds and spawned effects to the Hittable damage and death callbacks, but only while this
 * component is enabled. On a hit it plays m_hitSound and places m_hitEffect at the hit point. On
 * death it spawns m_deathEffect at this transform plus an offset. It can also give the effect's
 * rigidbodies this body's velocity or a push away from the hit.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/OnDamageSpawner")]
public class OnDamageSpawner : Hittable
{
	public SoundSet m_hitSound;
	public Transform m_hitEffect;
	
	public SoundSet m_deathSound;
	public Transform m_deathEffect;
	public Vector3 m_deathEffectsSpawnOffset = new Vector3(0.0f, 0.0f, 0.0f);
	public bool m_parentToContainingObject = true;
	public bool m_resetDeathEffectSpawnRotation;
	public bool m_copyRigidbodyVelocityToDeathEffect;
	public float m_hitVelocityScale;
	public float m_maxHitVelocity = 15.0f;
	public float m_hitRandomAngularVelocity = 3.0f;
	public float m_maxHitForceDistance;
	public bool m_copyScale;
	
	// Use this for initialization
	void Start()
	{
	}
	
	public override void PlayTakeDamageEffects(Vector3 hitWorldPos, Vector3 hitDir, Vector3 surfaceNormal, float hitVelocity, Component instigator, DamageType damageType, Collider partThatWasHit, bool willDieNow)
	{
		if(enabled)
		{
			base.PlayTakeDamageEffects(hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit, willDieNow);
			
			if(m_hitSound != null)
			{
				CreateAudioSourceIfNeeded();
				m_hitSound.Play(gameObject);
			}
			
			if(m_hitEffect != null)
			{
				// The effect's forward axis points into the surface, against its normal.
				Transform effect = (Transform)Instantiate(m_hitEffect, hitWorldPos, Quaternion.FromToRotation(Vector3.forward, -surfaceNormal));
				
				if(m_parentToContainingObject)
				{
					effect.parent = transform.parent;
				}
			}
		}		
	}
	
	public override void PlayDeathEffects(Vector3 hitWorldPos, Vector3 hitDir, Vector3 surfaceNormal, float hitVelocity, Component instigator, DamageType damageType, Collider partThatWasHit)
	{
		if(enabled)
		{
			base.PlayDeathEffects(hitWorldPos, hitDir, surfaceNormal, hitVelocity, instigator, damageType, partThatWasHit);
			
			if(m_deathSound != null)
			{
				CreateAudioSourceIfNeeded();
				m_deathSound.Play(transform.position);
			}
			
			if(m_deathEffect != null)
			{
				Vector3 pos = transform.position;
				pos = pos + m_deathEffectsSpawnOffset;
				Quaternion rot = transform.rotation;
				if (m_resetDeathEffectSpawnRotation)
				{
					rot = Quaternion.identity;
				}
				
				Transform effect = (Transform)Instantiate(m_deathEffect, pos, rot);
				
				if(m_parentToContainingObject)
				{
					effect.parent = transform.parent;
				}
				
				if(m_copyScale)
				{
					effect.localScale = transform.localScale;
				}
				
				Rigidbody[] rigs = null;

				// Every rigidbody in the spawned effect gets this object's linear and angular
				// velocity.
				if(m_copyRigidbodyVelocityToDeathEffect && rigidbody)
				{
					rigs = effect.GetComponentsInChildren<Rigidbody>();
					
					for(int i = 0; i < rigs.Length; ++i)
					{
						Rigidbody r = rigs[i];
						
						r.velocity = rigidbody.velocity;
						r.angularVelocity = rigidbody.angularVelocity;
					}
				}
				
				// When this runs, it overwrites the velocities copied above. The rigidbody list is
				// reused if it was already gathered.
				if(m_hitVelocityScale != 0.0f)
				{
					if(rigs == null)
						rigs = effect.GetComponentsInChildren<Rigidbody>();
					
					for(int i = 0; i < rigs.Length; ++i)
					{
						Rigidbody r = rigs[i];
						
						// A pct of 0 means no push, which also covers a m_maxHitForceDistance of 0
						// or less.
						float pct = 0.0f;
						float dist2 = (hitWorldPos - r.position).sqrMagnitude;
						// The squared distance is checked against the squared limit, and the
						// falloff after it divides the plain distance by the plain limit.
						if(m_maxHitForceDistance > 0.0f && dist2 <= m_maxHitForceDistance.Square())
							pct = 1.0f - Mathf.Clamp(Mathf.Sqrt(dist2), 0.0f, m_maxHitForceDistance) / m_maxHitForceDistance;
					
						// For example, with a limit of 4 and a body 1 unit from the hit, pct is
						// 0.75. The hit speed is clamped to plus or minus m_maxHitVelocity before
						// being scaled along hitDir.
						r.velocity = Mathf.Clamp(hitVelocity, -m_maxHitVelocity, m_maxHitVelocity) *
							hitDir * m_hitVelocityScale * pct;

						// Random.value lies between 0 and 1, so each spin component is between 0
						// and m_hitRandomAngularVelocity and is never negative.
						r.angularVelocity = new Vector3(Random.value, Random.value, Random.value) * m_hitRandomAngularVelocity;
					}
				}
			}
		}
	}
}
