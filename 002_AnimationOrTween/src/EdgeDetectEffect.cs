/*
 * Camera image effect that draws the frame through the edge-detection shader.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Edge Detection (Color)")]
public class EdgeDetectEffect : ImageEffectBase  {
	
	public float threshold = 0.2f;
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		// The threshold is squared before upload, so the default 0.2 reaches the shader as 0.04.
		material.SetFloat("_Treshold", threshold*threshold);
		Graphics.Blit (source, destination, material);
	}
}
