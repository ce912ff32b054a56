/*
 * Drives a car's wheel colliders once per physics step. It adds the keyboard axes to on-screen
 * button values, sets one steering angle on every axle flagged for steering and one torque on
 * every axle flagged for the motor, then copies each collider's world pose onto its first child so
 * the visible wheels follow the simulation.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleCarController : MonoBehaviour {

    public List<AxleInfo> axleInfos; // the information about each individual axle
    public float maxMotorTorque; // maximum torque the motor can apply to wheel
    public float maxSteeringAngle; // maximum steer angle the wheel can have

    /// <summary>
    /// These are added straight onto the input axes, and UILeft minus UIRighht sets the horizontal
    /// part, so holding both at 1 cancels out.
    /// </summary>
    public float UIForword, UILeft, UIRighht;

    public void ApplyLocalPositionToVisuals(WheelCollider collider) {
        // A collider with no child has no visual wheel to move, so it is skipped.
        if (collider.transform.childCount == 0) {
            return;
        }

        Transform visualWheel = collider.transform.GetChild(0);

        Vector3 position;
        Quaternion rotation;
        collider.GetWorldPose(out position, out rotation);

        visualWheel.transform.position = position;
        visualWheel.transform.rotation = rotation;


   
    }

    public void FixedUpdate() {
        // The sum is not clamped: axis 1 plus UIForword 1 gives twice maxMotorTorque.
        float motor = maxMotorTorque * (Input.GetAxis("Vertical")+ UIForword);
        float steering = maxSteeringAngle * (Input.GetAxis("Horizontal") + UILeft- UIRighht);

        foreach (AxleInfo axleInfo in axleInfos) {
            if (axleInfo.steering) {
                axleInfo.leftWheel.steerAngle = steering;
                axleInfo.rightWheel.steerAngle = steering;
            }
            if (axleInfo.motor) {
                axleInfo.leftWheel.motorTorque = motor;
                axleInfo.rightWheel.motorTorque = motor;
            }
            // Visuals are synced for every axle, including axles with neither steering nor motor.
            ApplyLocalPositionToVisuals(axleInfo.leftWheel);
            ApplyLocalPositionToVisuals(axleInfo.rightWheel);
        }
    }
}
