/*
 * Carries one event's name and its untyped value from the dispatcher to the listeners.
 */
using System;

/// <summary>
/// 事件：事件名和随事件传递的值
/// </summary>
public class EventBase
{
	public string eventName;
	public object eventValue;

	public EventBase(string eventName, object eventValue)
	{
		this.eventName = eventName;
		this.eventValue = eventValue;
	}
}
