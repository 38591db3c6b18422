using UnityEngine;

public class GameManager : MonoBehaviour 
{
	public bool					showbgimg;
	public bool 				Bool_SoundOnGUI = false;
	
	// Use this for initialization
	void Start () 
	{
		// Keeps this component's object alive across scene loads.
		DontDestroyOnLoad(this);
		if(MenuUI.i == null)
		{
			return ;
		}
		
		
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
