// Stand-in of Unity's immediate-mode GUI, skins, styles, fonts and GUIText: nothing is drawn; a button is true when the host's click falls in its rect that frame.
namespace UnityEngine
{
	public enum TextAnchor { MiddleLeft = 3, MiddleCenter = 4, LowerCenter = 7 }
	public enum FontStyle { Normal = 0, Bold = 1 }
	public enum ScaleMode { StretchToFill = 0 }
	public enum EventType { MouseDown = 0, Repaint = 7 }

	public class Font : Object
	{
		public Material material { get; set; } = new Material(Shader.Find("GUI/Text Shader"));
		// No glyph tables here: every character is in the font.
		public bool HasCharacter(char c) { return true; }
	}

	public class GUIContent
	{
		public string text;
		public Texture image;
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;

		// Estimated from the font size (12 when unset): half an em per character, 1.2 em high.
		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 12f;
			int chars = content.text != null ? content.text.Length : 0;
			return new Vector2(chars * size * 0.5f, size * 1.2f);
		}
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle box = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUIText : GUIElement
	{
		Material mat;
		public string text { get; set; }
		public Font font { get; set; }
		// As Unity, the font's material unless one is set.
		public Material material
		{
			get { if (mat == null) mat = font != null ? new Material(font.material) : new Material(Shader.Find("GUI/Text Shader")); return mat; }
			set { mat = value; }
		}
	}

	public class Event
	{
		public EventType type { get; private set; }

		// MouseDown in a frame the host clicked, else Repaint.
		public static Event current
		{
			get { return new Event { type = Host.ClickIn(new Rect(-1e9f, -1e9f, 2e9f, 2e9f)) ? EventType.MouseDown : EventType.Repaint }; }
		}
	}

	public class GUI
	{
		static GUISkin current;
		static readonly GUISkin builtIn = new GUISkin();

		public static GUISkin skin { get { return current ?? builtIn; } set { current = value; } }
		public static bool enabled { get; set; } = true;

		static bool Clicked(Rect position) { return enabled && Host.ClickIn(position); }

		public static bool Button(Rect position, string text) { return Clicked(position); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(position); }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
