// Typed event listeners (one list per event argument type), and the message box event.
using System;
using System.Collections.Generic;

/// <summary>
/// Instance creates the single EventManager the first time it is read.
/// </summary>
public class EventManager
{
	private static EventManager instance;

	public static EventManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new EventManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// One combined delegate per argument type: Delegate.Combine with a missing entry (null) stores
	/// just the handler, and removing the last handler leaves the key mapped to null.
	/// </summary>
	private Dictionary<Type, Delegate> listeners = new Dictionary<Type, Delegate>();

	public void AddListener<T>(Action<T> handler)
	{
		Delegate old;
		listeners.TryGetValue(typeof(T), out old);
		listeners[typeof(T)] = Delegate.Combine(old, handler);
	}

	public void RemoveListener<T>(Action<T> handler)
	{
		Delegate old;
		if (listeners.TryGetValue(typeof(T), out old))
		{
			listeners[typeof(T)] = Delegate.Remove(old, handler);
		}
	}
}

public enum NMessageType
{
	AskForOk
}

public class UINotificaionArgs
{
	public NMessageType NMessageType;
	public string Title;
	public string Information;
}
