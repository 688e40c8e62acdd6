/*
 * Names the Parse table and column keys for troop records, and defines TroopInfo, which pairs a
 * unit ID with its experience value.
 */
namespace Parse.Table
{
	public class Troops
	{
		public const string TABLE_NAME = "Troop";

		public const string FIELD_EXP = "Exp";
		public const string FIELD_UNIT_ID = "UnitID"; 
		public const string FIELD_USER_PARSE_ID = "UserParseID";
		public const string FIELD_SENDER = "Sender";
		public const string FIELD_CREATED_AT = "createdAt";
	}
}

public struct TroopInfo
{
	public string UnitID;
	public int Exp;

	public TroopInfo(string unitID , int exp)
	{
		UnitID = unitID;
		Exp = exp;
	}
}
