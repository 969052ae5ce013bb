/*
 * Passes a named event to the level script, with this object as sender.
 */
using UnityEngine;

public class LevelScriptNotifier : JALTAVELMonoBehaviour
{
    public void SendEventToLevelScript(string evt){
        levelScript.NotifyEvent( gameObject, evt );
    }
}
