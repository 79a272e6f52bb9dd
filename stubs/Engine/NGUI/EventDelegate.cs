// Stand-in for NGUI's EventDelegate: a void() callback kept in lists that widgets run.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback _callback;

	public EventDelegate(Callback call)
	{
		_callback = call;
	}

	public void Execute()
	{
		_callback?.Invoke();
	}

	/// <summary>Runs every delegate of the list (a copy, so callbacks may change the list).</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		foreach (var d in list.ToArray())
			d?.Execute();
	}
}
