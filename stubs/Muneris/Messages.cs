// Stand-in for the Muneris SDK's message types and its native view/reference helpers.
using System;

namespace Muneris
{
	public class Message
	{
		protected readonly string text;

		public Message(string text)
		{
			this.text = text ?? string.Empty;
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class TextMessage : Message
	{
		public TextMessage(string text) : base(text)
		{
		}
	}

	/// <summary>
	/// A native view laid over the game; here nothing is drawn, only the state is kept.
	/// </summary>
	public class NativeUIView
	{
		public enum UIPosition
		{
			TOP_CENTER,
			BOTTOM_CENTER
		}

		bool showing;
		bool removed;
		UIPosition position;

		public void Show(UIPosition at)
		{
			if(!removed)
			{
				position = at;
				showing = true;
			}
		}

		public void Hide()
		{
			showing = false;
		}

		public void Remove()
		{
			showing = false;
			removed = true;
		}
	}

	public class ReferenceManager
	{
		public static readonly ReferenceManager INSTANCE = new ReferenceManager();

		/// <summary>
		/// The Android activity the SDK runs in; there is none off the device.
		/// </summary>
		public object CurrentActivity
		{
			get { return null; }
		}
	}
}
