/*
 * Runs traffic, an obstacle and physics props for one road segment. Start records the props' local
 * positions, adds them to the pool list and detaches them. Update starts spawning once the player
 * is within 30 units along z: two cars at once, then one car at a random spawn point every 2 to 3
 * seconds. OnDisable hides the obstacle, stops the timers and marks the segment activated. A later
 * OnEnable then spawns an obstacle, restarts traffic and puts the props back in place before
 * detaching them again.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class TrafficManager : MonoBehaviour
{
    public Transform spawnPos1, spawnPos2;

    public Transform[] obstacleSpawn;

    public Transform physixParent;
    public GameObject[] phyzixObjects;
    
    public GameObject spawnedObstacle;
    
    private Vector3[] phyzixPos;
    public bool HasTraffic = true;
    public bool spawnObstacle = true;

    private bool activated = false;
    private Transform player;

    private int carCountThisTime;
    
    private void OnEnable() //switch control logic
    {
        // On the first enable activated is still false, so initial setup is left to Start and
        // Update.
        if (activated)
        {
           SpawnObstacle();
           if (HasTraffic)
           {
               ActivateSpawning();
           }
           // Props are reparented before their recorded local positions are applied, so the
           // positions are read relative to physixParent. Rigidbody velocity is cleared so a prop
           // does not keep moving from its last run.
           SetOrGetPhyzixPos(true);
           BreakupPhyzix();
        }
    }

    private void OnDisable()
    {
        if (spawnedObstacle != null)
        {
            spawnedObstacle.SetActive(false);
        }

        // This stops the self-rescheduling TimedSpawning chain; without it, the disabled segment
        // would keep spawning cars.
        CancelInvoke();
   
        carCountThisTime = 0;
        // Setting this here makes the next enable use the OnEnable path instead of waiting for the
        // player distance check in Update.
        activated = true;
    }


    void Start()
    {
        if (!MyPoolNew.poolNew.traffic)
        {
         // Disabling here also runs OnDisable, but the rest of Start still executes, so the props
         // are still recorded and detached.
         GetComponent<TrafficManager>().enabled=false;   
        }
        player = GameObject.FindGameObjectWithTag("Player").transform;

        phyzixPos=new Vector3[phyzixObjects.Length];
        SetOrGetPhyzixPos(false);
        BreakupPhyzix();
    }

    void SetOrGetPhyzixPos(bool Set)
    {
        for (int i = 0; i < phyzixObjects.Length; i++)
        {
            if (Set)
            {
                phyzixObjects[i].transform.parent = physixParent;
                phyzixObjects[i].transform.localPosition = phyzixPos [i];
               Rigidbody r=phyzixObjects[i].GetComponent<Rigidbody>();
                if (r != null)
                {
                    phyzixObjects[i].GetComponent<Rigidbody>().velocity=Vector3.zero;    
                }
                phyzixObjects[i].SetActive(true);
            }
            else
            {
                phyzixPos[i] = phyzixObjects[i].transform.localPosition;
                MyPoolNew.poolNew.physicsObjects.Add(phyzixObjects[i]);
            }
            
            
        }
        
        
    }

    void BreakupPhyzix()
    {
        for (int i = 0; i < phyzixObjects.Length; i++)
        {
            // Detached props move in world space independently of the segment.
            phyzixObjects[i].transform.parent = null;
        }
    }

    void Update()
    {
        if (HasTraffic && !activated)
        {
            // A segment at z 130 with the player at z 105 gives 25, under 30, so spawning starts;
            // this also holds once the player has passed the segment.
            if (transform.position.z - player.position.z < 30)
            {
                ActivateSpawning();
                activated = true;

            }
           
        }
    }//Update

 

    void ActivateSpawning()
    {
   
        SpawnRandomCar(spawnPos1);
        SpawnRandomCar(spawnPos2);

        Invoke("TimedSpawning", Random.Range(1f, 2f));
    }

    void TimedSpawning()
    {
        // Rescheduling first keeps the chain going at 2 to 3 second intervals until CancelInvoke.
        Invoke("TimedSpawning",Random.Range(2f,3f));
        Transform spot;
        // Integer Random.Range(0,2) returns 0 or 1, so each spawn point is equally likely.
        if (Random.Range(0,2)==0)
        {
            spot = spawnPos1;    
        }
        else
        {
            spot = spawnPos2;
        }
        SpawnRandomCar(spot);
    }

    public void SpawnRandomCar(Transform spot)
    {
     
        GameObject go = MyPoolNew.poolNew.GetRandomCar();

        if (go != null)
        {
            go.transform.rotation=spot.rotation;
            // The count rises by one per spawned car but stops at 22.
            if (carCountThisTime<22)
            {
                carCountThisTime++;
            }
            go.transform.position = spot.position;
            go.GetComponent<TrafficCar>().trafficMan = this;
        }else Debug.Log("No Car");

    }//SpawnRandomCar

    void SpawnObstacle()
    {
        
        if (spawnObstacle)
        {
           // The obstacle spawn point is picked at random, so obstacleSpawn needs at least one
           // entry.
           int side= Random.Range(0, obstacleSpawn.Length);
           GameObject go = MyPoolNew.poolNew.GetObstacle();
          
           
           if (go != null)
           {
              // Objects whose name starts with 'A' are centred at x 0 and keep the spawn point's y
              // and z.
              if (go.name[0] == 'A') // если барьер то спавним по центру.
              {
                  go.transform.position =new Vector3(0,obstacleSpawn[side].position.y,obstacleSpawn[side].position.z);
              }
              else
              {
                  go.transform.position = obstacleSpawn[side].position;
              }
              
              go.SetActive(true);  
              spawnedObstacle = go;  
           }

        }
        
    }


}
