/*
 * A flappy-style bird under a Floopy parent. A click gives an upward impulse and tilts the bird
 * up, then 0.25 s later tilts it down. Coins add score, and a Finish trigger requests an ad and
 * ends the game. Input and tilting run only while the rigidbody is non-kinematic.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
    public float jumpForce = 1;
    float iniDrag;
    Rigidbody rig;
    Vector3 tarRot;
    Floopy game;
    // Use this for initialization
    void Start ()
    {
        game = transform.parent.GetComponent<Floopy>();
        rig = GetComponent<Rigidbody>();
        iniDrag = rig.drag;
    }
	
    // Update is called once per frame
    void Update ()
    {
        if(!rig.isKinematic)
        {
            if(Input.GetMouseButtonDown(0) && !game.IsDead)
            {
                // Jumps are refused above local height 0.25, which caps the climb.
                if(transform.localPosition.y < 0.25f)
                    Jump();
            }

            Rotation();
            // Jump restores the starting drag, which then decays to zero at 10 per second.
            rig.drag = Mathf.MoveTowards(rig.drag, 0, Time.deltaTime * 10);
        }
    }

    void Jump()
    {
        rig.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
        tarRot = new Vector3(0, 0, -60);
        rig.drag = iniDrag;

        // Restarting the timer stops an older LookDown from tilting a fresh jump downward.
        CancelInvoke();
        Invoke("LookDown", 0.25f);

        game.menuUI.JumpSound();
    }

    void LookDown()
    {
        tarRot = new Vector3(0, 0, 60);
    }

    void Rotation()
    {
        transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(tarRot), Time.deltaTime * 4);
    }

    void OnTriggerEnter(Collider c)
    {
        if(!game.IsDead)
        {
            if (c.tag == "Coin")
            {
                game.AddScore();
            }
            else if (c.tag == "Finish")
            {
                StaticADController.ShowAD("ShowADOnGamePlayDie");
                game.GameOver();
            }
        }
    }
}
