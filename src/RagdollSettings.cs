/*
 * Captures a ragdoll's physics setup as serializable data keyed by bone path, and rebuilds joints
 * from it. Each settings class copies values from an existing Rigidbody, CharacterJoint or
 * Collider in its constructor. The asset holds lists of these and finds the first entry whose
 * bonePath matches exactly. CreateJoint adds a joint to a bone and wires up its connected body by
 * looking up a path under the root, so that rigidbody must already exist when the joint is
 * created.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RagdollSettings : ScriptableObject {
	public Transform model;
	public List<CharacterJointSettings> joints;
	public List<ColliderSettings> colliders;
	public List<RigidbodySettings> rigidbodies;
	
	/// <summary>
	/// Linear search that returns the first match, or null when no entry has this path; later
	/// duplicates are never returned. Iterating a null list throws.
	/// </summary>
	public ColliderSettings FindColliderSetting(string a_path)
	{
		foreach (ColliderSettings _currentCollider in colliders)
		{
			if (_currentCollider.bonePath == a_path)
			{
				return _currentCollider;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Same first-match lookup as FindColliderSetting, run over the joints list.
	/// </summary>
	public CharacterJointSettings FindJointSetting(string a_path)
	{
		foreach (CharacterJointSettings _currentJoint in joints)
		{
			if (_currentJoint.bonePath == a_path)
			{
				return _currentJoint;
			}
		}

		return null;
	}

	/// <summary>
	/// Same first-match lookup, run over the rigidbodies list.
	/// </summary>
	public RigidbodySettings FindRigidbodySetting(string a_path)
	{
		foreach (RigidbodySettings _currentRigidbody in rigidbodies)
		{
			if (_currentRigidbody.bonePath == a_path)
			{
				return _currentRigidbody;
			}
		}
		
		return null;
	}
}

[System.Serializable]
public class RigidbodySettings
{
	public string bonePath;
	public float drag;
	public float angularDrag;
	public float mass;
	public bool useGravity;
	public bool isKinematic;
	public bool freezeRotation;
	public CollisionDetectionMode collisionDetectionMode;
	
	/// <summary>
	/// Takes a snapshot of the rigidbody's values at construction; later changes to the component
	/// are not reflected.
	/// </summary>
	public RigidbodySettings(string a_bonePath, Rigidbody originalRigidbody)
	{
		bonePath = a_bonePath;
		drag = originalRigidbody.drag;
		angularDrag = originalRigidbody.angularDrag;
		mass = originalRigidbody.mass;
		useGravity = originalRigidbody.useGravity;
		isKinematic = originalRigidbody.isKinematic;
		freezeRotation = originalRigidbody.freezeRotation;
		collisionDetectionMode = originalRigidbody.collisionDetectionMode;
	}
};

[System.Serializable]
public class CharacterJointSettings
{
	public string bonePath;
	public string connectedRigidbodyPath;
	public Vector3 anchor;
	public Vector3 axis;
	public Vector3 swingAxis;
	public SoftJointLimitSettings lowTwistLimit;
	public SoftJointLimitSettings highTwistLimit;
	public SoftJointLimitSettings swing1Limit;
	public SoftJointLimitSettings swing2Limit;
	public float breakForce;
	public float breakTorque;
	
	/// <summary>
	/// a_connectedRigidbodyPath uses the format CreateJoint reads: "/" for the root itself, an
	/// empty string for no connected body, or a leading slash followed by a path under the root.
	/// </summary>
	public CharacterJointSettings(string a_bonePath, string a_connectedRigidbodyPath, CharacterJoint a_originalJoint)
	{
		bonePath = a_bonePath;
		connectedRigidbodyPath = a_connectedRigidbodyPath;
		anchor = a_originalJoint.anchor;
		axis = a_originalJoint.axis;
		swingAxis = a_originalJoint.swingAxis;
		lowTwistLimit = new SoftJointLimitSettings(a_originalJoint.lowTwistLimit);
		highTwistLimit = new SoftJointLimitSettings(a_originalJoint.highTwistLimit);
		swing1Limit = new SoftJointLimitSettings(a_originalJoint.swing1Limit);
		swing2Limit = new SoftJointLimitSettings(a_originalJoint.swing2Limit);
		breakForce = a_originalJoint.breakForce;
		breakTorque = a_originalJoint.breakTorque;
	}
	
	/// <summary>
	/// Returns null only when bone is null. If the connected rigidbody is missing, the error is
	/// logged but the joint is still created without a connected body, and all other settings are
	/// applied.
	/// </summary>
	public static CharacterJoint CreateJoint(Transform root, Transform bone, CharacterJointSettings a_settings)
	{
		if (bone == null)
		{
			Debug.LogError("RagdollTool: no bone given to create joint on!");
			return null;
		}
		
		CharacterJoint joint = bone.gameObject.AddComponent<CharacterJoint>();
		
		/// Find the parent rigidbody from root with specified path.
		if (a_settings.connectedRigidbodyPath == "/")
		{
			if (root.rigidbody != null)
			{
				joint.connectedBody = root.rigidbody;
			}
			else
			{
				Debug.LogError("RagdollTool: no rigidbody found on root " + root.name);
			}
		}
		else if (a_settings.connectedRigidbodyPath != string.Empty)
		{
			// Drops the first character, so "/Hips/Spine" becomes "Hips/Spine" for Transform.Find
			// relative to root; the stored path must therefore begin with the slash.
			string parentRigidbodyPath = a_settings.connectedRigidbodyPath.Remove(0, 1);
			Transform parentTransform = root.Find(parentRigidbodyPath); 
			if (parentTransform != null)
			{
				if (parentTransform.rigidbody != null)
				{
					joint.connectedBody = parentTransform.rigidbody;
				}
				else
				{
					Debug.LogError("RagdollTool: no rigidbody found on specified bone " + parentRigidbodyPath);
				}						
			}
			else
			{
				Debug.LogError("RagdollTool: no rigidbody found on specified path " + parentRigidbodyPath);
			}
		}

		joint.anchor = a_settings.anchor;
		joint.axis = a_settings.axis;
		joint.swingAxis = a_settings.swingAxis;
		// SoftJointLimit is a struct, so each limit is rebuilt whole from the stored floats and
		// assigned, rather than edited field by field.
		joint.lowTwistLimit = a_settings.lowTwistLimit.GetSoftJointLimit();
		joint.highTwistLimit = a_settings.highTwistLimit.GetSoftJointLimit();
		joint.swing1Limit = a_settings.swing1Limit.GetSoftJointLimit();
		joint.swing2Limit = a_settings.swing2Limit.GetSoftJointLimit();
		joint.breakForce = a_settings.breakForce;
		joint.breakTorque = a_settings.breakTorque;

		return joint;
	}
	
	/// <summary>
	/// Serializable copy of SoftJointLimit's four fields, so limits can be kept in the asset;
	/// GetSoftJointLimit turns them back into the struct.
	/// </summary>
	[System.Serializable]
	public class SoftJointLimitSettings
	{
		public float limit;
		public float spring;
		public float damper;
		public float bounciness;
		
		public SoftJointLimitSettings(SoftJointLimit originalJointLimit)
		{
			limit = originalJointLimit.limit;
			spring = originalJointLimit.spring;
			damper = originalJointLimit.damper;
			bounciness = originalJointLimit.bounciness;
		}
		
		public SoftJointLimit GetSoftJointLimit()
		{
			SoftJointLimit limit = new SoftJointLimit();
			limit.limit = this.limit;
			limit.spring = this.spring;
			limit.damper = this.damper;
			limit.bounciness = this.bounciness;
			return limit;
		}
	};
};

[System.Serializable]
public class ColliderSettings
{
	/// <summary>
	/// Members follow CapsuleCollider.direction, where 0, 1 and 2 mean the X, Y and Z axes, which
	/// lets the constructor cast the value directly.
	/// </summary>
	public enum ColliderDirection
	{
		xAxis,
		yAxis,
		zAxis,
	}
	
	public enum ColliderType 
	{
		BoxCollider,
		SphereCollider,
		CapsuleCollider,
	}
	
	public string bonePath;
	public ColliderType type;
	/// <summary>
	/// Holds the sharedMaterial, meaning the material asset itself, not a per-collider instance.
	/// </summary>
	public PhysicMaterial material;
	
	/// <summary>
	/// Only the fields for the captured collider type are filled in; the others keep their default
	/// values.
	/// </summary>
	public Vector3 center;
	public Vector3 boxSize;
	public float sphereradius;
	public ColliderDirection capsuleDirection;

	public float capsuleRadius;
	public float capsuleHeight;
	
	public ColliderSettings(string a_bonePath, Collider a_collider)
	{
		bonePath = a_bonePath;
		material = a_collider.sharedMaterial;
		// The type test is exact, so subclasses of these colliders go to the error branch, as does
		// a MeshCollider. In that case type keeps its default of BoxCollider, while center and
		// size stay zero.
		if (a_collider.GetType() == typeof(BoxCollider))
		{
			BoxCollider BoxCollider = (BoxCollider)a_collider;
			type = ColliderType.BoxCollider;
			center = BoxCollider.center;
			boxSize = BoxCollider.size;
		}
		else if (a_collider.GetType() == typeof(SphereCollider))
		{
			SphereCollider sphereCollider = (SphereCollider)a_collider;
			type = ColliderType.SphereCollider;
			center = sphereCollider.center;
			sphereradius = sphereCollider.radius;
		}
		else if (a_collider.GetType() == typeof(CapsuleCollider))
		{
			CapsuleCollider capsuleCollider = (CapsuleCollider)a_collider;
			type = ColliderType.CapsuleCollider;
			center = capsuleCollider.center;
			capsuleDirection = (ColliderDirection)capsuleCollider.direction;
			capsuleRadius = capsuleCollider.radius;
			capsuleHeight = capsuleCollider.height;
		}
		else
		{
			Debug.LogError("Invalid collider type " + a_collider.GetType().ToString() + " provided for ColliderSettings constructor at " + a_bonePath + "!");

		}
	}
};
