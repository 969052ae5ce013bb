using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Displays an icon on the player hud.
/// One component per position on the screen.
/// </summary>
[AddComponentMenu("Scripts/GUI/HUD/HUDIcon")]
public class HUDIcon : JALTAVELMonoBehaviour
{
    /// <summary>
    /// Pixel inset rectangle.
    /// </summary>
    public Rect m_pixelInset;
    /// <summary>
    /// Array of textures to use as icons.
    /// </summary>
    public Texture[] m_textures;
    /// <summary>
    /// Array of GUITexture components created from <see cref="m_textures"/>
    /// </summary>
    protected GUITexture[] m_icons;
    /// <summary>
    /// Current icon index.
    /// </summary>
    protected int m_index;
    /// <summary>
    /// Fade out duration.
    /// </summary>
    public float m_fadeOutDuration = 0.4f;

    /// <summary>
    /// Set the color for all icons.
    /// </summary>
	public Color color
    {
        // Only the first m_textures.Length icons are touched, and m_icons exists only once Awake
        // has run with at least one texture, so this setter must not be used before Awake.
        set
        {
            for (int i = 0; i < m_textures.Length; ++i)
            {
                m_icons[i].color = value;
            }
        }
    }

    /// <summary>
    /// Construct game objects with the textures placed on the HUD layer.
    /// </summary>
    protected override void Awake()
    {
        // With an empty m_textures array, m_icons stays null, and any later SetIcon call with
        // index 0 or more reads its Length.
        if (m_textures.Length > 0)
        {
            m_icons = new GUITexture[m_textures.Length];
        }
        for (int i = 0; i < m_textures.Length; ++i)
        {
            GameObject go = new GameObject();
            go.layer = LayerMask.NameToLayer("HUD");
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            // Zero local scale keeps the parent transform from stretching the icon, so the
            // on-screen size comes only from pixelInset.
            go.transform.localScale = Vector3.zero;
            go.name = m_textures[i].name;
            GUITexture guit = go.AddComponent<GUITexture>();
            guit.pixelInset = m_pixelInset;
            m_icons[i] = guit;
            m_icons[i].texture = m_textures[i];
            m_icons[i].enabled = false;
            // Half-grey at half alpha is the neutral tint. FadeFunc restores this same value after
            // a fade so a reused icon starts from the same colour.
            m_icons[i].color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        }
        // -1 means no icon is shown yet, so OnEnable and SetIcon skip the fade-out of a previous
        // icon.
        m_index = -1;
    }

    /// <summary>
    /// If enabled enable the current icon.
    /// </summary>
    protected void OnEnable()
    {
        // Re-enables only the current icon, because the others are left hidden or fading.
        if (m_index != -1 && m_icons[m_index] != null)
        {
            m_icons[m_index].enabled = true;
        }
    }

    /// <summary>
    /// If disabled disable all icons.
    /// </summary>
    protected void OnDisable()
    {
        for (int i = 0; i < m_textures.Length; ++i)
        {
            if (m_icons[i] != null)
            {
                m_icons[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Set the icon to display.
    /// </summary>
    /// <param name="index">Index.</param>
    public void SetIcon(int index)
    {
        /// The icon can only be changed when the HUD is visible.
        if (hud == null || !hud.isVisible)
        {
            return;
        }

        // Setting the same index again is ignored so a running fade-out is not restarted. Indices
        // at or above the icon count are rejected, but a negative index other than -1 passes this
        // check.
        if (m_index == index || m_icons.Length <= index)
        {
            return;
        }
        /// Record the previous index.
        int prevIdx = m_index;

        /// Change the index.
        m_index = index;

        /// Fade out the previous icon.
        if (prevIdx >= 0)
        {
            // The previous icon fades out while the new one is switched on at once. For a short
            // time both can be visible.
            StartCoroutine(FadeFunc(prevIdx, m_fadeOutDuration));
        }

        /// Enable the new icon.
        if (m_index >= 0)
        {
            m_icons[m_index].enabled = true;
        }
    }

    /// <summary>
    /// Fade function. Caches the starting alpha and then lerps it to zero.
    /// </summary>
    /// <param name="idx">Index of the icon to fade.</param>
    protected IEnumerator FadeFunc(int idx, float fadeDuration)
    {
        float startAlpha = m_icons[idx].color.a;
        float fadeT = 0.0f;
        while (fadeT < 1.0f)
        {
            // If the icon was selected again during its fade, the fade stops early and the icon
            // stays enabled.
            if (m_index == idx)
            {
                break;
            }
            // A zero duration finishes in one step instead of dividing by zero.
            if (fadeDuration == 0.0f)
            {
                fadeT = 1.0f;
            }
            else
            {
                // Example: with a 0.4 s fade at 60 fps, each frame adds about 0.042, so the fade
                // takes about 24 frames.
                fadeT += Time.deltaTime / fadeDuration;
            }
            Color c = m_icons[idx].color;
            c.a = Mathf.Lerp(startAlpha, 0.0f, fadeT);
            m_icons[idx].color = c;
            yield return 0;
        }
        // The icon is hidden only if it is still not the current one when the fade ends.
        if (m_index != idx)
        {
            m_icons[idx].enabled = false;
        }
        // The colour is restored even when the loop broke early, so an icon that was reselected
        // jumps back to the neutral tint.
        m_icons[idx].color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }
}
