/*
 * Inside a Reduce-tagged trigger, each physics step above forward speed 5 removes 0.4 from forward
 * velocity, taking 10 to 9.6.
 */
using UnityEngine;

public class SpeedReduceBehaviour : MonoBehaviour
{
    public void OnTriggerStay(Collider collider)
    {
        if (collider.gameObject.tag == "Reduce")
        {
            if (transform.InverseTransformDirection(gameObject.rigidbody.velocity).z > 5)
            {
                gameObject.rigidbody.AddRelativeForce(-Vector3.forward * 0.4f, ForceMode.VelocityChange);
            }
        }
    }
}
