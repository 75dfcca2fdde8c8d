/*
 * Loads the MainMenu scene when the left mouse button is released.
 */
using UnityEngine;

public class DemoScript : MonoBehaviour {

	void Update () {
        if ( Input.GetMouseButtonUp(0) ){
            Application.LoadLevel("MainMenu");
        }
	}
}
