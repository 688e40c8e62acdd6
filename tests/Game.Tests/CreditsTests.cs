using System;
using System.Collections.Generic;
using Muneris;
using Muneris.VirtualStore;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Credits and messages from the game's service: coins and gems a product message hands out are
	/// kept until no popup is up, then added to the profile once and told in a message popup; a
	/// text message is shown once.
	/// </summary>
	public class CreditsTests : GameTest
	{
		[Fact]
		public void CoinsAndGemsFromAServiceMessageAreAddedOnceAndToldWithItsText()
		{
			Boot();
			SceneBuilder.PopupRoot(SceneBuilder.MessagePopup(PopupType.Message, false));
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			int coins = profile.Coins;
			int gems = profile.Gems;

			List<ProductPackageBundle> bundles = new List<ProductPackageBundle>
			{
				new ProductPackageBundle(new Product("coins"), 200),
				new ProductPackageBundle(new Product("gems"), 30)
			};
			ProductMessage gift = new ProductMessage("gift", null, bundles, "Welcome back");
			Send<IProductMessageCallback>(callback => callback.OnProductMessageReceive(gift));
			Player.RunFrames(3);

			Assert.Equal(coins + 200, profile.Coins);
			Assert.Equal(gems + 30, profile.Gems);
			Assert.Equal((gems + 30).ToString(), Manager.UserProfileManager.GetKeyPairConfig("GemTotal"));
			string told = ShownMessage();
			Assert.Contains(string.Format(Localization.instance.Get("txt_ReceivedCoins"), 200), told);
			Assert.Contains("Welcome back", told);

			// The player closes the popups; nothing is added again.
			CloseMessages();
			Assert.Equal(coins + 200, profile.Coins);
			Assert.Equal(gems + 30, profile.Gems);
		}

		[Fact]
		public void ATextMessageIsShownOnce()
		{
			Boot();
			SceneBuilder.PopupRoot(SceneBuilder.MessagePopup(PopupType.Message, false));

			Send<ITextMessageCallback>(callback => callback.OnTextMessageReceive(new TextMessage("Server maintenance at noon")));
			Player.RunFrames(3);

			Assert.Equal("Server maintenance at noon", ShownMessage());
			CloseMessages();
			Assert.Null(Manager.PopupManager.GetPopupByType(PopupType.Message));
		}

		/// <summary>
		/// The service sends a message: the Muneris stand-in queues it for the game's registered
		/// callbacks and hands it over on a later frame. The queue is internal (the game has no way
		/// to send itself messages) and open to the tests only.
		/// </summary>
		static void Send<T>(Action<T> call) where T : IMunerisCallback
		{
			Muneris.Muneris.Post(call);
		}

		static string ShownMessage()
		{
			MessagePopup popup = (MessagePopup)Manager.PopupManager.GetPopupByType(PopupType.Message);
			return popup.transform.Find("Message").GetComponent<UILabel>().text;
		}

		/// <summary>Confirms every message popup as it comes up, running frames in between.</summary>
		static void CloseMessages()
		{
			for (int i = 0; i < 10; i++)
			{
				MessagePopup popup = (MessagePopup)Manager.PopupManager.GetPopupByType(PopupType.Message);
				if (popup != null)
					UICamera.Click(popup.ConfirmBtn);
				Player.RunFrames(10);
			}
		}
	}
}
