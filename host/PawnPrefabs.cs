using UnityEngine;

/// <summary>
/// The player pawn as the game's prefab sets it up, for levels and tests that need a player: the pawn with its
/// controller, movements, body and a rigged model with the clips the code plays.
/// </summary>
public static class PawnPrefabs
{
	public const string kPlayerLayer = "PlayerPawn";

	// The head, under the bones the code finds by path (CharacterPawn.GatherBones, CMSideviewCharacterAim, ...).
	const string kHeadBone = "ORIGIN/Hips/Spine/Spine1/Spine2/BN_Neck";

	// The clips the code plays, by wrap mode. Walk and run clips carry the footstep events, the
	// melee clips the damage event.
	static readonly string[] kLoopClips =
	{
		"Stand_Idle", "Stand_Idle_Aiming", "Crouch_Idle", "Crouch_Idle_Aiming", "Aim_Base_Pose",
		"Crouch_Forward", "Crouch_Forward_Aiming", "Crouch_Backward", "Crouch_Backward_Aiming",
		"LowG_Stand_Idle_Aiming", "LowG_Crouch_Idle_Aiming", "LowG_Crouch_Forward", "LowG_Crouch_Backward",
		"Jump_Forward_UpLoop", "Jump_Forward_DownLoop", "Jump_OnPlace_UpLoop", "Jump_OnPlace_DownLoop",
		"Jump_Backward_UpLoop", "Jump_Backward_DownLoop",
		"Jump_Forward_UpLoop_Aiming", "Jump_Forward_DownLoop_Aiming", "Jump_OnPlace_UpLoop_Aiming", "Jump_OnPlace_DownLoop_Aiming",
		"Jump_Backward_UpLoop_Aiming", "Jump_Backward_DownLoop_Aiming",
		"LowG_Jump_Forward_UpLoop", "LowG_Jump_Forward_DownLoop", "LowG_Jump_OnPlace_UpLoop", "LowG_Jump_OnPlace_DownLoop",
		"Stand_AimingSlice_Forward", "Stand_AimingSlice_Up", "Stand_AimingSlice_Down",
		"HeadSlice_Forward", "HeadSlice_Up", "HeadSlice_Down",
		"Climbing_Ladder", "Climbing_Ladder_Right", "Climbing_Ladder_Left",
	};

	static readonly string[] kStepClips =
	{
		"Walk_Forward", "Walk_Forward_Aiming", "Walk_Backward", "Walk_Backward_Aiming",
		"Run_Forward", "Run_Forward_Aiming", "Run_Backward", "Run_Backward_Aiming",
		"LowG_Walk_Forward", "LowG_Walk_Backward", "LowG_Run_Forward", "LowG_Run_Backward",
	};

	static readonly string[] kOnceClips =
	{
		"Jump_Start", "Jump_Landing", "LowG_Jump_Start", "LowG_Jump_Landing",
		"Jump_Forward_Apex", "Jump_OnPlace_Apex", "Jump_Backward_Apex",
		"Jump_Forward_Apex_Aiming", "Jump_OnPlace_Apex_Aiming", "Jump_Backward_Apex_Aiming",
		"Stand_Fire", "Stand_GrenadeLaunch", "Hard_Landing", "Use_Generic", "QuickUse_Generic_Left", "QuickUse_Generic_Right",
		"HitReaction_Normal_Front", "HitReaction_Normal_Back", "HitReaction_Explosion_Front", "HitReaction_Explosion_Back",
	};

