/*
 * Rescales each direct child of this object on Start and whenever NGUI reports a screen resize.
 * For each child, the four inspector lists decide which UIUtils factor to apply.
 */
using UnityEngine;

public class EasyScale : EasyAction
{
	public GameObject[] NonUniformItems;
	public GameObject[] NoScaleItems;
	public GameObject[] widthScaleItems;
	public GameObject[] unityHeightScaleItems;
	public bool UniformScaleZ = true;

	public bool isNonUniformItems(GameObject go)
	{
		if (NonUniformItems == null)
		{
			return false;
		}
		foreach (GameObject item in NonUniformItems)
		{
			if (item == go)
			{
				return true;
			}
		}
		return false;
	}
	
	public bool isNoScale(GameObject go)
	{
		if (NoScaleItems == null)
		{
			return false;
		}
		foreach (GameObject item in NoScaleItems)
		{
			if (item == go)
			{
				return true;
			}
		}
		return false;
	}

	public bool isWidthScaleItems(GameObject go)
	{
		if (widthScaleItems == null)
		{
			return false;
		}
		foreach (GameObject item in widthScaleItems)
		{
			if (item == go)
			{
				return true;
			}
		}
		return false;
	}

	public bool isUnityHeightScaleItems(GameObject go)
	{
		if (unityHeightScaleItems == null)
		{
			return false;
		}
		foreach (GameObject item in unityHeightScaleItems)
		{
			if (item == go)
			{
				return true;
			}
		}
		return false;
	}

	void Awake()
	{ 
		// Subscribed in Awake and removed in OnDestroy, so the static resize event never calls a
		// destroyed component.
		UICamera.onScreenResize += ScreenSizeChanged; 
	}
	
	void OnDestroy()
	{ 
		UICamera.onScreenResize -= ScreenSizeChanged; 
	}

	/// <summary>
	/// NGUI notifies us when the window has resized.
	/// </summary>
	
	void ScreenSizeChanged()
	{
		// UIUtils scale state is reset first, then every child is rescaled.
		UIUtils.resetScaleXY();
		ApplyScale ();
	}

	void Start()
	{
		ApplyScale();
	}

	public void ApplyScale()
	{
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			GameObject child = gameObject.transform.GetChild(i).gameObject;
			// The non-uniform list is checked first, so a child also listed in NoScaleItems is
			// still scaled. Lists left null count as empty, and unlisted children get the uniform
			// minimum scale.
			if (isNonUniformItems(child))
			{
				child.transform.localScale = new Vector3(UIUtils.getScaleX(gameObject), UIUtils.getScaleY(gameObject), 1.0f);
			}
			else
			{
				if (isNoScale(child))
				{
					continue;
				}
				if (isWidthScaleItems(child))
				{
					// Width items use the child's own X factor, while the other branches read
					// their factors from this object.
					float scale = UIUtils.getScaleX(child);
					child.transform.localScale = new Vector3(scale, scale, UniformScaleZ ? scale : 1.0f);
				}
				else if (isUnityHeightScaleItems(child))
				{
					float height = UIUtils.getUnityScaleY(gameObject);
					child.transform.localScale = new Vector3(height, height, UniformScaleZ ? height : 1.0f);
				}
				else
				{
					float scale = UIUtils.getMinScale(gameObject);
					child.transform.localScale = new Vector3(scale, scale, UniformScaleZ ? scale : 1.0f);
				}
			}
		}
	}

	new public static EasyScale EnsureEasyAction(GameObject go)
	{
		return EasyAction.EnsureEasyAction<EasyScale>(go);
	}
}
