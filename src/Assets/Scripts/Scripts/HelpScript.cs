/*
 * Pressing Escape asks the main camera to fade out and load MainMenu.
 */
using UnityEngine;

public class HelpScript : MonoBehaviour {

	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Camera.main.SendMessage("fadeOutAndLoadLevel", "MainMenu");
        }
	}
}
