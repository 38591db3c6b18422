/*
 * Each frame, once a main player exists, places this camera as a square viewport near the screen's
 * top-right, with a side of 30% of screen height; it also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AspectMapCamera : MonoBehaviour {

    public static Rect pixelRect = new Rect();
    public Transform mainPlayer;
    public Texture2D dirTex;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (null == mainPlayer)
        {
            mainPlayer = GameMaster.Instance.getMainPlayer();
        }
        else
        {
                // For example, on a screen 1080 pixels high the side is 324 pixels, inset by the
                // scaled margins.
                pixelRect.width = Screen.height * 0.3f;
                pixelRect.height = pixelRect.width ;
                pixelRect.x = Screen.width - pixelRect.width - 10 * DataMgr.uiSclX;
                pixelRect.y = Screen.height - pixelRect.height - 96 * DataMgr.uiSclY;
                camera.aspect = 1f;
                camera.pixelRect = pixelRect;

        }
	}
}
