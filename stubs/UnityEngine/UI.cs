// Stand-in for the Unity engine (not rebuilt): the UI components hold their values; nothing is drawn.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Plain UI value holders; only the screen-point test and the cross-fades act on their values.
	/// </summary>
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public class Canvas : Behaviour
	{
		public float scaleFactor = 1, planeDistance = 100;
		public RenderMode renderMode;
		public Camera worldCamera;
		public int sortingOrder;
		public bool overrideSorting, pixelPerfect;
	}
	// A RectTransform's rectangle on the screen: its world corners through the camera (or as
	// pixels with no camera).
	public static class RectTransformUtility
	{
		public static bool RectangleContainsScreenPoint(RectTransform r, Vector2 p, Camera cam)
		{
			Rect lr = r.rect;
			Vector3 a = r.TransformPoint(new Vector3(lr.xMin, lr.yMin, 0)), b = r.TransformPoint(new Vector3(lr.xMax, lr.yMax, 0));
			if (cam != null) { a = cam.WorldToScreenPoint(a); b = cam.WorldToScreenPoint(b); }
			return p.x >= Math.Min(a.x, b.x) && p.x <= Math.Max(a.x, b.x) && p.y >= Math.Min(a.y, b.y) && p.y <= Math.Max(a.y, b.y);
		}
	}
	public class CanvasGroup : Behaviour { public float alpha = 1; public bool interactable = true, blocksRaycasts = true; }
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		Material _material;
		internal override void on_clone() { base.on_clone(); if (_material != null) _material = new Material(_material); }
		public virtual Material material { get { if (_material == null) _material = new Material((Shader)null); return _material; } set { _material = value; } }
		public bool raycastTarget = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		/// <summary>
		/// Both methods have empty bodies and do nothing.
		/// </summary>
		public void SetAllDirty() { }
		public void SetNativeSize() { }
		/// <summary>
		/// The change is applied at once and written into color, ignoring duration; Unity fades the
		/// CanvasRenderer over time and leaves color as it is.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
		public void CrossFadeColor(Color c, float duration, bool ignoreTimeScale, bool useAlpha) { color = c; }
	}
	public class MaskableGraphic : Graphic { }
	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public Font font;
		public TextAnchor alignment;
		public bool resizeTextForBestFit, supportRichText = true;
		public float lineSpacing = 1;
		public UnityEngine.FontStyle fontStyle;
	}
	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite, overrideSprite;
		public Type type;
		public FillMethod fillMethod;
		public float fillAmount = 1;
		public bool fillClockwise = true, preserveAspect;
		public int fillOrigin;
	}
	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}
	public class Outline : MonoBehaviour { public Color effectColor; }
}

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}

// Namespaces the scripts name; what they use from them is in the classes above.
namespace UnityEngine.SocialPlatforms { }
namespace UnityEngine.SceneManagement { }
namespace UnityEngine.Rendering { }
namespace UnityEngine.Analytics { }
namespace UnityStandardAssets.ImageEffects { }
