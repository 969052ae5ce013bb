/*
 * Spawns the Trash001 resource at SpawnFromObject's position once every m_Interwall seconds, in an
 * endless loop started from Start.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/GameObjects/LevelDesign/SpawnObject")]
public class SpawnObject: JALTAVELMonoBehaviour {
    public GameObject SpawnFromObject;
    public float m_Interwall = 1.0f;
    void Start()
    {
        StartCoroutine(Wait());
    }

    public void DeActivate()
    {
    }

    IEnumerator Wait()
    {
        while (true)
        {
            Instantiate(Resources.Load("Trash001"),this.SpawnFromObject.transform.position,Quaternion.identity);
            // The first spawn happens immediately, and the wait comes after each one.
            yield return new WaitForSeconds(this.m_Interwall);
        }
    }
    void OnDrawGizmos()
    {
        // Marks the spawner in the editor's Scene view.
        Gizmos.DrawSphere(transform.position,0.5f);
    }
}
