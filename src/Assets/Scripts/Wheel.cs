using UnityEngine;

/// <summary>
/// Applies a constant motor torque of 10 each frame; needs a WheelCollider on the same object.
/// </summary>
public class Wheel : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		((WheelCollider)collider).motorTorque = 10;
	}	
}
