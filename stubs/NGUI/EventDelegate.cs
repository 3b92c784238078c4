// Stands in for NGUI's EventDelegate: a callback held in a widget's event list.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback callback;

	public EventDelegate(Callback call)
	{
		callback = call;
	}

	public bool Execute()
	{
		if (callback == null) return false;
		callback();
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (var del in list.ToArray())
		{
			del.Execute();
		}
	}
}
