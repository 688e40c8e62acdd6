/*
 * Runs the gem-to-coin exchange popup at a fixed rate of 100 coins per gem. On enable it sets up
 * every TransferPackage under package with its gem and coin amounts and a callback. A pressed
 * package either performs the transfer and plays floating "- gems" and "+ coins" labels, or opens
 * a not-enough-gems message whose confirm opens the shop. The more-gems button closes this popup
 * and sets a flag, so the shop opens only after the hide finishes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Transfer popup
/// </summary>
public class TransferPopup : BasicPopup
{
	#region Teaching Tip
	/// <summary>
	/// Transfer Gem To Coin Ratio
	/// </summary>
	/// 
	
	private const int gemToCoinRatio = 100;
	#endregion
	#region Object attribute
	[SerializeField]
	private GameObject getMoreGemsBtn;
	/// <summary>
	/// Transfer Coin animation
	/// </summary>
	[SerializeField]
	private UILabel transferCoinEffect;
	/// <summary>
	/// Transfer Gem animation
	/// </summary>
	[SerializeField]
	private UILabel transferGemEffect;
	/// <summary>
	/// Transfer rate for Coin
	/// </summary>
	[SerializeField]
	private UILabel transferRateCoins;
	/// <summary>
	/// Gem labels
	/// </summary>
	[SerializeField]
	private CoinInfo coinInfo;
	[SerializeField]
	private TransferPackage transferPackage;
	[SerializeField]
	private Transform package;
	#endregion
	
	#region animation property
	/// <summary>
	/// Transfer position
	/// </summary>
	private Vector3 initCoinPos;
	private Vector3 initGemPos;
	private TweenPosition tweenTransferCoinPos;
	private TweenPosition tweenTransferGemPos;
	private TweenColor tweenTransferCoinColor;
	private TweenColor tweenTransferGemColor;
	#endregion
	
	#region parameter property
	private Definition def;
	private Configuration config;
	
	/// <summary>
	/// If more gems pressed
	/// </summary>
	private bool moreGemsPressed;
	/// <summary>
	/// Transfer Gem num
	/// </summary>
	private int transferGemNum = 1;
	/// <summary>
	/// Transfer Coin num
	/// </summary>
	private int transferCoinsNum = 100;
	#endregion
	#region method
	
	///<inheritdoc />
	public override void SetupUI (Hashtable pAttributeHash) {
		// Setup only caches the tweens on the two effect labels, clears those labels and shows the
		// rate; neither the attribute hash nor the base setup is used.
		tweenTransferCoinPos = transferCoinEffect.GetComponent<TweenPosition>();
		tweenTransferCoinColor = transferCoinEffect.GetComponent<TweenColor>();

		tweenTransferGemPos = transferGemEffect.GetComponent<TweenPosition>();
		tweenTransferGemColor = transferGemEffect.GetComponent<TweenColor>();

		transferCoinEffect.text = string.Empty;
		transferGemEffect.text = string.Empty;
		transferRateCoins.text = gemToCoinRatio.ToString();
	}
	
	///<inheritdoc />
	public override void FinishHide () {
		base.FinishHide();
		
		if (moreGemsPressed)
		{
			// The shop is opened only once this popup has fully hidden, and the flag is cleared so
			// a later hide does not open it again.
			Manager.PopupManager.ShowPopup(PopupType.Shop, null, null);
			moreGemsPressed = false;
		}
	}
	
	///<inheritdoc />
	protected override void OnEnable () {
		base.OnEnable ();
		
		UIEventListener.Get(getMoreGemsBtn).onClick += GetGemsPressed;
		TransferPackage[] getPackages = package.GetComponentsInChildren<TransferPackage>();
		for (int i = 0 ; i < getPackages.Length ; ++i) {
			// Package i offers max(1, 10i) gems, giving 1, 10, 20 and so on, each paid out at 100
			// coins per gem; the second package trades 10 gems for 1000 coins.
			int curIndex = Mathf.Max(1, i * 10);
			getPackages[i].SetupPackage(curIndex, curIndex * gemToCoinRatio, new TransferPackage.TransferHandler(TransferPressed));
		}
	}
	
	/// <summary>
	/// Gets the gems pressed.
	/// </summary>
	/// <param name='button'>
	/// Button.
	/// </param>
	private void GetGemsPressed (GameObject button) {
		OnClickClose (this.gameObject);
		// FinishHide reads this flag once the close has finished.
		moreGemsPressed = true;
	}
	
	/// <summary>
	/// Ends the coin position transfer.
	/// </summary>
	private void EndCoinPosTransfer () {
		tweenTransferCoinColor.ResetToBeginning();
		tweenTransferCoinColor.enabled = true;
		tweenTransferGemColor.ResetToBeginning();
		tweenTransferGemColor.enabled = true;
	}
	
	/// <summary>
	/// Transfers the pressed.
	/// </summary>
	/// <param name='button'>
	/// Button.
	/// </param>
	private void TransferPressed (int gemNum, int coinNmu) {

		transferCoinsNum = coinNmu;
		transferGemNum = gemNum;

		// A zero amount, or more gems than the selected profile holds, takes the message branch
		// instead.
		if (Manager.UserProfileManager.GetSelectedProfile().Gems >= transferGemNum && transferGemNum != 0){
			Manager.M3Wrapper.TransferGemToCoin(transferGemNum, transferCoinsNum);
			// CoinInfo receives the profile's gem and coin values as they read right after the
			// transfer call.
			coinInfo.SetupCoinAnimation(Manager.UserProfileManager.GetSelectedProfile().Gems, Manager.UserProfileManager.GetSelectedProfile().Coins);

			transferGemEffect.text = "- " + transferGemNum.ToString();
			transferCoinEffect.text = "+ " + transferCoinsNum.ToString();
			
			tweenTransferCoinPos.ResetToBeginning();
			tweenTransferCoinPos.enabled = true;

			tweenTransferGemPos.ResetToBeginning();
			tweenTransferGemPos.enabled = true;
			
			// The colour tweens are reset and left off while the labels move; EndCoinPosTransfer
			// starts them again from the beginning.
			tweenTransferCoinColor.ResetToBeginning();
			tweenTransferCoinColor.enabled = false;
			
			tweenTransferGemColor.ResetToBeginning();
			tweenTransferGemColor.enabled = false;
			
		    Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
		}
		else {
			Localization local = Localization.instance;
            Hashtable attr = new Hashtable();
            attr.Add(ATTKEY_POPUP_TITLE, local.Get("txt_NotEnoughGemsTitle"));
			attr.Add(ATTKEY_POPUP_MSG, local.Get("txt_NotEnoughGemsMsg"));
            attr.Add(ATTKEY_POPUP_ICON, "icon_notice");
            attr.Add(ATTKEY_POPUP_YES_BTN_LABEL, " ");
            attr.Add(ATTKEY_POPUP_NO_BTN_LABLE, " ");
            attr.Add(ATTKEY_POPUP_CLOSE_BTN_VISIBLE, "false");
			
			Manager.PopupManager.ShowPopup(PopupType.Message, ShopPopupResponse, attr);			
		}
	}
	
	/// <summary>
	/// For closing transfer popup
	/// </summary>
	private void ShopPopupResponse (PopupResponse response) {
		switch (response)
		{
			// Only Confirm opens the shop; Cancel and Close change nothing.
			case PopupResponse.Confirm:
				Manager.PopupManager.ShowPopup(PopupType.Shop, null, null);
				break;
			case PopupResponse.Cancel:
				break;
			case PopupResponse.Close:
				break;
		}
	}
    #endregion

} // End of TranferPopup
