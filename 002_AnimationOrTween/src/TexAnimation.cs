using UnityEngine;

public class TexAnimation : MonoBehaviour
{// Scrolls the texture coordinates per material by the given rate.
	public int materialIndex = 0;
	public Vector2 uvAnimationRate;
	public float distance = 50;
	public string textureName = "_MainTex";
	Vector2 uvOffset = Vector2.zero;

	// LateUpdate is called once per frame
	void LateUpdate () 		//uvoffsets in here in order to update track text less.
	{
		// Skips the update beyond distance units from the main camera. Squared values avoid a
		// square root.
		if((transform.position - Camera.main.transform.position).sqrMagnitude> Mathf.Pow(distance,2))
		        return ;
        
		if(!renderer.enabled)
			return ;

		// The offset only grows while the object is close and visible, so the scroll pauses out of
		// range.
		uvOffset += (uvAnimationRate * Time.deltaTime);
		
		if (Mathf.Abs(uvOffset.x) >= 1.0f)
			uvOffset.x = 0.0f;
		
		if(Mathf.Abs(uvOffset.y) >= 1.0f)
			uvOffset.y = 0.0f;
			
		renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        
	}
}
