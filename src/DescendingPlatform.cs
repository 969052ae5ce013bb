/*
 * Makes a platform slide down along world up within a limited range, on a ConfigurableJoint with a
 * velocity drive. Awake records the start position, builds the joint and lifts the platform by
 * half the travel distance. Each frame, Update keeps the joint present, adjusts drive force for
 * gravity mode and plays start and stop sounds at the range ends. FixedUpdate caps speed.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/LevelDesign/DescendingPlatform")]
public class DescendingPlatform : JALTAVELMonoBehaviour {
	public SoundSet m_StartSound;
	public SoundSet m_StopSound;
		
	protected Vector3 m_startPos;
	protected bool m_wasLowG;
	protected ConfigurableJoint m_joint;
	protected bool m_stopSoundPlayed;
	protected bool m_startSoundPlayed;
	protected bool m_pendingJointCreation;
	/// <summary>
	/// This holds the position across a disable and enable, so EnsureJoint can put the platform
	/// back where it was.
	/// </summary>
	protected Vector3 m_currentPos; // for disabling\enabling safe.	
	
	public float m_maxVelocity = 2.0f;
	public float m_maxForce = 0.3f;
	public float m_maxForceLowG = 0.08f;
	public float m_distance = 5.0f;
	
	public void OnDisable()
	{
		if( m_joint ) {
			// After the joint is destroyed, the next EnsureJoint finds it null and builds a new
			// one.
			Destroy(m_joint);
		}
	}

	public void OnEnable()
	{
		// The platform is parked kinematically at its start position until the next EnsureJoint
		// restores the saved position and makes it dynamic again.
		m_pendingJointCreation = true;
		rigidbody.isKinematic = true;
		m_currentPos = transform.position;
		transform.position = m_startPos;		
	}
	
	public void Start()
	{
		
	}
	
	private void EnsureJoint() {
		
		if(m_pendingJointCreation) {
			m_pendingJointCreation = false;
			if(m_joint != null) {
				transform.position = m_currentPos;
			}
			rigidbody.isKinematic = false;
		}
		
		if(m_joint != null) {
			return;
		}
			
		m_joint = gameObject.GetComponent<ConfigurableJoint>();
		if(m_joint == null) {
			m_joint = gameObject.AddComponent<ConfigurableJoint>();
		}
		
		m_joint.anchor = Vector3.zero;
		// The primary axis is world up, so the limited xMotion is vertical travel and every other
		// axis is held.
		m_joint.axis = Vector3.up;
		
		// Secondary axis of joint.
		m_joint.secondaryAxis = Vector3.right;
				
		m_joint.xMotion = ConfigurableJointMotion.Limited;	
		m_joint.yMotion = ConfigurableJointMotion.Locked;
		m_joint.zMotion = ConfigurableJointMotion.Locked;
		
		m_joint.angularXMotion = ConfigurableJointMotion.Locked;
		m_joint.angularYMotion = ConfigurableJointMotion.Limited;
		m_joint.angularZMotion = ConfigurableJointMotion.Limited;
		
		SoftJointLimit limit = m_joint.linearLimit;
		// The limit spans half the distance each way; for example, a distance of 5 gives a limit
		// of 2.5.
		limit.limit = m_distance * 0.5f;
		limit.bounciness = 0.5f;
		m_joint.linearLimit = limit;
		
		// Negative velocity along the joint's primary axis drives the platform downward at up to
		// m_maxVelocity.
		m_joint.targetVelocity = Vector3.right * -m_maxVelocity;
		
		JointDrive drive = m_joint.xDrive;
		drive.mode = JointDriveMode.Velocity;
		drive.maximumForce = m_maxForce;
		m_joint.xDrive = drive;
		m_joint.configuredInWorldSpace = true;
		
		transform.position = m_currentPos;
		rigidbody.isKinematic = false;
	}
	
	protected override void Awake()
	{
		m_startPos = transform.position;
			
		EnsureJoint();
				
		transform.position = m_startPos + (Vector3.up * m_distance * 0.5f);
	}
	
	public void Update()
	{	
		EnsureJoint();

		// m_wasLowG holds the previous frame's IsNormalGravity result. The drive force is
		// rewritten when the gravity mode matches last frame's, so a change of mode takes effect
		// one frame later.
		if(m_wasLowG && gameManager.IsNormalGravity()) {
			JointDrive drive = m_joint.xDrive;
			drive.maximumForce = m_maxForce;
			m_joint.xDrive = drive;
		}
		else if(!m_wasLowG && !gameManager.IsNormalGravity()) {						
			JointDrive drive = m_joint.xDrive;
			drive.maximumForce = m_maxForceLowG;
			m_joint.xDrive = drive;
		}
		
		m_wasLowG = gameManager.IsNormalGravity();		
		
		Vector3 pos = transform.position;
		// This is the top of the range less 0.1. With a distance of 5 the start sound plays once y
		// reaches start plus 2.4, and it can replay only after the platform drops below that.
		if(pos.y >= (m_startPos.y + (m_distance*0.5f)-0.1f)) {
			if(m_startSoundPlayed == false) {
				m_StartSound.Play(gameObject);
				m_startSoundPlayed = true;
			}
		}
		else {
			m_startSoundPlayed = false;
		}
		
		// The stop sound fires near the bottom of the range, at start minus 2.4 for a distance of
		// 5.
		if(pos.y <= (m_startPos.y - (m_distance*0.5f)+0.1f)) {
			if(m_stopSoundPlayed == false) {
				m_StopSound.Play(gameObject);
				m_stopSoundPlayed = true;
			}
		}	
		else {
			m_stopSoundPlayed = false;
		}
	}
	
	public void FixedUpdate()
	{				
		// The platform is skipped while kinematic, that is between OnEnable and the next
		// EnsureJoint.
		if(rigidbody.isKinematic) {
			return;
		}
		
		// The drive limits only force, so speed is clamped directly as well.
		Vector3 maxVelocity = Vector3.ClampMagnitude(rigidbody.velocity, m_maxVelocity);
		rigidbody.velocity = maxVelocity;
	}
	
	public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
		Bounds bounds = collider.bounds;
		// The drawn box adds half the travel distance to the extents; for example, a collider 1
		// tall with a distance of 5 gives extents of 3, drawn 6 tall.
		Vector3 drawSize = bounds.extents + (m_distance * Vector3.up * 0.5f);
		
		Vector3 colliderCenterOffset = Vector3.zero;
		if(collider is BoxCollider) {
			colliderCenterOffset = ((BoxCollider)collider).center;
		}		
		// In play mode the platform moves, so the recorded start position is used as the centre.
		Vector3 drawCenter = Application.isPlaying ? m_startPos : transform.position;
        Gizmos.DrawWireCube( drawCenter + colliderCenterOffset, drawSize * 2.0f);
    }
}
