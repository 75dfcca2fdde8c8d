/*
 * Once any camera animation stops, tells Game it is ready, only once. Then it follows the target
 * each frame from distance behind and height above, looking at it.
 */
using UnityEngine;

public class CameraBehaviour : MonoBehaviour {
	public Transform target;
	public float distance = 10f;
	public float height = 5f;

	private bool ready;

	private void LateUpdate () {
		if(animation && animation.isPlaying){
			return;
		}
		if(!ready){
			ready = true;
			GameObject.Find("Game").SendMessage("GameReady");
		}
		if(target){
			transform.position = target.position - target.forward * distance + Vector3.up * height;
			transform.LookAt(target.position);
		}
	}

	public void ZoomIn () {
		distance /= 2;
		height /= 2;
	}
}
