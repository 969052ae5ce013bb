/*
 * Blurs reflections with the same two-pass ping-pong scheme, reading the spread from local or game
 * mode settings. When neither is available, or outside play mode without forced or editor
 * enabling, the image is copied through unchanged.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/ReflectionBlurEffect")]
public class ReflectionBlurEffect : PostProcessBase {
	public int m_iterations = 3;

	protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination) {
		if (m_forceLocalSettings) {
			m_currentPostProcessSettings = m_postProcessSettings;
		} else if (gameMode != null) {
			m_currentPostProcessSettings = gameMode.currentPostProcessSettings;
		} else {
			Graphics.Blit(source, destination);    // pass
			// Returning here keeps the blur below from running with settings that were not
			// refreshed, after the image has already been written.
			return;
		}
		
		if (m_forceLocalSettings || m_enabledInEditor || Application.isPlaying) {
			RenderTexture firstBuffer = RenderTexture.GetTemporary(source.width, source.height, 0);
			RenderTexture secondBuffer = RenderTexture.GetTemporary(source.width, source.height, 0);
			firstBuffer.filterMode = FilterMode.Bilinear;
			secondBuffer.filterMode = FilterMode.Bilinear;
			source.filterMode = FilterMode.Bilinear;
			
			for (int i = 0; i < m_iterations; i++) {
				material.SetVector("_Offsets", new Vector4(m_currentPostProcessSettings.m_reflectionBlurSpread / source.width, 0, 0, 0));
				Graphics.Blit(i == 0 ? source : firstBuffer, secondBuffer, material);
				
				material.SetVector("_Offsets", new Vector4(0, m_currentPostProcessSettings.m_reflectionBlurSpread / source.height, 0, 0));
				// With 3 iterations the passes go source, second, first; then first, second,
				// first; then first, second, destination.
				Graphics.Blit(secondBuffer, (i == m_iterations - 1) ? destination : firstBuffer, material);
			}
			
			RenderTexture.ReleaseTemporary(firstBuffer);
			RenderTexture.ReleaseTemporary(secondBuffer);
		} else {
			Graphics.Blit(source, destination);
		}
	}
}
