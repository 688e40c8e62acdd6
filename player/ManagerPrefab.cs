using UnityEngine;

/// <summary>
/// Builds the "Manager" object of the first scene, "InitScene", as its prefab holds it: the managers
/// that Manager.cs looks up on it, and a ConfigGroup child with one child per configuration, each
/// given its definition file from Resources/Data.
/// </summary>
public static class ManagerPrefab
{
	/// <summary>
	/// Unity's start: loads "InitScene" with the Manager object and runs frames until Manager.Awake
	/// has loaded the Title level.
	/// </summary>
	public static void Boot()
	{
		Player.LoadLevel("InitScene");
		Build().SetActive(true);
		for (int frame = 0; frame < 600 && Application.loadedLevelName != "Title"; frame++)
			Player.RunFrame(1f / 30f);
	}

	static GameObject Build()
	{
		GameObject manager = new GameObject("Manager");
		manager.SetActive(false);

		GameObject configs = new GameObject("ConfigGroup");
		configs.transform.parent = manager.transform;
		configs.AddComponent<ConfigGroup>();
		AddConfig<GameConfiguration>(configs, ConfigType.Game, "Game").gameConfigXmlName = Data("Game");
		AddConfig<LevelConfiguration>(configs, ConfigType.Level, "Level").levelDefinitionXMLName = Data("Level");
		AddConfig<EnvUnitConfiguration>(configs, ConfigType.EnvUnit, "EnvUnit").levelDefinitionXMLName = Data("EnvUnit");
		AddConfig<ArmyUnitConfiguration>(configs, ConfigType.ArmyUnit, "ArmyUnit").unitDefinitionXmlName = Data("ArmyUnit");
		AddConfig<SpecialAttackConfiguration>(configs, ConfigType.SpecialAttack, "SpecialAttack").spAttacklDefinitionXMLName = Data("SpecialAttack");
		AddConfig<ExpConfiguration>(configs, ConfigType.Exp, "Exp").achDefinitionXmlName = Data("Exp");
		AddConfig<ItemConfiguration>(configs, ConfigType.Item, "Item").itemDefinitionXmlName = Data("Item");
		AddConfig<DungeonConfiguration>(configs, ConfigType.Dungeon, "Dungeon").dungeoDefinitionXMLName = Data("Dungeon");
		AddConfig<PackageConfiguration>(configs, ConfigType.Package, "Package").packageDefinitionXmlName = Data("Package");
		AddConfig<PopupConfiguration>(configs, ConfigType.Dialog, "Popup").dialogDefinitionXMLName = Data("Popup");
		AddConfig<StoryboardConfiguration>(configs, ConfigType.StoryBoard, "Storyboard").storyboardDefinitionXMLName = Data("Storyboard");
		AddConfig<TutorialConfiguration>(configs, ConfigType.Tutorial, "Tutorial").tutorialDefinitionXmlName = Data("Tutorial");
		AddConfig<AchievementConfiguration>(configs, ConfigType.Achievement, "Achievement").achDefinitionXmlName = Data("Achievement");
		AddConfig<GiftConfiguration>(configs, ConfigType.Gift, "Gift").giftDefinitionXMLName = Data("Gift");

		manager.AddComponent<UserProfileManager>();
		// The fading backdrop is a prefab of its own that PanelManager clones; the loading sign is
		// ParseController's.
		GameObject screenPlane = new GameObject("ScreenPlane");
		Child(screenPlane, "Fade").AddComponent<TweenAlpha>().enabled = false;
		Player.RegisterPrefab("ScreenPlane", screenPlane);
		manager.AddComponent<PanelManager>().screenPlane = screenPlane;
		manager.AddComponent<PopupManager>();
		manager.AddComponent<DramaDirector>();
		manager.AddComponent<M3Wrapper>();
		manager.AddComponent<DailyRewardManager>();
		manager.AddComponent<AchievementManager>();
		manager.AddComponent<VersionControl>();
		manager.AddComponent<GachaManager>();
		// The server side of the profile check: friends, gifts and the player's tiny id.
		manager.AddComponent<MunerisController>();
		manager.AddComponent<ParseFriendController>();
		manager.AddComponent<ParseGiftController>();
		ParseController parse = manager.AddComponent<ParseController>();
		parse.loading = Child(manager, "Loading").transform;
		parse.loading.gameObject.SetActive(false);
		parse.lblLogMessage = Child(parse.loading.gameObject, "LogMessage").AddComponent<UILabel>();
		manager.AddComponent<Manager>();
		return manager;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static T AddConfig<T>(GameObject group, ConfigType type, string name) where T : Configuration
	{
		T config = Child(group, name).AddComponent<T>();
		config.configType = type;
		return config;
	}

	static TextAsset Data(string name)
	{
		return Resources.Load("Data/" + name, typeof(TextAsset)) as TextAsset;
	}
}
