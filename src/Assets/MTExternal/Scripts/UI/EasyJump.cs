/*
 * Plays one vertical hop. Jump records the current local position and launch speed, and Update
 * applies constant deceleration. The object snaps back to its start when it falls to that height
 * or its speed again reaches the launch speed.
 */
using UnityEngine;

public class EasyJump : EasyAction
{
	Vector3 oriPosition = new Vector3(0, 0);
	Vector3 position = new Vector3(0, 0);
	private bool started = false;
	private float oriSpeed = 0;
	private float speed = 0;
	private float accelerate = 0;

	void Start()
	{
	}
	
	void Update()
	{
		if (!started)
		{
			return;
		}
		// 竖直方向上抛，根据跳跃初速度
		speed = speed - accelerate * Time.deltaTime;
		position.y += speed * Time.deltaTime;
		// 如果回归原来的y坐标或者速度减小到初始值的话就回到初始值
		if (position.y <= oriPosition.y || System.Math.Abs(speed) >= System.Math.Abs(oriSpeed))
		{
			transform.localPosition = oriPosition;
			started = false;
			Reset();
			return;
		}
		transform.localPosition = position;
	}

	public void Reset()
	{
		speed = oriSpeed = 0;
		accelerate = 0;
		position = oriPosition = Vector3.zero;
	}

	public void Jump(float inSpeed, float inAccelerate)
	{
		if (started)
		{
			return;
		}
		// A speed of 10 with acceleration 20 peaks after 0.5s and lands after about 1s; a call
		// during a jump is ignored.
		speed = oriSpeed = inSpeed;
		accelerate = inAccelerate;
		position = oriPosition = transform.localPosition;
		started = true;
	}




	new public static EasyJump EnsureEasyAction(GameObject go)
	{
		return EasyAction.EnsureEasyAction<EasyJump>(go);
	}
}
