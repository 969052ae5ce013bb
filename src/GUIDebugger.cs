using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Debug class for on-screen-debugging (using GUIText).
/// </summary>
[AddComponentMenu("Scripts/Core/Debugging/GUIDebugger")]
public class GUIDebugger : JALTAVELMonoBehaviour
{
    /// <summary>
    /// Y offset for position.
    /// </summary>
    public float m_YOffset = 0;

    /// <summary>
    /// Format string.
    /// </summary>
    public string m_format = string.Empty;

    /// <summary>
    /// Text colour.
    /// </summary>
    public Color m_color = Color.yellow;

    /// <summary>
    /// Objects to debug.
    /// </summary>
    public List<JALTAVELMonoBehaviour> m_owners = new List<JALTAVELMonoBehaviour>();

    /// <summary>
    /// Initialization.
    /// </summary>
    protected void Start()
    {
        // Without a GUIText the component disables itself so later frames don't touch a missing
        // component.
        if (base.guiText == null)
        {
            Debug.Log("GUIDebugger needs a GUIText component!");
            enabled = false;
            return;
        }

        // The text is hidden at start.
        base.guiText.enabled = false;
    }

    /// <summary>
    /// Last frame updates.
    /// </summary>
    protected void LateUpdate()
    {
	}

    /// <summary>
    /// Internal update.
    /// </summary>
    protected IEnumerator InternalUpdate() 
    {
        yield return 0;
    }

    /// <summary>
    /// Internal collection of behaviours.
    /// </summary>
	protected static Dictionary<Transform, float> m_behavioursDictionary = new Dictionary<Transform, float>();
}
