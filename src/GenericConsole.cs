/*
 * Button-like object that, once used, waits a set delay and then fires a level event plus an
 * optional broadcast message to extra targets. An active flag gates use; it is mirrored by
 * swapping an active and an inactive visual and by showing a hint billboard. A use-once console
 * switches itself off on first use. Update counts the activation timer down and calls EndUse when
 * it reaches zero.
 */
using UnityEngine;

/// <summary>
/// A very generic usable console/button like object
/// </summary>
[AddComponentMenu("Scripts/GameObjects/Interactive/GenericConsole")]
public class GenericConsole : UsableObject
{
    public GameObject m_inactiveObject;

    public GameObject m_activeObject;

    public GameObject m_useHintBillboard;

    public bool m_useOnce;
    
    public float m_defaultActivationTime = 1.0f;

    public string m_useEvent;

    public GameObject[] m_additionalEventTargets;
    public string m_additionalEvent;

    /// <summary>
    /// Seconds left before EndUse fires; zero or below means no countdown is running.
    /// </summary>
    protected float m_activationTime;
    
    protected bool m_isActive;

    protected bool m_isUsed;

    public void TurnOn()
    {
        SetActive(true);
    }

    public void TurnOff()
    {
        SetActive(false);
    }

    protected override void Awake()
    {
        base.Awake();
        m_isUsed = false;
        if (m_disabled)
        {
            SetActive(false);
        }
        else
        {
            SetActive(true);
        }
    }

    protected override void Update()
    {
        base.Update();

        if (m_activationTime > 0.0f)
        {
            m_activationTime -= Time.deltaTime;

            if (m_activationTime <= 0.0f)
            {
                EndUse();
            }
        }
    }

    public override bool CanUse(Pawn user)
    {
        // A use-once console refuses after its first completed use; others only need to be active
        // and pass the base checks.
        return ((!m_useOnce || !m_isUsed) && m_isActive && base.CanUse(user));
    }

    public override void Use()
    {
        base.Use();

        if (m_useOnce)
        {
            // This runs before the timer is set because SetActive clears m_activationTime; in the
            // other order the countdown would be wiped and Update would never call EndUse.
            SetActive(false);
        }

        m_activationTime = m_defaultActivationTime;
    }

    public override void EndUse()
    {
        base.EndUse();
        // Set only when the delay completes, so a use-once console is not counted as used until
        // its event has fired.
        m_isUsed = true;

        levelScript.NotifyEvent(gameObject, m_useEvent);

        foreach (GameObject go in m_additionalEventTargets)
        {
            // Null targets and an empty event name are skipped; each remaining target gets the
            // message on itself and all its children.
            if (go != null && m_additionalEvent != string.Empty)
            {
                go.BroadcastMessage(m_additionalEvent);
            }
        }
    }

    protected void SetActive(bool active)
    {
        m_isActive = active;
        // Switching state in either direction cancels any pending countdown.
        m_activationTime = 0.0f;

        if (m_useHintBillboard != null)
        {
            m_useHintBillboard.SetActiveRecursively(active);
        }

        if (m_inactiveObject)
            m_inactiveObject.SetActiveRecursively(!m_isActive);

        if (m_activeObject)
            m_activeObject.SetActiveRecursively(m_isActive);
    }
}
