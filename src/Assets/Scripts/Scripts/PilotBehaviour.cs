/*
 * Turns messages into the pilot's looks and sounds: a skin material for the renderer, audio
 * sources for being hit and for turbo, and a named animation clip for each race event.
 * ProjectileBehaviour's OnHitted reaches this child because it is broadcast to the whole car.
 */
using UnityEngine;

public class PilotBehaviour : MonoBehaviour
{
    public AudioSource shootedAudioSource;
    public AudioSource turboAudioSource;

    public void SetSkin(Material skin)
    {
        renderer.material = skin;
    }

    private void OnHitted(string type)
    {
        shootedAudioSource.Play();
    }

    private void OnTurbo()
    {
        turboAudioSource.Play();
    }

    private void OnTurnLeft() { animation.Play("OnTurnLeft"); }
    private void OnTurnRight() { animation.Play("OnTurnRight"); }
    private void OnCenter() { animation.Play("OnCenter"); }
    private void OnCrash(string side) { animation.Play("OnCrash"); }
    private void OnShoot() { animation.Play("OnShoot"); }
    private void OnDropBomb() { animation.Play("OnDropBomb"); }
    private void OnWin() { animation.Play("OnWin"); }
    private void OnLose() { animation.Play("OnLose"); }
}
