/*
 * Scrolls a track texture along X, driven by the startWheel and stopWheel messages that
 * MoveSimulator broadcasts.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/TankTrack")]
public class TankTrack : MonoBehaviour
{
	public int materialIndex = 0;
	public string textureName = "_MainTex";
	private Vector2 uvOffset = Vector2.zero;
	private Vector2 uvAnimationRate = new Vector2(0.0f, 0.0f);
	
	void LateUpdate () 		//uvoffsets in here in order to update track text less.
	{
		// Skips the material update while hidden or while the rate is near zero, up to about 0.03.
		if(!renderer.enabled || uvAnimationRate.sqrMagnitude <= 0.001f)
			return ;

		uvOffset += (uvAnimationRate * Time.deltaTime);
		
		// Wraps back to 0 after a full texture length.
		if (Mathf.Abs(uvOffset.x) >= 1.0f)
			uvOffset.x = 0.0f;
		
		if(Mathf.Abs(uvOffset.y) >= 1.0f)
			uvOffset.y = 0.0f;
			
		renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
	}
	
	
	void stopWheel()
	{
		 uvAnimationRate.x = 0f;
	}
	
	void startWheel(float moveSpd)
	{
		// A speed of 10 gives a rate of -5 per second.
		uvAnimationRate.x = moveSpd * -0.5f;
	}
	
	void setWheelSpeed(float spd)
	{
		 uvAnimationRate.x = spd;
	}
	
	void resetWheelTex()
	{
		renderer.materials[materialIndex].SetTextureOffset(textureName, Vector2.zero);			
	}
}
