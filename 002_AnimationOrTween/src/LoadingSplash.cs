/*
 * Loads tarScene asynchronously from Start. Each frame it sets the foreground sprite's x scale to
 * the load progress times the background's x scale, so the bar reaches the background's width when
 * loading completes.
 */
using UnityEngine;
using System.Collections;

// progress code
public class LoadingSplash : MonoBehaviour {

    // 加载进度UI
    public UISprite progress_fg;
    public UISprite progress_bg;

    // Unity异步加载对象
    private AsyncOperation async = null; 

    // 默认进度条比例为1:1
    private Vector3 fgLocalScale = Vector3.one;
    private Vector3 lasgFgLocalScale = Vector3.one;
    private Vector3 bgLocalScale = Vector3.one;
	void Start () {
        // The scales are captured before the coroutine starts, because the loop uses the
        // background's x scale as the full bar length.
        bgLocalScale = progress_bg.transform.localScale;
        fgLocalScale = progress_fg.transform.localScale;
        lasgFgLocalScale = fgLocalScale;
        // 开始异步读取主菜单,读取完毕后自动显示新窗口，替代目前场景
        StartCoroutine(loadMainScene());
	}
	
    public string tarScene = "MainMenu";
    private  IEnumerator loadMainScene()
    {
        async = Application.LoadLevelAsync(tarScene);
        while (async.progress <= 1.0f)
        {
            fgLocalScale.x = async.progress * bgLocalScale.x;
            // Writes the transform only when the computed scale has changed.
            if (!lasgFgLocalScale.Equals(fgLocalScale))
            {
                progress_fg.transform.localScale = fgLocalScale;
                lasgFgLocalScale = fgLocalScale;
            }
            yield return 0;
        }
        yield return async;
    }
}
