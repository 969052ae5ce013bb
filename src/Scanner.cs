/*
 * For m_scanTime seconds, finds non-trigger colliders that carry a GravityBeamAffector inside a
 * sphere around this object, and overlays each mesh of their root objects with a copy drawn in
 * m_highLightMaterial. Update runs the scan, then fades each overlay's _TintColor alpha in and out
 * and pulses its _ExtrusionAmount. Overlays are parented to the scanned renderers and tracked in
 * m_highLightObjects, so they are destroyed along with this object. The object destroys itself
 * once scanning has stopped and every overlay has faded to zero.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Weapons/Scanner")]
public class Scanner : JALTAVELMonoBehaviour {
    /// <summary>
    /// Pairs an overlay object with its creation time, which its fade is measured from.
    /// </summary>
    protected class HighLightInfo {
        public GameObject m_go;
        public float m_startTime;
    }

    public Material m_highLightMaterial;
	public float m_scanTime = 4f;
	public Transform m_scanningSphere;
    public float m_glowTime = 4f;
    public float m_fadeSpeedScale = 0.5f;
    protected System.Collections.Generic.List<HighLightInfo> m_highLightObjects = new System.Collections.Generic.List<HighLightInfo>();
    /// <summary>
    /// Root objects already overlaid. A root is added once per overlay made, and a root with no
    /// eligible renderer is never added, so it is examined again on every scan frame.
    /// </summary>
    protected System.Collections.Generic.List<GameObject> m_highLightedObjects = new System.Collections.Generic.List<GameObject>();

    protected void SpawnMesh(GameObject go) {
        if( go != null ) {
            // Check if the go has already been highlighted...
            foreach( GameObject hlgo in m_highLightedObjects ) {
                if( hlgo == go ) {
                    return;
                }
            }

            // Get all renderers
            Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
            for( int i = 0; i < renderers.Length; i++ ) {
                // Check if we've got a particle shader in there
                Material[] materials = renderers[i].materials;
                bool bhasParitcles = false;
                for( int m = 0; m < materials.Length; m++ ) {
                    Material mat = materials[m];
                    // A renderer is skipped if any of its materials uses a shader whose name
                    // contains "Particles/".
                    if( mat.shader.name.Contains( "Particles/" ) ) {
                        bhasParitcles = true;
                    }
                }
                if( bhasParitcles ) {
                    continue;
                }

                // Make sure we're not a ParticleSystem
                ParticleRenderer pr = SafeCast<ParticleRenderer>( renderers[i] );
                if( pr != null ) {
                    continue;
                }

                // Only mesh and skinned mesh renderers get an overlay
                if( SafeCast<MeshRenderer>( renderers[i] ) == null && SafeCast<SkinnedMeshRenderer>( renderers[i] ) == null ) {
                    continue;
                }

                // Create a GameObject to sit on the mesh
                GameObject meshGo = new GameObject( "ScannerDisplay_" + go.name);
                MeshRenderer mr = SafeCast<MeshRenderer>( renderers[i] );
                if( mr != null ) {
                    MeshFilter mf = mr.GetComponent<MeshFilter>();
                    if( mf != null ) {
                        MeshFilter meshFilter = meshGo.AddComponent<MeshFilter>();
                        // The overlay reuses the source mesh, and at zero local offset under the
                        // source transform it sits exactly on it.
                        meshFilter.mesh = mf.mesh;
                    }

                    // Add it at the same spot
                    MeshRenderer renderer = meshGo.AddComponent<MeshRenderer>();
                    renderer.castShadows = false;
                    renderer.receiveShadows = false;
                    
                    // Set the highlight material with a unique instance of it
                    renderer.material = new Material( m_highLightMaterial );
                    
                    // Transform with the mesh
                    meshGo.transform.parent = mr.transform;
                } else {
                    SkinnedMeshRenderer smr = SafeCast<SkinnedMeshRenderer>( renderers[i] );
                    if( smr != null ) {
                        SkinnedMeshRenderer renderer = meshGo.AddComponent<SkinnedMeshRenderer>();
                        renderer.castShadows = false;
                        renderer.receiveShadows = false;
                        renderer.material = new Material( m_highLightMaterial );
                        renderer.quality = smr.quality;
                        renderer.updateWhenOffscreen = smr.updateWhenOffscreen;
                        // Sharing the skinned mesh and the bone array makes the overlay deform
                        // with the original's animation.
                        renderer.sharedMesh = smr.sharedMesh;
                        renderer.bones = smr.bones;

                        meshGo.transform.parent = smr.transform;
                    }
                }

                meshGo.transform.localPosition = Vector3.zero;
                meshGo.transform.localRotation = Quaternion.identity;
                meshGo.transform.localScale = Vector3.one;

                HighLightInfo info = new HighLightInfo();
                info.m_go = meshGo;
                info.m_startTime = Time.time;
                m_highLightObjects.Add( info );
                m_highLightedObjects.Add( go );
            }
        }
    }

    protected override void OnJALTAVELDestroy(bool doEffects) {
        base.OnJALTAVELDestroy( doEffects );
        foreach( HighLightInfo info in m_highLightObjects ) {
            JALTAVELMonoBehaviour.JALTAVELDestroy( info.m_go );
        }
    }

    protected void Update() {
        if( m_scanTime > 0f ) {
            // The radius is half the scanning sphere's world x scale; for example, a scale of 6
            // gives a radius of 3.
            Collider[] colliders = Physics.OverlapSphere( transform.position, m_scanningSphere.transform.lossyScale.x * 0.5f );
            foreach( Collider collider in colliders ) {
                GravityBeamAffector gravComp = collider.GetComponent<GravityBeamAffector>();
                if( gravComp != null && !collider.isTrigger ) {
                    // The whole root hierarchy is overlaid, not only the collider's own object.
                    SpawnMesh( collider.transform.root.gameObject );
                }
            }
            m_scanTime -= Time.deltaTime;
        } else {
            m_scanningSphere.gameObject.active = false;
            // Setting exactly 0 matters because the self-destroy test below compares m_scanTime
            // with 0.
            m_scanTime = 0f;
        }

        // bFinished stays true when there are no overlays, or when every overlay is gone or at
        // zero alpha.
        bool bFinished = true;
        foreach( HighLightInfo info in m_highLightObjects ) {
            if( info.m_go == null ) {
                continue;
            }

            Color fadeColor = info.m_go.renderer.material.GetColor( "_TintColor" );
            float elapsedTime = Time.time - info.m_startTime;
            if( elapsedTime < m_glowTime ) {
                // Mathf.Lerp clamps its factor to 0..1, and elapsed time is used directly as that
                // factor. So alpha rises to 80/255 over the first second and holds until
                // m_glowTime. It then falls over 1 / m_fadeSpeedScale seconds, which is 2 seconds
                // at the default 0.5.
                fadeColor.a = Mathf.Lerp( 0f, 80f / 255f, elapsedTime );
            } else {
                fadeColor.a = Mathf.Lerp( 80f / 255f, 0f, (elapsedTime - m_glowTime) * m_fadeSpeedScale );
            }

            if( fadeColor.a > 0 ) {
                bFinished = false;
            }

            // Update renderer
            info.m_go.renderer.material.SetColor( "_TintColor", fadeColor );
            // Extrusion swings between 0 and 0.05 and repeats about every 0.63 seconds (π / 5).
            info.m_go.renderer.material.SetFloat( "_ExtrusionAmount", Mathf.Abs( Mathf.Cos( Time.time * 5f ) ) * 0.05f );
        }

        // Destroy if we've finished scanning and lit all our objects
        if( bFinished && m_scanTime == 0f ) {
            JALTAVELMonoBehaviour.JALTAVELDestroy( gameObject );
        }
    }
}
