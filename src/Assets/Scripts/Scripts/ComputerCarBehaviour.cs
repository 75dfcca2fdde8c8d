/*
 * Drives a computer car by setting inputTorque, inputSteer and targetAngle before the base
 * LateUpdate turns them into wheel torque and steering. Four raycast probes, defined in car space,
 * record whether the front-left, front-right, left and right are clear, with 1000 meaning no hit.
 * Avoid refreshes one probe per frame and bends targetAngle away from blocked sides. The final
 * steer blends that angle with the checkpoint's heading, and frame counters make the car reverse
 * when it stalls or faces away.
 */
using UnityEngine;

public class ComputerCarBehaviour : CarBehaviour
{
    private int collision = 0;
    private float targetingAngle;
    private int backing = 0;
    /// <summary>
    /// Probe start and end points in car space. The front probes run about 19.2 units and the side
    /// probes about 13.5, well under the 1000 sentinel.
    /// </summary>
    private Vector3 origin = new Vector3(0, 0, 1f);
    private Vector3 leftTarget = new Vector3(-10, 1f, 10);
    private Vector3 rightTarget = new Vector3(10, 1f, 10);
    private Vector3 frontLeftTarget = new Vector3(-3.0f, 1f, 20);
    private Vector3 frontRightTarget = new Vector3(3.0f, 1f, 20);
    private bool frontLeftIsFree;
    private bool frontRightIsFree;
    private float leftDist;
    private bool leftIsFree;
    private float rightDist;
    private bool rightIsFree;
    /// <summary>
    /// Seconds spent below speed 2 while driving forward.
    /// </summary>
    private float stuckTime = 0.0f;

    public void Start()
    {
        base.Start();
        // Fills all four probes at once, so Avoid's one-per-frame refresh starts from measured
        // values.
        frontLeftIsFree = GetDistance(origin, frontLeftTarget) >= 1000;
        frontRightIsFree = GetDistance(origin, frontRightTarget) >= 1000;
        leftDist = GetDistance(origin, leftTarget);
        rightDist = GetDistance(origin, rightTarget);
    }

    public void LateUpdate()
    {
        collision = Mathf.Max(0, collision - 1);
        // Yaw difference between the checkpoint's own rotation and the car, wrapped into
        // -180..180. For example, 350 minus 10 gives 340, which wraps to -20.
        float dotWaypoint = checkpoints[currentCheckpoint].rotation.eulerAngles.y - transform.rotation.eulerAngles.y;
        while (dotWaypoint > 180) { dotWaypoint -= 360; }
        while (dotWaypoint < -180) { dotWaypoint += 360; }
        // Weight from the distance to the checkpoint, clamped to 5..25 and mapped to 0..1, so 15
        // units gives 0.5. Near the checkpoint the steer follows its heading; far from it, the
        // steer aims at its position.
        float power = (Mathf.Min(Mathf.Max(5, relativeWaypointPosition.magnitude), 25) - 5) / 20;
        // Reverses while backing still has frames left.
        if (backing > 0)
        {
            inputTorque = -1;
            backing--;
        }
        else if (Mathf.Abs(targetAngle) < 90)
        {
            inputTorque = 1;
            Avoid();
            if (Mathf.Abs(speed) < 2)
            {
                stuckTime += Time.deltaTime;
            }
            else
            {
                stuckTime = 0;
            }
            // More than a second below speed 2 triggers 25 frames of reverse.
            if (stuckTime > 1) 
            {
                backing = 25;
                stuckTime = 0;
            }
        }
        else
        {
            // When the checkpoint is behind, 10 frames of reverse are scheduled from the next
            // frame; this frame keeps the previous torque.
            backing = 10;
        }
        targetingAngle = power * targetAngle + (1 - power) * dotWaypoint;
        // Steer is flipped while rolling backward so the car still swings toward the target.
        inputSteer = targetingAngle * (speed >= 0 ? 1 : -1);

        base.LateUpdate();
    }

