/*
 * At Start, sets this object's X and Y scale from UIUtils' per-axis scale factors and leaves Z at
 * 1.
 */
using UnityEngine;

public class EasyNonUniformScale : EasyAction
{
	void Start()
	{
		gameObject.transform.localScale = new Vector3(UIUtils.getScaleX(gameObject), UIUtils.getScaleY(gameObject), 1.0f);
	}

	new public static EasyNonUniformScale EnsureEasyAction(GameObject go)
	{
		return EasyAction.EnsureEasyAction<EasyNonUniformScale>(go);
	}
}
