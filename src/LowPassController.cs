/*
 * Sets a low-pass filter's cutoff every frame from the distance between this object and the audio
 * listener under the main camera. The distance range is mapped linearly onto the cutoff range.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Audio/LowPassController")]
public class LowPassController : JALTAVELMonoBehaviour 
{
	public Range m_distanceRange;
	public Range m_cutoffRange;

	protected AudioLowPassFilter m_filter;
	protected AudioListener m_listener;

	public Range distanceRange 
	{
		set { m_distanceRange = value; }
	}

	public Range cutoffRange 
	{
		set { m_cutoffRange = value; }
	}
	
	protected void Start()
	{
		m_filter = GetComponent<AudioLowPassFilter>();
		m_listener = Camera.main.GetComponentInChildren<AudioListener>();
	}
	
	protected void Update()
	{		
		// The filter and listener are looked up only once, in Start, so if either was missing then
		// nothing happens here.
		if (m_filter != null && m_listener != null)
		{
			float distance = Vector3.Distance(m_listener.transform.position, transform.position);
			// t is not clamped, so it can leave 0..1; Mathf.Lerp clamps it. With range 2..10 and
			// distance 12 it is 1.25.
			float t = (distance - m_distanceRange.min) / (m_distanceRange.max - m_distanceRange.min);
			float cutoff = Mathf.Lerp(m_cutoffRange.min, m_cutoffRange.max, t);
			
			m_filter.cutoffFrequency = cutoff;
		}
	}
}
