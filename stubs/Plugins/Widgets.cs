// Stand-in of NGUI's widgets (UIWidget, UILabel, UISprite, UITexture): they keep what is set on them and draw nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";

	// Printed size in font units: the longest line's length by the line count; one by one when empty.
	public Vector2 relativeSize
	{
		get
		{
			if (string.IsNullOrEmpty(text)) return new Vector2(1f, 1f);
			string[] lines = text.Split('\n');
			int width = 0;
			foreach (string line in lines) if (line.Length > width) width = line.Length;
			return new Vector2(width, lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
