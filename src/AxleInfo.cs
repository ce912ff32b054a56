/*
 * A serializable pair of wheel colliders, with flags for drive and steering.
 */
using UnityEngine;
 
[System.Serializable]
public class AxleInfo {
    public WheelCollider leftWheel;
    public WheelCollider rightWheel;
    public bool motor;
    public bool steering;
}
