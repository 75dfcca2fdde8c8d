/*
 * Drives a car through its two front wheel colliders and tracks its race progress over an ordered
 * checkpoint list. Start finds the wheels and checkpoints and tunes the rigidbody, and SetWheels
 * can rebuild the wheel visuals and collider settings at any time. Each frame, Update advances the
 * race timers and computes the heading to the current checkpoint. LateUpdate then turns
 * inputTorque and inputSteer, which a subclass sets, into motor torque and steer angle.
 * OnTriggerEnter advances the checkpoint and counts laps, and messages sent to this object report
 * turns, crashes and finished laps.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;


public class CarBehaviour : MonoBehaviour {

    /// <summary>
    /// currentGear indexes gearRatio, and the default single ratio of 1 passes engine RPM and
    /// torque through unscaled.
    /// </summary>
    public int currentGear = 0;
    public float[] gearRatio = new float[] {1};
    protected float speed = 0;
    public bool wrongWay = false;

    /// <summary>
    /// Steer limits in degrees: maxSteer applies at standstill and minSteer from speed 25 up,
    /// forward or backward, as LateUpdate computes.
    /// </summary>
    protected float maxSteer = 25;
    protected float minSteer = 15;
    public float engineTorque = 100;
    public float maxEngineRPM = 300;
    public float minEngineRPM = 50;

    /// front left wheel
    private WheelCollider frontLeftWheel;
    /// front right wheel
    private WheelCollider frontRightWheel;
    /// wheels
    private List<GameObject> wheels;

    /// steer force
    protected float inputSteer;
    /// torque force
    protected float inputTorque;
    /// engine RPM
    protected float engineRPM;

    ///index lap
    protected int lap = 1;
    /// index waypoint
    protected int currentCheckpoint = 1;
    /// waypoints collection
    protected List<Transform> checkpoints;
    /// waypoint distance
    protected float currentCheckpointDistance;
    /// relative way point position
    protected Vector3 relativeWaypointPosition;

    /// <summary>
    /// Angle in degrees from the car's forward axis to the current checkpoint. It is 0 straight
    /// ahead and positive to the right.
    /// </summary>
    protected float targetAngle;

    //time counter
    protected float totalTime, lapTime, bestLapTime;
    /// <summary>
    /// Yaw rate kept from the previous LateUpdate and used to choose the turn message.
    /// </summary>
    protected float lastAngularVelocity;
    public AudioSource collisionAudioSource, skidAudioSource;
    /// <summary>
    /// Scene object named Game, which receives OnLapComplete. That message is sent without
    /// DontRequireReceiver.
    /// </summary>
    protected GameObject game;

	public void Start () {
        game = GameObject.Find("Game");
        // The children WheelColliders/FR and WheelColliders/FL must exist and carry
        // WheelColliders. LateUpdate reads their rpm and drives only these two.
        frontRightWheel = transform.Find("WheelColliders/FR").GetComponent(typeof(WheelCollider)) as WheelCollider;
        frontLeftWheel = transform.Find("WheelColliders/FL").GetComponent(typeof(WheelCollider)) as WheelCollider;
        GameObject checkpointParent = GameObject.Find("Checkpoints");
		// GetComponentsInChildren also returns the parent's own Transform, which the loop filters
		// out. Update aims at checkpoints by list position, while OnTriggerEnter matches by the
		// number in the name, so the two agree only when the list order follows those numbers.
		Component[] componentsInChildren = checkpointParent.GetComponentsInChildren(typeof(Transform));
        checkpoints = new List<Transform>();
        foreach (Transform checkpoint in componentsInChildren) {
            if (checkpoint != checkpointParent.transform) {
                checkpoints.Add(checkpoint);
            }
        }

        // Lowers the centre of mass by 2 units, which makes rolling over in turns harder.
        rigidbody.centerOfMass += new Vector3(0.0f, -2.0f, 0.0f);
        rigidbody.mass = 1000.0f;
        rigidbody.drag = 0.75f;
        rigidbody.angularDrag = 10.0f;
        // The first distance is measured to checkpoint 1, the starting value of currentCheckpoint.
        UpdateCheckpointDistance();
    }

    /// <summary>
    /// Builds one prefab instance per child of WheelColliders, named after that child, and writes
    /// suspension and friction to the matching collider. forwardFric adds forward stiffness on
    /// every wheel. sideFric adds sideways stiffness only on wheels whose name contains B.
    /// </summary>
    public void SetWheels(GameObject wheelPrefab, float forwardFric = 0.0f, float sideFric = 0.0f) {
        // On repeat calls the old instances are destroyed. Destroy takes effect at the end of the
        // frame, but the list is cleared immediately.
        if (wheels != null) {
            foreach (GameObject wheel in wheels) {
                UnityEngine.Object.Destroy(wheel);
            }
        } else {
            wheels = new List<GameObject>();
        }
        wheels.Clear();
        Transform wheelColliders = transform.Find("WheelColliders");
        foreach (Transform wheelCollider in wheelColliders) {
            GameObject wheel = Instantiate(wheelPrefab) as GameObject;
            wheel.name = wheelCollider.gameObject.name;
            wheel.transform.parent = this.transform;
            wheels.Add(wheel);

            bool isBack = wheel.name.Contains("B");
            bool isLeft = wheel.name.Contains("L");
            WheelCollider wc = wheelCollider.collider as WheelCollider;
            wc.suspensionDistance = 0.4f;
            wc.mass = 1.0f;

            // JointSpring and WheelFrictionCurve are structs, so each is copied, edited and
            // assigned back; without the assignment the collider keeps its old values.
            JointSpring js = wc.suspensionSpring;
            js.spring = 400.0f;
            js.damper = 0.0f;
            js.targetPosition = 2.0f;
            wc.suspensionSpring = js;

            WheelFrictionCurve fric = wc.forwardFriction;
            fric.extremumSlip = 1.0f;
            fric.extremumValue = 20000.0f;
            fric.asymptoteSlip = 2.0f;
            fric.asymptoteValue = 10000.0f;
            fric.stiffness = 0.092f + forwardFric;
            wc.forwardFriction = fric;

            fric = wc.sidewaysFriction;
            fric.extremumSlip = 1.0f;
            fric.extremumValue = 20000.0f;
            fric.asymptoteSlip = 2.0f;
            fric.asymptoteValue = 10000.0f;
            fric.stiffness = isBack ? 0.06f + sideFric : 0.06f;
            wc.sidewaysFriction = fric; 

            WheelBehaviour wheelBehaviour = wheel.GetComponent(typeof(WheelBehaviour)) as WheelBehaviour;
            wheelBehaviour.wheelCollider = wc;
            wheelBehaviour.skidAudioSource = skidAudioSource;
            // Scale is the collider radius times 1.4, with the width capped at radius 1. Radius
            // 0.5 gives 0.7 on all axes; radius 1.5 gives 1.4 wide and 2.1 tall.
            wheel.transform.localScale = new Vector3(Mathf.Min(1, wc.radius) * 1.4f, wc.radius * 1.4f, wc.radius * 1.4f);
            // For wheels whose name contains L, the inner Wheel mesh is turned 180 degrees and its
            // x offset is negated, mirroring it for the left side.
            if (isLeft) {
                Transform mesh = wheel.transform.Find("Wheel");
                Vector3 v;
                v = mesh.transform.localRotation.eulerAngles;
                v.y += 180.0f;
                mesh.transform.localRotation = Quaternion.Euler(v);

                v = mesh.transform.localPosition;
                v.x *= -1;
                mesh.transform.localPosition = v;
            }
        }
    }

    public void Update() {
        totalTime += Time.deltaTime;
        lapTime += Time.deltaTime;
        // The checkpoint is taken at the car's own height, so slope does not change the angle.
        // Example: a checkpoint 10 units right and 10 ahead gives atan2(10, 10) = 45 degrees.
        relativeWaypointPosition = transform.InverseTransformPoint(new Vector3(checkpoints[currentCheckpoint].position.x, transform.position.y, checkpoints[currentCheckpoint].position.z));
        targetAngle = Mathf.Atan2(relativeWaypointPosition.x, relativeWaypointPosition.z) * Mathf.Rad2Deg;

        speed = transform.InverseTransformDirection(rigidbody.velocity).z;
        // The car counts as going the wrong way when it moves forward while the checkpoint is more
        // than 120 degrees off the nose.
        wrongWay = Mathf.Abs(targetAngle) > 120 && speed > 0;
    }

    public void LateUpdate() {
        engineRPM = (frontLeftWheel.rpm + frontRightWheel.rpm)*gearRatio[currentGear];

        // Pitch is a tenth of the RPM fraction plus 0.25, capped at 2. For example, engineRPM 600
        // with maxEngineRPM 300 gives 0.45, and the cap is reached at 17.5 times maxEngineRPM.
        audio.pitch = (Mathf.Abs((engineRPM / maxEngineRPM)) / 10.0f) + 0.25f;
        if (audio.pitch > 2.0f)
        {
            audio.pitch = 2.0f;
        }
        // The limit falls linearly with speed. Speed 10 gives 25 - (10/25) * 10 = 21 degrees.
        float steerLimit = maxSteer - (Mathf.Min(Mathf.Abs(speed), 25) / 25) * (maxSteer - minSteer);
        // Torque input is clamped to -0.5..1, so reverse gets at most half of forward torque. A
        // larger gear ratio divides torque down.
        frontLeftWheel.motorTorque = frontRightWheel.motorTorque = (engineTorque / gearRatio[currentGear]) * Mathf.Clamp(inputTorque, -0.5f, 1.0f);
        frontLeftWheel.steerAngle = frontRightWheel.steerAngle = Mathf.Clamp(inputSteer, -steerLimit, steerLimit);

        UpdateCheckpointDistance();

        float angularVelocity = rigidbody.angularVelocity.y;
        // OnTurnLeft is broadcast when the previous frame's yaw rate was above 0.75, and
        // OnTurnRight when this frame's is below -0.75. OnCenter is broadcast when the previous
        // rate's magnitude was under 0.5; in between, no message is sent.
        if (lastAngularVelocity > 0.75f) {
            gameObject.BroadcastMessage("OnTurnLeft");
        }
        else if (angularVelocity < -0.75f) {
            gameObject.BroadcastMessage("OnTurnRight");
        }
        else if (Mathf.Abs(lastAngularVelocity) < 0.5f) {
            gameObject.BroadcastMessage("OnCenter");
        }
        lastAngularVelocity = angularVelocity;
    }

    private void ShiftGears()
    {
        if (engineRPM >= maxEngineRPM)
        {
            int gear = currentGear;
            for (int i = 0; i < gearRatio.Length; i++)
            {
                float rpm = frontLeftWheel.rpm * gearRatio[i];
                if (rpm < maxEngineRPM)
                {
                    gear = i;
                    break;
                }
            }
            currentGear = gear;
        }

        if (engineRPM <= minEngineRPM)
        {
            int gear = currentGear;
            for (int i = gearRatio.Length-1; i >= 0; i--)
            {
                float rpm = frontLeftWheel.rpm * gearRatio[i];
                if (rpm > minEngineRPM)
                {
                    gear = i;
                    break;
                }
            }
            currentGear = gear;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collisionAudioSource != null)
        {
            // Volume scales with impact speed: a relative speed of 15 gives 0.5.
            collisionAudioSource.volume = collision.relativeVelocity.magnitude / 30.0f;
            collisionAudioSource.Play();

            if (collision.contacts.Length > 0)
            {
                // The first contact point, in car space, gives an angle that is 0 ahead and
                // positive to the right. Only hits between 30 and 150 degrees on either side count
                // as side crashes, reported as right or left.
                Vector3 relativePoint = transform.InverseTransformPoint(collision.contacts[0].point);
                float dot = Mathf.Atan2(relativePoint.x, relativePoint.z) * Mathf.Rad2Deg;
                if (Mathf.Abs(dot) > 30 && Mathf.Abs(dot) < 150)
                {
                    gameObject.BroadcastMessage("OnCrash", dot > 0 ? "right" : "left");
                }
            }
        }
    }

    public void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Checkpoint"){
            string s = collider.gameObject.name;
            // The index is the collider name after its first 11 characters; a non-numeric rest
            // makes int.Parse throw. Only the expected checkpoint advances progress, so skipped or
            // repeated ones are ignored.
            int index = int.Parse(s.Substring(11, s.Length - 11));
            if (index == currentCheckpoint) {
                int nextIndex = index + 1;
                if (nextIndex == checkpoints.Count) {
                    nextIndex = 0;
                }

                // A lap ends on reaching checkpoint 0, because counting starts at 1. With 5
                // checkpoints, passing 1, 2, 3 and 4 wraps the target to 0, and passing 0 ends lap
                // 1 and sets the target back to 1.
                if (currentCheckpoint == 0) {
                    // On lap 1, bestLapTime is still 0, so it is set directly instead of taking
                    // the minimum.
                    if (lap == 1) {
                        bestLapTime = lapTime;
                    } else {
                        bestLapTime = Mathf.Min(lapTime, bestLapTime);
                    }
                    // The Game object receives this car, and the car's own components also get the
                    // message with no receiver required.
                    game.SendMessage("OnLapComplete", this);
                    gameObject.SendMessage("OnLapComplete", SendMessageOptions.DontRequireReceiver);
                    lap++;
                    lapTime = 0;
                }

                currentCheckpoint = nextIndex;
            }
            UpdateCheckpointDistance();
        }
    }

    private void UpdateCheckpointDistance() {
        // Skips the update until Start has built the checkpoint list.
        if (checkpoints != null) {
            currentCheckpointDistance = Vector3.Distance(checkpoints[currentCheckpoint].position, transform.position);
        }
    }

    public float GetSpeed() {
        return speed;
    }

    public float GetTorque() {
        return engineTorque;
    }

    public void SetTorque(float engineTorque) {
        this.engineTorque = engineTorque;
    }

    public int GetLap() {
        return lap;
    }

    public int GetCurrentCheckpoint() {
        return currentCheckpoint;
    }

    public float GetCurrentCheckpointDistance() {
        return currentCheckpointDistance;
    }

    public float GetTotalTime() {
        return totalTime;
    }

    public float GetLapTime() {
        return lapTime;
    }

    public float GetBestLapTime() {
        return bestLapTime;
    }
}
