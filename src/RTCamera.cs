/*
 * Redirects the attached camera into temporary render textures that are requested anew before each
 * cull, and publishes them to shaders as global textures. When the hardware has a depth render
 * texture format, the camera draws colour into one texture and depth into another. Otherwise it
 * draws into a colour texture with its own depth buffer, and a 1 by 1 texture cleared to white is
 * bound under the depth name. The depth texture is released after each render, while the colour
 * texture lives until the next frame's CreateTextures or until OnDisable. Each frame is also
 * timed, and every 60 frames median timings and the frame rate are logged.
 */
using System;
using UnityEngine;

//
// Camera that renders into temporary color and depth render textures
//

public class RTCamera : JALTAVELMonoBehaviour
{
	/// <summary>
	/// Both textures come from RenderTexture.GetTemporary and are returned with ReleaseTemporary.
	/// </summary>
	public RenderTexture m_colorTexture;
	public RenderTexture m_depthTexture;
	public string m_colorTexturePropertyName = "_CustomColorTexture";
	/// <summary>
	/// Set in Start; it chooses between the two texture layouts in CreateTextures, OnPreCull and
	/// OnPreRender.
	/// </summary>
	private bool m_depthTextureSupported;

	//
	// Timing
	//
	private float[] m_timeDelta = new float[60];
	/// <summary>
	/// Ring buffers of 60 frames: during a frame a slot holds a start timestamp, which OnPostRender
	/// replaces with the elapsed time.
	/// </summary>
	private float[] m_timeDelta2 = new float[60];
	private int m_timeIndex;
	private float m_time;

	//
	// Methods
	//

