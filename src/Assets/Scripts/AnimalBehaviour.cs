/*
 * Tells the Game object, by OnHitAnimal, what struck this animal and this animal's tag.
 */
using UnityEngine;

public class AnimalBehaviour : MonoBehaviour {

	private void OnCollisionEnter (Collision collision) {
		GameObject.Find("Game").SendMessage("OnHitAnimal", new object[] { collision.gameObject, tag });
	}
}
