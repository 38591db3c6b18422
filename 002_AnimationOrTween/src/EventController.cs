/*
 * The method names match the EVENT + "_HANDLER" messages that EventReceiver sends, so SendMessage
 * reaches them when this component sits on the receiving object. The tween-finish handlers
 * re-enable the TweenTransform on the given target and ignore a null target. The back handler
 * exits through MenuUI.
 */
using UnityEngine;

public class EventController : MonoBehaviour {
	void ON_TWEENTRANSFORM_FINISH_OFFSET1_HANDLER(Transform target)
	{
		if(target !=null)
			target.GetComponent<TweenTransform>().enabled = true;
	}

	void ON_TWEENTRANSFORM_FINISH_OFFSET2_HANDLER(Transform target)
	{
        if (target != null)
            target.GetComponent<TweenTransform>().enabled = true;
	}
	
	void ON_TWEENTRANSFORM_FINISH_OFFSET3_HANDLER(Transform target)
	{
		if(target !=null)
        target.GetComponent<TweenTransform>().enabled = true;
	}
	
	void ON_TWEENTRANSFORM_FINISH_OFFSET4_HANDLER(Transform target)
	{
		if(target !=null)
			target.GetComponent<TweenTransform>().enabled = true;
	}
	
	void ON_TWEENTRANSFORM_FINISH_OFFSET5_HANDLER(Transform target)
	{
		if(target !=null)
			target.GetComponent<TweenTransform>().enabled = true;
	}

	void ON_BUTTON_CLICKED_LOGIN_UI_BACK_HANDLER()//返回游戏 登录界面
	{
		MenuUI.i.ExitGame();
	}

}
