/*
 * Marks ladder exits. When the object is selected in the editor, it draws arrows showing which
 * sides, per m_canExitRight and m_canExitLeft, can be left from.
 */
using UnityEngine;


[AddComponentMenu("Scripts/GameObjects/Volumes/LadderExitVolume")]

public class LadderExitVolume : JALTAVELVolume {

	public bool m_canExitRight = true;
	public bool m_canExitLeft = true;

    protected override void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();

        Matrix4x4 pushMatrix = transform.localToWorldMatrix;
        Vector4 col0 = pushMatrix.GetColumn(0);
        Vector4 col1 = pushMatrix.GetColumn(1);
        Vector4 col2 = pushMatrix.GetColumn(2);

        Vector3 axis0 = new Vector3(col0.x, col0.y, col0.z);
        Vector3 axis1 = new Vector3(col1.x, col1.y, col1.z);
        Vector3 axis2 = new Vector3(col2.x, col2.y, col2.z);
        // The column lengths are the object's world scale, taken as the box size. Normalizing the
        // axes afterward leaves a scale-free matrix, so arrows keep unit length.
        Vector3 extents = new Vector3(axis0.magnitude, axis1.magnitude, axis2.magnitude);

        axis0.Normalize();
        axis1.Normalize();
        axis2.Normalize();

        pushMatrix.SetColumn(0, new Vector4(axis0.x, axis0.y, axis0.z, col0.w));
        pushMatrix.SetColumn(1, new Vector4(axis1.x, axis1.y, axis1.z, col1.w));
        pushMatrix.SetColumn(2, new Vector4(axis2.x, axis2.y, axis2.z, col2.w));
        
        Gizmos.matrix = pushMatrix;
        float halfHeight = (extents.y * 0.5f);
        // Arrows are spaced 0.5 apart over the height. A height of 4 gives halfHeight 2, nArrows 3
        // and rows from -1.5 to 1.5, seven in all. At a height of 0.4, nArrows is -1 and none are
        // drawn.
        int nArrows = (Mathf.RoundToInt(halfHeight / 0.5f) - 1);
        float max = 0.5f * nArrows;
        for(float x = -max; x <= max; x += 0.5f)
        {
            // Starting points sit 0.25 inside each side, and arrows point outward, one unit long.
            Vector3 point = new Vector3(extents.x * 0.5f - 0.25f, x, 0);
            Vector3 point2 = new Vector3(-extents.x * 0.5f + 0.25f, x, 0);

            if(m_canExitRight)
            {
                JALTAVELDebug.DrawGizmoDirectionalArrow(point, point + Vector3.right, 0.1f, new Color(0f, 0.5f, 0.8f, 0.98f), false, false);
            }

            if(m_canExitLeft)
            {
                JALTAVELDebug.DrawGizmoDirectionalArrow(point2, point2 - Vector3.right, 0.1f, new Color(0f, 0.5f, 0.8f, 0.98f), false, false);
            }
        }
        // Restored so later gizmos are not drawn in this object's space.
        Gizmos.matrix = Matrix4x4.identity;
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Gizmos.DrawIcon(transform.position, "LadderExitVolumeIcon.tga");
    }
}
