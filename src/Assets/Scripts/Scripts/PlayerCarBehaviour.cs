/*
 * Before the base LateUpdate runs, sets steering from the Horizontal axis times maxSteer, and
 * torque to -1 while braking, else 1.
 */
using UnityEngine;

public class PlayerCarBehaviour : CarBehaviour
{
    private bool braking;

    public void LateUpdate()
    {
        inputSteer = Input.GetAxis("Horizontal") * maxSteer;
        inputTorque = braking ? -1 : 1;

        base.LateUpdate();
    }

    public void Brake(bool brake)
    {
        braking = brake;
    }
}
