// Stand-in for NGUI's layout and scrolling (UIGrid, UITable, UIScrollView, UICenterOnChild, SpringPanel) and UICamera: plain position maths.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This grid only places cells from the top-left corner. NGUI's UIGrid also applies its pivot and
/// can animate the move.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// Cells on a line before the next line starts; 0 = one line.
	public int maxPerLine;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	// Lays the children out in cells, in child order (by name when sorted).
	public void Reposition()
	{
		List<Transform> kids = NGUITools.Children(transform, hideInactive);
		if (sorted) kids.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		int x = 0, y = 0;
		foreach (Transform t in kids)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : MonoBehaviour
{
	// Items on a row; 0 = one column.
	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	// Stacks the children downwards in rows, each cell as big as its widget (UIWidget size times scale).
	public void Reposition()
	{
		List<Transform> kids = NGUITools.Children(transform, hideInactive);
		if (sorted) kids.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		int cols = columns > 0 ? columns : 1;
		float[] colWidth = new float[cols];
		for (int i = 0; i < kids.Count; ++i) colWidth[i % cols] = Math.Max(colWidth[i % cols], Size(kids[i]).x);
		float y = 0f, rowHeight = 0f;
		for (int i = 0; i < kids.Count; ++i)
		{
			int c = i % cols;
			if (c == 0 && i > 0) { y += rowHeight + padding.y * 2f; rowHeight = 0f; }
			float x = padding.x;
			for (int k = 0; k < c; ++k) x += colWidth[k] + padding.x * 2f;
			Transform t = kids[i];
			t.localPosition = new Vector3(x, -y - padding.y, t.localPosition.z);
			rowHeight = Math.Max(rowHeight, Size(t).y);
		}
	}

	static Vector2 Size(Transform t)
	{
		UIWidget w = NGUITools.Find<UIWidget>(t.gameObject);
		return w != null ? w.localSize : Vector2.zero;
	}
}

public class UIScrollView : MonoBehaviour
{
	Vector3 mStart;
	bool mHasStart;

	void Awake() { mStart = transform.localPosition; mHasStart = true; }

	// Moves the content back to where it started (top-left).
	public void ResetPosition()
	{
		if (!mHasStart) Awake();
		SpringPanel sp = NGUITools.Find<SpringPanel>(gameObject);
		if (sp != null) sp.enabled = false;
		transform.localPosition = mStart;
		UIPanel panel = NGUITools.Find<UIPanel>(gameObject);
		if (panel != null) panel.clipOffset = Vector2.zero;
	}
}

// Moves a panel towards a target position, keeping what it shows in step (clip offset).
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target;
	public float strength = 10f;
	public OnFinished onFinished;

	void Awake() { target = transform.localPosition; }

	void Update()
	{
		Vector3 pos = transform.localPosition;
		Vector3 diff = target - pos;
		float step = 1f - (float)Math.Exp(-strength * Time.deltaTime);
		Vector3 next = diff.x * diff.x + diff.y * diff.y + diff.z * diff.z < 0.0001f ? target : pos + new Vector3(diff.x * step, diff.y * step, diff.z * step);
		transform.localPosition = next;
		UIPanel panel = NGUITools.Find<UIPanel>(gameObject);
		if (panel != null) panel.clipOffset = new Vector2(panel.clipOffset.x - (next.x - pos.x), panel.clipOffset.y - (next.y - pos.y));
		if (next == target)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = NGUITools.Find<SpringPanel>(go);
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

// Put on a grid inside a scroll view: brings one child to the view's centre.
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	GameObject mCentered;

	public GameObject centeredObject
	{
		get
		{
			// The getter can run Recenter itself. NGUI's centeredObject only returns the stored
			// child.
			if (mCentered == null || mCentered.transform.parent != transform) Recenter();
			return mCentered;
		}
	}

	// Picks the child nearest to the view's centre.
	public void Recenter()
	{
		mCentered = null;
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		Vector3 centre = panel != null ? Centre(panel) : Vector3.zero;
		float best = float.MaxValue;
		foreach (Transform t in NGUITools.Children(transform, true))
		{
			Vector3 d = InPanel(t, panel) - centre;
			float dist = d.x * d.x + d.y * d.y;
			if (dist < best) { best = dist; mCentered = t.gameObject; }
		}
	}

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		mCentered = target.gameObject;
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null) return;
		Vector3 offset = InPanel(target, panel) - Centre(panel);
		Vector3 p = panel.transform.localPosition;
		SpringPanel.Begin(panel.gameObject, new Vector3(p.x - offset.x, p.y - offset.y, p.z), springStrength);
	}

	static Vector3 Centre(UIPanel panel)
	{
		Vector4 r = panel.baseClipRegion;
		return new Vector3(r.x + panel.clipOffset.x, r.y + panel.clipOffset.y, 0f);
	}

	// The child's position in the panel's space (sum of local positions up to the panel).
	static Vector3 InPanel(Transform t, UIPanel panel)
	{
		Vector3 sum = Vector3.zero;
		for (Transform c = t; c != null && (panel == null || c != panel.transform); c = c.parent) sum = sum + c.localPosition;
		return new Vector3(sum.x, sum.y, 0f);
	}
}

// Put on the camera that shows the UI. mainCamera is that camera.
public class UICamera : MonoBehaviour
{
	public delegate void OnScreenResize();

	static readonly List<UICamera> list = new List<UICamera>();
	static int mWidth, mHeight;

	public static OnScreenResize onScreenResize;

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	// Tells the subscribers when the screen size changes.
	void Update()
	{
		if (list.Count == 0 || list[0] != this) return;
		if (mWidth == Screen.width && mHeight == Screen.height) return;
		bool first = mWidth == 0 && mHeight == 0;
		mWidth = Screen.width; mHeight = Screen.height;
		if (!first && onScreenResize != null) onScreenResize();
	}

	// The first enabled UICamera's camera; else Camera.main; else a blank "Camera" under "UI Root" is made.
	public static Camera mainCamera
	{
		get
		{
			list.RemoveAll(c => c == null);
			foreach (UICamera listed in list) if (listed.enabled && listed.gameObject.activeInHierarchy) return listed.GetComponent<Camera>();
			if (Camera.main != null) return Camera.main;
			GameObject go = new GameObject("Camera");
			go.transform.parent = GameObject.Find("UI Root").transform;
			Camera made = go.AddComponent<Camera>();
			UICamera uc = go.AddComponent<UICamera>();
			if (!list.Contains(uc)) list.Add(uc);
			return made;
		}
	}
}
