/*
 * Names the Parse table and column keys for user profile records. ParseController reads and writes
 * rows of this table through these constants, such as name, level, tiny ID, friend list and last
 * play time.
 */
using UnityEngine;

namespace Parse.Table
{
	public class UserProfile
	{
		public const string TABLE_NAME = "UserProfile";
	
		public const string FIELD_TINY_ID = "ID";
		public const string FIELD_FRIEND_LIST = "FriendList";
		public const string FIELD_LEVEL = "Level";
		public const string FIELD_NAME = "Name";
		public const string FIELD_PROFILE_PIC = "ProfilePic";
		public const string FIELD_INIVTE_ID = "InviteID";
		public const string FIELD_DEVICE_ID = "DeviceID";
		public const string FIELD_OBJECT_ID = "objectId";
		public const string FIELD_TROOPS = "Troops";
		public const string FIELD_LAST_PLAY_TIME = "LastPlayTime";
		public const string FIELD_VERSION = "Version";
	}
}
