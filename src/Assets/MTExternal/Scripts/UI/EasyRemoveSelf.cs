/*
 * RemoveMyself destroys the GameObject this component is attached to.
 */
using UnityEngine;

public class EasyRemoveSelf : EasyAction
{
	void Start()
	{
	}

	public void RemoveMyself()
	{
		DestroyObject(gameObject);
	}


	new public static EasyRemoveSelf EnsureEasyAction(GameObject go)
	{
		return EasyAction.EnsureEasyAction<EasyRemoveSelf>(go);
	}
}
