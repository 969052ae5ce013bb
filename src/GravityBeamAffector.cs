/*
 * Lets the gravity beam barrel work with a rigidbody object, using m_size to answer the grab,
 * pull, throw and recoil queries. GrabObject and DropObject are a pair: grabbing records the beam,
 * the layer and the mass, sets the mass to 0.01 and detaches the object from its parent, and
 * dropping restores them and applies the throw force. On a collision the object is reparented onto
 * a LogicParent platform, and m_forceCollisionEnter reruns that step from OnCollisionStay after a
 * drop. LateUpdate clamps throws in low gravity, clears the thrown and dropped pawn trackers, and
 * realigns grabbed ragdolls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Scripts/Properties/GravityBeamAffector")]
public class GravityBeamAffector : JALTAVELMonoBehaviour {
    /// <summary>
    /// UpdateDebugGUI indexes a parallel name array by (int)m_size, so the order of these values
    /// must stay in step with that array.
    /// </summary>
    public enum Size { Small, Medium, Large, Static, Funicular, StaticInactive, Ragdoll, Character, Turret, Droid, Hatch };
    public Size m_size;
    /// <summary>
    /// Read only by LateUpdate, which realigns a grabbed ragdoll against this object.
    /// </summary>
    public GameObject m_pawnOwningRagdoll = null;

    public float m_pullVelocityDamperOverride = 0.0f;
    /// <summary>
    /// When false, GrabObject and DropObject return before any change to mass or hierarchy, and
    /// OnCollisionEnter skips platform reparenting.
    /// </summary>
    public bool m_canGrab = true;

    protected bool m_isGrabbed = false;
    protected WeaponAttachmentGravityBeamBarrel m_gravityBeam;
    /// <summary>
    /// Saved by GrabObject and restored by DropObject. For ragdolls m_oldMass holds the sum of all
    /// child rigidbody masses.
    /// </summary>
    protected int m_oldLayer;
    protected float m_oldMass;
    protected Vector3 m_beamOffset;
    public bool m_centerBeamAtPivot = true;
    //Used for ragdolls
    protected Dictionary<Rigidbody, float> m_originalMasses = null;
    /// <summary>
    /// Limits ragdoll realignment in LateUpdate to at most once per second.
    /// </summary>
    protected float m_lastTimeUpdatedRagdoll = 0.0f;
    protected Pawn m_thrownByPawn = null;
    protected Pawn m_droppedByPawn = null;
    protected Pawn m_releasedByPawn = null;
    public float m_throwForceMultiplier = 1.0f;
    public float m_pullForceMultiplier = 1.0f;
    /// <summary>
    /// Starts far in the past so that LateUpdate's 0.2 s post-throw window is closed until a real
    /// throw happens.
    /// </summary>
    protected float m_lastTimeThrown = -1000.0f;
    /// <summary>
    /// Upper bound on velocity magnitude for Small and Medium objects thrown outside normal
    /// gravity.
    /// </summary>
    protected const float HEAVY_MAXIMUM_THROWN_MAGNITUDE = 7.9f;
    /// <summary>
    /// At their initial 0.0 values the velocity test in LateUpdate can never pass, because a
    /// magnitude is never below zero, so trackers are cleared there only once these hold positive
    /// values.
    /// </summary>
    protected float m_thrownVelocityThreshold = 0.0f;
    protected float m_timeUnderThrownVelocity = 0.0f;
    protected float m_timeThresholdUnderThrownVelocity = 0.0f;
    /// <summary>
    /// Set by DropObject and consumed by OnCollisionStay. It is also cleared when OnCollisionEnter
    /// attaches the object to a platform.
    /// </summary>
    protected bool m_forceCollisionEnter = false;

    public float oldMass { get { return m_oldMass; } }
    public bool isGrabbed { get { return m_isGrabbed; } }
    public WeaponAttachmentGravityBeamBarrel gravityBeam { 
        get { return m_gravityBeam; }
        set { m_gravityBeam = value; }
    }
    public Pawn thrownByPawn {
        get { return m_thrownByPawn; }
        set { m_thrownByPawn = value; }
    }
    public Pawn droppedByPawn {
        get { return m_droppedByPawn; }
        set { m_droppedByPawn = value; }
    }
    public Pawn releasedByPawn {
        get { return m_releasedByPawn; }
        set { m_releasedByPawn = value; }
    }
    protected override void Awake() {
        base.Awake();
    }

	// Use this for initialization
	void Start() {
        ConfirmValid(rigidbody, "No rigid body found in object for gravity beam affector!");
        m_lastTimeThrown = -1000.0f;
	}
    /// <summary>
    /// All eleven Size values are covered, so the 0.0 fallback is reached only for a value outside
    /// the enum.
    /// </summary>
    public float GetSize() {
        switch (m_size) {
            case Size.Small:
            case Size.Turret:
            case Size.Droid: {
                return 0.5f;
            }
            case Size.Medium:
            case Size.Funicular:
            case Size.Ragdoll:
            case Size.Character:
            case Size.Hatch: {
                return 0.75f;
            }
            case Size.Large:
            case Size.Static:
            case Size.StaticInactive: {
                return 1.0f;
            }
        }
        return 0.0f;
    }
    /// <summary>
    /// Funicular, Ragdoll, Character and Hatch fall through to the 0.5 default, so only Large,
    /// Static and StaticInactive get 1.0.
    /// </summary>
    public float GetColliderRadius() {
        switch(m_size) {
            case Size.Small:
            case Size.Medium:
            case Size.Turret:
            case Size.Droid: {
                return 0.5f;
            }
            case Size.Large:
            case Size.Static:
            case Size.StaticInactive: {
                return 1.0f;
            }
        }
        return 0.5f;
    }
    /// <summary>
    /// Stores the offset in local space so GetBeamEndPoint can turn it back into a world point as
    /// the object moves. If the object is centered at its pivot and has no rigidbody, the offset is
    /// left unchanged.
    /// </summary>
    public void SetBeamHitPosition(Vector3 beamPosition) {
        if (!m_centerBeamAtPivot) {
            m_beamOffset = this.transform.InverseTransformPoint(beamPosition);
        }  else if (rigidbody != null) {
            m_beamOffset = this.rigidbody.centerOfMass;
        }
    }
    public Vector3 GetBeamEndPoint() {
        // Uses the stored offset unless the object is pivot-centered and has no rigidbody, in
        // which case the plain transform position is used.
        if (!m_centerBeamAtPivot || rigidbody != null) {
          return this.transform.TransformPoint(m_beamOffset);
        } 
        return this.transform.position; 
    }
    /// <summary>
    /// A Static object whose barrel allows G-swing still fails the normal-gravity check below, so
    /// it is grabbable only outside normal gravity.
    /// </summary>
    public bool CanBeGrabbed(WeaponAttachmentGravityBeamBarrel barrel) {
        if (m_size == Size.StaticInactive ||
            m_size == Size.Static && barrel.m_allowGSwing == false) {
            return false;
        }
        if (m_size == Size.Large || m_size == Size.Static) {
            if (gameManager.IsNormalGravity()) {
                return false; //Might change if this is Low Grav Zone with Big Rock
            }
        }
        if (m_size == Size.Character ||
            m_size == Size.Ragdoll) {
            if (barrel.m_allowGrabbingCharacters == false) {
                return false;
            }
        }
        if (m_size == Size.Turret && barrel.m_allowGrabbingTurrets == false) {
            return false;
        }
        if (m_size == Size.Droid && barrel.m_allowGrabbingDroids == false) {
            return false;
        }
        return true;
    }
    public bool IsTooHeavy() {
        if (m_size == Size.Large && gameManager.IsNormalGravity()) {
            return true;
        }
        return false;
    }
    public bool CanBePulled() {
        if (m_size == Size.Static || m_size == Size.StaticInactive || m_size == Size.Character || m_size == Size.Turret) {
            return false;
        }
        if (m_size == Size.Large && gameManager.IsNormalGravity()) {
            return false; //Might change if this is Low Grav Zone with Big Rock
        }
        return true;
    }
    public bool CanBeThrown() {
        if (m_size == Size.Small || m_size == Size.Medium || (!gameManager.IsNormalGravity() && m_size == Size.Large) ||
            m_size == Size.Ragdoll || m_size == Size.Droid) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Recoil applies only outside normal gravity, and only for Large, Static and Medium objects.
    /// </summary>
    public bool GivesRecoilWhenReleased() {
        if (gameManager.IsNormalGravity()) {
            return false;
        }
        if (m_size == Size.Large || m_size == Size.Static || m_size == Size.Medium) {
            return true;
        }
        return false;
    }
    public bool PullsPawn() {
        if (m_size == Size.Static || m_size == Size.Funicular || m_size == Size.Hatch) {
            return false;
        }
        return true;
    }
    public bool AddsFunicularForceToPawn() {
        if (m_size == Size.Funicular) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The beam is recorded before the early return, so the destroy hook can still see it for
    /// static or ungrabbable objects.
    /// </summary>
    public void GrabObject(WeaponAttachmentGravityBeamBarrel beam) {
        m_gravityBeam = beam;
        if (m_size == Size.Static || !m_canGrab) {
            return; //Cannot grab static things
        }

        Rigidbody myRigidbody = rigidbody;
        m_oldLayer = gameObject.layer;
        if (m_size == Size.Ragdoll) {
            // The dictionary is reused across grabs and cleared so that bodies from an earlier
            // grab do not remain in it.
            if (m_originalMasses == null) {
                m_originalMasses = new Dictionary<Rigidbody, float>();
            } else {
                m_originalMasses.Clear();
            }
            Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
            m_oldMass = 0.0f;
            for (int i = 0; i < rigidbodies.Length; ++i) {
                Rigidbody rb = rigidbodies[i];
                m_originalMasses[rb] = rb.mass;
                m_oldMass += rb.mass;
                // Example: child bodies of 10, 20 and 30 give m_oldMass 60, and each of them is
                // set to 0.01.
                rb.mass = 0.01f;
            }
        } else {
            m_oldMass = myRigidbody.mass;
            myRigidbody.mass = 0.01f;
        }

        m_isGrabbed = true;

        //detach it from any transform hierarchy
        Transform detachTransform = transform;
        Transform detachParent = transform.parent;
        // For a ragdoll the owning Pawn's transform is detached instead of this bone, so the whole
        // body leaves the hierarchy.
        if (m_size == Size.Ragdoll) {
            Pawn pawn = GetComponentInParents<Pawn>();
            if (pawn) {
                detachParent = pawn.transform.parent;
                detachTransform = pawn.transform;
            }
        }
        // Any LogicParent is notified before the transform is unparented.
        if (detachParent != null) {
            LogicParent parent = detachParent.GetComponent<LogicParent>();
            if (parent != null) {
                parent.DetachDynamicObject(detachTransform);
            }
            detachTransform.parent = null;
        }

        //Reset throw/drop trackers
        thrownByPawn = null;
        droppedByPawn = null;
	}
    /// <summary>
    /// The grab flag and m_forceCollisionEnter are updated before the static early return, so
    /// static and ungrabbable objects still rerun collision handling.
    /// </summary>
    public void DropObject(Vector3 throwForce) {
        m_isGrabbed = false;
        m_forceCollisionEnter = true;
        rigidbody.WakeUp();
        if (m_size == Size.Static || !m_canGrab) {
            return; //Do nothing for static things
        }


        Rigidbody myRB = rigidbody;
        if (myRB.collider != null) {
            myRB.collider.isTrigger = false;
        }
        gameObject.layer = m_oldLayer;

        //Ragdolls have many rigidbodies, so apply throwing forces to all of them
        if (m_size == Size.Ragdoll) {
            if (m_originalMasses != null) {
                foreach(KeyValuePair<Rigidbody, float> kvp in m_originalMasses) {
                    kvp.Key.mass = kvp.Value;
                    kvp.Key.velocity = Vector3.zero;
                    // Each body receives the share of the force that matches its fraction of the
                    // total mass, scaled so the factor is 1 at a 0.02 s fixed step. Example: a
                    // body of 20 out of 60, with throwForce (30,0,0) and fixedDeltaTime 0.02,
                    // receives (10,0,0).
                    kvp.Key.AddForce(throwForce * (kvp.Value / m_oldMass) * 0.02f / Time.fixedDeltaTime, ForceMode.Force);
                }
            }
        } else {
            myRB.mass = m_oldMass;
            // Kinematic bodies get their mass back but keep their velocity and receive no force.
            if (!myRB.isKinematic) {
                myRB.velocity = Vector3.zero;
                myRB.AddForce(throwForce * 0.02f / Time.fixedDeltaTime, ForceMode.Force);
            }
        }
        // A force with magnitude above about 0.316 counts as a throw and opens the 0.2 s clamp
        // window in LateUpdate.
        if (throwForce.sqrMagnitude > 0.1f) {
            m_lastTimeThrown = Time.time;
        }
	}
    public void OnCollisionEnter(Collision collision) {
        // We'll get duplicate collision events if we were both enabled and disabled, so ignore disabled ones.
		if (!enabled) { return; }


        //Attach to our target thing
        if (m_canGrab && m_size != Size.Static && m_size != Size.StaticInactive && !m_isGrabbed) {
            Transform myTransform = null;
            if (m_size == Size.Ragdoll) {
                Pawn pawn = GetComponentInParents<Pawn>();
                if (pawn != null) {
                    myTransform = pawn.transform;
                }
            } else {
                myTransform = transform;
            }
            Transform rootCollideTransform = collision.transform.root;
            // Reparents only when the object is not already under the collided root and the hit
            // collider belongs to a child of that root, not to the root itself.
            if (myTransform != null &&
                myTransform.parent != rootCollideTransform &&
                rootCollideTransform != collision.transform) {


                if (myTransform.parent != null) {
                    LogicParent myParent = myTransform.parent.GetComponent<LogicParent>();
                    if(myParent) {
                        myParent.DetachDynamicObject(myTransform);
                    }
                }

                // The object is unparented even if the collided root has no LogicParent, so it may
                // end up with no parent at all.
                myTransform.parent = null;

                LogicParent otherParent = rootCollideTransform.GetComponent<LogicParent>();
                if (otherParent != null && 
                    rootCollideTransform.parent != otherParent.transform) {
                    //Parent to collided platform
                    otherParent.AttachDynamicObject(myTransform);
                    // Attaching already did the work a forced rerun would do, so the flag is
                    // cleared here.
                    m_forceCollisionEnter = false;
                }
            }
        }
        //Handle released pawns' collision
        if (!m_isGrabbed && m_releasedByPawn && m_releasedByPawn.collider == collision.collider) {
            m_releasedByPawn.rigidbody.velocity = m_releasedByPawn.lastVelocity;
            m_releasedByPawn.rigidbody.AddForce(collision.impactForceSum);
            m_releasedByPawn = null;
        }
    }
    /// <summary>
    /// A contact that lasts through a drop raises stay events rather than enter events, so the
    /// enter logic is run here once.
    /// </summary>
    protected void OnCollisionStay(Collision collision) {
        //Handle collision things we still wanted to do even though we're enabled again...
        if (m_forceCollisionEnter) {
            OnCollisionEnter(collision);
            m_forceCollisionEnter = false;
        }
    }
    /// <summary>
    /// If this object is still the beam's grabbed object, the beam is made to drop it before
    /// destruction.
    /// </summary>
    protected override void OnJALTAVELDestroy(bool effects) {
        //detach from our beam if we're swinging this around
        if(m_gravityBeam && m_gravityBeam.grabbedObject == this) {
            m_gravityBeam.ForceDropObject();
        }
    }
    public void UpdateDebugGUI() {
        if (guiDebugger == null) return;
        guiDebugger.m_YOffset = 0.05f;
        guiDebugger.m_color = Color.green;
        // Indexed by (int)m_size, so it must match the order of the Size enum.
        string[] sizeStrings = { "Small", "Medium", "Large", "Static", "Funicular", "StaticInactive", "Ragdoll", "Character", 
                                "Turret", "Droid", "Hatch" };
        guiDebugger.m_format += string.Format("GravityBeamAffector\nSize: {0}\n", sizeStrings[(int)m_size]);
        guiDebugger.m_format += string.Format("CanGrab: {0}\n", m_canGrab);
    }
    public void LateUpdate() {
        //Clamp velocity while we're throwing something in low-grav 
        if (rigidbody != null && !rigidbody.isKinematic && 
            (Time.time - m_lastTimeThrown) < 0.2f) {
            // Within 0.2 s of a throw, Small and Medium objects outside normal gravity are capped
            // at HEAVY_MAXIMUM_THROWN_MAGNITUDE.
            if (m_size == Size.Small || m_size == Size.Medium) {
                if (!gameManager.IsNormalGravity()) {
                    rigidbody.velocity = Vector3.ClampMagnitude(rigidbody.velocity, HEAVY_MAXIMUM_THROWN_MAGNITUDE);
                }   
            }
        }

        if (rigidbody != null) {
            //HACK: Reset throw-through-platforms tracker
            if (thrownByPawn != null || droppedByPawn != null) {
                // The slow-time counter restarts whenever the speed rises back to the threshold,
                // so the trackers are cleared only after one unbroken stretch of slow movement.
                if (rigidbody.velocity.magnitude < m_thrownVelocityThreshold) {
                    m_timeUnderThrownVelocity += Time.deltaTime;
                    if (m_timeUnderThrownVelocity > m_timeThresholdUnderThrownVelocity) {
                        m_timeUnderThrownVelocity = 0.0f;
                        thrownByPawn = null;
                        droppedByPawn = null;
                    }
                } else {
                    m_timeUnderThrownVelocity = 0.0f;
                }
            }
        }

        if (!isGrabbed) { return; }
        //made ragdoll cen of masses match so they can swing properly
        if (m_size == Size.Ragdoll && (Time.time - m_lastTimeUpdatedRagdoll > 1.0f) && m_pawnOwningRagdoll != null) {
            // Example: with this object at (2,0,0) and the pawn at (0,0,0), the object is assigned
            // (0,0,0) and the pawn is assigned (2,0,0).
            Vector3 newPosition = transform.position - m_pawnOwningRagdoll.transform.position;
            transform.position = transform.position - newPosition;
            m_pawnOwningRagdoll.transform.position = m_pawnOwningRagdoll.transform.position + newPosition;
            m_lastTimeUpdatedRagdoll = Time.time;
        }

    }
}
