/*
 * Plays a creak when a joint stops bending. Each frame it compares the angle between this object
 * and its connected body with the angle from the previous frame. When a growing angle starts to
 * shrink, it plays the sound at a volume scaled by the peak angle. Retriggers are held off for a
 * minimum delay.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Audio/PhysicsJointSound")]
public class PhysicsJointSound : JALTAVELMonoBehaviour
{
	public SingleSound m_jointSound;
	public Range m_angleRange = new Range(10, 90);
	
	protected Joint m_joint;
	protected bool m_bending;
	protected float m_lastAngle;
	protected float m_startTime;
	public float m_minRetriggerDelay = 0.3f;
	protected override void Awake ()
	{
		m_joint = GetComponent<Joint>();
		m_bending = false;
		m_lastAngle = 0.0f;
		m_startTime = 0.0f;
	}
	
	protected void Update()
	{
		if (m_joint != null && m_joint.connectedBody != null)
		{
			float angle = Quaternion.Angle(transform.rotation, m_joint.connectedBody.transform.rotation);		
			
			// Reaching this branch means the angle peaked last frame, so the stored m_lastAngle is
			// that peak when PlaySound reads it.
			if (m_bending && angle < m_lastAngle)
			{
		        PlaySound();
				m_bending = false;
			}
			else if (! m_bending && angle > m_lastAngle)
			{
				m_bending = true;
			}
			m_lastAngle = angle;
		}
	}
	
	private void PlaySound()
	{
		// Fast exit for cheap stuff.
		if (Time.time < m_startTime + m_minRetriggerDelay)
		{
			return;
		}
		
        if (m_lastAngle >= m_angleRange.min)
        {            
            float volume = 1.0f;
			float delta = m_angleRange.m_max - m_angleRange.m_min;
			if (delta > 0)
			{
	            // With the range 10 to 90, a peak of 50 gives (50 - 10) / 80 = 0.5. The volume
	            // never falls below 0.1, and peaks under 10 play nothing.
	            volume = Mathf.Clamp((m_lastAngle - m_angleRange.m_min) / delta, 0.1f, 1.0f);
			}
			
			m_jointSound.sound.Play(gameObject, volume);
			m_startTime = Time.time;
        } 		
	}
}
