/*
 * Base for small UI behaviours; EnsureEasyAction returns a GameObject's existing component of the
 * type or adds one.
 */
using UnityEngine;

/// <summary>
/// 封装的最简单的动作单元，其他动作单元必须继承此类
/// </summary>
public class EasyAction : MonoBehaviour
{
	public static T EnsureEasyAction<T>(GameObject go) where T : EasyAction
	{
		T act = go.GetComponent<T>();
		if (act == null)
		{
			act = go.AddComponent<T>();
		}
		return act;
	}
}
