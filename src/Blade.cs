/*
 * Spins the blade at 500 degrees per second about world forward and swings it along local x
 * between -1.8 and 1.8; speed sets how fast the phase advances.
 */
using UnityEngine;

public class Blade : MonoBehaviour
{
    public Transform blade;
    public float speed = 2;
    float f, radius;
    void Update()
    {
        blade.Rotate(Vector3.forward * 500 * Time.deltaTime, Space.World);

        Vector3 pos = blade.localPosition;
        pos.x = Mathf.Sin(f) * 1.8f;
        f += Time.deltaTime * speed;

        blade.localPosition = pos;
    }
}
