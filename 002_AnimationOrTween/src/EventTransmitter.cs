/*
 * Relays a button click to the current UI camera as a message carrying this object; a context-menu
 * entry points the button here.
 */
using UnityEngine;

public class EventTransmitter : MonoBehaviour {

	void Transmittion () 
	{
		UICamera.currentCamera.SendMessage( "ON_BUTTON_CLICKED_RESOURCH_ICON__HANDLER", gameObject, SendMessageOptions.DontRequireReceiver );
	}
	
	[ContextMenu("GetInfoScript")]
	void GetInfoScript()
	{
	}
	[ContextMenu("ResetButtonMessage")]
	void InitYJPartBTN()
	{
		GetComponent<UIButtonMessage>().functionName = "Transmittion";
	}
}
