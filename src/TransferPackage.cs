/*
 * Shows one gem-to-coin transfer offer. Its gem and coin amounts come either from numbers passed
 * in or from a definition, and releasing the button passes the stored amounts to the handler given
 * at setup.
 */
using UnityEngine;

public class TransferPackage : MonoBehaviour {

    public delegate void TransferHandler(int gemNum, int coinNum);

    public TransferHandler transferHandler;

	[SerializeField]
	UILabel gemsLabel;

    [SerializeField]
	UILabel coinsLabel;

    [SerializeField]
    UIButtonEventDispatcher purchaseBtn;

    public int gemNum;
	public int coinNum;

    public void SetupPackage(int pGemNum, int pCoinNum, TransferHandler tHandler)
    {
        gemNum = pGemNum;
        coinNum = pCoinNum;
        gemsLabel.text = "x " + gemNum.ToString();
        coinsLabel.text = coinNum.ToString();
        transferHandler = tHandler;
        // Each setup adds one more release handler, so a repeated setup calls the transfer handler
        // once per setup on each release.
        purchaseBtn.ReleaseHandler += OnClick;
    }
	
	public void SetupPackage(Definition packageDef, TransferHandler tHandler) {
		gemsLabel.text = "x " + packageDef.GetAttributeValue("price");
		coinsLabel.text = packageDef.GetAttributeValue("quantity");
		// The "price" attribute is the gem count and the "quantity" attribute is the coin count.
		// int.Parse throws a FormatException if either one is not an integer.
		gemNum = int.Parse(packageDef.GetAttributeValue("price"));
		// This reads back the label text just set, which is the quantity attribute.
		coinNum = int.Parse(coinsLabel.text);
		transferHandler = tHandler;
		purchaseBtn.ReleaseHandler += OnClick;
	}
	
	void OnClick(GameObject sender) {
        transferHandler(gemNum, coinNum);
	}
}
