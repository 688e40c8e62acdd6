// Stand-in for the Muneris SDK's remaining callback payloads (app state, version check, push, membership, social sessions).
namespace Muneris.AppState
{
	public class AppStateBackupException : MunerisException
	{
	}

	public class AppStateRestoreException : MunerisException
	{
	}

	/// <summary>
	/// A saved state on the device that differs from the backup; the owner picks which one wins.
	/// There is no backup service here, so the choice goes nowhere.
	/// </summary>
	public class AppStateConflict
	{
		public void Replace()
		{
		}

		public void Restore()
		{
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
	}

	public class ApplePushRegistrationException : MunerisException
	{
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
	}
}

namespace Muneris.Facebook
{
	public class FacebookApiException : MunerisException
	{
	}

	public class FacebookDialogException : MunerisException
	{
	}

	public class FacebookSessionException : MunerisException
	{
	}
}

namespace Muneris.GooglePlus
{
	public class PlusOneButton : NativeUIView
	{
	}

	public class GooglePlusSessionException : MunerisException
	{
	}
}

namespace Muneris.SinaWeibo
{
	public class SinaWeiboSessionException : MunerisException
	{
	}
}
