/*
 * Turns a pawn's animated model into a physics ragdoll. OnPawnCreated finds the ORIGIN and Hips
 * bones and resets the root bone. It also disables the Killer, ZCoordinateForcer and
 * GravityBeamAffector helpers and moves the model to "Ignore Raycast". OnActivated drops any
 * object held by a gravity-beam barrel, then calls DoRagdoll with the killing-hit data stored on
 * the movement controller. DoRagdoll stops animation, removes the pawn's own body and collider,
 * and moves the pawn transform onto the root bone. It then enables bone physics and squish damage,
 * applies the death impulse, re-enables the helpers and switches layers. Each late update keeps
 * the pawn transform following the hips.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Pawns/PhysicsMovements/PhysicMovementRagdoll")]
public class PMRagdoll : PhysicMovement
{
	public PointDamageType m_ragdollSquishdamageType;
	protected Transform m_rootBone;
	protected Transform m_hipsBone;
	protected float m_mass;
	
	public float m_deathImpulseForce = 30;
	public float m_deathImpulseYmultiplier = 0.5f;
	public float m_ragdollGravityMultiplierNormal = 0.5f;
	public float m_ragdollGravityMultiplierLow = 0.3f;
	public float m_ragdollSquishMinVelocity = 5.0f;
	
	public float mass { get { return m_mass;  } }
	
	/// <summary>
	/// Both bones are required; mass is summed only after they are found, and later code reads
	/// m_rootBone and m_hipsBone without further checks.
	/// </summary>
	protected void GatherBones()
	{
		m_rootBone = m_pawn.model.transform.Find("ORIGIN");
		ConfirmValid(m_rootBone, "Missing root bone");
		
		m_hipsBone = m_pawn.model.transform.Find("ORIGIN/Hips");
		ConfirmValid(m_hipsBone, "Missing hips bone");
		
		ReCalculateMass();
	}
	
	/// <summary>
	/// Linear scan by squared distance. Because of &lt;=, the later of two equally close bodies
	/// wins; it returns null only when the model has no rigidbodies.
	/// </summary>
	public Rigidbody FindClosestBoneFrom(Vector3 worldPos)
	{
		float closestDistanceSqr = float.MaxValue;
		Rigidbody closestBone = null;
		// Prefers the rigidbody list cached on modelCache and searches the model hierarchy only
		// when there is no cache.
		Rigidbody[] bones = m_pawn.modelCache != null ? m_pawn.modelCache.m_rigidbodies : m_pawn.model.GetComponentsInChildren<Rigidbody>();
		
		foreach(Rigidbody bone in bones)
		{
			float distSqr = (bone.position - worldPos).sqrMagnitude;
			if(distSqr <= closestDistanceSqr)
			{
				closestDistanceSqr = distSqr;
				closestBone = bone;
			}
		}
		
		return closestBone;
	} 
	
	/// <summary>
	/// Total of all bone masses, 0 when there are none; exposed through the mass property.
	/// </summary>
	public void ReCalculateMass()
	{
		float mass = 0;
		
		Rigidbody[] bones = m_pawn.modelCache != null ? m_pawn.modelCache.m_rigidbodies : m_pawn.model.GetComponentsInChildren<Rigidbody>();
		for(int i=0; i<bones.Length; ++i)
			mass += bones[i].mass;
		
		m_mass = mass;
	}
	
	/// <summary>
	/// A squish component is added and configured only where one is missing. Existing components
	/// keep their own settings but are all re-enabled.
	/// </summary>
	protected void EnableRagdollComponents()
	{		
		Rigidbody[] bones = m_pawn.modelCache != null ? m_pawn.modelCache.m_rigidbodies : m_pawn.model.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody bone in bones)
		{
			CauseSquishDamageOnHit csd = bone.GetComponent<CauseSquishDamageOnHit>();
			if(csd == null)
			{
				csd = (CauseSquishDamageOnHit)bone.gameObject.AddComponent(typeof(CauseSquishDamageOnHit));
				csd.m_minVelocity = m_ragdollSquishMinVelocity;
				csd.m_damageType = m_ragdollSquishdamageType;
			}
			csd.enabled = true;
		}
	}
	
	/// <summary>
	/// The order matters: the pose is moved onto the pawn transform before bone physics is switched
	/// on, and bodies exist before the impulse and layer changes.
	/// </summary>
	public void DoRagdoll(Vector3 killingHitPos, Vector3 killingHitDir, Vector3 posOfPawnAtDeath, DamageType killingHitDamageType)
	{		
		// Disable animation
		m_pawn.model.animation.enabled = false;
		
		// Don't squish
		JALTAVELDestroy(GetComponent<CauseSquishDamageOnHit>());
		
		// Disable physics components
		Destroy(rigidbody);
		Destroy(collider);
		
		// Unity's Destroy is deferred to the end of the frame, so the pawn body can still be made
		// kinematic for the rest of this frame.
		rigidbody.isKinematic = true;
		
		// transfer position and rot
		transform.position = m_rootBone.position;
		// If the model sits directly under this transform, zeroing the model and root local poses
		// below leaves the root bone where it was, now with the pawn transform at its pose.
		transform.rotation = m_rootBone.rotation;
		
		// model to pawn origin
		m_pawn.model.localPosition = Vector3.zero;
		m_pawn.model.localRotation = Quaternion.identity;
		
		// bone to model origin
		m_rootBone.localPosition = Vector3.zero;
		m_rootBone.localRotation = Quaternion.identity;

		// Enable physics for all bones
		if(pawn.modelCache != null)
			SetRigidbodies(pawn.modelCache, false, true, true);
		else
			SetRigidbodies(m_rootBone, false, true, true);

		EnableRagdollComponents();
		
		if(killingHitDamageType != null)
		{
			// Base impulse is the death force times the damage type's push; for example, 30 × 2 =
			// 60.
			float impulseForce = m_deathImpulseForce * killingHitDamageType.m_rigidBodyPushForce;
			
			// Reduce a bit depending on how far away it was from the killing explosion
			if(killingHitDamageType is RadialDamageType)
			{
				// Just hit hips bone
				if(m_hipsBone.rigidbody != null)
				{
					RadialDamageType radialDamageType = (RadialDamageType)killingHitDamageType;
					
					if(radialDamageType.m_gradientDamage && radialDamageType.m_blastRadius > 0)
						impulseForce *= Mathf.Clamp01(1.0f - ((killingHitPos - posOfPawnAtDeath).magnitude / radialDamageType.m_blastRadius));
					
					// Dividing by timeScale scales the impulse up under slow motion; at 0.5, the
					// impulse doubles.
					Vector3 impulse = impulseForce * killingHitDir / Time.timeScale;
					
					m_hipsBone.rigidbody.AddForce(impulse, killingHitDamageType.m_forceMode);
				}
			}
			// Go for closest bone
			else
			{				
				// Find closest bone
				Rigidbody sourceBone = FindClosestBoneFrom(killingHitPos);

				if(sourceBone != null)
				{
					// Find angle from killing shot dir & up vector
					float angleDif = 1.0f - Mathf.Abs(Vector3.Dot(killingHitDir, m_pawn.upVector));

					Vector3 impulse = (impulseForce * killingHitDir + impulseForce * m_deathImpulseYmultiplier * angleDif * m_pawn.upVector) / Time.timeScale;
					
					sourceBone.rigidbody.AddForce(impulse, killingHitDamageType.m_forceMode);
				}
			}
		}
		
		// Looked for on the hips first and then on the model; when found, it is pointed at this
		// pawn's GameObject.
		Killer killer = m_hipsBone.GetComponent<Killer>();
		if(killer == null)
			killer = m_pawn.model.GetComponent<Killer>();
		
		if(killer)
		{
			killer.enabled = true;
			killer.m_objectToKill = gameObject;
		}
		
		ZCoordinateForcer zForcer = m_hipsBone.GetComponent<ZCoordinateForcer>();
		if(zForcer)
			zForcer.enabled = true;
		
		GravityBeamAffector gravBeamAffector = m_hipsBone.GetComponent<GravityBeamAffector>();
		if(gravBeamAffector)
			gravBeamAffector.enabled = true;
		
		/// !!! HAXXORS!!!
		SetLayerRecursively(m_rootBone, LayerMask.NameToLayer("Ragdoll"));
		m_hipsBone.gameObject.layer = LayerMask.NameToLayer("RagdollGrabbable");
		
		gameManager.NotifyRagdollCreated(this);
	}
	
	/// <summary>
	/// Depth-first: children are set before the node itself.
	/// </summary>
	protected void SetLayerRecursively(Transform trs, int layer)
	{
		foreach(Transform child in trs)
			SetLayerRecursively(child, layer);
		
		trs.gameObject.layer = layer;
	}
	
	protected override void OnPawnCreated()
	{
		base.OnPawnCreated();
		GatherBones();
		
		// Reset model to origin
		m_rootBone.localPosition = Vector3.zero;
		m_rootBone.localRotation = Quaternion.identity;
		
		m_pawn.model.animation.enabled = true;
		
		Killer killer = m_hipsBone.GetComponent<Killer>();
		if(killer == null)
			killer = m_pawn.model.GetComponent<Killer>();
		
		if(killer)
			killer.enabled = false;
		
		ZCoordinateForcer zForcer = m_hipsBone.GetComponent<ZCoordinateForcer>();
		if(zForcer)
			zForcer.enabled = false;
		
		GravityBeamAffector gravBeamAffector = m_hipsBone.GetComponent<GravityBeamAffector>();
		if(gravBeamAffector)
			gravBeamAffector.enabled = false;
		
		/// !!! HAXXORS!!!
		SetLayerRecursively(m_pawn.model, LayerMask.NameToLayer("Ignore Raycast"));
		m_hipsBone.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
	}
	
	protected override void OnActivated()
	{
		base.OnActivated();

		// Force weapon detach
		if(m_pawn != null && m_pawn.weapon != null)
		{
			WeaponAttachmentGravityBeamBarrel barrel = SafeCast<WeaponAttachmentGravityBeamBarrel>(m_pawn.weapon.primaryActiveBarrel);
			if(barrel != null)
				barrel.ForceDropObject();
		}
		
		DoRagdoll(m_movementController.killingHitPos, m_movementController.killingHitDir, m_movementController.posOfPawnAtDeath, m_movementController.killingHitDamageType);
	}

	protected override void OnPhysicMovementLateUpdate()
	{
		// Skips updates until the hips bone has been found.
		if(!m_hipsBone)
			return;

		// NOTE: Hips bone is supposed to be fixed root but something wrong with animation...
		// Doing stupid position sync here.
		Vector3 prevPos = transform.position;
		transform.position = m_hipsBone.position;

		// Moving the pawn to the hips would also carry the bones if they sit under it, so the root
		// bone is shifted back by the same delta. For example, hips 1 unit right moves the
		// transform +1 and the root −1.
		m_rootBone.position -= transform.position - prevPos;
	}
}
