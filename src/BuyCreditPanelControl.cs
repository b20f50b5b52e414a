/*
 * Shows the three in-app credit packs. loadPrices asks the Android activity for a
 * semicolon-separated price string, writes its first three parts to the labels, and falls back to
 * N/A when the first label ends up empty. buyCredit starts the store purchase for the chosen pack
 * and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyCreditPanelControl : MonoBehaviour {

	public Text credit1PriceText;
	public Text credit2PriceText;
	public Text credit3PriceText;

	private bool isStoreAvail=false;

	public void buyCredit(int inx){
		// An index outside 0 to 2 starts no purchase but still closes the panel.
		switch (inx) {
		case 0:			
			GooglePlusHelper.buyFromStore ("credit_1");
			break;
		case 1:
			GooglePlusHelper.buyFromStore ("credit_2");
			break;
		case 2:
			GooglePlusHelper.buyFromStore ("credit_3");
			break;
		}
		GetComponent<Animator> ().SetBool ("IsShow", false);
	}

	public void loadPrices(){

		string prices = GameData.CallAndroidStringMethodCurrentActivity ("getCreditPrices",string.Empty);

		string[] priceArr = prices.Split (';');

		// Fewer than three parts leave the labels with whatever text they already had.
		if (priceArr != null && priceArr.Length > 2) {
			credit1PriceText.text = priceArr [0];			
			credit2PriceText.text = priceArr [1];
			credit3PriceText.text = priceArr [2];
		}

		// Only the first label is checked; an empty first price marks the whole store unavailable.
		if (credit1PriceText.text.Equals (string.Empty)) {
			credit1PriceText.text = "N/A";
			credit2PriceText.text = "N/A";
			credit3PriceText.text = "N/A";
			isStoreAvail = false;
		}else{
			isStoreAvail = true;
		}
	}

}