	/// <summary>
	/// The player prefab (an asset: Instantiate, or a PlayerStart's m_playerTypeToSpawn, makes the
	/// live player). Components are in the prefab's order: the pawn, its body, the physic and combat
	/// movements, then the movement controller, which must come after them (OnPawnCreated order).
	/// The player punches (CMSideviewCharacterMelee); the kick (PMSideviewCharacterMeleeKick) is for
	/// characters the AI drives, and a pawn carries only one of the two, as both answer the same
	/// clip event.
	/// </summary>
	public static GameObject BuildPlayerPrefab()
	{
		GameObject go = EngineHost.CreatePrefab("Player");
		go.tag = "Player";
		go.layer = LayerMask.NameToLayer(kPlayerLayer);

		CharacterPawn pawn = go.AddComponent<CharacterPawn>();
		pawn.m_defaultModel = BuildModelPrefab().transform;
		pawn.m_headBoneName = kHeadBone;
		pawn.m_pawnId = "Player";
		pawn.m_team = 0;
		// Moving, the capsule slides without friction; standing still it grips (slopes).
		pawn.m_physicMaterial = new PhysicMaterial("Pawn");
		pawn.m_physicMaterial.dynamicFriction = 0.0f;
		pawn.m_physicMaterial.staticFriction = 0.0f;
		pawn.m_physicMaterialStopped = new PhysicMaterial("PawnStopped");
		pawn.m_physicMaterialStopped.dynamicFriction = 1.0f;
		pawn.m_physicMaterialStopped.staticFriction = 1.0f;
		go.GetComponent<HittableObject>().m_defaultHitPoints = 100;

		Rigidbody body = go.AddComponent<Rigidbody>();
		body.mass = 1.0f;
		body.freezeRotation = true;
		CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
		capsule.height = 2.0f;
		capsule.radius = 0.35f;
		go.AddComponent<PhysicsDummy>();

		PMSideviewCharacterNormal normal = go.AddComponent<PMSideviewCharacterNormal>();
		normal.m_hardLandingDamageAmount = 25;
		go.AddComponent<PMSideviewCharacterLadder>();
		go.AddComponent<PMSideviewCharacterGSwing>();
		go.AddComponent<PMSideviewCharacterIncapacitate>();
		go.AddComponent<PMSideviewCharacterUseAdvanced>();
		go.AddComponent<PMSideviewCharacterUseForwardAnimation>();
		go.AddComponent<PMSideviewCharacterAnimationPlayback>();
		go.AddComponent<PMRagdoll>();
		go.AddComponent<CMSideviewCharacterAim>();
		go.AddComponent<CMSideviewCharacterMelee>().m_meleeDamageType = MeleeDamageType();
		go.AddComponent<CMSideviewCharacterUseHitAndRun>();
		go.AddComponent<SideviewCharacterMovementController>();

		go.AddComponent<Inventory>();

		SideviewCharacterPlayerController controller = go.AddComponent<SideviewCharacterPlayerController>();
		controller.m_cursor = BuildCursorPrefab().GetComponent<Cursor>();
		controller.m_gravityRemoteActiveTime = 5.0f;
		controller.m_gravityRemoteRechargeTime = 10.0f;
		return go;
	}

	/// <summary>
	/// A static floor: a box whose top face is at topY, spanning x from minX to maxX.
	/// </summary>
	public static GameObject BuildFloor(float minX, float maxX, float topY)
	{
		GameObject floor = new GameObject("Floor");
		floor.transform.position = new Vector3((minX + maxX) * 0.5f, topY - 0.5f, 0.0f);
		floor.AddComponent<BoxCollider>().size = new Vector3(maxX - minX, 1.0f, 4.0f);
		return floor;
	}

	static PointDamageType MeleeDamageType()
	{
		PointDamageType type = ScriptableObject.CreateInstance<PointDamageType>();
		type.name = "Melee";
		return type;
	}

