/*
 * A process-wide singleton that keeps two locked collections: a table of listeners by event name
 * and a queue of pending events. OnTick takes the queue's contents and calls listeners outside
 * both locks. A listener may therefore register, unregister or dispatch during a tick; events it
 * dispatches wait for the next tick.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 事件分发：DispatchEvent 可在任意线程调用，事件先放入队列；
/// 各场景在主线程的 Update 中调用 OnTick，把队列中的事件交给按事件名注册的监听者
/// </summary>
public class EventDispatcher
{
	private static volatile EventDispatcher instance;
	private static object syncRoot = new object();

	private Dictionary<string, List<Action<EventBase>>> listeners = new Dictionary<string, List<Action<EventBase>>>();
	private List<EventBase> eventQueue = new List<EventBase>();

	private EventDispatcher()
	{
	}

	/// <summary>
	/// Uses double-checked locking; the volatile field keeps another thread from seeing a
	/// half-built instance.
	/// </summary>
	public static EventDispatcher Instance()
	{
		if (instance == null)
		{
			lock (syncRoot)
			{
				if (instance == null)
					instance = new EventDispatcher();
			}
		}
		return instance;
	}

	public void RegistEventListener(string eventName, Action<EventBase> listener)
	{
		if (string.IsNullOrEmpty(eventName) || listener == null)
			return;
		lock (listeners)
		{
			List<Action<EventBase>> list;
			if (!listeners.TryGetValue(eventName, out list))
			{
				list = new List<Action<EventBase>>();
				listeners.Add(eventName, list);
			}
			// Registering the same delegate twice is ignored, so it runs once per event.
			if (!list.Contains(listener))
				list.Add(listener);
		}
	}

	public void UnregistEventListener(string eventName, Action<EventBase> listener)
	{
		if (string.IsNullOrEmpty(eventName) || listener == null)
			return;
		lock (listeners)
		{
			List<Action<EventBase>> list;
			if (listeners.TryGetValue(eventName, out list))
			{
				list.Remove(listener);
				// An emptied list is removed, so OnTick treats that name as having no listeners.
				if (list.Count == 0)
					listeners.Remove(eventName);
			}
		}
	}

	//可在任意线程调用，事件在下一次 OnTick 时分发
	public void DispatchEvent(string eventName, object eventValue)
	{
		lock (eventQueue)
		{
			eventQueue.Add(new EventBase(eventName, eventValue));
		}
	}

	//主线程调用：分发此前放入队列的事件，没有监听者的事件被丢弃
	public void OnTick()
	{
		List<EventBase> events;
		lock (eventQueue)
		{
			if (eventQueue.Count == 0)
				return;
			// Copying and clearing under the lock lets other threads keep queueing while this
			// batch is handled.
			events = new List<EventBase>(eventQueue);
			eventQueue.Clear();
		}
		foreach (EventBase eb in events)
		{
			Action<EventBase>[] targets;
			lock (listeners)
			{
				List<Action<EventBase>> list;
				if (eb.eventName == null || !listeners.TryGetValue(eb.eventName, out list))
					continue;
				// Works on a snapshot, so a listener that changes registrations does not disturb
				// this loop.
				targets = list.ToArray();
			}
			foreach (Action<EventBase> listener in targets)
			{
				try
				{
					listener(eb);
				}
				catch (Exception e)
				{
					// A listener that throws is logged, and the rest still get the event.
					UnityEngine.Debug.LogError("EventDispatcher " + eb.eventName + ": " + e);
				}
			}
		}
	}
}
