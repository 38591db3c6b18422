using UnityEngine;

[RequireComponent (typeof(Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	private Material m_Material;

	// Called when start
	protected virtual void Start ()	{		
		// Disable if we don't support image effects
		if (!SystemInfo.supportsImageEffects) {
			// Disabling the component stops OnRenderImage, so subclasses never build a material
			// from an unsupported shader.
			enabled = false;
			return;
		}

		// Disable the image effect if the shader can't
		// run on the users graphics card
		if (!shader || !shader.isSupported)
			enabled = false;
	}

	// Returns a material we can render with. Creates it if necessary.
	protected Material material { 
		get {
			if (m_Material == null)
			{
				// The material is built on first use. HideAndDontSave keeps it out of the scene
				// and saved data, so OnDisable must destroy it.
				m_Material = new Material (shader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}

	// On disable, destroy the material
	protected virtual void OnDisable () {
		// After destruction m_Material compares equal to null, so re-enabling rebuilds it through
		// the getter.
		if (m_Material)
			DestroyImmediate (m_Material);
	}
}
