using UnityEngine;
// Use this to receive animation events from a Model while delegating them to parent bones
[AddComponentMenu("Scripts/Properties/AnimationEventDelegator")]
public class AnimationEventDelegator : JALTAVELMonoBehaviour
{
    /// <summary>
    /// Called by animation events on the model.
    /// </summary>
    public void OnAnimationEvent(string parameters)
    {
        DelegateAnimationEvent(parameters);
    }
    private void DelegateAnimationEvent(string parameters)
    {
        // The event is sent to every ancestor, each with its own SendMessage, so more than one
        // receiver up the chain may handle it.
        Transform pt = transform.parent;
        while (pt != null)
        {
            pt.SendMessage("OnAnimationEvent", parameters, SendMessageOptions.DontRequireReceiver);
            pt = pt.parent;
        }
    }
}
