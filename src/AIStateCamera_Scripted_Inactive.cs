/*
 * Clears the aim once, ends its script one frame later, and ignores every AI event.
 */
using System.Collections;

public class AIStateCamera_Scripted_Inactive : AIStateScripted
{
    protected override IEnumerator Script()
    {
        ClearAim();

        yield return 0;
    }
    
    public override void NotifyAIEvent(AIManager.AIEventType type, UnityEngine.GameObject instigator)
    {
    }
}
