/*
 * Moves a traffic car forward each frame at the speed taken from FxManager and spins its wheels.
 * It deactivates the car when it falls more than 10 units behind the player or hits a Wall. A
 * Missile hit calls Explode, which frees the rigidbody, applies an explosion impulse, plays
 * effects, counts a crash, sets the car on fire and shakes the camera. OnEnable undoes that
 * physics setup when an exploded car is activated again.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class TrafficCar : MonoBehaviour
{

    public Transform[] allWheels;
    public float wheelSpeed = 1f;
    private bool HasSlowed;
    public bool IsAlive = true;
    private float speed;
    private Vector3 startPos;
    public TrafficManager trafficMan;
    private Transform player;

    private Rigidbody rig;
    private float drag, angDrag;
    public GameObject fire;

    private void OnEnable()
    {
        
        // Only a car that exploded is restored; on first enable IsAlive is still true, so rig,
        // which Start assigns, is not touched.
        if(!IsAlive)
        {
         
            IsAlive = true;
            
            rig.useGravity = false;
            
            rig.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
            
            // These are the drag values Start saved, which Explode set to zero.
            rig.drag = drag;
            rig.angularDrag=angDrag;
        }

        speed = FxManager.fxMan.trafficSpeed;
      
    

    }

    private void SetSpeed()
    {
        // Integer Random.Range gives an offset from -5 to 4.
        speed = FxManager.fxMan.trafficSpeed + Random.Range(-5, 5);
    }

    // Use this for initialization
    void Start()
    {
        rig=GetComponent<Rigidbody>();
        drag = rig.drag;
        angDrag=rig.angularDrag;
        
        
        startPos = transform.position;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        
        // CheckDist first runs after 5 seconds, then once per second.
        InvokeRepeating("CheckDist",5,1);
   
    }//Start

    void CheckDist()
    {
        // Only cars behind the player are checked: player z 100 and car z 85 differ by 15, more
        // than 10, so the car sleeps.
        if (player.transform.position.z - transform.position.z >10)
        {
            Sleep();
        }
    }//CheckDist



    // Update is called once per frame
    void Update()
    {
        if (IsAlive)
        {
            WheelRot();
            MoveForward();
         
        }
    }

    void MoveForward()
    {
        // Translates in world space along the car's facing; dividing by 5 means speed 50 moves 10
        // units per second.
        transform.Translate(transform.forward * speed *Time.deltaTime/5, Space.World);
    }//MoveForward

    void WheelRot()
    {
        foreach (Transform cube in allWheels)
        {
            // Wheel spin about local x scales with speed, so faster cars spin their wheels faster.
            cube.Rotate(new Vector3(speed, 0, 0)*Time.deltaTime * wheelSpeed);
        }

    }

    
    
   
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Wall")
        {
           Sleep();




        }else if (col.gameObject.tag == "Missile")
        {
            Explode(col.transform.position);
            Destroy(col.gameObject);
        }
       
    }

    public void Explode(Vector3 pos)
    {
        IsAlive = false;
        rig.constraints = RigidbodyConstraints.None;
        rig.drag = rig.angularDrag=0;
        rig.useGravity = true;
        
        // The force is an integer from 7 to 14. It is centred 1 unit below the hit point and 0 or
        // 1 unit back in z, with radius 4 and an upward modifier of 0.5, applied as an impulse.
        rig.AddExplosionForce(Random.Range(7,15), pos - new Vector3(0, 1, Random.Range(0, 2)), 4f,.5f,ForceMode.Impulse);
        FxManager.fxMan.PlayExplosionSound();
        FxManager.fxMan.PlayHornSound();
        FxManager.fxMan.ExplosionParticle(transform.position);

        ProgressManager.progress.crashes++;

        SetToFire();

        
        GameManager.gameMan.folCam.Shake();
    }

    void SetToFire()
    {
        // The fire effect is fetched and attached once, then replayed on later explosions of the
        // same car.
        if (fire == null)
        {
            fire = FxManager.fxMan.GetFirePS();
            fire.transform.parent = transform;
            fire.transform.localPosition = Vector3.zero;
            fire.transform.rotation=Quaternion.Euler(new Vector3(-90,0,0));
        }
        fire.GetComponent<ParticleSystem>().Play();
    }

    void Sleep()
    {
        if (fire != null)
        {
            fire.GetComponent<ParticleSystem>().Stop();
        }
        // Stopping the fire first keeps it from still playing when the car is reactivated.
        gameObject.SetActive(false);
    }

}
