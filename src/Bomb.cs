/*
 * Each enable points the bomb along aim and launches it with an impulse of 5. Any collision
 * deactivates it, so the object can be enabled again.
 */
using UnityEngine;

public class Bomb : MonoBehaviour
{
    Rigidbody rig;
    public Transform aim;

    void Awake()
    {
        rig = GetComponent<Rigidbody>();
    }

    void OnEnable()
    {
        if (rig != null)
        {
            transform.rotation = aim.rotation;
            rig.AddForce(transform.forward * 5, ForceMode.Impulse);
        }
    }

    void OnCollisionEnter(Collision c)
    {
        gameObject.SetActive(false);
    }
}
