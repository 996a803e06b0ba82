using UnityEngine;

/// <summary>
/// 这个脚本专门用来抵消GameObject的父节点是NonUniformScale的
/// 例如：
///  Hall_Dlg
/// 	|________gg (EasyNonUniformScale)
/// 			 |________gg1 (EasyAntiNonUniformScale)
/// 			           |________gg1_1
/// 			 |________gg2
/// </summary>
public class EasyAntiNonUniformScale : EasyAction
{
	void Start()
	{
		// Local X and Y scale become the reciprocals of the UIUtils factors, so factors 2 and 0.5
		// give 0.5 and 2. Z stays 1. This runs once in Start.
		gameObject.transform.localScale = new Vector3(1.0f / UIUtils.getScaleX(gameObject), 1.0f / UIUtils.getScaleY(gameObject), 1.0f);
	}

	new public static EasyAntiNonUniformScale EnsureEasyAction(GameObject go)
	{
		return EasyAction.EnsureEasyAction<EasyAntiNonUniformScale>(go);
	}
}
