using UnityEngine;

/// <summary>
/// Manual BB calculation for the light cone mesh. no bones
/// </summary>
public class CustomLightConeBounds : JALTAVELMonoBehaviour
{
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
            // Start from the first vertex so Encapsulate grows the box to fit the vertices.
            if( verts.Length > 0 )
            {
                bb = new Bounds( verts[0], Vector3.zero );
            }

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
