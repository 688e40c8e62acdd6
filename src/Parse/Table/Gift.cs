/*
 * Names the Parse table and column keys for gift records: sender, receiver, gift key and quantity,
 * read and claimed flags, and creation time.
 */
namespace Parse.Table
{
	public class Gift
	{
		public const string TABLE_NAME = "Gift";

		public const string FIELD_CLAIMED = "Claimed";
		public const string FIELD_READ = "Read";
		public const string FIELD_GIFT_ID = "GiftID";
		public const string FIELD_GIFT_KEY = "GiftKey";
		public const string FIELD_GIFT_QTY = "GiftQuantity";
		public const string FIELD_RECEIVER_ID = "ReceiverID";
		public const string FIELD_SENDER_ID = "SenderID";
		public const string FIELD_SENDER = "Sender";

		public const string FIELD_CREATED_AT = "createdAt";
	}
}
