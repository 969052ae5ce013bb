using UnityEngine;

/// <summary>
/// OnRenderImage is only called on components attached to a camera.
/// </summary>
[RequireComponent(typeof(Camera))]
public abstract class PostProcessBase : JALTAVELMonoBehaviour {
	public bool m_forceLocalSettings = false;	// whether to use local post process settings or the current mode settings
	public PostProcessSettings m_postProcessSettings = null;		// local post process settings

	protected bool m_enabledInEditor = false;
	
	public bool enabledInEditor {
		get { return m_enabledInEditor; }
		set { m_enabledInEditor = value; }
	}

	public Shader m_shader;
	private Material m_material;

	protected PostProcessSettings m_currentPostProcessSettings = null;
	protected float m_deathEffectsParam;
	protected float m_deathVignetteParam;

	/// <summary>
	/// A disabled behaviour gets no OnRenderImage calls, so the effect is simply skipped on
	/// unsupported hardware.
	/// </summary>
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

	/// <summary>
	/// The material is built on first use, so m_shader must be set by then. It is rebuilt on the
	/// next use after OnDisable destroys it.
	/// </summary>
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
		if (m_material) {
			if (Application.isEditor && !Application.isPlaying)
				DestroyImmediate(m_material);
			else
				Destroy(m_material);
		}
	}
}
