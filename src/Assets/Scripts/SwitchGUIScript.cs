/*
 * Additively loads the scene named by level plus an underscore and the saved DeviceType, so level
 * X becomes X_Big, or X_Small when unset.
 */
using UnityEngine;

public class SwitchGUIScript : MonoBehaviour {
	public string level;
	
	private void Start () {
		Application.LoadLevelAdditive(level + "_" + PlayerPrefs.GetString("DeviceType", "Small"));
	}
}
