/*
 * Plays a sprite-sheet animation by rewriting the tiling and offset vectors ("_ST" properties) of
 * the renderer's material each frame. Start reads the listed texture properties once and stores
 * their original tiling in m_values. Entries to be scaled by the object's size come first, and
 * m_nScaledValues marks where they end. Update turns elapsed time into a cell index, converts it
 * to a UV offset and writes it into every stored property. A non-looping animation destroys its
 * GameObject after the last cell.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Graphics/AnimatedTextureUV")]
public class AnimatedTextureUV : MonoBehaviour
{
    public int m_uvAnimationTileX = 8; // Here you can place the number of columns of your sheet.  
    public int m_uvAnimationTileY = 8; // Here you can place the number of rows of your sheet.  

    public float m_framesPerSecond = 24.0f;
    public string[] m_parameters = {"_MainTex", "_BumpMap" };
    /// <summary>
    /// Used only when m_scaleWithMesh is set. A name here is taken out of the plain set, so with
    /// the defaults "_MainTex" is scaled and "_BumpMap" stays plain.
    /// </summary>
    public string[] m_texturesToScale = { "_MainTex" };

    public bool m_loop;
    public bool m_randomize;
    public bool m_scaleWithMesh;

    protected float m_time;
    protected Renderer m_rend;
    protected KeyValue[] m_values = null;
    protected int m_nScaledValues = 0;
    protected struct KeyValue
    {

        public int propertyID;
        public Vector2 Value;
        public KeyValue(int k, Vector2 v)
        {
            propertyID = k;
            Value = v;
        }
    }
    protected void Start()
    {
        if (m_randomize)
        {
            // Random.value lies in [0, 1], so the animation starts up to one second in, and
            // instances starting together show different cells.
            m_time = Random.value;
        }

        Dictionary<int, Vector2> params_ = new Dictionary<int, Vector2>();
        Dictionary<int, Vector2> uvModifiers = new Dictionary<int, Vector2>();
        m_rend = GetComponent<Renderer>();

        Material mat = m_rend.sharedMaterial;

        // Gather out modifiers
        if (m_scaleWithMesh)
        {
            for (int i = 0; i < m_texturesToScale.Length; i++)
            {
                int modID = Shader.PropertyToID(m_texturesToScale[i] + "_ST");
                if (!uvModifiers.ContainsKey(modID) && mat.HasProperty(modID))
                {
                    Vector4 vec = mat.GetVector(modID);
                    uvModifiers.Add(modID, new Vector2(vec.x, vec.y));
                }
            }
        }

        // Gather params
        for (int i = 0; i < m_parameters.Length; i++)
        {
            int mID = Shader.PropertyToID(m_parameters[i] + "_ST");
            if (!uvModifiers.ContainsKey(mID) && !params_.ContainsKey(mID) && mat.HasProperty(mID))
            {
                Vector4 vec = mat.GetVector(mID);
                params_.Add(mID, new Vector2(vec.x, vec.y));
            }
        }

        // Copy out modifiers
        m_values = new KeyValue[uvModifiers.Count + params_.Count];
        m_nScaledValues = uvModifiers.Count;
        int c = 0;
        foreach (KeyValuePair<int, Vector2> pair in uvModifiers)
        {
            m_values[c++] = new KeyValue(pair.Key, pair.Value);
        }

        // Copy out parmas
        foreach (KeyValuePair<int, Vector2> pair in params_)
        {
            m_values[c++] = new KeyValue(pair.Key, pair.Value);
        }

        // If there is nothing to animate, kill
        if (m_values.Length == 0 || m_rend == null)
        {
            enabled = false;
        }
    }

    protected void Update()
    {
        m_time += Time.deltaTime;       
        // Example: at 24 fps and 2.7 s elapsed, index is 64, which on the default 8x8 sheet is one
        // past the last cell.
        int index = (int)(m_time * m_framesPerSecond);

        // If no loop -> Destroy when animation is over
        if (index >= m_uvAnimationTileX * m_uvAnimationTileY && m_loop == false)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        // If object has no renderer or is culled by camera, skip rendering
        if (!m_rend || m_rend.isVisible == false)
        {
            return;
        }

        index = index % (m_uvAnimationTileX * m_uvAnimationTileY);       // repeat when exhausting all cells 

        // Calculate animating uv offset
        Vector2 uvOffset = new Vector2(1.0f / m_uvAnimationTileX, 1.0f / m_uvAnimationTileY);
        int xIndex = index % m_uvAnimationTileX;
        int yIndex = index / m_uvAnimationTileX;
        
        // Cells are read row by row from the top left, and V is flipped because the UV origin is
        // bottom left. Index 10 on an 8x8 sheet gives column 2, row 1 and offset (0.25, 1 - 0.125
        // - 0.125 = 0.75).
        Vector2 animated_offset = new Vector2(xIndex * uvOffset.x, 1.0f - uvOffset.y - yIndex * uvOffset.y);

        // Set vectors and animated offset
        Material mat = m_rend.material;
        int i = 0;
        // Scaled entries come first in m_values, and i carries on into the second loop, so each
        // entry is written once. Writes go to m_rend.material, this renderer's own instance, not
        // the shared material read in Start.
        if(m_nScaledValues > 0)
        {
            Vector2 scale = new Vector2(transform.lossyScale.x, transform.lossyScale.y);
            for(; i < m_nScaledValues; i++)
            {
                KeyValue kv = m_values[i];
                // Tiling is the original tiling times the object's world scale. For example,
                // tiling (1, 1) at lossyScale (2, 3) becomes (2, 3), so the texture repeats with
                // the object's size instead of showing one cell.
                mat.SetVector(kv.propertyID, new Vector4(scale.x * kv.Value.x, scale.y * kv.Value.y, animated_offset.x, animated_offset.y));
            }
        }

        for(; i < m_values.Length; i++)
        {
            KeyValue kv = m_values[i];
            // Plain entries zoom to exactly one cell: tiling 1/8 by 1/8 on the default sheet.
            mat.SetVector(kv.propertyID, new Vector4(uvOffset.x, uvOffset.y, animated_offset.x, animated_offset.y));
        }
    }
}
