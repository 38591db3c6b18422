using UnityEngine;

[AddComponentMenu("TankLogic/WheelAnimation")]
public class WheelAnimation : MonoBehaviour
{// Scrolls the texture coordinates per material by the given rate.
	public int materialIndex = 0;
	public Vector2 uvAnimationRate;
	public float distance = 50;
	public string textureName = "_MainTex";
	private Vector2 uvOffset = Vector2.zero;

	public float speed = -0.5f; 

	// LateUpdate is called once per frame
	void LateUpdate () 		//uvoffsets in here in order to update track text less.
	{
		// Same camera range cut-off as TexAnimation, with 50 units by default.
		if((transform.position - Camera.main.transform.position).sqrMagnitude> Mathf.Pow(distance,2))
	        return ;
        
		if(!renderer.enabled)
			return ;

		uvOffset += (uvAnimationRate * Time.deltaTime);
		
		if (Mathf.Abs(uvOffset.x) >= 1.0f)
			uvOffset.x = 0.0f;
		
		if(Mathf.Abs(uvOffset.y) >= 1.0f)
			uvOffset.y = 0.0f;
			
		renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        
	}
	
	void stopWheel()
	{
		 uvAnimationRate.x = 0;
	}
	
	void startWheel(float moveSpd)
	{
		// Unlike TankTrack, the scale factor can be set per object through speed, default -0.5.
		uvAnimationRate.x = moveSpd * speed;
	}
	
	void setWheelSpeed(float spd)
	{
		 // Sets the raw scroll rate, with no speed scaling.
		 uvAnimationRate.x = spd;
	}
	
	void resetWheelTex()
	{
		renderer.materials[materialIndex].SetTextureOffset(textureName, Vector2.zero);			
	}
	
}
