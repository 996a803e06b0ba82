/*
 * Sets the shared material's render queue every frame, in edit mode too; runOnlyOnce stops it
 * after one play-mode pass.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleRenderQ : MonoBehaviour
{
	public bool runOnlyOnce = false;
	public int renderQueue = 3100;

	void Start()
	{
		Update();
	}
	
	void Update()
	{
		if (renderer != null && renderer.sharedMaterial != null)
		{
			renderer.sharedMaterial.renderQueue = renderQueue;
		}
		
		if (runOnlyOnce && Application.isPlaying)
		{
			this.enabled = false;
		}
	}
}
