/*
 * Each LateUpdate queues a skybox mesh, scaled by 1000 and centred on this object without
 * rotation, on the Reflection layer for this object's camera only.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParaboloidSkybox : MonoBehaviour {
  public Mesh m_skyboxMesh;
  public Material m_skyboxMaterial;

  protected void LateUpdate() {
    Matrix4x4 matrix = Matrix4x4.TRS(transform.position, Quaternion.identity,
        Vector3.one * 1000.0f);
    Graphics.DrawMesh(m_skyboxMesh, matrix, m_skyboxMaterial,
        LayerMask.NameToLayer("Reflection"), camera);
  }
}
