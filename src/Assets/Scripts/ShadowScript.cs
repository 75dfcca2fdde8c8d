/*
 * Places a shadow object on the ground beneath this object each frame. A ray from one unit above
 * reaches down 10 units and shrinks the shadow linearly with distance, halving it at 5 units. With
 * no hit the shadow is hidden.
 */
using UnityEngine;

public class ShadowScript : MonoBehaviour {
	public GameObject shadow;
	private float xScale;
	private float zScale;
	
	private void Start () {
		xScale = shadow.transform.localScale.x;
		zScale = shadow.transform.localScale.z;
	}
	
	private void Update () {
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(transform.position + transform.up, -transform.up, out hit, 10)){
			shadow.active = true;
			// Lifting it a tenth of a unit along up keeps the shadow from sinking into the
			// surface.
			shadow.transform.position = hit.point + transform.up/10;
			shadow.transform.localScale = new Vector3((1-hit.distance/10) * xScale, 1, (1-hit.distance/10) * zScale);
		}
		else{
			shadow.active = false;
		}
	}
}
