using UnityEngine;

/**
 * A material together with its original alpha, used when fading.
 */
public class FadeMaterial
{
    /// <summary>
    /// Holds a material with its alpha from when it was collected.
    /// </summary>
    public FadeMaterial(Material material, float alpha)
    {
        m_material = material;
        m_originalAlpha = alpha;
    }

    public Material m_material;
    public float m_originalAlpha;
    
}
