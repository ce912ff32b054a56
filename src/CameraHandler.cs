/*
 * Spins the camera rig around the vertical axis with one-finger swipes, applying torque through a
 * ConstantForce instead of setting the rotation. A touch that begins halts all spin, moving sets
 * torque from the horizontal drag, and holding still damps the spin. Releasing leaves a fling
 * torque plus a small constant relative torque, and FixedUpdate eases only the world torque toward
 * zero.
 */
using UnityEngine;

public class CameraHandler : MonoBehaviour
{
    public float dragSensitivity = 3;
    ConstantForce cForce;
    Rigidbody rig;
    float deltaX;

    // Use this for initialization
    void Start()
    {
        cForce = GetComponent<ConstantForce>();
        rig = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        PanCamera();
    }

    void FixedUpdate()
    {
        StopRotation();
    }

    #region PAN CAMERA
    void PanCamera()
    {
        Touch[] myTouches = Input.touches;
        if (myTouches.Length > 0)
        {
            // Only the first touch is read; any others are ignored.
            if (myTouches[0].phase == TouchPhase.Began)
            {
                rig.angularVelocity = Vector3.zero;
                cForce.torque = Vector3.zero;
                cForce.relativeTorque = Vector3.zero;
            }
            else if (myTouches[0].phase == TouchPhase.Moved)
            {
                deltaX = myTouches[0].deltaPosition.x;
                cForce.torque = new Vector3(0, deltaX, 0);
            }
            else if (myTouches[0].phase == TouchPhase.Stationary)
            {
                // Holding the finger still cuts the angular velocity tenfold every frame.
                rig.angularVelocity /= 10;
                cForce.torque = Vector3.zero;
            }
            else if (myTouches[0].phase == TouchPhase.Ended)
            {
                // The fling keeps a third of the last frame's horizontal drag; for example, a drag
                // of 30 pixels gives a torque of 10.
                cForce.torque = new Vector3(0, deltaX / 3f, 0);
                if (deltaX < 0)
                {
                    // StopRotation never eases the relative torque, so a slow spin in the swipe
                    // direction persists until the next touch.
                    cForce.relativeTorque = new Vector3(0, -0.04f, 0);
                }
                else
                {
                    cForce.relativeTorque = new Vector3(0, 0.04f, 0);
                }
            }
        }
    }

    void StopRotation()
    {
        cForce.torque = Vector3.Lerp(cForce.torque, Vector3.zero, Time.deltaTime * 5);
    }
    #endregion
}
