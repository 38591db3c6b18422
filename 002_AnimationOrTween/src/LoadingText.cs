using UnityEngine;

// load text code
public class LoadingText : MonoBehaviour {

    // 显示文本
    public UILabel label;

    // 显示文本数组
    public string[] text;
    private int index = 0;
    private float lastTime = 0;

    // 字符变换间隔时间(秒)
    // 即每隔x秒读取下一条数组内容
    public float internalTime = 0.33f;

	// Use this for initialization
	void Start () {
        label.text = text[index];
        lastTime = Time.time;
	}

    // 循环显示文本
    void Update()
    {
        // Shows the next string every internalTime seconds, wrapping to the first; an empty text
        // array fails in Start.
        if ((Time.time - lastTime) > this.internalTime)
        {
            lastTime = Time.time;
            index = ++index % text.Length;
            label.text = text[index];
        }
    }
}
