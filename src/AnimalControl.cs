/*
 * Drives a roadside NPC that starts walking once seen, taking a step every stepDelay seconds and
 * turning around when a linecast finds an obstacle. It dies when the car body hits it and
 * deactivates itself once the player is more than 10 units past it. Start records the spawn pose,
 * and each later OnEnable restores it with a random sideways shift so the same object can be
 * reused.
 */
using UnityEngine;

public class AnimalControl : MonoBehaviour
{
    public Transform body;
    public float stepDelay = 2;
    public AudioClip voice;
    Vector3 localPos, localRot;
    bool IsAlive = true, InView;
    Animator anim;
    Transform player;
    void OnBecameVisible()
    {
        stepDelay = Random.Range(0.5f, 1.5f);
        InView = true;
    }
    void OnBecameInvisible()
    {
    }
    void OnEnable()
    {
        IsAlive = true;
        InView = false;

        // On the first enable localPos is still zero because Start has not recorded it yet, so
        // only re-enables reset the pose.
        if (localPos != Vector3.zero)
        {
            // The int overload of Random.Range returns -3 to 2, so the animal shifts by up to
            // three whole units along local x.
            transform.localPosition = localPos - new Vector3(Random.Range(-3, 3), 0, 0);
            transform.localEulerAngles = localRot;
        }

        body.localScale = Vector3.one;

        Invoke("Walk", Random.Range(0.5f, 1.5f));
        InvokeRepeating("CheckDist", 5, 1);
    }

    void OnDisable()
    {
        CancelInvoke();
    }


    void Start()
    {
        gameObject.tag = "NPC";
        anim = GetComponent<Animator>();
        anim.updateMode = AnimatorUpdateMode.AnimatePhysics;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        localPos = transform.localPosition;
        localRot = transform.localEulerAngles;
        transform.localPosition = localPos - new Vector3(Random.Range(-3, 3), 0, 0);

        // 自带音效。
        if (voice == null)
        {
            // 自己播放声音。
            AudioSource aud = gameObject.AddComponent<AudioSource>();
            // The int Random.Range(0, 2) picks index 0 or 1.
            aud.clip = FxManager.fxMan.peopleVoices[Random.Range(0, 2)];
            aud.loop = true;
            aud.spatialBlend = 1;
            aud.minDistance = 0.1f;
            aud.maxDistance = 3;

            // Values 0 to 19 out of 100 give a 20% chance that the voice is audible.
            if (Random.Range(0, 100) < 20)
                aud.Play();
        }

        // OnEnable has already started both timers on the first enable; only one of each may run.
        CancelInvoke();
        Invoke("Walk", stepDelay);
        InvokeRepeating("CheckDist", 5, 1);
    }

    void Walk()
    {
        if (InView)
        {
            if (IsAnythingAhead())
                transform.eulerAngles -= new Vector3(0, 180, 0);

            anim.SetTrigger("Move");
        }

        // Walk reschedules itself, so it keeps looping until a CancelInvoke stops it.
        Invoke("Walk", stepDelay);
    }

    private bool IsAnythingAhead()
    {
        Vector3 sensorStartPos = transform.position + Vector3.up * 0.4f;
        Vector3 sensorEndPos = sensorStartPos + transform.forward * 1.5f;

        RaycastHit hit;
        // The fourth argument is a layer mask: the bit of the TransparentFX layer.
        Physics.Linecast(sensorStartPos, sensorEndPos, out hit, 1 << LayerMask.NameToLayer("TransparentFX"));

        Debug.DrawLine(sensorStartPos, sensorEndPos);

        // Other NPCs and coins do not count as obstacles.
        return hit.collider != null && hit.collider.tag != "NPC" && hit.collider.tag != "Coin";
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.tag == "CarBody" && IsAlive)
            Die();
    }

    void Die()
    {
        IsAlive = false;

        anim.SetTrigger("Dead");
        // Only Walk is cancelled, so CheckDist keeps running and still puts the dead animal to
        // sleep once the player has passed.
        CancelInvoke("Walk");

        if (voice != null)
            FxManager.fxMan.GlobalAudioPlayer(voice);
        else
            FxManager.fxMan.PlayOuchSound();
    }

    void CheckDist()
    {
        if (player.transform.position.z - transform.position.z > 10)
        {
            Sleep();
        }
    }

    void Sleep()
    {
        gameObject.SetActive(false);
    }
}
