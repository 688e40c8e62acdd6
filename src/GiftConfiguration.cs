/*
 * Loads gift definitions and keeps the daily-reward gifts, those whose "Type" attribute is
 * "Daily", sorted by their numeric "Day" attribute. The result is built once in LoadDefinitions.
 * DailyRewardGift triggers that load on first read if Awake has not already run it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GiftConfiguration : Configuration
{
    public const string KEY_GIFT_TYPE = "Type";

    // Gift Definition.
    public const string KEY_COOKIES = "Cookies";
    public const string KEY_GEMS = "Gems";
    public const string KEY_ITEM_GIFT = "ItemGift";
    public const string KEY_GIFT_ICON = "Icon";

    private enum GiftType
    {
        Daily
    }

    private List<Definition> definitions;

    public TextAsset giftDefinitionXMLName;
    private ArrayList dailyRewardGift;

    public GiftConfiguration()
    {
    }

    public ArrayList DailyRewardGift {
        get {
            if (!DefinitionsLoaded)
                LoadDefinitions();
            return dailyRewardGift;
        }
    }

    void Awake()
    {
        LoadDefinitions();
    }

    // ** Interface methods **
    public void LoadDefinitions()
    {			
			this.configType = ConfigType.Gift;
			this.DefinitionXMLName = this.giftDefinitionXMLName;
			ParseDefinitions(configType);

			Dictionary<string, string> tempMap = new Dictionary<string, string>();
			tempMap.Add(KEY_GIFT_TYPE, System.Enum.GetName(typeof(GiftType), GiftType.Daily));
			dailyRewardGift = filterByAttributeMap(tempMap);
			
			// Each gift's "Day" text is parsed to an int for sorting. Text that is not an integer
			// throws, and so does a missing Day, because the null string makes int.Parse fail.
			Dictionary<Definition, int> sortList = new Dictionary<Definition, int>();
			for (int i = 0; i < dailyRewardGift.Count; i++) {
				Definition gift = (Definition)dailyRewardGift[i];
				sortList.Add(gift, int.Parse((string)gift.AttributeMap["Day"]));
			}
			// Sorts numerically, so day 10 comes after day 2, where a text sort would put "10"
			// first.
			var mystudents = from s in sortList.Keys orderby sortList[s] select s;
			dailyRewardGift.Clear();
			// The list is rebuilt from the sorted query, giving ascending days, for example 1, 2,
			// 3 … 7.
			dailyRewardGift = new ArrayList(mystudents.ToList());
			
			DefinitionsLoaded = true;
    }
}
