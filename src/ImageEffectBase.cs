using UnityEngine;

[RequireComponent (typeof (Camera))]
[AddComponentMenu ("")]

public class ImageEffectBase : MonoBehaviour {
	/// Provides a shader property that is set in the inspector
	/// and a material instantiated from the shader
	public Shader shader;

	private Material m_Material;

	/// <summary>
	/// Turns the component off when image effects or the shader are unsupported, so the effect does
	/// not run on hardware that cannot draw it.
	/// </summary>
	protected void Start () {
		// Disable if we don't support image effects
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}

		// Disable the image effect if the shader can't
		// run on the users graphics card
		if (!shader || !shader.isSupported)
			enabled = false;
	}

	protected Material material {
		get {
			// lazily create the material
			if (m_Material == null) {
				m_Material = new Material (shader);
				// HideAndDontSave keeps the material out of the scene and out of unloading, so
				// OnDisable has to destroy it.
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}

			// return the material
			return m_Material;
		}
	}

	protected void OnDisable () {
		// destroy material on disable
		if (m_Material) {
			if (Application.isEditor && !Application.isPlaying) {
				DestroyImmediate (m_Material);
			}
			else {
				Destroy (m_Material);
			}
		}
	}
}
