// Stand-in for the PlayMaker FSM plug-in: FSM events, one object per event name.
using System;
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
	public class FsmEvent
	{
		static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();

		public static readonly FsmEvent Finished = GetFsmEvent("FINISHED");

		public string Name { get; private set; }

		FsmEvent(string name)
		{
			Name = name;
		}

		// The event with this name, made on first use.
		public static FsmEvent GetFsmEvent(string name)
		{
			FsmEvent e;
			if (!events.TryGetValue(name, out e))
			{
				e = new FsmEvent(name);
				events[name] = e;
			}
			return e;
		}
	}
}
