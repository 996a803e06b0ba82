/*
 * At Start, sets this object's scale to the reciprocal of UIUtils' minimum scale, cancelling a
 * parent's uniform scale. Z is cancelled only when UniformScaleZ is set.
 */
using UnityEngine;

/// <summary>
/// 这个脚本专门用来抵消GameObject的父节点是UniformScale的
/// </summary>
public class EasyAntiUniformScale : EasyAction
{
	public bool UniformScaleZ = true;

	void Start()
	{
		gameObject.transform.localScale = new Vector3((1.0f / UIUtils.getMinScale(gameObject)), (1.0f / UIUtils.getMinScale(gameObject)), UniformScaleZ ? (1.0f / UIUtils.getMinScale(gameObject)) : 1.0f);
	}

	new public static EasyAntiUniformScale EnsureEasyAction(GameObject go)
	{
		return EasyAction.EnsureEasyAction<EasyAntiUniformScale>(go);
	}
}
