using UnityEngine;
using System;

/// <summary>
/// Renders the weapon icon on a plane in the HUD.
/// </summary>
public class HUDWeaponSelector : JALTAVELMonoBehaviour
{
    /// <summary>
    /// The icon materials to display.
    /// </summary>
    public Material[] m_iconMaterials;

    /// <summary>
    /// Creates a instances of the materials assigned to m_iconMaterials
    /// </summary>
	public void CreateMaterials()
    {
        // Each slot is replaced by its own copy, so calling this twice copies the copies. Changes
        // to a copy leave the shared asset untouched.
        for (int i = 0; i < m_iconMaterials.Length; ++i)
        {
            m_iconMaterials[i] = new Material(m_iconMaterials[i]);
        }
    }

    /// <summary>
    /// Sets the icon to display by index to m_iconMaterials
    /// </summary>
    /// <param name="idx">Index.</param>
    public void SetIcon(int idx)
    {
        // Indices out of range leave the current material in place instead of throwing.
        if (idx >= 0 && idx < m_iconMaterials.Length)
        {
            renderer.material = m_iconMaterials[idx];
        }
    }
}
