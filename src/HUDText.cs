using UnityEngine;
using System;

/// <summary>
/// Used to track HUD Hint priority with an implicit conversion to and from in.
/// </summary>
[Serializable]
public class HUDHintPriority
{
    /// <summary>
    /// Value of the HUD Hint's priority.
    /// </summary>
    public int m_value;

    /// <summary>
    /// Default Constructor that sets up the higher priority.
    /// </summary>
	public HUDHintPriority()
    {
        // The default equals high (10), so a hint built without a value outranks medium and low
        // hints.
        m_value = 10;
    }

    /// <summary>
    /// Constructor that takes in a specific value.
    /// </summary>
    /// <param name="priority">The value to set for the priority.</param>
    public HUDHintPriority(int priority)
    {
        m_value = priority;
    }

    /// <summary>
    /// The lowest of values for HUD Hints.
    /// </summary>
    public static HUDHintPriority low = new HUDHintPriority(0);
    
    /// <summary>
    /// A middle value for HUD Hints.
    /// </summary>
    public static HUDHintPriority medium = new HUDHintPriority(5);
    
    /// <summary>
    /// The highest of values for HUD Hints.
    /// </summary>
    public static HUDHintPriority high = new HUDHintPriority(10);
    
    /// <summary>
    /// Implicit conversion to and from an integer.
    /// </summary>
    /// <returns>Returns an integer when HUDHintPriority is used by itself.</returns>
    /// <param name="priority">Priority.</param>
    public static implicit operator int(HUDHintPriority priority)
    {
        // A null priority throws here, because m_value is read without a check.
        return priority.m_value;
    }

    /// <summary>
    /// Construtor that converts implicitly to an HUDHintPriority
    /// </summary>
    /// <param name="i">The integer to use for the priority</param>
    public static implicit operator HUDHintPriority(int i)
    {
        // Each conversion allocates a new object, so two priorities built from the same int are
        // different instances. Compare m_value, not references.
        return new HUDHintPriority(i);
    }
}

/// <summary>
/// An item that owns GUIText HUD elements.
/// Used to track all the information related to displaying and fading out the HUD text.
/// </summary>
[Serializable]
public class HUDTextItem
{
    /// <summary>
    /// The GUIText items to control.
    /// </summary>
	public GUIText[] m_labels;
    /// <summary>
    /// Set internally. Flag for if the field is active.
    /// </summary>
    public bool m_active;
    /// <summary>
    /// Set internally. The priority of the hint.
    /// </summary>
	public HUDHintPriority m_priority;
    /// <summary>
    /// The color to display our text in.
    /// </summary>
    public Color m_color = new Color(1, 1, 1, 0);
    /// <summary>
    /// The color to use for the text outline.
    /// </summary>
    public Color m_outlineColor = new Color(0, 0, 0, 0);
    /// <summary>
    /// Set internally. Describes the opacity of the field.
    /// </summary>
    public float m_opacity;
    /// <summary>
    /// Set internally. The duration that the text is on screen.
    /// </summary>
    public float m_duration;
    /// <summary>
    /// The time from when the text is being on screen, to complete fade-out.
    /// </summary>
    public float m_fadeTime;

    /// <summary>
    /// Updates the Colors, HUD display, and duration of the specified HUD label.
    /// </summary>
    public void Update()
    {
        // A duration of 0 or less never counts down, so the text stays active until FadeOut is
        // called.
        if (m_duration > 0)
        {
            m_duration -= Time.deltaTime;
            if (m_duration <= 0)
            {
                m_active = false;
                m_duration = 0;
            }
        }
        if (m_active)
        {
            // Opacity moves by deltaTime / m_fadeTime per frame. Example: with m_fadeTime 0.5, it
            // goes from 0 to 1 in half a second. A zero fade time makes the step infinite, so
            // opacity jumps straight to 1 or 0.
            m_opacity = Mathf.Min(m_opacity + (Time.deltaTime / m_fadeTime), 1);
        }
        else
        {
            m_opacity = Mathf.Max(m_opacity - (Time.deltaTime / m_fadeTime), 0);
        }
        for (int i = 0; i < m_labels.Length; ++i)
        {
            if (m_opacity > 0)
            {
                // Label 0 takes the main colour and every other label takes the outline colour, so
                // the main text must be first in m_labels.
                Color c = (i == 0) ? m_color : m_outlineColor;
                c.a = m_opacity;
                m_labels[i].material.color = c;
            }
            else
            {
                // Labels are turned off only after the fade reaches zero. SetText turns them back
                // on.
                m_labels[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Enables the HUD labels for this item.
    /// </summary>
	public void Enable()
    {
        for (int i = 0; i < m_labels.Length; ++i)
        {
            m_labels[i].enabled = true;
        }
    }

    /// <summary>
    /// Disables the HUD labels for this item.
    /// </summary>
    public void Disable()
    {
        for (int i = 0; i < m_labels.Length; ++i)
        {
            m_labels[i].enabled = false;
        }
    }

    /// <summary>
    /// Sets the text for the HUD element with a default priority.
    /// </summary>
    /// <param name="msg">The desired text contents for the HUD elements.</param>
    /// <param name="duration">The duration in seconds for the HUD element to be on screen.</param>
    public void SetText(string msg, float duration)
    {
        SetText(msg, duration, HUDHintPriority.high);
    }

    /// <summary>
    /// Sets the text for the HUD element.
    /// </summary>
    /// <param name="msg">The desired text contents for the HUD elements.</param>
    /// <param name="duration">The duration in seconds for the HUD element to be on screen.</param>
    /// <param name="priority">The desired priority of the HUD element.</param>
    public void SetText(string msg, float duration, HUDHintPriority priority)
    {
        for (int i = 0; i < m_labels.Length; ++i)
        {
            m_labels[i].text = msg;
            // Alpha starts at 0 so the new text fades in from the opacity it had, instead of
            // flashing at full strength.
            Color c = m_labels[i].material.color;
            c.a = 0;
            m_labels[i].material.color = c;
            m_labels[i].enabled = true;
        }
        // The opacity is not reset, so replacing a text that is already showing keeps its current
        // brightness.
        m_duration = duration;
        m_priority = priority;

        m_active = true;
    }

    /// <summary>
    /// Tells the HUD element to start fading out using the assigned fade-out behavior.
    /// </summary>
    public void FadeOut()
    {
        m_active = false;
    }
}
