/*
 * On start, keeps the screen from dimming, gives a first-time player 2000 money once, marks
 * DeviceType as Big for SwitchGUIScript, and after one fixed-update step fades to MainMenu.
 */
using UnityEngine;
using System.Collections;

public class SplashScreenScript : MonoBehaviour {
	public GUITexture splash;
	
	private void Start () {
		iPhoneSettings.screenCanDarken = false;
		
		if(!PlayerPrefs.HasKey("Money")){
			PlayerPrefs.SetInt("Money", 2000);
		}
		
		
		StartCoroutine(WaitAndChangeScene());

		
		PlayerPrefs.SetString("DeviceType", "Big");
	}
	
	private IEnumerator WaitAndChangeScene(){
		yield return new WaitForFixedUpdate();
		Camera.main.SendMessage("fadeOutAndLoadLevel", "MainMenu");
	}
}
