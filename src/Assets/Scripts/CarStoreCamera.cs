/*
 * Sets the camera's position distance units back along its own view direction from a target point.
 */
using UnityEngine;

public class CarStoreCamera : MonoBehaviour {
	public float distance = 8f;

	private void SetTarget (Vector3 target) {
		transform.position = target - transform.forward * distance;
	}
}
