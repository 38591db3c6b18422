/*
 * Scales this transform to the screen width in UIRoot units, keeping width to height at 256:98.
 */
using UnityEngine;

//------------------------------------------
//ResetScale
//===========================================
// 设置有些大部分UI的缩放比为统一的比例
//------------------------------------------

public class ResetScale : MonoBehaviour {
    public UIRoot rt;
    public float rate = 1;

	// Use this for initialization
	void Start () {
        float height = rt.manualHeight;
        rate = height / Screen.height;
        // E.g. manualHeight 720 on a 1280x720 screen gives rate 1 and scale (1280, 490, 1).
        Vector3 scale = new Vector3(Screen.width * rate, Screen.width * rate * 98f / 256f, 1f);
        transform.localScale = scale;
    }
	
}
