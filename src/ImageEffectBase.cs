/*
 * Base of the camera image effects: holds the effect's shader and makes the material from it on
 * first use, for OnRenderImage to blit through.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ImageEffectBase : MonoBehaviour {
	public Shader shader;
	private Material m_Material;

	protected Material material {
		get {
			if (m_Material == null)
				m_Material = new Material(shader);
			return m_Material;
		}
	}
}