	private void Start()
	{
		// Is the depth RT format supported by the target hardware?
		this.m_depthTextureSupported = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth);
	}

	private void CreateTextures()
	{
		// Height is the screen height capped by the profile's pixel scale, then raised to at least
		// 360; width keeps the screen aspect, is rounded up to a multiple of 16 and is never below
		// the height. With a 1366 by 768 screen and a pixel scale of 360, h is 360, 1366 * 360 /
		// 768 is 640.3, divided by 16 is 40.02, ceil gives 41, so w is 656.
		int h = Screen.height;
		if ((gameManager != null) && (gameManager.playerProfile != null))
		{
			h = Mathf.Min(gameManager.playerProfile.settings.m_pixelScale, h);
		}

		h = Mathf.Max(h, 360);
		int w = Mathf.Max((int)Mathf.Ceil((float)Screen.width * (float)h / (float)Screen.height / 16f) * 16, h);

		// The colour texture from the previous frame is still held here, because OnPostRender
		// releases only depth, so it is returned before new textures are requested.
		if ((this.m_colorTexture != null) || (this.m_depthTexture != null))
		{
			// release temporary textures
			base.camera.targetTexture = null;
			this.DestroyTextures();
		}

		if (this.m_depthTextureSupported)
		{
			//
			// Level 2 (Depth and color can be fetched)
			//

			// Create new color texture
			this.m_colorTexture = RenderTexture.GetTemporary(w, h, 0, RenderTextureFormat.ARGB32);
			if (this.m_colorTexture == null)
			{
				Debug.Log("ColorTexture constructor failed");
			}
			else
			{
				this.m_colorTexture.filterMode = FilterMode.Point;
				this.m_colorTexture.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSave;
			}

			// Create new texture
			this.m_depthTexture = RenderTexture.GetTemporary(w, h, 24, RenderTextureFormat.Depth);
			if (this.m_depthTexture == null)
			{
				Debug.Log("DepthTexture constructor failed");
			}
			else
			{
				this.m_depthTexture.filterMode = FilterMode.Point;
				this.m_depthTexture.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSave;
			}
		}
		else
		{
			this.DestroyTextures();

			//
			// Level 1 (No depth fetch)
			//

			// Create new texture
			this.m_colorTexture = RenderTexture.GetTemporary(w, h, 32, RenderTextureFormat.ARGB32);
			this.m_colorTexture.filterMode = FilterMode.Point;
			this.m_colorTexture.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSave;

			this.m_depthTexture = RenderTexture.GetTemporary(1, 1, 0);
			if ((this.m_depthTexture == null) || !this.m_depthTexture.IsCreated())
			{
				// Depth texture does not exist!
				Debug.Log("FakeDepthTexture constructor failed");
			}
			else
			{
				this.m_depthTexture.filterMode = FilterMode.Point;
				this.m_depthTexture.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSave;
			}
		}
		// Shaders read the textures through these global names; OnEnable resets the colour name to
		// its default when it is empty.
		this.m_colorTexture.SetGlobalShaderProperty(m_colorTexturePropertyName);
		this.m_depthTexture.SetGlobalShaderProperty("_CustomDepthTexture");

		if ((this.m_colorTexture == null) || (this.m_depthTexture == null))
		{
			Debug.Log("RenderTextures haywire ct " + (this.m_colorTexture ? "" + this.m_colorTexture.GetNativeTextureID() : "null") + " dt " + (this.m_depthTexture ? "" + this.m_depthTexture.GetNativeTextureID() : "null"));
		}
	}

	protected void OnEnable()
	{
		if (this.m_colorTexturePropertyName == string.Empty)
		{
			this.m_colorTexturePropertyName = "_CustomColorTexture";
		}
		base.camera.depthTextureMode = DepthTextureMode.None; // Important! Clear depth flags or otherwise depth RT may not be detached.
		base.camera.targetTexture = null;

		// Statistics
		this.m_time = Time.realtimeSinceStartup;
	}

	protected void OnPreCull()
	{
		// The frame start is stamped before CreateTextures, so the measured time includes texture
		// allocation.
		this.m_timeDelta[this.m_timeIndex] = Time.realtimeSinceStartup;
		this.CreateTextures();
		if (this.m_depthTextureSupported && this.m_colorTexture && this.m_depthTexture)
		{
			// Render into the color buffer of the color texture and the depth buffer of the depth texture
			base.camera.SetTargetBuffers(this.m_colorTexture.colorBuffer, this.m_depthTexture.depthBuffer);
		}
		else
		{
			// Render into the color texture only
			base.camera.targetTexture = this.m_colorTexture;
		}
	}

	protected void OnPreRender()
	{
		this.m_timeDelta2[this.m_timeIndex] = Time.realtimeSinceStartup;
		if (!this.m_depthTextureSupported && (this.m_depthTexture))
		{
			// Clear depth
			RenderTexture.active = this.m_depthTexture;
			// Fills the 1 by 1 depth texture with white, then restores the colour texture as the
			// active target for the camera's render.
			GL.Clear(false, true, new Color(1f, 1f, 1f, 1f));
			RenderTexture.active = this.m_colorTexture;
		}
	}

	protected void OnPostRender()
	{
		if (this.m_depthTexture)
		{
			// Depth is released right after rendering; the colour texture stays bound until
			// CreateTextures or OnDisable returns it.
			RenderTexture.ReleaseTemporary(this.m_depthTexture);
			this.m_depthTexture = null;
		}

		// Statistics
		this.m_timeDelta[this.m_timeIndex] = Time.realtimeSinceStartup - this.m_timeDelta[this.m_timeIndex];
		this.m_timeDelta2[this.m_timeIndex] = Time.realtimeSinceStartup - this.m_timeDelta2[this.m_timeIndex];
		// When the index wraps to 0, all 60 slots hold fresh durations, so the median is
		// sortTimes[30] of a sorted copy.
		this.m_timeIndex = (this.m_timeIndex + 1) % this.m_timeDelta.Length;
		if (this.m_timeIndex == 0)
		{
			float[] sortTimes = new float[60];
			for (int i = 0; i < this.m_timeDelta.Length; i++)
			{
				sortTimes[i] = this.m_timeDelta[i];
			}
			Array.Sort(sortTimes);
			float time = sortTimes[sortTimes.Length / 2] * 1000000.0f;
			for (int i = 0; i < this.m_timeDelta2.Length; i++)
			{
				sortTimes[i] = this.m_timeDelta2[i];
			}
			Array.Sort(sortTimes);
			float time2 = sortTimes[sortTimes.Length / 2] * 1000000.0f;
			float curTime = Time.realtimeSinceStartup;
			// The seconds elapsed since the previous log cover 60 frames, so frames per second is
			// 60 divided by that span; a zero span leaves fps at 0.
			float fps = curTime - this.m_time;
			if (fps > 0)
			{
				fps = this.m_timeDelta.Length / fps;
			}
			Debug.Log("PreCull to PostRender: " + (int)time + "ns, PreRender to PostRender: " + (int)time2 + "ns, FPS: " + fps);
			this.m_time = curTime;
		}
	}

	private void DestroyTextures()
	{
		if (this.m_colorTexture != null)
		{
			base.camera.targetTexture = null; // Important! This might hold the RT otherwise
			RenderTexture.ReleaseTemporary(this.m_colorTexture);
			this.m_colorTexture = null; // Important
		}
		if (this.m_depthTexture != null)
		{
			RenderTexture.ReleaseTemporary(this.m_depthTexture);
			this.m_depthTexture = null; // Important
		}
	}

	private void OnApplicationPause(bool paused)
	{
		Debug.Log("RTCamera::OnApplicationPause(" + paused + ")");
		// Pausing only detaches the target; the textures themselves are released in OnPostRender
		// and DestroyTextures.
		if (paused)
		{
			// Release memory
			this.camera.targetTexture = null; // Important! This might hold the RT otherwise
		}
	}

	protected void OnDisable()
	{
		// Returns any textures still held, so nothing stays allocated while the component is
		// disabled.
		this.DestroyTextures();
	}
}
