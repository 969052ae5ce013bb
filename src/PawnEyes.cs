/*
 * Gives a Pawn on the same object its own camera and keeps it attached to a body part. Each Update
 * first lazily creates the camera, then checks where it should sit. The target is the head bone,
 * or, when m_attachToFireEffect is set and the pawn holds a weapon, the first attachment's effects
 * bone or the weapon itself. The camera is reparented only when that target changes.
 */
using UnityEngine;

public class PawnEyes : JALTAVELMonoBehaviour {

  public bool m_attachToFireEffect = false;

  protected Pawn m_pawn;
  protected Camera m_eyesCamera;

  protected Transform m_cachedEffectLocation;
  protected Transform m_cachedParent;
  
  public Camera eyesCamera { get { return m_eyesCamera; } }

  protected void GetRequiredComponents() {
    if (m_pawn == null) {
      m_pawn = GetComponent<Pawn>();
    }
    if (m_pawn != null && m_eyesCamera == null) {
      GameObject cameraObj = new GameObject("PawnEyes");
      if (cameraObj != null) {
        // DontSave keeps the generated camera object out of saved scenes.
        cameraObj.hideFlags = HideFlags.DontSave;

        m_eyesCamera = cameraObj.AddComponent<Camera>();
        m_eyesCamera.hideFlags = HideFlags.DontSave;
        m_eyesCamera.nearClipPlane = 0.01f;
        // Depth −5 makes this camera render before any camera with a higher depth.
        m_eyesCamera.depth = -5;
      }
    }
  }

  protected void CheckCameraLocationChanged() {
    Transform effectLocation = null;
    if (m_attachToFireEffect && m_pawn != null && m_pawn.weapon != null) {
      WeaponAttachment attachment = m_pawn.weapon.firstAttachment;
      if (attachment != null) {
        effectLocation = attachment.effectsBone;
      } else {
        effectLocation = m_pawn.weapon.transform;
      }
    } else {
      effectLocation = m_pawn.headBone;
    }

    // Comparing with m_cachedParent means the local pose is reset only on a change of target, not
    // every frame.
    if (effectLocation != m_cachedParent && m_eyesCamera != null) {
      Vector3 eulers = m_pawn.transform.localRotation.eulerAngles;

      m_eyesCamera.transform.parent = effectLocation;
      m_eyesCamera.transform.localPosition = Vector3.zero;
      // Yaw is zeroed, so only the pitch and roll of the pawn's local rotation are copied onto the
      // camera.
      eulers.y = 0;
      m_eyesCamera.transform.localRotation = Quaternion.Euler(eulers);

      m_cachedParent = effectLocation;
    }
  }

  protected void Update() {
    GetRequiredComponents();
    CheckCameraLocationChanged();
  }
}
