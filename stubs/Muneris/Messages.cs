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
	/// A native view laid over the game; here nothing is drawn.
	/// </summary>
	public class NativeUIView
	{
		public enum UIPosition
		{
			TOP_CENTER,
			BOTTOM_CENTER
		}

		public void Show(UIPosition at)
		{
		}

		public void Hide()
		{
		}

		public void Remove()
		{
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
