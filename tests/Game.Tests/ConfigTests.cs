/*
 * Builds an inactive ConfigGroup with a Game configuration child and points it at the Data/Game
 * XML, then activates it and checks the parsed Support keys and the key lookup.
 */
using System.Collections;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The game configuration: a ConfigGroup child parses its XML and lists the Support entries.</summary>
	public class ConfigTests : GameTest
	{
		[Fact]
		public void GameConfigurationListsExactlyTheSupportEntriesInIdOrder()
		{
			GameObject group = new GameObject("ConfigGroup");
			// Inactive, so the components' Awake and OnEnable wait until the type and XML asset
			// are set.
			group.SetActive(false);
			group.AddComponent<ConfigGroup>();
			GameConfiguration config = SceneBuilder.Child<GameConfiguration>(group, "Game");
			config.configType = ConfigType.Game;
			config.gameConfigXmlName = Resources.Load("Data/Game", typeof(TextAsset)) as TextAsset;
			group.SetActive(true);

			ArrayList keys = new ArrayList();
			foreach (Definition def in config.SupportList)
				keys.Add(def.Key);
			// Arrays are compared element by element, so both the entries and their order must
			// match.
			Assert.Equal(new object[] { "mpGeneratorLevel", "invSlotLimit", "repairSlotLimit", "inGameSlotLimit" }, keys.ToArray());
			Assert.Same(config, ConfigGroup.GetConfigByKey("invSlotLimit"));
		}
	}
}
