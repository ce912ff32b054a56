/*
 * Moves a train forward along its facing every frame. Every 5 to 7 seconds it snaps back to its
 * start position, reattaching the carriages as kinematic bodies at their recorded offsets. When
 * the train is near the player's car, it plays its audio and rings the bell 1.5 seconds before the
 * next reset. The light flips between front and back every 0.15 seconds, and OnDisable restores
 * the position, cancels all timers and stops the audio.
 */
using System;

using UnityEngine;
using Random = UnityEngine.Random;

public class TrainControl : MonoBehaviour
{

    public float speed = 30;

    public Vector3 iniPos;
    public Transform light;        //левая-правая лампочка у поезда
    public Rigidbody[] rigs;       //вагончики
    public AudioSource aud;
    public float lightZ = .15f;  //кидаем на зад-перед лампочки
    /// <summary>
    /// The arrays are fixed at 6, and Start reads six rigs while ResetDabba walks all of rigs, so
    /// rigs must hold exactly six carriages.
    /// </summary>
    private Transform[] dabbas=new Transform[6];  //вагончики 
    public Vector3[] positions = new Vector3[6]; // позиции вагончиков

    private void OnDisable()
    {
     
        transform.localPosition = iniPos;
        CancelInvoke();
        aud.Stop();

    }

    private void OnEnable()
    {
        Invoke("MoveLight",0.15f);
        // The first reset waits 5 to 8 seconds; later resets schedule themselves.
        Invoke("ResetTrain", Random.Range(5f, 8f));
    }//OnEnable

    private void ResetDabba()
    {
        for (int i = 0; i < rigs.Length; i++)
        {
            // Carriages become kinematic before they are moved so physics does not push them while
            // they are being placed.
            rigs[i].isKinematic = true;
            dabbas[i].transform.parent = transform;
            rigs[i].transform.localPosition= positions[i];
            rigs[i].transform.localEulerAngles = Vector3.zero;
        }
    }

    private void MoveLight()
    {
        // The sign flip alternates the light between 0.15 and -0.15 on z, and the call reschedules
        // itself to keep blinking.
        lightZ *= -1;
        light.localPosition=new Vector3(light.localPosition.x, light.localPosition.y, lightZ);
        Invoke("MoveLight",0.15f);
    }
    
    // Use this for initialization
    void Start()
    {
        iniPos = transform.localPosition;
        for (int i = 0; i < 6; i++)
        {
            positions[i] = rigs[i].transform.localPosition;
            dabbas[i]=rigs[i].transform;
        }
    }
    
    
    // Update is called once per frame
    void Update()
    {
        RunTrain();
    }//Update

    private void ResetTrain()
    {
        transform.localPosition = iniPos;
        
       
        // Integer Random.Range gives 5, 6 or 7; with 6 the bell rings 4.5 seconds later, before
        // the next reset.
        int sec = Random.Range(5, 8);
        
        Invoke("ResetTrain",sec);
        
        ResetDabba();

        // Sound plays only when the train is less than 30 units from the car along z.
        if (Mathf.Abs(transform.position.z - GameManager.gameMan.folCam.car.transform.position.z) < 30)
        {
           Invoke("RingBell",sec-1.5f);
            aud.Play();
        }
        
    }//Reset Train

    void RingBell()
    {
        FxManager.fxMan.BellRing();
    }

    void RunTrain()
    {
        transform.Translate(transform.forward * speed * Time.deltaTime, Space.World);
    }//RunTrain


}//TrainControl
