/*
 * Picks one material at random from colors. A single-material renderer gets it directly; otherwise
 * the renderer gets two slots, both holding that material.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CarColorScript : MonoBehaviour {

    public List<Material> colors;

    void RandomColor() {
        int randomInt = UnityEngine.Random.Range(0, colors.Count);
        if (renderer.materials.Length == 1) {
            renderer.material = colors[randomInt];
        } else {
            renderer.materials = new Material[] { colors[randomInt], colors[randomInt] };
        }
    }
}
