/*
 * Builds an endless strip of ground pieces along the z axis from pooled objects. Start lays down
 * landsAtStart pieces. After that, each Ground-tagged collider that touches this object's trigger
 * is deactivated and replaced by one new piece farther ahead, so the number of active pieces stays
 * level. Each new piece also gets a row of coins and sometimes a trio of power-ups.
 */
using UnityEngine;

public class LandManager : MonoBehaviour
{
    public float firstSpawnPos;
    /// <summary>
    /// Z position where the next piece goes; it grows by the chosen piece's length after every
    /// spawn.
    /// </summary>
    private float currSpawnPos;

    public int landsAtStart = 4;

    /// <summary>
    /// bigPerc and midPerc are cumulative thresholds against a roll of 0 to 99: with bigPerc 20 and
    /// midPerc 60, 20% of pieces are big, 40% mid and 40% small.
    /// </summary>
    public float bigPerc;
    public float midPerc;

    // Start is called before the first frame update
    void Start()
    {
        currSpawnPos = firstSpawnPos;
        for (int i = 0; i < landsAtStart; i++) SpawnLand();
    }
    
    private void OnTriggerEnter(Collider c)
    {
        if (c.tag == "Ground")
        {
            c.gameObject.SetActive(false);
            SpawnLand();
        }
    }

    private void SpawnLand()
    {
        int i = Random.Range(0, 100);

        GameObject go;
        float dif;

        if (i < bigPerc)
        {
            go = MyPoolNew.poolNew.Get_Land_Big();
            dif = MyPoolNew.poolNew.land_Big_Diff;
        }
        else if (i < midPerc)
        {
            go = MyPoolNew.poolNew.Get_Land_Mid();
            dif = MyPoolNew.poolNew.land_Mid_Diff;
        }
        else
        {
            go = MyPoolNew.poolNew.Get_Land_Small();
            dif = MyPoolNew.poolNew.land_Small_Diff;
        }
            

        Vector3 v = Vector3.zero;
        v.z = currSpawnPos; // spawn pos

        go.transform.position = v;
        go.SetActive(true);

        SpawnCoins(v);
        SpawnPower(v);

        currSpawnPos += dif; // next spawn pos
    }

    private void SpawnCoins(Vector3 posOfLand)
    {
        // These are integer overloads, so z falls in -15..-6 and x in -2..1; subtracting them puts
        // the coin row 6 to 15 units past the land's origin and 0.8 units up.
        float z = Random.Range(-15, -5);
        float x = Random.Range(-2, 2);

        Vector3 startPos = posOfLand - new Vector3(x, -0.8f, z);
        // Spawns 2 to 7 coins, each one unit further along z with a small sideways jitter.
        int coinAmount = Random.Range(2, 8);

        for (int i = 0; i < coinAmount; i++)
        {
            GameObject go = MyPoolNew.poolNew.GetCoin();
            go.transform.position = startPos + new Vector3(Random.Range(-0.7f, 0.7f), 0, i);
            go.SetActive(true);
        }

    }

    private void SpawnPower(Vector3 pos)
    {
        int i = Random.Range(0, 100);
        // About one land in five gets three power-ups, at x -2, 0 and 2.
        if (i < 20)
        {
            GameObject go = MyPoolNew.poolNew.GetPower();
            go.transform.position = pos + new Vector3(0, .1f, 0);
            go.SetActive(true);

            GameObject go2 = MyPoolNew.poolNew.GetPower();
            go2.transform.position = pos + new Vector3(-2, .1f, 0);
            go2.SetActive(true);

            GameObject go3 = MyPoolNew.poolNew.GetPower();
            go3.transform.position = pos + new Vector3(2, .1f, 0);
            go3.SetActive(true);
        }
    }

}
