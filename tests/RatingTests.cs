/*
 * Checks the rating prompt, whose connection check goes out through HttpClient.DefaultProxy.
 * AskHavingFun points that proxy at a loopback listener that either answers or refuses. Online,
 * loving the game leads to the store and pays coins. Offline, it only shows a message, and hating
 * it asks for feedback by mail.
 */
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class RatingTests : GameTest
{
    /// <summary>Asks whether the player has fun, with the connection check answered by a local proxy (online) or refused (offline).</summary>
    static void AskHavingFun(bool online)
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for the
        // proxy address.
        var proxy = new TcpListener(IPAddress.Loopback, 0);
        proxy.Start();
        IWebProxy before = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
        if (online)
        {
            // Serves exactly one connection: it reads the request and answers 200 with a two-byte
            // body, then closes.
            proxy.AcceptTcpClientAsync().ContinueWith(t =>
            {
                using (NetworkStream s = t.Result.GetStream())
                {
                    s.Read(new byte[4096]);
                    s.Write("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok"u8);
                }
            });
        }
        else proxy.Stop();
        Play("click AskHavingFun");
        // Restores the previous default proxy, so later tests keep their normal networking.
        HttpClient.DefaultProxy = before;
        proxy.Stop();
    }

    [Fact]
    public void LovingItOnlineRatesInTheStoreForCoins()
    {
        Boot();
        AskHavingFun(true);
        Play("click I_Love_It");
        Assert.True(Saw("UI trigger Ask4Rating"));
        Play("click I_Love_It");
        // The second I_Love_It rates the game: 1000 + 300 = 1300 coins, with HasRated set.
        Assert.Equal(1300, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("HasRated"));
        Assert.StartsWith("https://play.google.com/store/apps/details?id=", Application.openedURLs[0]);
        Assert.True(Saw("UI trigger HideFun"));
    }

    [Fact]
    public void LovingItOfflineOnlyShowsAMessage()
    {
        Boot();
        AskHavingFun(false);
        Play("click I_Love_It", "click I_Love_It");
        Assert.True(Saw("UI trigger ShowMessage"));
        Assert.Equal(1000, Bank.myBank.myMoney);
        Assert.Empty(Application.openedURLs);
    }

    [Fact]
    public void HatingItAsksForFeedbackByMailAndWaitsForAnotherCar()
    {
        Boot();
        Play("click NextCar", "click BuyOrSelect");
        AskHavingFun(false);
        Play("click I_Hate_It");
        Assert.True(Saw("UI trigger Ask4Feedback"));
        Play("click I_Love_It");
        Assert.Equal("mailto:feedback@example.com?subject=Feedback&body=What%20I%20would%20change%3A", Application.openedURLs[0]);
        // MinCars becomes 2, the number of cars owned after the purchase, so the rating button
        // waits for a third car.
        Assert.Equal(2, PlayerPrefs.GetInt("MinCars"));
        Assert.True(Get<MenuManager>().CanInteract);
    }
}
