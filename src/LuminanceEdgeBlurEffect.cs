/*
 * A standalone image effect that checks hardware and shader support at Start and lazily builds a
 * hidden material from the shader. It applies that material in one blit with the offset scale and
 * blur radius. The material is destroyed on disable, immediately when in the editor outside play
 * mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/LuminanceEdgeBlurEffect")]
public class LuminanceEdgeBlurEffect : MonoBehaviour {
	public Shader m_shader;
	private Material m_material;
	public float offsetScale = 0.1f;
	public float blurRadius = 18.0f;
	
	
	protected virtual void Start() {
		// Disable if we don't support image effects
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}

		// Disable the image effect if the shader can't
		// run on the users graphics card
		if (m_shader == null || !m_shader.isSupported) {
			enabled = false;
		}
	}

	protected Material material {
		get {
			if (m_material == null) {
				m_material = new Material(m_shader);
				m_material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_material;
		}
	}

	protected virtual void OnDisable() {
		// The material exists only after a first render, so there may be nothing to free here.
		if (m_material) {
			if (Application.isEditor && !Application.isPlaying)
				DestroyImmediate(m_material);
			else
				Destroy(m_material);
		}
	}																						
	
	protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination) {
		material.SetFloat("_OffsetScale", offsetScale);
		material.SetFloat("_BlurRadius", blurRadius);
		
		Graphics.Blit (source, destination, material);	
	}
	
}
