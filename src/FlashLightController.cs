using UnityEngine;

/// <summary>
/// Eases the spot angle and range toward targets set by the distance to the surface ahead: the
/// closer the surface, the wider and shorter the beam.
/// </summary>
public class FlashLightController : JALTAVELMonoBehaviour {										
    public Transform m_lightShaftCone;
    public float m_startRadius = 0.2f;
    public float m_minRange = 7.0f;         // end range when light is close
    public float m_maxRange = 14.0f;        // end range when flashlight is far
    public float m_minFov = 80.0f;          // fov when flashlight is far
    public float m_maxFov = 140.0f;         // fov when flashlight is close
    public float m_minDistance = 2.0f;      // if "flashlight" distance is closer than this, use max fov
    public float m_maxDistance = 20.0f;     // if "flashlight" distance is farther than this, use min fov
    public float m_integrationSpeed = 0.95f;

    protected float m_fov;
    protected float m_range;
    protected bool m_owned = false;

    private static Vector3 s_infinityVector = new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity);

    public bool owned {
        set { m_owned = value; }    // whether the local user owns this flashlight, or it belongs to a network player
    }

    protected override void Awake() {
        base.Awake();
        // Seeding from the authored light values makes the first frames ease from them rather than
        // jump to the computed targets.
        m_fov = light.spotAngle;
        m_range = light.range;
        light.renderMode = LightRenderMode.ForcePixel;
    }

    protected void Start() {
        if (m_lightShaftCone != null) {
            Mesh mesh = m_lightShaftCone.GetComponent<MeshFilter>().mesh;
            if (mesh != null) {
                Vector3[] vertices = mesh.vertices;
                // f is the cone's full width per unit of length at m_maxFov, so x and y scale by f
                // times m_maxRange and z by m_maxRange alone. With 140 degrees, f = 2·tan(70°) ≈
                // 5.49.
                float f = Mathf.Tan(m_maxFov * 0.5f * Mathf.Deg2Rad) * 2.0f;
                for (int i = 0; i < mesh.vertexCount; i++) {
                    // scale local vertices to max light range
                    vertices[i] = new Vector3(vertices[i].x * f * m_maxRange, vertices[i].y * f * m_maxRange, vertices[i].z * m_maxRange);
                }

                // precompute mesh bounds so that it always gets gizmo renders even when not visible to main camera
                Bounds bounds = new Bounds();
                // Starting from an inverted box (min at +infinity, max at -infinity) means the
                // first Encapsulate sets both corners to that vertex.
                bounds.SetMinMax(s_infinityVector, -s_infinityVector);
                for (int i = 0; i < mesh.vertexCount; i++) {
                    bounds.Encapsulate(vertices[i]);
                }
                // With no vertices the bounds would stay inverted at infinity.
                if (vertices.Length == 0) {
                    // this shouldn't happen normally
                    bounds.SetMinMax(Vector3.zero, Vector3.zero);
                }
                mesh.bounds = bounds;
            }
        }
    }

    protected void Update() {
        if (m_lightShaftCone != null) {
            // visualize at maximum range
            JALTAVELDebug.DrawBounds(m_lightShaftCone.renderer.bounds, Color.red);
        }

        float p = m_maxDistance;
        Vector3 dfwd = transform.forward;
        dfwd.z = 0;
        RaycastHit hitInfo;
        // Only the local owner casts the ray. Network players' lights keep p at m_maxDistance, so
        // they settle at m_minFov and m_maxRange.
        if (m_owned) {
            if (Physics.Raycast(transform.position, dfwd, out hitInfo, float.PositiveInfinity, kJALTAVELBeamRaycastLayers)) {
                // Flooring at m_minDistance keeps p inside the remap input range. With the
                // defaults and a linear remap, a hit at 11 units targets fov 110 and range 10.5.
                p = Mathf.Max(hitInfo.distance, m_minDistance);
            }
        }

        // interpolate towards this
        float lfov = JALTAVELMath.RemapClamp(p, m_minDistance, m_maxDistance, m_maxFov, m_minFov);
        // Integrating toward the target, instead of assigning it, smooths jumps when the ray hits
        // or misses an edge.
        m_fov = JALTAVELMath.IntegrateAccurate(m_fov, lfov, m_integrationSpeed, Time.deltaTime);
        float lrange = JALTAVELMath.RemapClamp(p, m_minDistance, m_maxDistance, m_minRange, m_maxRange);
        m_range = JALTAVELMath.IntegrateAccurate(m_range, lrange, m_integrationSpeed, Time.deltaTime);

        // update light
        light.spotAngle = m_fov;
        light.range = m_range;

        // update shader
        if (m_lightShaftCone != null && light != null && light.type == LightType.Spot) {
            m_lightShaftCone.renderer.material.SetFloat("_BeamLength", light.range);
            // This is the same full-width slope as f in Start, taken from the current spot angle,
            // so the shader can narrow the cone inside the mesh built at the maximum.
            float sv = Mathf.Tan(light.spotAngle * 0.5f * Mathf.Deg2Rad) * 2;
            m_lightShaftCone.renderer.material.SetFloat("_SlopeValue", sv);
            m_lightShaftCone.renderer.material.SetFloat("_StartRadius", m_startRadius);

            // visualize
            JALTAVELDebug.DrawBounds(m_lightShaftCone.renderer.bounds, Color.red);
        }
    }
}
