/*
 * Renders the camera's full-screen post-processing: bloom, vignette, desaturation, fade to black,
 * color-ramp correction through a generated gamma lookup texture, and film grain. Low-resolution
 * sources get an extra anti-aliased intermediate pass. MyOnRenderImage takes its settings from the
 * scene or from gameMode and strengthens grain, vignette and desaturation as the player's hit
 * points fall. It then runs numbered passes of material. Three extra materials are built from
 * their shaders on first use and destroyed in OnDisable, while temporary render textures are
 * requested and released within each call.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/UberPostProcess")]
public class UberPostProcess : PostProcessBase
{
	public Shader m_blurShader;
	public Shader m_blurBrightPassShader;
	public Shader m_edgeBlurShader;
	public Shader m_fallbackShader;

	private Material m_blurMaterial;
	private Material m_blurBrightPassMaterial;
	private Material m_edgeBlurMaterial;
	/// <summary>
	/// Found among child objects in Start; when present, its m_objectRendered flag selects the
	/// composite pass and its temporaries are released once bloom is done.
	/// </summary>
	private CameraRenderTarget m_DofCameraManager;

	public float m_edgeBlurScale = 0.1f;
	public float m_edgeBlurRadius = 18f;
	public int m_bloomIterations = 3;
	public float deathFilmGrainAmount = 0.08f;
	public float deathVignettePower = 5f;
	public float deathVignetteAmount = 3f;
	public float deathDesaturationAmount = 1f;

	protected Material blurBrightPassMaterial
	{
		get
		{
			// lazily create the material
			if (m_blurBrightPassMaterial == null)
			{
				m_blurBrightPassMaterial = new Material(m_blurBrightPassShader);
				// HideAndDontSave keeps the material out of the hierarchy and out of saved scenes,
				// so OnDisable must destroy it explicitly.
				m_blurBrightPassMaterial.hideFlags = HideFlags.HideAndDontSave;
			}

			// return the material
			return m_blurBrightPassMaterial;
		}
	}

	protected Material blurMaterial
	{
		get
		{
			// lazily create the material
			if (m_blurMaterial == null)
			{
				m_blurMaterial = new Material(m_blurShader);
				m_blurMaterial.hideFlags = HideFlags.HideAndDontSave;
			}

			// return the material
			return m_blurMaterial;
		}
	}

	protected Material edgeBlurMaterial
	{
		get
		{
			// lazily create the material
			if (m_edgeBlurMaterial == null)
			{
				m_edgeBlurMaterial = new Material(m_edgeBlurShader);
				m_edgeBlurMaterial.hideFlags = HideFlags.HideAndDontSave;
			}

			// return the material
			return m_edgeBlurMaterial;
		}
	}

	protected void Start()
	{
		m_DofCameraManager = GetComponentInChildren<CameraRenderTarget>();
	}

	protected void OnEnable()
	{
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		// destroy material on disable
		if (m_blurBrightPassMaterial != null)
		{
			// Edit mode needs DestroyImmediate because Destroy is only allowed while playing.
			if (Application.isEditor && !Application.isPlaying)
			{
				DestroyImmediate(m_blurBrightPassMaterial);
			}
			else
			{
				Destroy(m_blurBrightPassMaterial);
			}
		}
		if (m_blurMaterial != null)
		{
			if (Application.isEditor && !Application.isPlaying)
			{
				DestroyImmediate(m_blurMaterial);
			}
			else
			{
				Destroy(m_blurMaterial);
			}
		}
		if (m_edgeBlurMaterial != null)
		{
			if (Application.isEditor && !Application.isPlaying)
			{
				DestroyImmediate(m_edgeBlurMaterial);
			}
			else
			{
				Destroy(m_edgeBlurMaterial);
			}
		}
	}

	// Called by the camera to apply the image effect
	public void MyOnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// Get post process settings from game mode if not forced by the scene
		if (m_forceLocalSettings)
		{
			m_currentPostProcessSettings = m_postProcessSettings;
		}
		else if (m_enabledInEditor || Application.isPlaying)
		{
			m_currentPostProcessSettings = gameMode.currentPostProcessSettings;
		}
		else
		{
			// In edit mode with the effect not enabled in the editor, the image is copied
			// unchanged and nothing else runs.
			Graphics.Blit(source, destination);
			return;
		}

		if (m_forceLocalSettings || m_enabledInEditor || Application.isPlaying)
		{
			float filmGrainAmount = m_currentPostProcessSettings.m_filmGrainAmount;
			float vignettePower = m_currentPostProcessSettings.m_vignettePower;
			float vignetteAmount = m_currentPostProcessSettings.m_vignetteAmount;
			float desaturationAmount = m_currentPostProcessSettings.m_desaturationAmount;

			// apply custom effects after death
			if (player != null)
			{
				HittableObject heart = player.GetComponent<HittableObject>();
				if (heart != null)
				{
					// noisy image
					float hitPointLowerLimit = 20f;
					float hitPointUpperLimit = 95f;
					// Maps hit points 20 to 95 onto noise 1 to 0; for example 57.5 hit points
					// gives (57.5 - 20) / 75 = 0.5, so noisify is 0.5, and anything at or below 20
					// gives 1.
					float noisify = 1f - Mathf.Clamp01((heart.hitPoints - hitPointLowerLimit) / (hitPointUpperLimit - hitPointLowerLimit));
					// m_deathEffectsParam is updated from its previous value, noisify, a 0.9
					// factor and the frame time, then used as the blend weight toward the death
					// grain and vignette values.
					m_deathEffectsParam = JALTAVELMath.IntegrateAccurate(m_deathEffectsParam, noisify, 0.9f, Time.deltaTime);
					filmGrainAmount = Mathf.Lerp(m_currentPostProcessSettings.m_filmGrainAmount, deathFilmGrainAmount, m_deathEffectsParam);
					vignettePower = Mathf.Lerp(m_currentPostProcessSettings.m_vignettePower, deathVignettePower, m_deathEffectsParam);
					vignetteAmount = Mathf.Lerp(m_currentPostProcessSettings.m_vignetteAmount, deathVignetteAmount, m_deathEffectsParam);

					float hitPointDeathEffectLimit = 50f;
					// A step at 50 hit points; through m_deathVignetteParam it drives
					// desaturation, not the vignette values above.
					float vignetteAlpha = heart.hitPoints < hitPointDeathEffectLimit ? 1f : 0f;
					m_deathVignetteParam = JALTAVELMath.IntegrateAccurate(m_deathVignetteParam, vignetteAlpha, 0.99f, Time.deltaTime);
					desaturationAmount = Mathf.Lerp(m_currentPostProcessSettings.m_desaturationAmount, deathDesaturationAmount, m_deathVignetteParam);
				}
			}

			// Packs four values into one vector: vignette power (at least 1), vignette amount,
			// desaturation, and 1 minus fadeToBlack, so fadeToBlack 0 sends 1.
			material.SetVector("_VignettePower_Amount_Desaturation_FadeToBlack", new Vector4(Mathf.Max(vignettePower, 1f), vignetteAmount, desaturationAmount, 1f - m_currentPostProcessSettings.fadeToBlack));

			// blooming
			RenderTexture fullscreenTexture = RenderTexture.GetTemporary(source.width/4, source.height/4, 0, RenderTextureFormat.ARGB32);
			material.SetTexture("_BloomTex", fullscreenTexture);
			fullscreenTexture.filterMode = FilterMode.Bilinear;
			float bloomPower = m_currentPostProcessSettings.m_bloomPower;
			// At bloomPower 2.95 or higher the blur is skipped, and the source goes through pass 0
			// or 1 straight into fullscreenTexture.
			if(bloomPower < 2.95f)
			{
				float bloomSpread = m_currentPostProcessSettings.m_bloomSpread;
				float bloomScale = m_currentPostProcessSettings.m_bloomScale;

				// Down sample
				RenderTexture quarterRezTexture = RenderTexture.GetTemporary(source.width/2, source.height/2, 0,  RenderTextureFormat.ARGB32);
				quarterRezTexture.filterMode = FilterMode.Bilinear;
				RenderTexture tinyTexture = RenderTexture.GetTemporary(source.width/4, source.height/4, 0,	RenderTextureFormat.ARGB32);
				tinyTexture.filterMode = FilterMode.Bilinear;
				FilterMode sourceOriginFilterMode = source.filterMode;
				// Bilinear filtering is set only for the downsample and the old mode restored, so
				// the source's own setting is left as it was.
				source.filterMode = FilterMode.Bilinear;
				Graphics.Blit(source, quarterRezTexture);
				source.filterMode = sourceOriginFilterMode;
				Graphics.Blit(quarterRezTexture, tinyTexture);
				// Blur
				RenderTexture.ReleaseTemporary(quarterRezTexture);
				// Each iteration blurs horizontally into fullscreenTexture and vertically back
				// into tinyTexture. The offsets are divided by texture size so bloomSpread counts
				// in texels: spread 2 on a 480-wide texture gives about 0.0042. With zero
				// iterations, tinyTexture keeps the plain downsample.
				for(int iter = 0; iter < m_bloomIterations; iter++)
				{
					// Horizontal
					blurMaterial.SetVector("_Offsets", new Vector4(bloomSpread / tinyTexture.width, 0.0f, 0.0f, 0.0f));
					// The whole target is overwritten, so its old contents are discarded first.
					fullscreenTexture.DiscardContents();
					Graphics.Blit(tinyTexture, fullscreenTexture, blurMaterial);
					
					// Vertical
					tinyTexture.DiscardContents();
					// The last vertical pass uses the bright-pass material, which also receives
					// bloomScale and bloomPower.
					if(iter == m_bloomIterations-1)
					{
						blurBrightPassMaterial.SetVector("_Offsets_BloomScale_Power", new Vector4(0.0f, bloomSpread / fullscreenTexture.height, bloomScale, bloomPower));
						Graphics.Blit(fullscreenTexture, tinyTexture, blurBrightPassMaterial);
					}
					else
					{
						blurMaterial.SetVector("_Offsets", new Vector4(0.0f, bloomSpread / tinyTexture.height, 0.0f, 0.0f));
						Graphics.Blit(fullscreenTexture, tinyTexture, blurMaterial);
					}
				}

				// Copy results to fullscreen
				fullscreenTexture.DiscardContents();
				// Pass 3 is used when the child camera rendered an object, otherwise pass 2.
				Graphics.Blit(tinyTexture, fullscreenTexture, material, m_DofCameraManager && m_DofCameraManager.m_objectRendered ? 3 : 2);
				RenderTexture.ReleaseTemporary(tinyTexture);
			}
			else
			{
				Graphics.Blit(source, fullscreenTexture, material, m_DofCameraManager && m_DofCameraManager.m_objectRendered ? 1 : 0);
			}
			if (m_DofCameraManager)
				m_DofCameraManager.ReleaseTemporary();


			// set up color correction values
			if(m_forceLocalSettings)
				material.SetVector("_RampOffset", new Vector4(m_currentPostProcessSettings.m_colorCorrectionRampOffsetR, m_currentPostProcessSettings.m_colorCorrectionRampOffsetG, m_currentPostProcessSettings.m_colorCorrectionRampOffsetB, 0.0f));
			else
				material.SetVector("_RampOffset", new Vector4(gameMode.currentRampOffsetR, gameMode.currentRampOffsetG, gameMode.currentRampOffsetB, 0.0f));
			// The ramp texture comes from the same source as the offsets: local settings when
			// forced, otherwise gameMode.
			Texture colorRampTexture = m_forceLocalSettings ? m_currentPostProcessSettings.m_colorCorrectionRamp : gameMode.currentRampTexture;
			material.SetTexture("_RampTex", colorRampTexture);

			// Generate gamma LUT
			RenderTexture gammaLut = RenderTexture.GetTemporary(256, 1, 0, RenderTextureFormat.ARGB32);
			Graphics.Blit(colorRampTexture, gammaLut, material, 5);
			material.SetTexture("_GammaRampTex", gammaLut);

			// Set up film grain parameters
			if(m_currentPostProcessSettings.m_filmGrainTexture != null)
			{
				material.SetTexture("_FilmGrain", m_currentPostProcessSettings.m_filmGrainTexture);
				material.SetVector("_FilmGrainAmount_TextureScale", new Vector4(filmGrainAmount, (float)source.width/m_currentPostProcessSettings.m_filmGrainTexture.width, (float)source.height/m_currentPostProcessSettings.m_filmGrainTexture.height, Random.value));
			}

			// Do fast approximate anti-aliasing for lower resolution targets
			if(source.height < Screen.height * 0.74f)
			{
				// Apply postprocess to an intermediate target
				RenderTexture postProcessOutput = RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.ARGB32);
				Graphics.Blit(source, postProcessOutput, material, 4);
				RenderTexture.ReleaseTemporary(source);
				RenderTexture.ReleaseTemporary(fullscreenTexture);
				RenderTexture.ReleaseTemporary(gammaLut);

				// Output to the destination texture
				Graphics.Blit(postProcessOutput, destination);
				RenderTexture.ReleaseTemporary(postProcessOutput);
			}
			else
			{
				// Draw postprocess and fxaa directly to the destination (saves memory and fillrate)
				Graphics.Blit(source, destination, material, 4);
				// Both branches release the same temporaries after the final pass 4 has drawn.
				RenderTexture.ReleaseTemporary(source);
				RenderTexture.ReleaseTemporary(fullscreenTexture);
				RenderTexture.ReleaseTemporary(gammaLut);
			}
		}
	}
}
