/*
 * Boots the menu and drives it with scripted input strings (click, tap, drag, press, wait), then
 * checks PlayerPrefs, UI texts, the bank, and the animator triggers and sounds that Saw finds.
 * Each test sets its PlayerPrefs before Boot. The assertions count from a starting balance of 1000
 * coins and 10 tickets, which the 1000 - 800 = 200 purchase and the 10 - 1 = 9 ticket spend bear
 * out.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void ViewsOpenOneAtATimeAndEscapeGoesBackThenAsksToExit()
    {
        Boot();
        // GoToTasks is clicked while Settings is open and must not fire, so only one view opens at
        // a time.
        Play("click GoToSettings", "click GoToTasks");
        Assert.True(Saw("Main Camera trigger GoToSettings"));
        Assert.False(Saw("Main Camera trigger GoToTasks"));
        // The Escape chain runs in order: first back to idle, then the exit prompt, then
        // dismissing it. Only clicking Exit with true sets isQuitting.
        Play("press Escape");
        Assert.True(Saw("Main Camera trigger GoToIdle"));
        Play("press Escape");
        Assert.True(Saw("UI trigger Exit"));
        Play("press Escape");
        Assert.True(Saw("UI trigger DontExit"));
        Assert.False(Application.isQuitting);
        Play("click Exit true");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void TappingTheCarOpensTheCarViewWhereADragTurnsTheCamera()
    {
        Boot();
        Transform cam = Camera.main.transform;
        // The 1..359 range rejects a yaw still at 0, so the 60 pixel drag must have turned the
        // camera one way or the other.
        Play("tap Car", "drag 60", "wait 0.5");
        Assert.True(Saw("Main Camera trigger GoToCar") && Saw("UI trigger CarsIn"));
        Assert.InRange(cam.eulerAngles.y, 1, 359);
        Play("press Escape");
        Assert.True(Saw("UI trigger CarsOut"));
        Assert.False(cam.GetComponent<CameraHandler>().enabled);
    }

    [Fact]
    public void ShopShowsEachCarAndBuysOnlyWhatTheBankCovers()
    {
        Boot();
        MenuUIManager ui = Get<MenuUIManager>();
        Play("tap Car", "click NextCar");
        Assert.Equal("Runner", ui.carNameText.text);
        Assert.Equal("Quick to brake", ui.carSpecialtyText.text);
        // Stats of the second car, in the order speed, acceleration, steering, brake.
        Assert.Equal(new[] { 36f, 12, 6, 25 }, new[] { ui.speed, ui.acc, ui.steer, ui.brake });
        Assert.Equal("800", ui.selectBuy.text);
        Play("click BuyOrSelect");
        // 1000 starting coins minus the 800 price leaves 200, and the button switches to Select.
        Assert.Equal(200, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("Select", ui.selectBuy.text);
        Assert.True(ui.ratingsButton.activeSelf);
        Play("click BuyOrSelect");
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedCar"));
        Assert.Equal("Selected", ui.selectBuy.text);
        // The third car costs 5000, more than the 200 left, so the purchase does nothing and the
        // money stays at 200.
        Play("click NextCar", "click BuyOrSelect");
        Assert.Equal(200, Bank.myBank.myMoney);
        Assert.Equal("5000", ui.selectBuy.text);
        Assert.False(Get<CarsManager>().nextButton.activeSelf);
    }

    [Fact]
    public void RatingButtonWaitsForMoreCarsThanMinCarsAndNeverComesAfterRating()
    {
        // With MinCars at 2, owning two cars keeps the button hidden. Later, rating stops it from
        // showing even at three cars, a count that includes the starting car.
        PlayerPrefs.SetInt("MinCars", 2);
        Boot();
        MenuUIManager ui = Get<MenuUIManager>();
        Play("click NextCar", "click BuyOrSelect");
        Assert.False(ui.ratingsButton.activeSelf);
        PlayerPrefs.SetInt("HasRated", 1);
        Bank.myBank.myMoney = 5000;
        Play("click NextCar", "click BuyOrSelect");
        Assert.Equal(3, Get<CarsManager>().totalBoughtCars);
        Assert.False(ui.ratingsButton.activeSelf);
    }

    [Fact]
    public void GiftCountsDownThenPaysOnTheSecondTapAndOffersTheDoubler()
    {
        // With 45 of 60 minutes driven, the text shows 60 - 45 = 15 remaining. After the payout
        // resets the time to 0, it reads 01:00.
        PlayerPrefs.SetInt("TotalDriveTime", 45);
        Boot();
        MenuUIManager ui = Get<MenuUIManager>();
        Assert.Equal("00:15 分钟", ui.giftText.text);
        // GiveFreeGift jumps TotalDriveTime to 999, past the countdown, which readies the gift.
        Play("click GiveFreeGift");
        Assert.Equal(999, PlayerPrefs.GetInt("TotalDriveTime"));
        // The first tap does not pay, only the second does, adding 100 coins (1000 to 1100) and
        // resetting the drive time to 0.
        Play("tap Gift", "tap Gift");
        Assert.Equal(1100, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(0, PlayerPrefs.GetInt("TotalDriveTime"));
        Play("wait 2");
        Assert.True(Saw("UI trigger Gift2xIn"));
        Play("click GiveGift2x");
        // The doubler adds 150 more, 1100 to 1250, and the coin text is refreshed to match.
        Assert.Equal(1250, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("1250", ui.coinsText.text);
        Assert.Equal("01:00 分钟", ui.giftText.text);
    }

    [Fact]
    public void GiftReadyWhenTheMenuOpensPaysOnTheSecondTap()
    {
        // 70 minutes is already past the 60 minute countdown when the menu opens.
        PlayerPrefs.SetInt("TotalDriveTime", 70);
        Boot();
        Play("tap Gift", "tap Gift");
        Assert.Equal(1100, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void FloopySpendsATicketScoresGapsAndEndsOnAPipe()
    {
        Boot();
        // Play spends one ticket, 10 to 9.
        Play("click GoToFloopy", "click Play");
        Floopy game = Get<Floopy>();
        Transform bird = game.bird.transform;
        Assert.Equal(9, PlayerPrefs.GetInt("Tickets"));
        Assert.True(Saw("UI sound floopyStart"));
        // The bird falls for 10 frames, and a click must lift it above that low point within 5
        // frames.
        Frames(10);
        float low = bird.localPosition.y;
        Input.Click(Vector3.zero);
        Frames(5);
        Assert.True(bird.localPosition.y > low);
        for (int i = 0; i < 100; i++)
        {
            // Clicking only when the bird is low and falling keeps it between pipes long enough to
            // pass exactly one gap, for a score of "1".
            if (bird.localPosition.y < -0.3f && game.bird.velocity.y < 0) Input.Click(Vector3.zero);
            Frames(1);
        }
        Assert.Equal("1", game.menuUI.floopyText.text);
        Assert.False(game.IsDead);
        // With no more clicks, the bird hits a pipe within 100 frames, and that death triggers the
        // game-play-die ad call.
        Frames(100);
        Assert.True(game.IsDead);
        Assert.Contains("currentActivity.ShowADOnGamePlayDie()", AndroidJavaObject.calls);
        Bank.myBank.myTickets = 0;
        // With no tickets, Play leaves the bird kinematic, so no round starts.
        Play("click Play");
        Assert.True(game.bird.isKinematic);
    }

    [Fact]
    public void LinksAndPanelsAndTheWobbleSoundsOnlyAtTheShop()
    {
        Boot();
        Assert.False(Named("Privacy").activeSelf);
        var log = new StringWriter();
        TextWriter output = System.Console.Out;
        // Console output is captured only around OpenPrivacy and restored before asserting, so the
        // check sees just what that call wrote.
        System.Console.SetOut(log);
        Get<PolicyScript>().OpenPrivacy();
        System.Console.SetOut(output);
        Assert.NotEmpty(log.ToString());
        Play("click MoreGames", "click Wobble");
        Assert.StartsWith("https://play.google.com/store/apps/dev?id=", Application.openedURLs[0]);
        // Wobble makes no sound outside the shop, and only after GoToShop is the sound logged.
        Assert.False(Saw("UI sound wobble"));
        Play("click GoToShop", "click Wobble");
        Assert.True(Saw("UI sound wobble"));
    }
}
