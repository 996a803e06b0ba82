/*
 * Keeps exactly one button of a set highlighted, using each button's UIState component, with
 * Defaultselected applied in Start.
 */
using UnityEngine;

public class ButtonGroup : MonoBehaviour
{
	public int Defaultselected;
	public Transform[] buttonGroup;
	void Start()
	{
		ToHightLightAt(Defaultselected);
	}
	/// <summary>
	/// The entry at selected is highlighted and all others are set to normal; an index outside the
	/// array leaves every entry normal, and entries without a UIState are skipped.
	/// </summary>
	public void ToHightLightAt(int selected)
	{
		if(buttonGroup != null)
		{
			for(int i=0;i<buttonGroup.Length;i++)
			{
				UIState state = buttonGroup[i].GetComponent<UIState>();
				if(state != null)
				{
					if(i == selected)
					{
						state.ToHightLightState();
					}
					else
					{
						state.ToNormalState();
					}
				}
			}
		}
	}
		
}
