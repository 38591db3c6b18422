/*
 * EventHandler, reached by that message name, sends args to receiver as a message named after
 * EVENT plus "_HANDLER"; receivers without that method are ignored.
 */
using UnityEngine;

public class SingleEventReceiver : MonoBehaviour
{
    [System.Serializable]
    public class EventArgs
    {
        public GameObject target;
        public GameObject source;
    }
    public SingleEventController.SingEventType EVENT;
    //事件产生的参数
    public EventArgs args;
    //事件的接收者
    public Transform receiver;

    //Message Hanldler
    void EventHandler()
    {
        receiver.SendMessage(EVENT + "_HANDLER", args, SendMessageOptions.DontRequireReceiver);
    }
    
}
