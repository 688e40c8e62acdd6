/*
 * Upgrade info popup built on MessagePopup. After the base setup it reads a Definition and a
 * Configuration from the attribute table. It then shows either a 3D model for army or environment
 * units or a flat icon sprite for other upgrades.
 */
using System;
using System.Collections;

public class InfoPopup : MessagePopup 
{
	public const string ATTKEY_UPGRADE_TYPE 	= "UpgradeType";
	public const string ATTKEY_POPUP_DEFINITION = "Definition";
	public const string ATTKEY_POPUP_CONFIG 	= "Configuration";

	[UnityEngine.SerializeField]
	private UISprite upgradeIcon;
	
	[UnityEngine.SerializeField]
	private UISprite iconBase;

	[UnityEngine.SerializeField]
	private UISprite iconShadow;
	
	private Definition def;
	private Configuration config;
		
	/// <summary>
	/// Setup the UI by the given attributes
	/// </summary>
	/// <param name="pAttributeHash">Attribute hash</param>
	public override void SetupUI(Hashtable pAttributeHash)
	{	
		base.SetupUI(pAttributeHash);
		
		def = (Definition)pAttributeHash[ATTKEY_POPUP_DEFINITION];
		config = (Configuration)pAttributeHash[ATTKEY_POPUP_CONFIG];
		
		if(config is ArmyUnitConfiguration || config is EnvUnitConfiguration)
		{
			// The model is parented beside the icon and moved into the Popup layer. Portal is
			// tested before D01, so a key that contains both gets the Portal placement.
			UnityEngine.GameObject model = Manager.UpgradeManager.SetUpModel(def);
			
			model.transform.parent = upgradeIcon.transform.parent;
			
			Manager.UpgradeManager.SetLayerRecursively(model, UnityEngine.LayerMask.NameToLayer("Popup"));

            if (def.Key.Contains("Portal"))
            {
                model.transform.localPosition = new UnityEngine.Vector3(0, -55, -8);
            }
            else if (def.Key.Contains("D01"))
            {
                model.transform.localPosition = new UnityEngine.Vector3(0, -40, -1);
            }
            else
            {
                model.transform.localPosition = new UnityEngine.Vector3(0, -55, -1);
            }
			model.transform.localScale = UnityEngine.Vector3.one;
			
			iconBase.enabled = false;
			
			upgradeIcon.enabled = false;
			
			iconShadow.enabled = true;
		}
		else if(def.AttributeMap["icon"] != null)
		{
			upgradeIcon.spriteName = def.GetAttributeValue("icon");
			
			upgradeIcon.MakePixelPerfect();
			
			upgradeIcon.enabled = true;
			
			iconBase.enabled = true;
		}
	}
}
