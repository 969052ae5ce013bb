/*
 * Sets the start time of the default clip's state, either a fixed value or a random point within
 * its length, then plays the animation once at Start.
 */
using UnityEngine;
// Forces the object's animation to play the animation if everything else fails
[AddComponentMenu("Scripts/Properties/AnimationForcer")]
public class AnimationForcer : MonoBehaviour
{
    public float m_animationStartTime;
    public bool m_randomizeStartTime;
    private void Start()
    {
        if (animation != null)
        {
            AnimationState state = animation[animation.clip.name];
            if (state != null)
            {
                if (m_randomizeStartTime)
                {
                    // The float overload of Random.Range includes both ends, so the start can fall
                    // exactly at the clip's end.
                    state.time = UnityEngine.Random.Range(0, state.length);
                }
                else
                {
                    state.time = m_animationStartTime;
                }
            }
            animation.Play();
        }
    }
}
