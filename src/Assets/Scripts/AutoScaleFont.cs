/*
 * Treats ratios, fonts and materials as parallel arrays: it picks the index whose ratio is nearest
 * the average of the two screen ratios (index 0 if ratios has one entry), applies that font and
 * material, and scales the text offset by the average.
 */
using UnityEngine;

public class AutoScaleFont : AutoScale {
	public float[] ratios;
	public Font[] fonts;
	public Material[] materials;

	protected override void fix (float ratioWidth, float ratioHeight)
	{
		float ratio = (ratioWidth + ratioHeight) / 2;
		int index = 0;
		for(int i=1; i<ratios.Length; i++){
			if(Mathf.Abs(ratios[i] - ratio) < Mathf.Abs(ratios[index] - ratio)){
				index = i;
			}
		}
		
		guiText.font = fonts[index];
		guiText.material = materials[index];

		guiText.pixelOffset = guiText.pixelOffset * ratio;
	}
}
