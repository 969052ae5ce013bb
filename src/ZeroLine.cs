/*
 * Every frame, in the editor too, snaps z back to zero once it moves past 0.001.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ZeroLine : JALTAVELMonoBehaviour {

    void Update()
    {
        Vector3 zeroPos = transform.position;

        if (Mathf.Abs(zeroPos.z) > 0.001f)
        {
            zeroPos.z = 0.0f;
            transform.position = zeroPos;
        }
    }
}
