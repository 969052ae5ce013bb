/*
 * Extends the usable-object base with a projector object and texture-scrolling displays. It also
 * requires the user to be grounded before use starts, and ends use when that user leaves the
 * trigger. EnableProjector is the shared switch: Awake calls it to hide the projector and reset
 * every listed texture offset to zero, and subclasses can call it with other values. HandleInput
 * gives subclasses a hook for pawn input and returns false by default.
 */
using System;
using UnityEngine;

public abstract class AdvancedUsableObject : UsableObject
{
    public GameObject m_projectorObject;

    [Serializable]
    public class ProjectorDisplayInfo
    {
        public Transform m_projectorDisplayMaterial;
        public string[] m_samplerNames;
    }

    /// <summary>
    /// Each entry pairs a display transform with the sampler names whose offsets EnableProjector
    /// moves together.
    /// </summary>
    public ProjectorDisplayInfo[] m_projectorDisplayInfo;

    protected override void Awake()
    {
        base.Awake();
        EnableProjector(false, 0.0f);
    }

    protected override void OnEnable()
    {
        if (m_projectorObject != null)
        {
            // Start with the projector object disabled by default
            m_projectorObject.SetActiveRecursively(false);
        }
    }

    protected virtual void EnableProjector(bool enable, float offset)
    {
        if (m_projectorObject != null)
        {
            m_projectorObject.SetActiveRecursively(enable);
        }

        // Only samplers the material has a texture for are moved; for offset 0.25 each such
        // texture gets offset (0.25, 0), so only the horizontal scroll changes.
        foreach (ProjectorDisplayInfo pdi in m_projectorDisplayInfo)
        {
            Transform display = pdi.m_projectorDisplayMaterial;
            foreach (string samplerName in pdi.m_samplerNames)
            {
                if (display.renderer.material.GetTexture(samplerName) != null)
                {
                    display.renderer.material.SetTextureOffset(samplerName, new Vector2(offset, 0.0f));
                }
            }
        }
    }

    /// <summary>
    /// The base answer of false reports the input as not handled.
    /// </summary>
    public virtual bool HandleInput(PawnInput input)
    {
        return false;
    }

    public override bool CanUse(Pawn user)
    {
        if (user.IsGrounded())
        {
            return base.CanUse(user);
        }

        return false;
    }

    override protected void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

        // Only the pawn recorded as the current user ends the use; other colliders leaving, or
        // exits while disabled or idle, change nothing.
        if (enabled && m_inUse)
        {
            Pawn p = other.GetComponent<Pawn>();
            if (p != null && p == m_user)
            {
                EndUse();
            }
        }
    }

    #region [JALTAVEL] Debug

    public void UpdateDebugGUI()
    {
        if ( guiDebugger == null )
        {
            return;
        }

        guiDebugger.m_YOffset = 0.0f;
        guiDebugger.m_color = Color.magenta;
        // Text is appended with +=, not assigned, so each call adds to whatever the format string
        // already holds.
        guiDebugger.m_format += string.Format("AdvancedUsableObject {0}\n", (m_inUse) ? "in use" : "not in use");
        if (m_requiredInventoryItems.Length > 0)
        {
            guiDebugger.m_format += string.Format("Requires:\n");
            foreach (string invItem in m_requiredInventoryItems)
            {
                guiDebugger.m_format += string.Format("{0}:\n", invItem);
            }
        }
    }

    #endregion
}
