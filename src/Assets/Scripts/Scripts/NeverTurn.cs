/*
 * Each LateUpdate clamps pitch to ±30 and roll to ±15 degrees and keeps yaw. FixAngle maps Euler
 * angles into -180..180, for example 350 to -10.
 */
using UnityEngine;

public class NeverTurn : MonoBehaviour 
{
    public void LateUpdate()
    {
        Vector3 v = transform.rotation.eulerAngles;
        transform.rotation = Quaternion.Euler(
            Mathf.Clamp(FixAngle(v.x), -30, 30), 
            v.y, 
            Mathf.Clamp(FixAngle(v.z), -15, 15));
    }

    private float FixAngle(float angle)
    {
        while (angle < -180) { angle += 360; }
        while (angle > 180) { angle -= 360; }
        return angle;
    }
}
