/*
 * Base for pawn movements. When the pawn is created it finds the movement controller, pawn
 * controller and pawn on the same object, then runs the subclass animation setup. Activation goes
 * through the activated property, which calls OnActivated or OnDeactivated only when the value
 * actually changes. The controller can therefore assign it every frame without rerunning those
 * hooks.
 */
using UnityEngine;

public abstract class MovementBase : JALTAVELMonoBehaviour
{
    protected PawnController m_pawnController;

    protected Pawn m_pawn;

    protected MovementController m_movementController;

    protected bool m_activated;

    [System.Obsolete("the enabled property is deprecated on movements. Please use activated instead.")]
    new public bool enabled
    {
        get { return activated; }
        set { activated = value; }
    }

    public bool activated
    {
        get { return m_activated; }
        set
        {
            // Assigning the value the flag already holds does nothing, so each hook fires once per
            // real transition.
            if (value != m_activated)
            {
                m_activated = value;

                if (m_activated)
                {
                    OnActivated();
                }
                else
                {
                    OnDeactivated();
                }
            }
        }
    }

    public Pawn pawn
    {
        get { return m_pawn; }
    }

    virtual public float turnSpeed
    {
        get { return 0.0f; }
    }

    virtual protected void SetupAnims()
    {
    }

    virtual public void OnGravityChanged()
    {
    }

    virtual public void UpdateAnimLoops(Vector3 velocity, Vector3 relativeVelocity)
    {
    }

    virtual protected void OnPawnCreated()
    {
        m_movementController = GetComponent<MovementController>();
        ConfirmValid(m_movementController, "MovementBase, no MovementController found");

        m_pawnController = GetComponent<PawnController>();
        ConfirmValid(m_pawnController, "MovementBase, no pawn controller found");

        m_pawn = GetComponent<Pawn>();
        ConfirmValid(m_pawn, "MovementBase, no pawn controller found");

        // SetupAnims runs after the lookups because overrides read m_pawn.
        SetupAnims();

        // Stops whatever clip the model was playing, if the pawn has a model with an animation
        // component.
        if (m_pawn.model != null && m_pawn.model.animation != null)
        {
            m_pawn.model.animation.Stop();
        }
    }

    virtual protected void OnActivated()
    {
    }

    virtual protected void OnDeactivated()
    {
    }
}
