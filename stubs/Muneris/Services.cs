// Stand-in for the Muneris SDK's remaining callback payloads (app state, version check, push, membership, social sessions).
namespace Muneris.AppState
{
	public class AppStateBackupException : MunerisException
	{
		public AppStateBackupException(string message) : base(message)
		{
		}
	}

	public class AppStateRestoreException : MunerisException
	{
		public AppStateRestoreException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// A saved state on the device that differs from the backup; the owner picks which one wins.
	/// </summary>
	public class AppStateConflict
	{
		// null until the owner chooses; true when the device state replaces the backup.
		bool? replaceBackup;

		public void Replace()
		{
			replaceBackup = true;
		}

		public void Restore()
		{
			replaceBackup = false;
		}
	}
}

namespace Muneris.AppVersionCheck
{
	public class NewAppVersion
	{
	}
}

namespace Muneris.PushNotification
{
	public class PushMessage : Message
	{
		public PushMessage(string text) : base(text)
		{
		}
	}

	public class GooglePushRegistrationException : MunerisException
	{
		public GooglePushRegistrationException(string message) : base(message)
		{
		}
	}

	public class ApplePushRegistrationException : MunerisException
	{
		public ApplePushRegistrationException(string message) : base(message)
		{
		}
	}
}

namespace Muneris.Membership
{
	public class Member
	{
	}

	public class Identity
	{
	}

	public class Profile
	{
	}

	public class MembershipException : MunerisException
	{
		public MembershipException(string message) : base(message)
		{
		}
	}
}

namespace Muneris.Facebook
{
	public class FacebookApiException : MunerisException
	{
		public FacebookApiException(string message) : base(message)
		{
		}
	}

	public class FacebookDialogException : MunerisException
	{
		public FacebookDialogException(string message) : base(message)
		{
		}
	}

	public class FacebookSessionException : MunerisException
	{
		public FacebookSessionException(string message) : base(message)
		{
		}
	}
}

namespace Muneris.GooglePlus
{
	public class PlusOneButton : NativeUIView
	{
	}

	public class GooglePlusSessionException : MunerisException
	{
		public GooglePlusSessionException(string message) : base(message)
		{
		}
	}
}

namespace Muneris.SinaWeibo
{
	public class SinaWeiboSessionException : MunerisException
	{
		public SinaWeiboSessionException(string message) : base(message)
		{
		}
	}
}
