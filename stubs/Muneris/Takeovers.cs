// Stand-in for the Muneris SDK's takeovers (full-screen ads and offer walls): there are none to show.
namespace Muneris.Takeover
{
	public class TakeoverEvent
	{
		public string Event { get; private set; }
	}

	public class TakeoverException : MunerisException
	{
	}

	public class Takeovers
	{
		public static bool ShowBuiltinUI { get; set; }

		public static bool HasTakeover(string eventName)
		{
			return false;
		}
	}
}
