/*
 * Tells parent objects when this renderer becomes visible or invisible and passes its transform.
 * Objects with a legacy particle emitter send neither message.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/RenderEvent")]
public class RenderEvent : MonoBehaviour
{
	void Start () 
	{
	}
	
	void OnBecameVisible()
	{	
		if(transform.particleEmitter != null)
			return ;
		
		SendMessageUpwards("rendererVisible",transform,SendMessageOptions.DontRequireReceiver);	
	}
	
	void OnBecameInvisible()
	{	
		if(transform.particleEmitter != null)
			return ;
		
		SendMessageUpwards("rendererInvisible",transform,SendMessageOptions.DontRequireReceiver);
	}
	
	void changeEffectEmitting(bool emit)
	{
		transform.particleEmitter.emit = emit;	
	}
}
