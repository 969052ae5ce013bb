/*
 * On death, broadcasts m_MessageToBroadcast to each listed target and notifies the level script of
 * m_eventName when it is not empty. It then destroys its own gameObject with the effects flag set.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Properties/OnDeathDestroyer")]
public class OnDeathDestroyer : Hittable
{
	public string m_eventName;
	public GameObject[] m_MessageTargets;
	public string       m_MessageToBroadcast;
	
	public override void Died ()
	{
		base.Died ();
		
		if (m_MessageTargets != null)
		{
			foreach(GameObject obj in m_MessageTargets)
				obj.BroadcastMessage(m_MessageToBroadcast);
		}
		
		if (m_eventName != string.Empty)
			levelScript.NotifyEvent(gameObject, m_eventName);
		
		JALTAVELDestroy(gameObject, true);
	}
}
