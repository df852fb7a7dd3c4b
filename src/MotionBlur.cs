/*
 * Camera motion blur, the image effect that the dizzy state switches on and off: each frame is
 * blended with the accumulated earlier ones by blurAmount.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Motion Blur")]
public class MotionBlur : ImageEffectBase {
	public float blurAmount = 0.8f;

	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		material.SetFloat("_AccumOrig", 1f - blurAmount);
		Graphics.Blit(source, destination, material);
	}
}
