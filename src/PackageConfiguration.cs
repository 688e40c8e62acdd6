/*
 * Loads purchasable package definitions and caches three lists. The first comes from an empty
 * filter. The other two hold the packages whose unitType is the BuyUnit name Gems or Coins.
 * LoadDefinitions builds all three in one pass, and each getter loads first if DefinitionsLoaded
 * is still false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PackageConfiguration : Configuration
{
    public PackageConfiguration()
    {
    }

    public TextAsset packageDefinitionXmlName;

    public const string KEY_PACKAGE_TYPE = "packageType";
    public const string KEY_UNIT_TYPE = "unitType";

    public const string KEY_ICON = "icon";

    public const string KEY_QUANTITY = "quantity";

    public const string KEY_PRICE = "price";
    private ArrayList packageList;
    private ArrayList gemPackageList;
    private ArrayList coinPackageList;

    void Awake()
    {
        LoadDefinitions();
    }

    // ** Interface methods **
    public void LoadDefinitions()
    {
			this.configType = ConfigType.Package;
			this.DefinitionXMLName = this.packageDefinitionXmlName;

			// configType and the asset are set before this call so that parsing runs for the
			// package XML.
			ParseDefinitions(configType);
			
			Dictionary<string, string> tempMap = new Dictionary<string, string>();
			packageList = filterByAttributeMap(tempMap);
			
			// The map is cleared before each new filter, because Dictionary.Add on the same key a
			// second time would throw.
			tempMap.Clear();
			// Matches packages whose unitType attribute is exactly "Gems".
			tempMap.Add(KEY_UNIT_TYPE, System.Enum.GetName(typeof(BuyUnit), BuyUnit.Gems));
			gemPackageList = filterByAttributeMap(tempMap);
			
			tempMap.Clear();
			tempMap.Add(KEY_UNIT_TYPE, System.Enum.GetName(typeof(BuyUnit), BuyUnit.Coins));
			coinPackageList = filterByAttributeMap(tempMap);
			
			DefinitionsLoaded = true;
    }

    public ArrayList GetPackageList()
    {
        if (!DefinitionsLoaded)
            LoadDefinitions();
        return packageList;
    }

    public ArrayList GetGemPackageList()
    {
        if (!DefinitionsLoaded)
            LoadDefinitions();
        return gemPackageList;
    }

    public ArrayList GetCoinPackageList()
    {
        if (!DefinitionsLoaded)
            LoadDefinitions();
        return coinPackageList;
    }
}
