using UnityEngine;

/// <summary>
/// Shows the average frame rate over each interval, not the rate of a single frame.
/// </summary>
public class ShowFps : MonoBehaviour {
	
	// This variable sets the time period over which
	// to calculate the average FPS. The default is
	// one second.
	private float updateInterval = 1;
 
	private double lastInterval; // Last interval end time
	private int frames = 0; // Frames over current interval
	
 	private string text = string.Empty;
	private GUIStyle style = new GUIStyle();
	
	void  Start ()
	{
		// Real time is used, so the count still advances when Time.timeScale is 0.
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;

		style.normal.textColor = Color.black;
		style.fontSize = 30;
	}
	
	void  Update ()
	{
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		if (timeNow > lastInterval + updateInterval)
		{
			// Average over the window, e.g. 61 frames in 1.02 s gives 59.80FPS.
			float fps = frames / (float)(timeNow - lastInterval);
			// display two fractional digits (f2 format)
			text = fps.ToString("f2") + "FPS";
			frames = 0;
			lastInterval = timeNow;
		}
	}
	
    void OnGUI()
    {
        float w = style.CalcSize(new GUIContent(text)).x;
        // Offsets are multiplied by DataMgr UI scale factors, so the label keeps its place across
        // resolutions.
        GUI.Label(new Rect(10*DataMgr.uiSclX, 90*DataMgr.uiSclY, w, 200), text, style);
    }
}
