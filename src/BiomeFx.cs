/*
 * Holds the sand and skid colours that CarBody passes on when the car enters a biome trigger.
 */
using UnityEngine;

public class BiomeFx : MonoBehaviour
{
    public Color sandColor, skidColor;
}
