// Stand-in for NGUI's input controls (UIButton, UIImageButton, UIEventTrigger, UIInput, UIToggle, UIProgressBar, UISlider, UIScrollBar): plain data holders.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	// Run by the player when the button is clicked (while isEnabled).
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool isEnabled = true;
}

public class UIImageButton : MonoBehaviour
{
	// A disabled image button takes no clicks.
	public bool isEnabled = true;
}

public class UIEventTrigger : MonoBehaviour
{
	// Run by the player when the object is clicked. Starts with one empty entry, as the code sets onClick[0] of a trigger a prefab held.
	public List<EventDelegate> onClick = new List<EventDelegate> { new EventDelegate() };
}

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }

	string mValue = "";
	public InputType inputType = InputType.Standard;

	public string value { get { return mValue; } set { mValue = value ?? ""; } }
}

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();

	bool mValue;
	// Toggles sharing a non-zero group act as radio buttons.
	public int group;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			if (value && group != 0)
				foreach (UIToggle t in list.ToArray())
					if (t != this && t != null && t.group == group && t.mValue) { t.mValue = false; EventDelegate.Execute(t.onChange); }
			EventDelegate.Execute(onChange);
		}
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	// A click flips the toggle; in a group a selected toggle stays selected.
	void OnClick()
	{
		if (!enabled) return;
		if (mValue && group != 0 && !optionCanBeNone) return;
		value = !mValue;
	}
}

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Math.Clamp(value, 0f, 1f);
			if (v == mValue) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}

	// As NGUI does, the listeners get the starting value once.
	void Start() { EventDelegate.Execute(onChange); }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}
