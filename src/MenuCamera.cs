/*
 * After the menu camera renders, runs UberPostProcess on a child RTCamera's colour texture and
 * then clears that reference. It also records each pass's real time in a 60-entry ring buffer,
 * where index 59 wraps to 0.
 */
using UnityEngine;

public class MenuCamera : MonoBehaviour {

    float[] m_timeDelta = new float[60];
    int m_timeIndex = 0;

	void OnPostRender()
	{
		RTCamera rtCamera = transform.GetComponentInChildren<RTCamera>();
		if (rtCamera != null)
		{
			float t0 = Time.realtimeSinceStartup;

            UberPostProcess postProcess = GetComponent(typeof(UberPostProcess)) as UberPostProcess;
            if(postProcess != null && rtCamera.m_colorTexture)
            {
                postProcess.MyOnRenderImage(rtCamera.m_colorTexture, null);
            }

			rtCamera.m_colorTexture = null;
            
            m_timeDelta[m_timeIndex]= Time.realtimeSinceStartup - t0;

            m_timeIndex = (m_timeIndex + 1) % m_timeDelta.Length;
		}
	}

}
