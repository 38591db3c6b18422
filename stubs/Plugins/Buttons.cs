// Stand-in of NGUI's button scripts (UIButtonMessage, UIButtonSound, UIButtonTween): a click sends the message; sound only keeps its enabled state, a tween button shows its target.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	// On a click, sends functionName with this button's object to target, or to this object when target is unset.
	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// NGUI's UIButtonActivate: a click shows (state true) or hides the target.
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick()
	{
		if (target != null) target.SetActive(state);
	}
}

public class UIButtonSound : MonoBehaviour
{
}

// A click brings in tweenTarget (shown, as NGUI's "enable then play"), while the button is enabled.
public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;

	void OnClick()
	{
		if (enabled && tweenTarget != null) tweenTarget.SetActive(true);
	}
}
