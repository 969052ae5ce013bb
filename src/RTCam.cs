using UnityEngine;

public class RTCam : MonoBehaviour
{
	public RenderTexture m_RT;

	// Use this for initialization
	void Start ()
	{
		// The size is fixed at 2560x1536 with a 24-bit depth buffer, no matter what the screen
		// resolution is.
		m_RT = new RenderTexture(2560, 1536, 24, RenderTextureFormat.ARGB32);
		camera.SetTargetBuffers(m_RT.colorBuffer, m_RT.depthBuffer);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
