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
			// The service's message: queued for the game's callbacks, handed over on a later frame.
			Muneris.Muneris.Post<IProductMessageCallback>(callback => callback.OnProductMessageReceive(gift));
			Player.RunFrames(3);

			Assert.Equal(coins + 200, profile.Coins);
			Assert.Equal(gems + 30, profile.Gems);
			Assert.Equal((gems + 30).ToString(), Manager.UserProfileManager.GetKeyPairConfig("GemTotal"));
			string told = SceneBuilder.PopupMessage(PopupType.Message);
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

			Muneris.Muneris.Post<ITextMessageCallback>(callback => callback.OnTextMessageReceive(new TextMessage("Server maintenance at noon")));
			Player.RunFrames(3);

			Assert.Equal("Server maintenance at noon", SceneBuilder.PopupMessage(PopupType.Message));
			CloseMessages();
			Assert.Null(Manager.PopupManager.GetPopupByType(PopupType.Message));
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
