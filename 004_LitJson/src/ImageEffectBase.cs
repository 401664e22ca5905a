using UnityEngine;

[AddComponentMenu("")] // Hide in menu
[RequireComponent (typeof (Camera))]
public class ImageEffectBase : MonoBehaviour {
	public Shader shader;
	Material m_Material;
	
	/// <summary>
	/// Created lazily on first use; HideAndDontSave keeps it out of the scene and unsaved, so
	/// OnDisable must destroy it.
	/// </summary>
	protected Material material {
		get {
			if (m_Material == null) {
				m_Material = new Material(shader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}
	
	protected void Start() {
		// Disable if we don't support image effects
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}
		// Disable the image effect if the shader can't
		// run on the users graphics card
		if (!shader.isSupported) 
		{
			enabled = false;
		}
		
	}
	
	protected void OnDisable() {
		// Destroyed on disable and rebuilt by the getter when next used.
		if( m_Material ) {
			DestroyImmediate( m_Material );
		}
	}
}
