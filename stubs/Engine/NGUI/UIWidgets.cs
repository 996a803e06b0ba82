// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UI2DSprite, UIAtlas, UIPanel, UIRoot): plain data holders, nothing draws.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	float mAlpha = 1f;
	GameObject mAnchor;

	public virtual float alpha { get { return mAlpha; } set { mAlpha = Math.Clamp(value, 0f, 1f); } }

	// The object this rect is anchored to and the edge offsets (left, bottom, right, top).
	public GameObject anchorTarget { get { return mAnchor; } }
	public int leftOffset, bottomOffset, rightOffset, topOffset;

	public void SetAnchor(GameObject go) { mAnchor = go; }

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		mAnchor = go;
		leftOffset = left; bottomOffset = bottom; rightOffset = right; topOffset = top;
	}
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public override float alpha { get { return color.a; } set { Color c = color; c.a = Math.Clamp(value, 0f, 1f); color = c; } }

	// Size in the parent's units: width and height times the local scale.
	public Vector2 localSize
	{
		get { Vector3 s = transform.localScale; return new Vector2(width * s.x, height * s.y); }
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), p.z);
	}
}

public class UILabel : UIWidget
{
	string mText = "";
	public int fontSize = 16;

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	UIAtlas mAtlas;
	string mSpriteName;
	float mFill = 1f;

	public Type type = Type.Simple;
	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFill; } set { mFill = Math.Clamp(value, 0f, 1f); } }
}

public class UI2DSprite : UIWidget
{
	Sprite mSprite;

	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }

	// Setting it swaps the shown sprite at once (NGUI swaps it on its next update).
	public Sprite nextSprite { get { return mSprite; } set { if (value != null) mSprite = value; } }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mSprite == null) return;
		Rect r = mSprite.rect;
		if (r.width > 0f && r.height > 0f) { width = (int)Math.Round(r.width); height = (int)Math.Round(r.height); }
		else if (mSprite.texture != null) { width = mSprite.texture.width; height = mSprite.texture.height; }
	}
}

public class UIPanel : UIRect
{
	public int depth;
	// Clip rectangle: x, y = centre, z, w = size.
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public Vector2 clipOffset = Vector2.zero;
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize }

	public Scaling scalingStyle = Scaling.FixedSize;
	public int manualHeight = 640;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	// The height of the virtual screen the UI is laid out in.
	public int activeHeight
	{
		get
		{
			if (scalingStyle == Scaling.FixedSize) return manualHeight;
			return Math.Clamp(Screen.height, minimumHeight, maximumHeight);
		}
	}
	// As NGUI does, the root scales the UI so that its virtual pixels meet the camera's world (2 units span the screen's height).
	void Awake() { Rescale(); }
	void Update() { Rescale(); }
	void Rescale() { float s = 2f / activeHeight; transform.localScale = new Vector3(s, s, s); }
}
