using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 播放动画完成需要调用的事件 
/// </summary>

public class EasyDelay : EasyAction
{
	public float delay;
	[HideInInspector]
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	List<EventDelegate> mTemp;
	bool mStarted = false;

	void Start()
	{
	}

	void Update()
	{
		if (!mStarted)
		{
			return;
		}
		delay -= Time.deltaTime;
		if (delay <= 0.0f)
		{
			mStarted = false;
			//If delegates were returned, call them now in the order they were added.
			if (onFinished != null)
			{
				// The list is swapped out before running. A callback that adds another delegate
				// therefore lands in the fresh list for the next delay, not in this run. Each
				// callback fires once per DelayAction.
				mTemp = onFinished;
				onFinished = new List<EventDelegate>();
				EventDelegate.Execute(mTemp);

				mTemp = null;
			}
		}
	}

	/// <summary>
	/// Add a new OnFinished delegate.
	/// </summary>
	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

	/// <summary>
	/// Remove an existing OnFinished delegate.
	/// </summary>
	public void RemoveOnFinished(EventDelegate del) 
	{ 
		if (onFinished != null) { onFinished.Remove(del); }
		// mTemp is non-null only while callbacks execute, so this also removes a delegate from the
		// run in progress.
		if (mTemp != null) { mTemp.Remove(del); }
	}

	/// <summary>
	/// Clear all OnFinished delegates.
	/// </summary>
	public void ClearOnFinished() 
	{
		onFinished = new List<EventDelegate>();
		mTemp = null;
	}

	/// <summary>
	/// Calling this while running restarts the countdown from delayTime. Pending callbacks stay.
	/// </summary>
	public void DelayAction(float delayTime)
	{
		delay = delayTime;
		mStarted = true;
	}

	new public static EasyDelay EnsureEasyAction(GameObject go)
	{
		return EasyAction.EnsureEasyAction<EasyDelay>(go);
	}
}
