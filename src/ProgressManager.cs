/*
 * Keeps a running tally of coins and crashes for the round in progress, and moves Bank's money and
 * tickets to and from PlayerPrefs. SaveRound adds the round's coins, crashes, distance and seconds
 * to the stored totals, raises the longest distance when it is beaten, then calls SaveCoins.
 */
using UnityEngine;

/// <summary>
/// Counts the current round's coins and crashes, and keeps money, tickets and daily totals in
/// PlayerPrefs.
/// </summary>
public class ProgressManager : MonoBehaviour
{
    public static ProgressManager progress;

    public int collectedCoins, crashes;

    void Awake()
    {
        progress = this;
    }

    public void LoadCoins()
    {
        // With no saved key, the current Bank value stays as the default.
        Bank.myBank.myMoney = PlayerPrefs.GetInt("Coins", Bank.myBank.myMoney);
        Bank.myBank.myTickets = PlayerPrefs.GetInt("Tickets", Bank.myBank.myTickets);
    }

    public void SaveCoins()
    {
        PlayerPrefs.SetInt("Coins", Bank.myBank.myMoney);
        PlayerPrefs.SetInt("Tickets", Bank.myBank.myTickets);
    }

    public void SaveRound(int distance, int seconds)
    {
        PlayerPrefs.SetInt("TodaysCoins", PlayerPrefs.GetInt("TodaysCoins") + collectedCoins);
        PlayerPrefs.SetInt("TodaysCrashes", PlayerPrefs.GetInt("TodaysCrashes") + crashes);
        PlayerPrefs.SetInt("TodaysDistance", PlayerPrefs.GetInt("TodaysDistance") + distance);

        if (distance > PlayerPrefs.GetInt("longestDist"))
            PlayerPrefs.SetInt("longestDist", distance);

        PlayerPrefs.SetInt("TotalDriveTime", PlayerPrefs.GetInt("TotalDriveTime") + seconds);

        SaveCoins();
    }
}
