/*
 * Shared helper of the twirl and vortex effects: passes the angle, center and radius to the
 * distortion material, then blits the frame through it.
 */
using UnityEngine;

public static class ImageEffects {
	public static void RenderDistortion (Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius) {
		material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
		material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
		Graphics.Blit(source, destination, material);
	}
}
