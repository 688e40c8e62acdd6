using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The gem shop: a package bought through the store is granted only when the store answers
	/// that it was paid.
	/// </summary>
	public class ShopTests : GameTest
	{
		[Fact]
		public void PaidGemPackageAddsItsGemsToTheProfile()
		{
			GameObject purchaseButton = OpenGemShop();
			Muneris.VirtualStore.VirtualStore.SetNextPurchaseResult(true);

			TapOnline(purchaseButton);
			Player.RunFrames(5);

			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			Assert.Equal(60, profile.Gems);
			Assert.Equal("60", Manager.UserProfileManager.GetKeyPairConfig("GemTotal"));
			Assert.Equal("60", Manager.UserProfileManager.GetKeyPairConfig("PaidGemsTotal"));
		}

		[Fact]
		public void UnpaidPurchaseGrantsNoGemsAndTakesDownThePleaseWaitPopup()
		{
			GameObject purchaseButton = OpenGemShop();

			TapOnline(purchaseButton);
			Assert.NotNull(Manager.PopupManager.GetPopupByType(PopupType.Message));
			Player.RunFrames(5);

			Assert.Equal(0, Manager.UserProfileManager.GetSelectedProfile().Gems);
			Assert.Null(Manager.UserProfileManager.GetKeyPairConfig("PaidGemsTotal"));
			Assert.Null(Manager.PopupManager.GetPopupByType(PopupType.Message));
		}

		/// <summary>
		/// Boots, builds the scene's popups, opens the gem shop and returns the
		/// purchase button of its one gem package.
		/// </summary>
		static GameObject OpenGemShop()
		{
			Boot();
			SceneBuilder.PopupRoot(SceneBuilder.MessagePopup(PopupType.Message, false), ShopPopupPrefab());
			Player.RunFrame();

			ShopPopup shop = (ShopPopup)Manager.PopupManager.ShowPopup(PopupType.Shop, null, null);
			ShopPackage package = shop.GetComponentInChildren<ShopPackage>();
			return package.GetComponentInChildren<UIButtonEventDispatcher>().gameObject;
		}

		/// <summary>Taps the button while the device is online (the shop refuses to sell offline).</summary>
		static void TapOnline(GameObject button)
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			UICamera.Click(button);
			Application.internetReachability = NetworkReachability.NotReachable;
		}

		static ShopPopup ShopPopupPrefab()
		{
			ShopPopup shop = SceneBuilder.Popup<ShopPopup>(PopupType.Shop, false);
			SceneBuilder.Fill(shop, "package");
			SceneBuilder.Wire(shop, "freeCoinsBtnGO", SceneBuilder.Button(shop.gameObject, "BtnFreeGems"));

			ShopPackage package = SceneBuilder.Child<ShopPackage>(null, "ShopPackage");
			SceneBuilder.Fill(package, "icon", "qtyLabel", "priceLabel", "purchaseBtn");
			SceneBuilder.Wire(shop, "shopPackage", SceneBuilder.Prefab(package, "Prefabs/UI/ShopPackage"));
			return shop;
		}
	}
}
