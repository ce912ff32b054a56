/*
 * Holds pools of game objects created from templates in Awake and published through poolNew. Land
 * pieces, coins and power-ups come from GetFree, which hands out any inactive copy or makes a new
 * one, so those pools grow on demand. Cars and obstacles come from GetRandomFree, which starts at
 * a random index and returns null when all are in use. An object counts as free while inactive, so
 * callers return it by deactivating it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of land pieces, coins, power-ups, traffic cars and obstacles, filled in Awake.
/// </summary>
public class MyPoolNew : MonoBehaviour
{
    public static MyPoolNew poolNew;
    public GameObject landBig, landMid, landSmall, coin, power;
    public GameObject[] cars, obstacles;
    public float land_Big_Diff, land_Mid_Diff, land_Small_Diff;
    public int landCount, coinCount, powerCount, carCount;
    public bool traffic = true;
    public List<GameObject> physicsObjects = new List<GameObject>();

    List<GameObject> bigLands, midLands, smallLands, coins, powers;
    List<GameObject> carPool = new List<GameObject>(), obstaclePool = new List<GameObject>();

    void Awake()
    {
        poolNew = this;
        bigLands = Fill(landBig, landCount);
        midLands = Fill(landMid, landCount);
        smallLands = Fill(landSmall, landCount);
        coins = Fill(coin, coinCount);
        powers = Fill(power, powerCount);

        for (int i = 0; i < carCount; i++)
            carPool.Add(Instantiate(cars[i % cars.Length]));

        foreach (GameObject o in obstacles)
            obstaclePool.Add(Instantiate(o));
    }

    List<GameObject> Fill(GameObject prefab, int count)
    {
        List<GameObject> pool = new List<GameObject>();
        for (int i = 0; i < count; i++)
            pool.Add(Instantiate(prefab));
        return pool;
    }

    /// <summary>
    /// Returns the first inactive object still inactive, leaving activation to the caller.
    /// </summary>
    GameObject GetFree(List<GameObject> pool, GameObject prefab)
    {
        foreach (GameObject go in pool)
        {
            if (!go.activeSelf)
                return go;
        }

        // No free object left: a new copy is made, kept in the pool for reuse and returned.
        GameObject copy = Instantiate(prefab);
        pool.Add(copy);
        return copy;
    }

    GameObject GetRandomFree(List<GameObject> pool)
    {
        // Searches from a random start with wraparound: with 20 cars and start 17, it checks 17 to
        // 19, then 0 to 16. This pool never grows.
        int start = Random.Range(0, pool.Count);
        for (int i = 0; i < pool.Count; i++)
        {
            GameObject go = pool[(start + i) % pool.Count];
            if (!go.activeSelf)
                return go;
        }
        return null;
    }

    public GameObject Get_Land_Big()
    {
        return GetFree(bigLands, landBig);
    }

    public GameObject Get_Land_Mid()
    {
        return GetFree(midLands, landMid);
    }

    public GameObject Get_Land_Small()
    {
        return GetFree(smallLands, landSmall);
    }

    public GameObject GetCoin()
    {
        return GetFree(coins, coin);
    }

    public GameObject GetPower()
    {
        return GetFree(powers, power);
    }

    public GameObject GetRandomCar()
    {
        GameObject go = GetRandomFree(carPool);
        // Only cars are turned on here; GetObstacle returns its object still inactive, or null.
        if (go != null)
            go.SetActive(true);
        return go;
    }

    public GameObject GetObstacle()
    {
        return GetRandomFree(obstaclePool);
    }
}
