/*
 * Scales this object's GUI texture pixel inset from a design resolution to the real screen in
 * Start, defaulting an unset width or height to 1024 or 768; subclasses override fix to apply the
 * two ratios differently.
 */
using UnityEngine;

public class AutoScale : MonoBehaviour {

	public float screenWidth;
	public float screenHeight;

	// Use this for initialization
	void Start () {
		if(screenWidth == 0f){
			screenWidth = 1024f;
		}
		if(screenHeight == 0f){
			screenHeight = 768f;
		}

		float ratioWidth = Screen.width / screenWidth;
		float ratioHeight = Screen.height / screenHeight;

		// Near-equal ratios (within 0.07) collapse to the larger one so the element keeps its
		// shape; otherwise each axis scales separately.
		if(Mathf.Abs(ratioWidth - ratioHeight)<.07){
			float ratio = Mathf.Max(ratioWidth, ratioHeight);
			fix(ratio, ratio);
		}
		else{
			fix (ratioWidth, ratioHeight);
		}




	}

	protected virtual void fix(float ratioWidth, float ratioHeight){
		Rect inset = guiTexture.pixelInset;

		guiTexture.pixelInset = new Rect(inset.x * ratioWidth, inset.y * ratioHeight, inset.width * ratioWidth, inset.height * ratioHeight); 
	}
}
