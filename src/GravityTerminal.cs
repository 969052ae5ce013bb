/*
 * Terminal that switches gravity control on. Its visuals follow gameMode.gravityControlActivated
 * every frame, and it can be used only while that flag is off. A fixed delay after use, it flips
 * the flag and ends the use. Use also notifies the level script with "GravityTerminalUsed".
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/Interactive/GravityTerminal")]
public class GravityTerminal : UsableObject
{
    public GameObject m_inactiveObject;

    public GameObject m_activeObject;

    public GameObject m_useHintBillboard;

    public float m_defaultActivationTime = 2.0f;

    protected float m_activationTime;

    protected bool m_isActive;

    protected void Start()
    {
        SetActiveCustom(gameMode.gravityControlActivated);
    }

    protected override void Update()
    {
        base.Update();
        
        SetActiveCustom(gameMode.gravityControlActivated);

        if (m_activationTime > 0.0f)
        {
            m_activationTime -= Time.deltaTime;

            if (m_activationTime <= 0.0f)
            {
                // SetActiveCustom sees this toggle only on the next Update, which then swaps the
                // visuals.
                gameMode.gravityControlActivated = !gameMode.gravityControlActivated;

                EndUse();
            }
        }
    }

    public override bool CanUse(Pawn user)
    {
        return (!gameMode.gravityControlActivated && base.CanUse(user));
    }

    public override void Use()
    {
        base.Use();

        m_activationTime = m_defaultActivationTime;

        levelScript.NotifyEvent(gameObject, "GravityTerminalUsed");
    }

    public override void EndUse()
    {
        base.EndUse();

        m_activationTime = 0.0f;
    }

    protected void SetActiveCustom(bool active)
    {
        // Only a real change of state cancels a pending countdown; repeated calls with the same
        // value leave the timer running.
        if (m_isActive != active)
        {
            m_isActive = active;
            m_activationTime = 0.0f;
        }

        // The hint billboard shows while control is off and hides once it is on;
        // m_useHintBillboard must be assigned.
        if (m_useHintBillboard.active == active)
        {
            m_useHintBillboard.SetActiveRecursively(!active);
        }

        if (m_inactiveObject)
            m_inactiveObject.SetActiveRecursively(!active);

        if (m_activeObject)
            m_activeObject.SetActiveRecursively(active);
    }
}
