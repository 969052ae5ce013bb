/*
 * Applies a depth-of-field blur. It first picks its settings: the local ones when forced,
 * otherwise the shared game mode's. It then runs the same horizontal-then-vertical ping-pong blur
 * in ARGB32 buffers, using the settings' spread.
 */
using UnityEngine;

public class DofBlurEffect : PostProcessBase {
	public int m_iterations = 3;

	public void MyOnRenderImage(RenderTexture source, RenderTexture destination) {
		if (m_forceLocalSettings) {
			m_currentPostProcessSettings = m_postProcessSettings;
		} else if (enabledInEditor || Application.isPlaying) {
			m_currentPostProcessSettings = JALTAVELMonoBehaviour.gameMode.currentPostProcessSettings;
		} else {
			// Outside play mode, and when not enabled in the editor, the image is copied
			// unchanged, and the same condition skips the blur block below.
			Graphics.Blit(source, destination);    // pass
		}

		if (enabledInEditor || Application.isPlaying) {
			RenderTexture firstBuffer = RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.ARGB32);
			RenderTexture secondBuffer = RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.ARGB32);
			firstBuffer.filterMode = FilterMode.Bilinear;
			secondBuffer.filterMode = FilterMode.Bilinear;
			source.filterMode = FilterMode.Bilinear;

			for (int i = 0; i < m_iterations; i++) {
				material.SetVector("_Offsets", new Vector4(m_currentPostProcessSettings.m_dofBlurSpread / source.width, 0, 0, 0));
				RenderTexture T = (i == 0 ? source : firstBuffer);
				Graphics.Blit(T, secondBuffer, material);
				// Marks the input that was just read as no longer needed, so its contents need not
				// be preserved; on the first pass this input is the source.
				T.DiscardContents();

				material.SetVector("_Offsets", new Vector4(0, m_currentPostProcessSettings.m_dofBlurSpread / source.height, 0, 0));
				RenderTexture TDest = ((i == m_iterations - 1) ? destination : firstBuffer);
				Graphics.Blit(secondBuffer, TDest, material);
				secondBuffer.DiscardContents();
			}

			RenderTexture.ReleaseTemporary(firstBuffer);
			RenderTexture.ReleaseTemporary(secondBuffer);
		}
	}
}
