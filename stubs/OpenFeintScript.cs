// Stand-in for the OpenFeint social service, which is gone: it logs what the game gives it.
using UnityEngine;
using System.Collections.Generic;

public class OpenFeintScript : MonoBehaviour {
	public static HashSet<string> unlocked = new HashSet<string>();

	public static void Unlock(string id){
		if(unlocked.Add(id)){
			Debug.Log("OpenFeint: achievement " + id + " unlocked");
		}
	}

	private void LaunchDashboard(){
		Debug.Log("OpenFeint: the dashboard would open");
	}

	private void OnRaceComplete(int position){
		Debug.Log("OpenFeint: race complete, position " + position);
	}

	private void OnMoneyChanged(int money){
		Debug.Log("OpenFeint: money " + money);
	}

	private void OnCarAcquired(int car){
		Debug.Log("OpenFeint: car " + car + " acquired");
	}
}
