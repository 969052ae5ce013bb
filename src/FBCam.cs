using UnityEngine;

public class FBCam : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnPostRender()
	{
		RTCam cam = transform.GetComponentInChildren<RTCam>();
		RenderTexture RT = cam.m_RT;

		RenderTexture renderOnscreen = null;
		// A null destination makes Blit draw to the screen. The contents are discarded afterwards
		// so the texture is not kept between frames.
		Graphics.Blit(RT, renderOnscreen);
		
		RT.DiscardContents();
	}
}
