/*
 * Seeds today's daily tasks in PlayerPrefs before Boot, then checks ticks, progress texts and
 * ticket collection. TaskDay holds a yyyyMMdd number and is compared whole against today. A
 * day-of-month value in it is therefore treated as another date, which replaces the tasks and
 * resets the counters.
 */
using System;
using UnityEngine;
using Xunit;

public class TaskTests : GameTest
{
    /// <summary>
    /// Today as a yyyyMMdd integer, the form TaskDay must hold for the seeded tasks to count as
    /// today's.
    /// </summary>
    static readonly int today = int.Parse(DateTime.Now.ToString("yyyyMMdd"));

    /// <summary>Today's tasks from type 1 on: slot 0 distance, slot 1 crashes, slot 2 coins.</summary>
    static void Tasks(int distance, int crashes, int coins)
    {
        PlayerPrefs.SetInt("TaskDay", today);
        PlayerPrefs.SetInt("DailyTaskType0", 1);
        PlayerPrefs.SetInt("DailyTaskType1", 2);
        PlayerPrefs.SetInt("DailyTaskType2", 0);
        PlayerPrefs.SetInt("DailyTaskValue0", 2);
        PlayerPrefs.SetInt("DailyTaskValue1", 3);
        PlayerPrefs.SetInt("DailyTaskValue2", 10);
        PlayerPrefs.SetInt("TodaysDistance", distance);
        PlayerPrefs.SetInt("TodaysCrashes", crashes);
        PlayerPrefs.SetInt("TodaysCoins", coins);
    }

    [Fact]
    public void AReachedTargetTicksItsOwnSlotAndEachTicketIsCollectedOnce()
    {
        // Distance 2 meets its target of 2, crashes show 0 of 3, and coins of 5 fall short of 10,
        // so only slot 0 is ticked.
        Tasks(2, 0, 5);
        Boot();
        MenuUIManager ui = Get<MenuUIManager>();
        Assert.Equal("0/3", ui.taskProgs[1].text);
        Assert.Equal(new[] { true, false, false }, new[] { ui.ticks[0].activeSelf, ui.ticks[1].activeSelf, ui.ticks[2].activeSelf });
        Assert.True(ui.ticketButtons[0].activeSelf);
        Play("click CollectTicket 0");
        // Collecting adds one ticket, 10 to 11, and hides that slot's button.
        Assert.Equal(11, PlayerPrefs.GetInt("Tickets"));
        Assert.Equal("11", ui.ticketText.text);
        Assert.False(ui.ticketButtons[0].activeSelf);

        Tasks(2, 3, 10);
        // ticketTaken0 keeps slot 0's button hidden after the reload, even though its target is
        // still met.
        PlayerPrefs.SetInt("ticketTaken0", 1);
        Engine.LoadScene(1);
        Frames(1);
        ui = Get<MenuUIManager>();
        Assert.False(ui.ticketButtons[0].activeSelf);
        Assert.True(ui.ticks[2].activeSelf);
        Play("click CollectTicket 2");
        // Collecting the coin task resets TodaysCoins to 0 and clears its tick, but TaskDay stays
        // today.
        Assert.Equal(0, PlayerPrefs.GetInt("TodaysCoins"));
        Assert.Equal(today, PlayerPrefs.GetInt("TaskDay"));
        Assert.False(ui.ticks[2].activeSelf);
        Play("click GiveFreeTicket");
        // After the two collections there are 12 tickets, so the range allows a free grant of one
        // or two.
        Assert.InRange(Bank.myBank.myTickets, 13, 14);
        Assert.Equal(Bank.myBank.myTickets.ToString(), ui.ticketText.text);
    }

    [Fact]
    public void TasksOfAnotherDateAreReplacedEvenOnTheSameDayOfTheMonth()
    {
        Tasks(1, 1, 5);
        // A day-of-month number never equals the yyyyMMdd value, so Boot regenerates the tasks and
        // zeroes TodaysCoins.
        PlayerPrefs.SetInt("TaskDay", DateTime.Now.Day);
        Boot();
        Assert.Equal(today, PlayerPrefs.GetInt("TaskDay"));
        Assert.Equal(0, PlayerPrefs.GetInt("TodaysCoins"));
    }
}
