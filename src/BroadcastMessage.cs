/*
 * Sends the configured message name down the target object's hierarchy when SendMessage is called,
 * and skips empty names.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GameObjects/LevelDesign/BroadcastMessage")]
public class BroadcastMessage : JALTAVELMonoBehaviour
{
	public GameObject TargetObject;
	public string MessageToBroadcast; 
	
	public void SendMessage()
	{
		if(MessageToBroadcast != string.Empty) {
			TargetObject.BroadcastMessage(MessageToBroadcast);
		}
	}
}
