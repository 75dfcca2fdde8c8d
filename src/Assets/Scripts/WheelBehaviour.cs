/*
 * Makes a visual wheel follow its WheelCollider each frame. It sits where a ray finds ground
 * within suspension distance plus radius, otherwise at full suspension drop. It is rotated to the
 * collider's steer angle plus the accumulated rolling spin.
 */
using UnityEngine;

public class WheelBehaviour : MonoBehaviour
{
	public WheelCollider wheelCollider;

	private float rotationValue;
	public AudioSource skidAudioSource;

	// Update is called once per frame
	private void Update ()
	{
		// Update visual wheel to reflect the collider's state
		Vector3 wheelPos = wheelCollider.transform.TransformPoint(wheelCollider.center);
		
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(wheelPos, -wheelCollider.transform.up, out hit, wheelCollider.suspensionDistance + wheelCollider.radius)){
			// Placing the wheel one radius above the ground contact puts its centre where a
			// resting wheel would be.
			transform.position = hit.point + wheelCollider.transform.up * wheelCollider.radius;
		}
		else{
			transform.position = wheelPos - wheelCollider.transform.up * wheelCollider.suspensionDistance;
		}
		
		transform.rotation = wheelCollider.transform.rotation
		* Quaternion.Euler(rotationValue, wheelCollider.steerAngle, 0.0f);
		// rpm times 360/60 is degrees per second, so 100 rpm turns 600 degrees each second.
		rotationValue += wheelCollider.rpm * 6 * Time.deltaTime;
		
		if(skidAudioSource != null && !skidAudioSource.isPlaying){
			WheelHit wheelHit = new WheelHit();
			wheelCollider.GetGroundHit(out wheelHit);
		}
	}
}
