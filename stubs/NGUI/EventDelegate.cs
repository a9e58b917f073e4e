// Stand-in for NGUI's EventDelegate: callback lists run by buttons, toggles, sliders and tweens.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute()
	{
		if (mCallback != null) mCallback();
	}

	/// <summary>Adds the callback unless the list already holds it; returns the entry either way.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.mCallback == callback) return d;
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		Add(list, callback);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list != null && list.RemoveAll(d => d != null && d.mCallback == callback) > 0;
	}

	/// <summary>Runs every entry in order; entries added or a list cleared while it runs are respected.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null) list[i].Execute();
	}
}
