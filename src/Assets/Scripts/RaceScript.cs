/*
 * Builds and runs a race. Awake reads the chosen track and car from PlayerPrefs and creates four
 * cars with disabled driving and fighting behaviours. GameReady activates children, the race GUI
 * and the traffic light; its GameStart broadcast enables the cars. Update refreshes position, lap,
 * lap time, ammo and the wrong-way sign every frame. On a final lap OnLapComplete sends win or
 * lose, and for the player GameOver pays bonuses, unlocks tracks and shows results.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaceScript : MonoBehaviour
{
	public List<GameObject> carPrefabs;
	public GameObject eggPrefab;
	public GameObject tomatoPrefab;
	public List<GameObject> wheelPrefabs;
	public List<Material> pilots;

	public AudioClip collisionClip;
	public AudioClip skidClip;
	public AudioClip shootClip;
	public AudioClip shootedClip;
	public AudioClip turboClip;
	
	public GUITexture worngWaySing;
	public GameObject gameRaceGUI;
	
	public EndRaceScript endRace;
	public GameObject pause;
	/// <summary>
	/// Animals hit by the player car only, counted by OnHitAnimal and paid out in GameOverSequence.
	/// </summary>
	private int chickens;
	private int pigs;

	public GUIText position;
	public GUIText lapGUI;
	public GUIText[] lapTime;
	public GUIText eggsGUI;
	public GUIText tomatoesGUI;

	public CarBehaviour playerCar;
	private FighterBehaviour playerFighter;
	/// <summary>
	/// Base engine torque per car type, so carType must be 0 to 3; each speed upgrade level adds 2.
	/// </summary>
	private float[] torques = {65, 75, 85, 95};
	/// <summary>
	/// Laps per track index; SelectedTrack must be 0 to 6 or Awake fails to index this array.
	/// </summary>
	private int[] trackLaps = {3,3,2,2,1,2,2};
	private int track;
	private int laps = 3;
	private List<CarBehaviour> cars;

	private CameraBehaviour gameCamera;

	private void Awake () {
		gameObject.AddComponent(typeof(OpenFeintScript));

		// The track is read before BuildCars because computer car strength depends on it.
		track = PlayerPrefs.GetInt("SelectedTrack", 0);
		laps = trackLaps[track];

		cars = new List<CarBehaviour>();
		BuildCars(track);

		gameCamera = Camera.main.GetComponent<CameraBehaviour>();
		Camera.main.animation.Play();
	}

	private void BuildCars(int track){
		// Slot 1 is the player; slots 0, 2 and 3 are computer cars.
		for(int i=0; i<4; i++){
			int carType, speed, acceleration, tires, tomatoes, eggs;

			if(i==1){ // Player
				// This writes the tag of this script's own object, which is then handed to
				// BuildCar; after the loop it is left as Enemy.
				tag = "Player";
				carType = PlayerPrefs.GetInt("SelectedCar", 0);
				// Upgrade keys are Upgrade{car}-{slot} with slots 0 speed, 1 acceleration, 2
				// tires, 3 tomatoes, 4 eggs, matching the keys WorkshopScript writes.
				speed = PlayerPrefs.GetInt("Upgrade" + carType + "-0", 0);
				acceleration = PlayerPrefs.GetInt("Upgrade" + carType + "-1", 0);
				tires = PlayerPrefs.GetInt("Upgrade" + carType + "-2", 0);
				tomatoes = PlayerPrefs.GetInt("Upgrade" + carType + "-3", 0);
				eggs = PlayerPrefs.GetInt("Upgrade" + carType + "-4", 0);
			}
			else{ // Enemies
				tag = "Enemy";
				// i/2 is 0 for slot 0 and 1 for slots 2 and 3, so later slots are stronger. For
				// example, on track 2 slot 0 gets car type 1 and stats 2, while slots 2 and 3 get
				// car type 2 and stats 3; on track 0 every negative value clamps to 0.
				carType = Mathf.Max(0, Mathf.Min(track + i/2 - 1, carPrefabs.Count - 1));
				speed = Mathf.Max(0, Mathf.Min(track*2 + i/2 - 2, 5));
				acceleration = Mathf.Max(0, Mathf.Min(track*2 + i/2 - 2, 5));
				// Tires index wheelPrefabs, so computer cars cap them at 4.
				tires = Mathf.Max(0, Mathf.Min(track*2 + i/2 - 2, 4));
				tomatoes = Mathf.Max(0, Mathf.Min(track*2 + i/2 - 2, 5));
				eggs = Mathf.Max(0, Mathf.Min(track*2 + i/2 - 2, 5));
			}

			CarBehaviour car = BuildCar(i, tag, carType, speed, acceleration, tires, tomatoes, eggs);
			cars.Add(car);
		}
	}

	public CarBehaviour BuildCar(int i, string tag, int carType, int speed, int acceleration, int tires, int tomatoes, int eggs){
		// Grid x is 6*(i%4)-9, giving -9, -3, 3, 9; z drops by 10 every four cars. A downward ray
		// of up to 50 units snaps the start point to a hit, else y stays 0.
		Vector3 pos = new Vector3(6*(i%4) - 9, 0, -10*(i/4));
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(pos, -transform.up, out hit, 50)){
			pos = hit.point;
		}
		GameObject car = Instantiate(carPrefabs[carType], pos, Quaternion.identity) as GameObject;
		car.tag = tag;
		
		PilotBehaviour pilotBehaviour = car.GetComponentInChildren(typeof(PilotBehaviour)) as PilotBehaviour;
		// i%4 gives each grid slot its own pilot skin.
		pilotBehaviour.SetSkin(pilots[i%4]);

		CarBehaviour carBehaviour;
		FighterBehaviour fighterBehaviour;
		// The player's behaviours are kept in playerCar and playerFighter for Update and
		// GameReady; computer cars get AI behaviours, a random colour and speed reduction.
		if(car.tag == "Player"){
			playerCar = carBehaviour = car.AddComponent(typeof(PlayerCarBehaviour)) as CarBehaviour;
			playerFighter = fighterBehaviour = car.AddComponent(typeof(PlayerFighterBehaviour)) as FighterBehaviour;
		}
		else{
			car.BroadcastMessage("RandomColor");
			carBehaviour = car.AddComponent(typeof(ComputerCarBehaviour)) as CarBehaviour;
			fighterBehaviour = car.AddComponent(typeof(ComputerFighterBehaviour)) as FighterBehaviour;
			car.AddComponent(typeof(SpeedReduceBehaviour));
		}
		
		// Both stay disabled until GameStart, so no car moves or shoots before the green light.
		carBehaviour.enabled = false;
		fighterBehaviour.enabled = false;
		// Tomato levels 0 to 5 give 2 to 12 bullets; egg levels 0 to 5 give 1 to 6 grenades.
		fighterBehaviour.maxBullets = tomatoes*2 + 2;
		fighterBehaviour.maxGranades = eggs + 1;

		car.AddComponent(typeof(LawnMowerBehaviour));

		// Each sound gets its own AudioSource so collision, skid, hit and turbo can overlap;
		// playOnAwake is off so none plays on spawn.
		carBehaviour.collisionAudioSource = car.AddComponent(typeof(AudioSource)) as AudioSource;
		carBehaviour.collisionAudioSource.playOnAwake = false;
		carBehaviour.collisionAudioSource.clip = collisionClip;
		carBehaviour.skidAudioSource = car.AddComponent(typeof(AudioSource)) as AudioSource;
		carBehaviour.skidAudioSource.playOnAwake = false;
		carBehaviour.skidAudioSource.clip = skidClip;

		pilotBehaviour.shootedAudioSource = car.AddComponent(typeof(AudioSource)) as AudioSource;
		pilotBehaviour.shootedAudioSource.playOnAwake = false;
		pilotBehaviour.shootedAudioSource.clip = shootedClip;
		pilotBehaviour.turboAudioSource = car.AddComponent(typeof(AudioSource)) as AudioSource;
		pilotBehaviour.turboAudioSource.playOnAwake = false;
		pilotBehaviour.turboAudioSource.clip = turboClip;

		fighterBehaviour.bullet = tomatoPrefab;
		fighterBehaviour.granade = eggPrefab;

		// Upgrade levels are scaled by 1/1000, for example acceleration 3 becomes 0.003. Torque
		// for car type 1 with speed 2 is 75 + 4 = 79.
		carBehaviour.SetWheels(wheelPrefabs[tires], acceleration/1000.0f, tires/1000.0f);
		carBehaviour.engineTorque = torques[carType] + speed * 2;

		return carBehaviour;
	}

	public void GameReady(){
		gameCamera.target = playerCar.gameObject.transform;

		foreach (Transform child in gameObject.transform) {
			child.gameObject.active = true;
		}
		
		foreach (Transform child in gameRaceGUI.transform) {
			child.gameObject.active = true;
		}
		
		// GameObject.Find returns only active objects, so TrafficLight must already be active
		// here.
		GameObject trafficLight = GameObject.Find("TrafficLight");
		trafficLight.active = true;
		
		// The light sequence later broadcasts GameStart back to the object named Game.
		trafficLight.BroadcastMessage("StartLights");
	}

	public void GameStart(){
		if(audio){
			audio.Play();
		}

		// Enables both driving and fighting on every car, player included.
		foreach(CarBehaviour car in cars){
			car.enabled = true;
			(car.gameObject.GetComponent(typeof(FighterBehaviour)) as FighterBehaviour).enabled = true;
		}
	}

	/// <summary>
	/// Receives button data as a message name for the player car; Brake gets true on press and
	/// false on release, while any other action fires once on press.
	/// </summary>
	private void onMouseDown(string data){
		if(data == "Brake"){
			playerCar.SendMessage(data, true);
			return;
		}
		playerCar.SendMessage(data);
	}

	private void onMouseUp(string data){
		if(data == "Brake"){
			playerCar.SendMessage(data, false);
		}
	}

	private void Update () {
		int pos = GetCarPosition(playerCar);
		// Produces text such as 2nd / 4, with 1st, 2nd, 3rd and th for the rest.
		position.text = pos + (pos==1?"st":(pos==2?"nd": pos==3?"rd":"th")) + " / "+ cars.Count;

		int currentLap = playerCar.GetLap();
		// After the final lap the lap counter exceeds laps, so it is capped, for example lap 4 of
		// 3 shows 3 / 3.
		lapGUI.text = Mathf.Min(currentLap, laps) + " / " + laps + " Laps";

		// Lap 1 writes lapTime[0]; once past the last lap no entry is updated, leaving the final
		// times shown.
		if(currentLap-1<laps){
			lapTime[currentLap-1].text = FormatTime(playerCar.GetLapTime());
		}
	
		eggsGUI.text = playerFighter.GetGranades() + "";
		tomatoesGUI.text = playerFighter.GetBullets() + "";

		worngWaySing.gameObject.active = playerCar.wrongWay;
	}
	
	/// <summary>
	/// Formats as mm:ss:hh with hundredths, for example 75.5 gives minutes 1, seconds 15 and
	/// hundredths 50, shown as 01:15:50.
	/// </summary>
	private string FormatTime (float time) {
		int minutes = Mathf.FloorToInt(time / 60f);
		int seconds = Mathf.FloorToInt(time - minutes * 60);
		int mseconds = Mathf.FloorToInt(time * 100f % 100f);
		return (minutes<10?"0"+minutes.ToString():minutes.ToString())+":"+(seconds<10?"0"+seconds.ToString():seconds.ToString())+":"+(mseconds<10?"0"+mseconds.ToString():mseconds.ToString());
	}

	/// <summary>
	/// Starts at 1 and adds one for each other car ahead: one with more laps, or on the same lap
	/// with a later checkpoint, or at the same checkpoint with less distance remaining. Checkpoint
	/// 0 is treated as 1000 so it ranks after every other index; equal distances do not count as
	/// ahead.
	/// </summary>
	private int GetCarPosition(CarBehaviour car){
		int pos = 1; 
		foreach(CarBehaviour currentCar in cars){
			if(currentCar.gameObject != car.gameObject){
				if(car.GetLap() > currentCar.GetLap())
					continue;
				if(car.GetLap() < currentCar.GetLap()){
					pos++;
					continue;
				}
				int checkIndex = car.GetCurrentCheckpoint()==0?1000:car.GetCurrentCheckpoint();
				int currentCheckIndex = currentCar.GetCurrentCheckpoint()==0?1000:currentCar.GetCurrentCheckpoint();
				if(checkIndex > currentCheckIndex)
					continue;
				if(checkIndex < currentCheckIndex){
					pos++;
					continue;
				}
				if(car.GetCurrentCheckpointDistance() > currentCar.GetCurrentCheckpointDistance()){
					pos++;
					continue;
				}
			}
		}
		return pos;
	}

	public void OnLapComplete(CarBehaviour car){
		// Only acts when the car has just finished its last lap.
		if(car.GetLap() == laps){
			int pos = GetCarPosition(playerCar);
			
			if(pos==1){
				car.BroadcastMessage("OnWin");
			}
			else{
				car.BroadcastMessage("OnLose");
			}
			
			if(car.tag == "Player"){
				GameOver();
			}
			// The finished car's FighterBehaviour component is destroyed.
			Destroy(car.gameObject.GetComponent(typeof(FighterBehaviour)));
		}
	}

	/// <summary>
	/// data[0] is the car object and data[1] names the animal; only the player car's hits are
	/// counted.
	/// </summary>
	public void OnHitAnimal(object[] data){
		if((data[0] as GameObject).tag=="Player"){
			if(data[1] as string == "Chicken"){
				chickens++;
			}
			else if(data[1] as string == "Pig"){
				pigs++;
			}
		}
	}

	public void GameOver(){
		Destroy(pause);
		gameCamera.ZoomIn();

		StartCoroutine(GameOverSequence());	
	}

	public IEnumerator GameOverSequence(){
		int pos = GetCarPosition(playerCar);
		int track = PlayerPrefs.GetInt("SelectedTrack", 1);
		if(pos == 1){
			// UnLockedTrack only ever grows, taking the larger of the next track and the stored
			// value.
			PlayerPrefs.SetInt("UnLockedTrack", Mathf.Max(track+1, PlayerPrefs.GetInt("UnLockedTrack", 0)));
		}

		int money = PlayerPrefs.GetInt("Money", 0);
		// Bonuses double per track index. On track 2, with 3 chickens, 1 pig and 2nd place, that
		// is 120 + 40 + 4000/2 = 2160 added.
		int chickenBonus = (int)Mathf.Pow(2, track) * 10 * chickens;
		int pigBonus = (int)Mathf.Pow(2, track) * 10 * pigs;
		int victoryBonus = pos<=2?(int)Mathf.Pow(2, track) * 1000 / pos : 0;
		
		int total = money + chickenBonus + pigBonus  + victoryBonus;
		
		PlayerPrefs.SetInt("Money", total);

		// Sent to this object and its children with the player's final position.
		gameObject.BroadcastMessage("OnRaceComplete", pos);

		// The wait lets the end-of-race camera zoom play before results replace the race GUI.
		yield return new WaitForSeconds(5f);

		foreach (Transform child in gameObject.transform) {
			child.gameObject.active = true;
		}
		
		foreach (Transform child in gameRaceGUI.transform) {
			child.gameObject.active = false;
		}
		
		// The previous balance and each bonus are passed separately so the results screen can
		// itemise them.
		endRace.ShowResults(money, chickenBonus, pigBonus, victoryBonus, total);
	}
}
