/*
 * Forwards an NGUI event to the current UI camera as the message EVENT + "_HANDLER". It passes
 * target, or this transform when target is unset.
 */
using UnityEngine;

public class EventReceiver : MonoBehaviour {
    public EventTypeForNGUI EVENT ;
    public Transform target;
	void OnEventSendToUICamera()
	{
		if(null==target)
		{
			target = transform;
		}
        UICamera.currentCamera.transform.SendMessage(EVENT + "_HANDLER", target, SendMessageOptions.DontRequireReceiver);
	}
    void Test() { 
        Debuger.LogError("Test\t\t"+ Time.time);
    }
}