	/// <summary>
	/// The rigged model: feet at its origin, the bones the code finds by path, a skinned mesh,
	/// ragdoll bodies on the main bones (kinematic until death), and the clips.
	/// </summary>
	static GameObject BuildModelPrefab()
	{
		GameObject model = EngineHost.CreatePrefab("PlayerModel");
		Transform origin = Bone(model.transform, "ORIGIN", 0.0f, 0.0f);
		Transform hips = Bone(origin, "Hips", 0.0f, 1.0f);
		Transform spine = Bone(hips, "Spine", 0.0f, 1.15f);
		Transform spine1 = Bone(spine, "Spine1", 0.0f, 1.3f);
		Transform spine2 = Bone(spine1, "Spine2", 0.0f, 1.45f);
		Transform neck = Bone(spine2, "BN_Neck", 0.0f, 1.6f);
		Bone(neck, "BN_Head", 0.0f, 1.75f);
		Transform[] leftArm = Chain(Bone(spine2, "LeftShoulder", -0.1f, 1.55f), -1.0f, "Left");
		Transform[] rightArm = Chain(Bone(spine2, "RightShoulder", 0.1f, 1.55f), 1.0f, "Right");
		Bone(rightArm[2], "RightHandGun", 0.45f, 1.3f);
		Transform leftLeg = Bone(hips, "LeftUpLeg", -0.1f, 0.95f);
		Transform rightLeg = Bone(hips, "RightUpLeg", 0.1f, 0.95f);
		Transform leftKnee = Bone(leftLeg, "LeftLeg", -0.1f, 0.5f);
		Transform rightKnee = Bone(rightLeg, "RightLeg", 0.1f, 0.5f);
		Bone(leftKnee, "LeftFoot", -0.1f, 0.08f);
		Bone(rightKnee, "RightFoot", 0.1f, 0.08f);
		Bone(model.transform, "Body", 0.0f, 0.0f).gameObject.AddComponent<SkinnedMeshRenderer>();

		RagdollPart(hips, null, 15.0f, 0.2f);
		// The ragdoll's remover (PMRagdoll turns it on at death; the pool looks for it).
		hips.gameObject.AddComponent<Killer>().m_timeToLive = 5.0f;
		RagdollPart(spine1, hips, 15.0f, 0.2f);
		RagdollPart(neck, spine1, 5.0f, 0.12f);
		RagdollPart(leftArm[0], spine1, 3.0f, 0.06f);
		RagdollPart(rightArm[0], spine1, 3.0f, 0.06f);
		RagdollPart(leftLeg, hips, 8.0f, 0.08f);
		RagdollPart(rightLeg, hips, 8.0f, 0.08f);
		RagdollPart(leftKnee, leftLeg, 4.0f, 0.06f);
		RagdollPart(rightKnee, rightLeg, 4.0f, 0.06f);

		Animation animation = model.AddComponent<Animation>();
		foreach (string name in kLoopClips)
			AddClip(animation, name, 1.0f, WrapMode.Loop);
		foreach (string name in kStepClips)
		{
			AnimationClip clip = AddClip(animation, name, 0.8f, WrapMode.Loop);
			clip.AddEvent(Event(0.2f, "leftFoot"));
			clip.AddEvent(Event(0.6f, "rightFoot"));
		}
		foreach (string name in kOnceClips)
			AddClip(animation, name, 0.5f, WrapMode.Once);
		AddClip(animation, "Melee", 0.6f, WrapMode.Once).AddEvent(Event(0.25f, "CauseMeleeDamage"));
		AddClip(animation, "MeleeKick", 0.7f, WrapMode.Once).AddEvent(Event(0.3f, "CauseMeleeDamage"));
		animation.clip = animation.GetClip("Stand_Idle");

		model.AddComponent<AnimationEventDelegator>();
		model.AddComponent<ComponentCache>();
		return model;
	}

	static GameObject BuildCursorPrefab()
	{
		GameObject cursor = EngineHost.CreatePrefab("Cursor");
		Bone(cursor.transform, "TransformParent", 0.0f, 0.0f);
		cursor.AddComponent<Cursor>();
		return cursor;
	}

	static Transform Bone(Transform parent, string name, float x, float y)
	{
		GameObject bone = new GameObject(name);
		bone.transform.parent = parent;
		bone.transform.localPosition = new Vector3(x, y, 0.0f) - ModelPosition(parent);
		return bone.transform;
	}

	// Bones are placed by model-space position; this is the model-space position of t.
	static Vector3 ModelPosition(Transform t)
	{
		Vector3 pos = Vector3.zero;
		for (; t != null && t.parent != null; t = t.parent)
			pos += t.localPosition;
		return pos;
	}

	// Shoulder/Arm/ForeArm/Hand of one side; side is -1 for left, 1 for right.
	static Transform[] Chain(Transform shoulder, float side, string prefix)
	{
		Transform arm = Bone(shoulder, prefix + "Arm", side * 0.2f, 1.5f);
		Transform foreArm = Bone(arm, prefix + "ForeArm", side * 0.3f, 1.3f);
		Transform hand = Bone(foreArm, prefix + "Hand", side * 0.4f, 1.3f);
		return new Transform[] { arm, foreArm, hand };
	}

	static void RagdollPart(Transform bone, Transform connectedTo, float mass, float radius)
	{
		Rigidbody body = bone.gameObject.AddComponent<Rigidbody>();
		body.mass = mass;
		body.isKinematic = true;
		body.useGravity = false;
		bone.gameObject.AddComponent<SphereCollider>().radius = radius;
		if (connectedTo != null)
			bone.gameObject.AddComponent<CharacterJoint>().connectedBody = connectedTo.GetComponent<Rigidbody>();
	}

	static AnimationClip AddClip(Animation animation, string name, float length, WrapMode wrapMode)
	{
		AnimationClip clip = new AnimationClip(name, length);
		clip.wrapMode = wrapMode;
		animation.AddClip(clip, name);
		return clip;
	}

	static AnimationEvent Event(float time, string parameter)
	{
		AnimationEvent evt = new AnimationEvent();
		evt.time = time;
		evt.functionName = "OnAnimationEvent";
		evt.stringParameter = parameter;
		return evt;
	}
}
