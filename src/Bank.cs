/*
 * A persistent bank singleton that holds money and tickets and survives scene loads. It can load
 * scene 1 after sceneDelay seconds, and it reads the ad-free flag from PlayerPrefs on Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Bank : MonoBehaviour
{
    public static Bank myBank;

    public static bool isAdFree;

    public bool SkipScene;
    public int myMoney = 1000, myTickets = 10, sceneDelay = 3;

    void Awake()
    {
        DontDestroyOnLoad(this);
        myBank = this;

        if (SkipScene)
            Invoke("LoadMenu", sceneDelay);
    }

    void LoadMenu()
    {
        SceneManager.LoadScene(1);
    }

    void Start()
    {
        ProgressManager.progress.LoadCoins();
        int val = PlayerPrefs.GetInt("IsAdFree");
        // Only this exact stored value sets the ad-free flag; a missing key reads as 0.
        if (val == 9287)
        {
            isAdFree = true;
        }
    }

}