    private void Avoid()
    {
        // Refreshes one probe per frame, chosen by frame count, so each probe updates every fourth
        // frame.
        int delta = Time.frameCount % 4;
        if (delta == 0)
        {
            frontLeftIsFree = GetDistance(origin, frontLeftTarget) >= 1000;
        }
        else if (delta == 1)
        {
            frontRightIsFree = GetDistance(origin, frontRightTarget) >= 1000;
        }
        else if (delta == 2)
        {
            leftDist = GetDistance(origin, leftTarget);
        }
        else if (delta == 3)
        {
            rightDist = GetDistance(origin, rightTarget);
        }
        leftIsFree = leftDist >= 1000;
        rightIsFree = rightDist >= 1000;
        // Both front probes are blocked. If both sides are blocked too, targetAngle becomes -90
        // when leftDist is the smaller, else 90. If a side is free and the angle is under 10
        // degrees, the car turns to a free side, left first; otherwise it keeps its turn sign when
        // that side is free and flips it when not.
        if (!frontLeftIsFree && !frontRightIsFree)
        {
            if (!leftIsFree && !rightIsFree)
            {
                inputSteer = 0.5f;
                targetAngle = leftDist < rightDist ? -90 : 90;
            }
            else
            {
                inputSteer = 0.75f;
                if (Mathf.Abs(targetAngle) < 10) 
                {
                    if (leftIsFree)
                    {
                        targetAngle = -90;
                    }
                    else
                    {
                        targetAngle = 90;
                    }
                } 
                else if (Mathf.Sign(targetAngle) < 0)
                {
                    if (leftIsFree)
                    {
                        targetAngle = -90;
                    }
                    else
                    {
                        targetAngle = 90;
                    }
                } 
                else 
                {
                    if (rightIsFree)
                    {
                        targetAngle = 90;
                    }
                    else
                    {
                        targetAngle = -90;
                    }
                }
            }
        }
        else if (!frontLeftIsFree)
        {
            // A blocked front-left probe turns the car fully right, and a blocked front-right
            // probe turns it fully left.
            targetAngle = 90;
        }
        else if (!frontRightIsFree)
        {
            targetAngle = -90;
        }
        else if (!leftIsFree)
        {
            // A blocked side probe alone only nudges the angle 5 degrees away from that side.
            targetAngle += 5;
        }
        else if (!rightIsFree)
        {
            targetAngle -= 5;
        }
    }

    private float GetDistance(Vector3 from, Vector3 to)
    {
        // Casts along the probe in world space for exactly its length. Returns the distance of the
        // first hit, in RaycastAll's order, that is solid, not this car and not tagged Floor, or
        // 1000 when there is none.
        RaycastHit[] hits = Physics.RaycastAll(transform.TransformPoint(from), transform.TransformDirection(to - from), (to - from).magnitude);
        foreach (RaycastHit hit in hits)
        {
            if (!hit.collider.isTrigger && hit.collider.gameObject != gameObject && hit.collider.gameObject.tag != "Floor")
            {
                return hit.distance;
            }
        }
        return 1000;
    }

    private void OnDrawGizmos()
    {
        // In the editor, each probe is drawn green when clear and red when blocked.
        Gizmos.color = frontLeftIsFree ? Color.green : Color.red;
        Gizmos.DrawLine(transform.TransformPoint(origin), transform.TransformPoint(frontLeftTarget));
        Gizmos.color = frontRightIsFree ? Color.green : Color.red;
        Gizmos.DrawLine(transform.TransformPoint(origin), transform.TransformPoint(frontRightTarget));
        Gizmos.color = leftIsFree ? Color.green : Color.red;
        Gizmos.DrawLine(transform.TransformPoint(origin), transform.TransformPoint(leftTarget));
        Gizmos.color = rightIsFree ? Color.green : Color.red;
        Gizmos.DrawLine(transform.TransformPoint(origin), transform.TransformPoint(rightTarget));
    }
}
