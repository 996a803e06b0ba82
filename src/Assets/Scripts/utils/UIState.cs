/*
 * Switches a button between its child objects normal and hilight, showing one at a time. It finds
 * them on first use.
 */
using UnityEngine;

//按钮的普通、高亮两种状态，分别显示子节点 normal 和 hilight
public class UIState : MonoBehaviour
{
	GameObject normalObj;
	GameObject hilightObj;

	public void ToHightLightState()
	{
		SetState(true);
	}

	public void ToNormalState()
	{
		SetState(false);
	}

	void SetState(bool bHilight)
	{
		if (normalObj == null)
		{
			normalObj = transform.FindChild("normal").gameObject;
			hilightObj = transform.FindChild("hilight").gameObject;
		}
		normalObj.SetActive(!bHilight);
		hilightObj.SetActive(bHilight);
	}
}
