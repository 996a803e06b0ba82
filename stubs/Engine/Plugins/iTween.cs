// Stand-in for the iTween plug-in: RotateAdd turns an object's transform by an amount over a time, a step each frame.
using System;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 mStart, mAmount;
	float mTime, mElapsed;

	// Adds amount (Euler degrees) to the object's rotation over time seconds.
	public static void RotateAdd(GameObject target, Vector3 amount, float time)
	{
		if (target == null) return;
		iTween tw = target.AddComponent<iTween>();
		tw.mStart = target.transform.eulerAngles;
		tw.mAmount = amount;
		tw.mTime = time;
		if (time <= 0f) tw.Step(0f);
	}

	void Update() { Step(Time.deltaTime); }

	void Step(float dt)
	{
		mElapsed += dt;
		float f = mTime > 0f ? Math.Min(1f, mElapsed / mTime) : 1f;
		transform.eulerAngles = new Vector3(mStart.x + mAmount.x * f, mStart.y + mAmount.y * f, mStart.z + mAmount.z * f);
		if (f >= 1f) Destroy(this);
	}
}
