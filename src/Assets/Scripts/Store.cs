/*
 * Base for shop screens: loads money from PlayerPrefs and shows it, and returns to MainMenu on
 * Escape. Expend deducts only an affordable amount, saves the new balance, sends OnMoneyChanged
 * and refreshes the display.
 */
using UnityEngine;

public class Store : MonoBehaviour {
	public GUIText moneyGUI;
	protected int money;
	
	public void Start() {
		money = PlayerPrefs.GetInt("Money", 0);
		UpdateGUI();
	}
	
	private void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			Camera.main.SendMessage("fadeOutAndLoadLevel", "MainMenu");
		}
	}
	
	protected bool Expend(int value){
		if(value <= money){
			money -= value;
			PlayerPrefs.SetInt("Money", money);
			gameObject.SendMessage("OnMoneyChanged", money);
			UpdateGUI();
			return true;
		}
		return false;
	}
	
	private void UpdateGUI(){
		// The {0:0,0} pattern pads to two digits, so zero is special-cased to avoid showing 00.
		if(money == 0){
			moneyGUI.text = "0";
		}
		else{
			moneyGUI.text = string.Format("{0:0,0}", money);
		}
	}
}
