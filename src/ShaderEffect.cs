/*
 * Runs each rendered camera image through effectMaterial by blitting source to destination.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShaderEffect : MonoBehaviour {

	public Material effectMaterial;

	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit (source, destination, effectMaterial);
	}
}
