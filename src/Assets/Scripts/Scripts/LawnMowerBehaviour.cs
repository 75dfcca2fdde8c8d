/*
 * Entering a Lawn-tagged trigger starts the Lawn particle emitter and broadcasts OnTurbo. While
 * inside, each physics step adds an impulse of 250 along the current velocity, and a stopped car
 * gets no push because a zero vector normalizes to zero. Exiting stops the emission.
 */
using UnityEngine;

public class LawnMowerBehaviour : MonoBehaviour
{
	public void Start ()
    {
        lawn = transform.Find("Lawn").gameObject.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
    }

    private ParticleEmitter lawn;

    public void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Lawn")
        {
            lawn.emit = true;
            gameObject.BroadcastMessage("OnTurbo");
        }
    }

    public void OnTriggerStay(Collider collider)
    {
        if (collider.gameObject.tag == "Lawn")
        {
            gameObject.rigidbody.AddForce(gameObject.rigidbody.velocity.normalized * 250, ForceMode.Impulse);
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.tag == "Lawn")
        {
            lawn.emit = false;
        }
    }
}
