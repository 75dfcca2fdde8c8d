/*
 * StartLights, sent by RaceScript.GameReady, runs a timed sequence. It shows the texture, then
 * red, yellow and green one second apart, playing the wait or start sound when assigned. At green
 * it broadcasts GameStart to the object named Game and destroys itself half a second later.
 */
using UnityEngine;
using System.Collections;

public class TrafficLightBehaviour : MonoBehaviour {
	public Texture red;
	public Texture yellow;
	public Texture green;
	public AudioSource trafficLightWait;
	public AudioSource trafficLightStart;
	private GameObject game;

	private void Start () {
		// Looked up once here, so an active object named Game must exist when this starts.
		game = GameObject.Find("Game");
	}
	
	private void StartLights () {
		StartCoroutine(LightsSequence());
	}

	private IEnumerator LightsSequence(){
		gameObject.guiTexture.enabled = true;

		yield return new WaitForSeconds(1);
		
		guiTexture.texture = red;
		if(trafficLightWait != null){
			trafficLightWait.Play();
		}
		
		yield return new WaitForSeconds(1);
		
		guiTexture.texture = yellow;
		if(trafficLightWait != null){
			trafficLightWait.Play();
		}
		
		yield return new WaitForSeconds(1);
		
		guiTexture.texture = green;
		if(trafficLightStart != null){
			trafficLightStart.Play();
		}
		game.BroadcastMessage("GameStart");
		
		yield return new WaitForSeconds(.5f);
		
		Destroy(gameObject);
	}
}
