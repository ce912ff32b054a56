/*
 * Checks that the splash scene hands over to the menu keeping one Bank, which takes coins, tickets
 * and the ad-free flag from PlayerPrefs, or keeps 1000 coins and 10 tickets.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void SplashKeepsTheBankLoadsSavedCoinsAndOpensTheMenu()
    {
        PlayerPrefs.SetInt("Coins", 50);
        PlayerPrefs.SetInt("Tickets", 3);
        PlayerPrefs.SetInt("IsAdFree", 9287);
        Engine.LoadScene(0);
        Bank bank = Bank.myBank;
        Play("wait 2.9");
        // Scene 0 must still be up at 2.9 s and gone by 3.1 s.
        Assert.Equal(0, Engine.sceneIndex);
        Play("wait 0.2");
        Assert.Equal(1, Engine.sceneIndex);
        Assert.Same(bank, Bank.myBank);
        Assert.Equal(50, bank.myMoney);
        Assert.Equal(3, bank.myTickets);
        Assert.True(Bank.isAdFree);
    }

    [Fact]
    public void WithoutSavesTheBankKeepsItsDefaultsAndOnlyTheStoredCodeTurnsAdsOff()
    {
        PlayerPrefs.SetInt("IsAdFree", 9286);
        Boot();
        Assert.Equal(1000, Bank.myBank.myMoney);
        Assert.Equal(10, Bank.myBank.myTickets);
        Assert.False(Bank.isAdFree);
    }
}
