// Stand-in of Unity's immediate-mode GUI (UnityEngine), which is not on these machines:
// each call records what it drew for the host's screen dump; buttons and sliders answer the mouse the host gives.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum TextAnchor { MiddleLeft, MiddleCenter }

	public class GUIContent
	{
		public string text;
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset overflow = new RectOffset();
		public Vector2 contentOffset;
		public int fontSize;
		public Font font;
		public TextAnchor alignment;
		public bool wordWrap;
		public float fixedWidth, fixedHeight;

		public GUIStyle()
		{
		}

		/// <summary>
		/// Copies only background, text colour, font size, font, alignment and word wrap; Unity's
		/// copy constructor copies every setting, including overflow, content offset and fixed
		/// sizes.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
			fontSize = other.fontSize;
			font = other.font;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
		}

		public static GUIStyle none
		{
			get { return new GUIStyle(); }
		}

		float Size
		{
			get { return fontSize > 0 ? fontSize : 14; }
		}

		// An estimate: a character is half the font size wide, a line 1.2 times its height.
		public float CalcHeight(GUIContent content, float width)
		{
			int lines = 0;
			foreach (string line in (content.text ?? string.Empty).Split('\n'))
				lines += wordWrap && width > 0 ? Math.Max(1, (int)Math.Ceiling(line.Length * Size * 0.5f / width)) : 1;
			return lines * Size * 1.2f;
		}

		public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
		{
			minWidth = maxWidth = (content.text ?? string.Empty).Length * Size * 0.5f;
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle textArea = new GUIStyle();
		public GUIStyle horizontalScrollbar = new GUIStyle();
		public GUIStyle horizontalScrollbarThumb = new GUIStyle();
		public GUIStyle verticalScrollbar = new GUIStyle();
		public GUIStyle verticalScrollbarThumb = new GUIStyle();
		public GUIStyle horizontalSlider = new GUIStyle();
		public GUIStyle horizontalSliderThumb = new GUIStyle();

		public GUIStyle GetStyle(string styleName)
		{
			return styleName == "Box" ? box : button;
		}
	}

	// One element a frame drew: its kind, text, texture and rect on the screen (the part not clipped by a scroll view).
	public class Drawn
	{
		public string kind, text, texture;
		public Rect rect;

		public override string ToString()
		{
			return kind + " \"" + (text ?? string.Empty).Replace("\n", "\\n") + "\" [" + texture + "] "
				+ (int)rect.x + "," + (int)rect.y + " " + (int)rect.width + "x" + (int)rect.height;
		}
	}

	public static class GUI
	{
		public static int depth;
		public static GUISkin skin = new GUISkin();

		// Screen position of the current local origin, the visible area, and the scroll views around them.
		internal static Vector2 origin;
		internal static Rect clip = new Rect(0, 0, Screen.width, Screen.height);
		static Stack<KeyValuePair<Vector2, Rect>> scrollViews = new Stack<KeyValuePair<Vector2, Rect>>();

		internal static void BeginFrame()
		{
			depth = 0;
			origin = Vector2.zero;
			clip = new Rect(0, 0, Screen.width, Screen.height);
			scrollViews.Clear();
		}

		static Rect Visible(Rect local)
		{
			float x = Math.Max(local.x + origin.x, clip.x), y = Math.Max(local.y + origin.y, clip.y);
			float right = Math.Min(local.x + origin.x + local.width, clip.x + clip.width);
			float bottom = Math.Min(local.y + origin.y + local.height, clip.y + clip.height);
			return new Rect(x, y, right - x, bottom - y);
		}

		static void Record(string kind, string text, Texture2D texture, Rect position)
		{
			Rect visible = Visible(position);
			if (visible.width > 0 && visible.height > 0)
				Host.drawing.Add(new Drawn { kind = kind, text = text, texture = texture == null ? null : texture.ToString(), rect = visible });
		}

		// True when the screen point is on the visible part of the local rect.
		static bool Hits(Rect position, Vector2 screenPoint)
		{
			return Visible(position).Contains(screenPoint);
		}

		public static void Label(Rect position, string text, GUIStyle style = null)
		{
			// The style is ignored, so a label records no background, unlike Unity, which draws
			// the style's background.
			Record("label", text, null, position);
		}

		public static void Box(Rect position, string text, GUIStyle style = null)
		{
			Record("box", text, style == null ? null : style.normal.background, position);
		}

		public static bool Button(Rect position, string text, GUIStyle style = null)
		{
			Record("button", text, style == null ? null : style.normal.background, position);
			return Input.GetMouseButtonUp(0) && Hits(position, Input.pressedAt) && Hits(position, Input.guiPosition);
		}

		/// <summary>
		/// Records the rect only and ignores the scale mode, whereas Unity fits the image to the
		/// rect according to it.
		/// </summary>
		public static void DrawTexture(Rect position, Texture2D image, ScaleMode scaleMode = ScaleMode.StretchToFill)
		{
			if (image != null)
				Record("texture", null, image, position);
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			if ((Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) && Hits(position, Input.pressedAt))
			{
				float t = Mathf.Clamp01((Input.guiPosition.x - origin.x - position.x) / position.width);
				value = leftValue + (rightValue - leftValue) * t;
			}
			Record("slider", ((int)value).ToString(), null, position);
			return value;
		}

		/// <summary>
		/// Draws no scrollbars and ignores both alwaysShow flags, unlike Unity, which draws
		/// scrollbars; here it only clamps the scroll position and shifts the origin and clip.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal = false, bool alwaysShowVertical = false)
		{
			scrollPosition.x = Math.Max(0, Math.Min(scrollPosition.x, viewRect.width - position.width));
			scrollPosition.y = Math.Max(0, Math.Min(scrollPosition.y, viewRect.height - position.height));
			scrollViews.Push(new KeyValuePair<Vector2, Rect>(origin, clip));
			clip = Visible(position);
			origin = new Vector2(origin.x + position.x - scrollPosition.x, origin.y + position.y - scrollPosition.y);
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			KeyValuePair<Vector2, Rect> outer = scrollViews.Pop();
			origin = outer.Key;
			clip = outer.Value;
		}
	}

	public static class GUIUtility
	{
		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint)
		{
			return screenPoint - GUI.origin;
		}
	}
}
