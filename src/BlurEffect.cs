/*
 * Blurs the camera image with a separable filter. Each iteration runs a horizontal shader pass and
 * then a vertical one, ping-ponging between two temporary screen-size buffers. The last vertical
 * pass writes straight into the destination.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/BlurEffect")]
public class BlurEffect : PostProcessBase {
	public int m_iterations = 3;
	public float m_blurSpread = 1.2f;

	protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination) {
		RenderTexture firstBuffer = RenderTexture.GetTemporary(source.width, source.height, 0);
		RenderTexture secondBuffer = RenderTexture.GetTemporary(source.width, source.height, 0);
		firstBuffer.filterMode = FilterMode.Bilinear;
		secondBuffer.filterMode = FilterMode.Bilinear;
		source.filterMode = FilterMode.Bilinear;

		for (int i = 0; i < m_iterations; i++) {
			// The offset is in UV units, so a spread of 1.2 on a 1200-wide source gives 0.001,
			// which is one texel.
			material.SetVector("_Offsets", new Vector4(m_blurSpread / source.width, 0, 0, 0));
			Graphics.Blit(i == 0 ? source : firstBuffer, secondBuffer, material);

			material.SetVector("_Offsets", new Vector4(0, m_blurSpread / source.height, 0, 0));
			Graphics.Blit(secondBuffer, (i == m_iterations - 1) ? destination : firstBuffer, material);
		}

		RenderTexture.ReleaseTemporary(firstBuffer);
		RenderTexture.ReleaseTemporary(secondBuffer);
	}
}
