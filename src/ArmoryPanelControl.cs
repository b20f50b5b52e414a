/*
 * Drives the armory screen. load marks each gun button as owned or for sale from PlayerPrefs flags
 * and fills in its price label. startGunBuying checks the credit balance and either opens the
 * confirm dialog or hands off to the main menu's credit purchase panel. buyGun runs after
 * confirmation: it charges the stored selection and persists ownership, so startGunBuying must set
 * selectedGun before buyGun is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArmoryPanelControl : MonoBehaviour {

	public Button[] gunButtons;
	public Text[] priceText;
	public GameObject[] buyImages;
	
	public GameObject buyingDialogPanel;
	public GameObject messagePanel;

	public MainMenuControl mmControl;
	
	/// <summary>
	/// Indexed by gun id, in the same order as gunButtons, priceText and buyImages; load reads one
	/// entry per button, so this needs at least as many entries as there are buttons.
	/// </summary>
	private int[] prices = {0,1000,10000,20000,35000,50000};
	/// <summary>
	/// -1 until startGunBuying records a gun that the balance can pay for.
	/// </summary>
	private int selectedGun=-1;


	// Use this for initialization
	void Start () {		
	}
	
	// Update is called once per frame
	void Update () {		
	}	
	

	public void  load(){
		int counter=0;
		foreach(Button b in gunButtons){
			bool isBuyed = PlayerPrefs.GetInt("isGun"+counter+"Buyed",0) == 0 ? false : true;
			// Gun 0 counts as owned even without a stored flag; an owned gun's button is tinted
			// red, disabled and loses its buy image.
			if(isBuyed || counter == 0){
				b.image.color = Color.red;
				b.interactable=false;
				buyImages[counter].SetActive(false);
			}
			priceText[counter].text="BUY "+prices[counter];
			counter++;
		}
	}

	public void startGunBuying(int gunId){
		if(GameData.getCredit()>=prices[gunId]){
			selectedGun = gunId;
			buyingDialogPanel.GetComponent<Animator>().SetBool("IsShow",true);
		}else{
			mmControl.showBuyCreditPanel();
		}
	}
	

	public void buyGun(){	
		GameData.usedCredit += prices [selectedGun];
		
		PlayerPrefs.SetInt("isGun"+selectedGun+"Buyed",1);
		GameData.save ();
		// Runs after the flag is written and saved so the reloaded list can see this purchase.
		GameData.loadBuyedGunList ();
		
		// Id 5 is the last entry in prices.
		if (selectedGun == 5 && GameData.isSocialEnabled) {
			PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_4",true);
		}

	}

}
