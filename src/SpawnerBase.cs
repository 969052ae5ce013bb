/*
 * Instantiates with reuse. Transforms handed to CollectObject are stacked, and SmartInstantiate
 * takes the most recently collected one before cloning the prefab. Any result's Killer is given
 * this spawner as its collector.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpawnerBase : JALTAVELMonoBehaviour
{
	private System.Collections.Generic.LinkedList<Transform> m_collectedObjects = new System.Collections.Generic.LinkedList<Transform>();
	
    protected UnityEngine.Object SmartInstantiate(Transform objToInstantiate,
            Vector3 pos, Quaternion rot) {
        Transform result = null;
        // Entries that compare equal to null, which includes destroyed objects, are discarded
        // until a live one is found or the list is empty.
        while (result == null && m_collectedObjects.Count > 0) {
            result = m_collectedObjects.Last.Value;
            m_collectedObjects.RemoveLast();
        }
        if (result != null) {
            result.gameObject.SetActiveRecursively(true);
            result.transform.position = pos;
            result.transform.rotation = rot;
            // Re-sends Start to the whole hierarchy so reused components run their setup again.
            result.BroadcastMessage("Start", SendMessageOptions.DontRequireReceiver);
        } else {
            result = (Transform)Instantiate(objToInstantiate, pos, rot);
        }
        Killer killer = result.GetComponent<Killer>();
        if (killer) {
            killer.collector = gameObject;
        }
        return result;
    }

    protected void CollectObject(Transform obj) {
        m_collectedObjects.AddLast(obj);
    }
}
