/*
 * Sets up the game scene and ends the round. Awake publishes gameMan, zeroes the round's coins and
 * crashes, makes the player, hides loading and notes the start time. SlowMo slows time for a
 * while. EndRound saves the distance and duration, passes the coins to the UI, shows game over and
 * asks for an ad.
 */
using UnityEngine;

/// <summary>
/// Starts the game scene (makes the player), handles slow motion and ends the round.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager gameMan;
    public bool IsPaused;
    public float coinPower = 10;
    public TPFollowCam folCam;

    float startTime;

    void Awake()
    {
        gameMan = this;
        ProgressManager.progress.collectedCoins = 0;
        ProgressManager.progress.crashes = 0;
        PlayerMaker.pMaker.MakePlayer();
        PlayerMaker.pMaker.HideLoading();
        startTime = Time.time;
    }

    public void SlowMo(float scale, float seconds)
    {
        Time.timeScale = scale;
        // Cancelling first lets the latest SlowMo decide when normal speed returns.
        CancelInvoke("NormalTime");
        Invoke("NormalTime", seconds);
    }

    void NormalTime()
    {
        Time.timeScale = 1;
    }

    public void EndRound(int km)
    {
        // The duration is whole seconds since Awake, truncated.
        ProgressManager.progress.SaveRound(km, (int)(Time.time - startTime));
        UIManager.uiMan.roundCoins = ProgressManager.progress.collectedCoins;
        UIManager.uiMan.GameOver(km + " km");
        StaticADController.ShowAD("ShowADOnGamePlayDie");
    }
}
