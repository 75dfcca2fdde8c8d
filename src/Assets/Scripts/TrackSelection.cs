/*
 * Track picker that shows the current track's texture and cycles tracks from button onClick
 * messages. The race button is enabled only for tracks marked available and not beyond
 * UnLockedTrack. Racing saves SelectedTrack and fades to the scene Track followed by the index
 * plus one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackSelection : MonoBehaviour{
	public List<Texture> tracks;
	public List<bool> avaliable;
	public GameObject raceButton;
	
	private int track;

	public void Start(){
		// Opens on the furthest unlocked track.
		track = PlayerPrefs.GetInt("UnLockedTrack", 0);

		UpdateTrack();
	}

	private void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			Camera.main.SendMessage("fadeOutAndLoadLevel", "MainMenu");
		}
	}
	
	public void onClick(GameObject click){
		if(click == raceButton){
			PlayerPrefs.SetInt("SelectedTrack", track);
			Camera.main.SendMessage("fadeOutAndLoadLevel", "Track" + (track+1));
		}
		else if(click.name == "LeftArrow"){
			// Adding Count before the modulo keeps the index non-negative, for example 0 with 7
			// tracks wraps to 6.
			track = (track-1 + tracks.Count) % tracks.Count;
		}
		else{
			// Any click that is neither the race button nor LeftArrow advances, wrapping the last
			// track back to 0.
			track = (track+1) % tracks.Count;
		}
		UpdateTrack();
	}

	private void UpdateTrack(){
		int unlockedTrack = PlayerPrefs.GetInt("UnLockedTrack", 0);

		guiTexture.texture = tracks[track];
		if(avaliable[track] && track <= unlockedTrack){
			raceButton.active = true;
		}
		else{
			raceButton.active = false;
		}
	}
}
