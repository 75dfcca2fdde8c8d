/*
 * Draws a full-screen texture and a Loading label whose alpha moves toward 0 or 1 at fadeSpeed per
 * second in OnGUI, so the scene fades in from opaque at start. fadeOutAndLoadLevel, reached by
 * SendMessage, reverses the direction and loads the level after 1/fadeSpeed seconds, the time a
 * full fade takes.
 */
using UnityEngine;
using System.Collections;

public class FadeInOut : MonoBehaviour{
	public Texture2D fadeOutTexture;
	private float fadeSpeed = 1.0f;
	private int drawDepth = -1000;
	private float alpha = 1.0f;
	private float fadeDir = -1;

	private void Start(){
		alpha = 1;
		fadeIn();
	}

	private void OnGUI(){
		alpha += fadeDir * fadeSpeed * Time.deltaTime;
		// Clamping keeps alpha in 0..1 so the fade stops at full transparency or full cover.
		alpha = Mathf.Clamp01(alpha);
		
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
		// A very low depth draws this GUI above other OnGUI elements.
		GUI.depth = drawDepth;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeOutTexture);
		GUI.Label(new Rect(Screen.width - 80, Screen.height - 20, 100, 20), "Loading...");
	}

	private void fadeIn(){
		fadeDir = -1;
	}

	private void fadeOut(){
		fadeDir = 1;
	}

	private void fadeOutAndLoadLevel(string level){
		fadeDir = 1;
		StartCoroutine(fadeOutAndLoadLevelSequence(level));
	}

	private IEnumerator fadeOutAndLoadLevelSequence(string level){
		yield return new WaitForSeconds(1/fadeSpeed);
		Application.LoadLevel(level);
	}
}
