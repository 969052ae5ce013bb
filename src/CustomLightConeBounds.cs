using UnityEngine;

/// <summary>
/// Manual BB calculation for the light cone mesh. no bones
/// </summary>
public class CustomLightConeBounds : JALTAVELMonoBehaviour
{
    static Vector3 s_infinityVector = new Vector3( float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity );

    // Use this for initialization
    protected void Start()
    {
        // rewrite bb calculation for the mesh
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        if( mesh != null )
        {
            Vector3[] verts = mesh.vertices;
            float slopeValue = renderer.material.GetFloat( "_SlopeValue" );
            float beamLength = renderer.material.GetFloat( "_BeamLength" );
            for( int i = 0; i < mesh.vertexCount; ++i )
            {
                // The bounds follow the shader's scaling: x and y by slope times beam length, z by
                // beam length, e.g. slope 0.5 and length 10 turn (1,1,1) into (5,5,10).
                verts[i] = new Vector3( verts[i].x * slopeValue * beamLength, verts[i].y * slopeValue * beamLength, verts[i].z * beamLength );
            }

            Bounds bb = new Bounds();
            // Starting from the whole space, Encapsulate cannot shrink the box, so these bounds
            // stay infinite whatever the vertices are.
            bb.SetMinMax( -s_infinityVector, s_infinityVector );

            for( int i = 0; i < mesh.vertexCount; ++i )
            {
                bb.Encapsulate( verts[i] );
            }

            // An empty mesh gets zero-sized bounds at the origin instead.
            if( verts.Length == 0 )
            {
                bb.SetMinMax( Vector3.zero,  Vector3.zero );
            }

            mesh.bounds = bb;
        }
    }

    protected void Update()
    {
        JALTAVELDebug.DrawBounds( renderer.bounds, Color.red );
    }
}
