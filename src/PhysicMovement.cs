/*
 * Base for the physics-driven movement modes of a pawn. The public update, late update and fixed
 * update entry points call overridable hooks only while the movement is activated, so a subclass
 * overrides just the hooks it needs. The comparison helpers mirror their tests when the pawn's up
 * vector points downward, so one piece of code can handle flipped gravity. ApplyCommonMovement
 * adds the motion of whatever a grounded pawn stands on to the caller's velocity vectors.
 */
using UnityEngine;

public abstract class PhysicMovement : MovementBase
{
	protected PhysicMovement() {}

	public void PhysicMovementUpdate()
	{
		if (activated)
		{
			OnPhysicMovementUpdate();
		}
	}
	
	public void PhysicMovementLateUpdate()
	{
		if (activated)
		{
			OnPhysicMovementLateUpdate();
		}
	}
	
	public void PhysicMovementFixedUpdate()
	{
		if (activated)
		{
			OnPhysicMovementFixedUpdate();
		}
	}
	
	protected virtual void OnPhysicMovementUpdate()
	{
		// Do Nothing in Update by default
		// Override to add custom code
	}
	
	protected virtual void OnPhysicMovementLateUpdate()
	{
	}
	
	protected virtual void OnPhysicMovementFixedUpdate()
	{
		// Do Nothing in FixedUpdate by default
		// Override to add custom code
	}
	
	public virtual bool UsesMouseAiming()
	{
		return true;
	}
	
	/// <summary>
	/// Gives +1 while the pawn's up vector has y &gt;= 0 and -1 when it points down; for example,
	/// an upVector of (0,-1,0) gives -1.
	/// </summary>
	protected float gravityScalar
	{
		get
		{
			return (m_pawn.upVector.y >= 0.0f ? 1.0f : -1.0f);
		}
	}

	/// <summary>
	/// With the pawn flipped its head points to world down, so a Below collision flag counts as
	/// hitting something above.
	/// </summary>
	protected bool IsCollidingAbove(CollisionFlags flags)
	{
		return (((flags & CollisionFlags.Above) != 0 && m_pawn.upVector.y >= 0.0f) ||
			    ((flags & CollisionFlags.Below) != 0 && m_pawn.upVector.y < 0.0f));
	}

	/// <summary>
	/// When the pawn is flipped, left &lt; -right is the same as -left &gt; right, so these helpers
	/// compare the negated left value; with right 2 and left -3 this returns true only when
	/// flipped.
	/// </summary>
	protected bool GreaterThan(float left, float right)
	{
		return ((left > right && m_pawn.upVector.y >= 0.0f) ||
			    left < -right && m_pawn.upVector.y < 0.0f);
	}

	protected bool LessEqualThan(float left, float right)
	{
		return ((left <= right && m_pawn.upVector.y >= 0.0f) ||
			    left >= -right && m_pawn.upVector.y < 0.0f);
	}

	protected bool LessThan(float left, float right)
	{
		return ((left < right && m_pawn.upVector.y >= 0.0f) ||
			    left > -right && m_pawn.upVector.y < 0.0f);
	}
	
	/// <summary>
	/// Changes nothing while the pawn is airborne or has no physics dummy, and that holds even when
	/// a conveyor is set.
	/// </summary>
	protected void ApplyCommonMovement(ref Vector3 velocity, ref Vector3 pawnMoveSpeed, ref Vector3 pawnMoveSpeedWorld, ref Vector3 groundVelocity)
	{
        if (m_pawn.IsGrounded())
        {
            ConveyorBelt conveyor = m_pawn.activeConveyorBelt;
            if (m_pawn.physicsDummy == null)
            {
                return;
            }
            if (conveyor)
            {
                pawnMoveSpeedWorld.x += conveyor.velocityVector.x;
                groundVelocity += conveyor.velocityVector;

                // With no horizontal input speed, the belt sets velocity.x outright, so the pawn
                // rides at belt speed.
                if (Mathf.Approximately(pawnMoveSpeed.x, 0.0f))
                {
                    velocity.x = conveyor.velocityVector.x;
                }
            }
            else
            {
                pawnMoveSpeedWorld.x += m_pawn.physicsDummy.groundVelocity.x;
                groundVelocity += m_pawn.physicsDummy.groundVelocity;

                // On a thin surface or on another pawn, a fixed push of 2 moves the pawn away from
                // that object's centre. A pawn at x 5 on a surface at x 4.5 gets +2 on its world
                // speed and 2*deltaTime on velocity.x; an exactly centred pawn (offset 0) gets no
                // push.
                float surfaceRelativePositionX = 0;
                if (m_pawn.activeThinSurface)
                {
                    surfaceRelativePositionX = transform.position.x - m_pawn.activeThinSurface.transform.position.x;
                }
                else if (m_pawn.physicsDummy.groundObject != null)
                {
                    Pawn cachedPawn = m_pawn.physicsDummy.groundObject.GetComponent<Pawn>();
                    if (cachedPawn != null)
                    {
                        surfaceRelativePositionX = transform.position.x - cachedPawn.transform.position.x;
                    }
                }

                if (surfaceRelativePositionX != 0)
                {
                    float additionalOffset = Mathf.Sign(surfaceRelativePositionX) * 2.0f;
                    velocity.x += additionalOffset * Time.deltaTime;
                    pawnMoveSpeedWorld.x += additionalOffset;
                }
            }
        }
	}
}
