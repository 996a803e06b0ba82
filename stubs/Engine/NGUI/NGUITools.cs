// Stand-in for NGUI's NGUITools: adding children and sprites, destroying, and finding objects, cameras and roots.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	// Instantiates the prefab under the parent (a blank child when there is no prefab) and returns it.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? UnityEngine.Object.Instantiate(prefab) as GameObject : new GameObject("GameObject");
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static GameObject AddChild(GameObject parent) { return AddChild(parent, null); }

	// Adds a child "Sprite" with a UISprite drawn above the widgets already under the parent.
	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		GameObject child = AddChild(go);
		child.name = "Sprite";
		UISprite sprite = child.AddComponent<UISprite>();
		int depth = -1;
		if (go != null) foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) if (w != sprite && w.depth > depth) depth = w.depth;
		sprite.depth = depth + 1;
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	// Detaches a GameObject from its parent at once, then destroys it (at the end of the frame).
	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		UnityEngine.Object.Destroy(obj);
	}

	// Every T on an active object.
	public static T[] FindActive<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>(); }

	// An active camera that shows the layer (one on that layer first), or null.
	public static Camera FindCameraForLayer(int layer)
	{
		Camera any = null;
		foreach (Camera cam in FindActive<Camera>())
		{
			if (!cam.enabled || (cam.cullingMask & (1 << layer)) == 0) continue;
			if (cam.gameObject.layer == layer) return cam;
			if (any == null) any = cam;
		}
		return any;
	}

	// The first T on the object or one of its parents, or null. Adds nothing.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T c = Find<T>(t.gameObject);
			if (c != null) return c;
		}
		return null;
	}

	// The top object of the hierarchy the object is in.
	public static GameObject GetRoot(GameObject go)
	{
		if (go == null) return null;
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

	// The T on this very object, or null (unlike GetComponent, adds nothing).
	public static T Find<T>(GameObject go) where T : Component
	{
		return go != null ? go.GetComponentIfAny<T>() : null;
	}

	// The children of t in order (only the active ones when activeOnly).
	public static List<Transform> Children(Transform t, bool activeOnly)
	{
		List<Transform> kids = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (!activeOnly || c.gameObject.activeSelf) kids.Add(c);
		}
		return kids;
	}
}
