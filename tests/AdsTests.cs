/*
 * Checks the game's advertising end to end through Launch, which starts the game on a data folder,
 * and Server, which answers the game's web requests by path. The tests cover four things: the
 * banner and the entry interstitial across two launches, remote odds that are fetched and then
 * persist, house ads that are filtered and linked to the store, and a paid ad removal that
 * silences every ad.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.Purchasing;
using Xunit;

public class AdsTests
{
    private const string ODDS = "{\"entry\":{\"am\":1,\"nn\":0},\"inter\":{\"am\":1,\"nn\":0},\"banner\":{\"am\":1},\"goprop\":{\"goaafter\":1,\"goaprob\":1},\"rewvid\":{\"dist\":15,\"mins\":1,\"mul\":true,\"tj\":{\"prob\":1}}}";
    /// <summary>
    /// Of the four apps, one is listed as installed, one has a bundle id with a parent-folder step,
    /// and one has probability 0, so the tests expect only com.example.puzzle to survive the
    /// filter.
    /// </summary>
    private const string HOUSE_ADS = "{\"apps\":[{\"bundleId\":\"com.example.installed\",\"prob\":5,\"description\":\"Installed\"},{\"bundleId\":\"../bad\",\"prob\":5,\"description\":\"Bad\"},{\"bundleId\":\"com.example.zero\",\"prob\":0,\"description\":\"Zero\"},{\"bundleId\":\"com.example.puzzle\",\"prob\":1,\"description\":\"A puzzle game\"}]}";

    /// <summary>
    /// The path of an address the script names, which the server on this machine answers.
    /// </summary>
    private static string Constant<T>(string name)
    {
        // Reads the private static field through reflection and keeps only its AbsolutePath,
        // because the test server's Files are keyed by path and not by host.
        return new Uri((string)typeof(T).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).AbsolutePath;
    }

    [Fact]
    public void BannerShowsOnTheMenuHidesInPlayAndTheEntryAdComesFromTheSecondLaunch()
    {
        Launch game = new Launch();
        string launch = game.Output();
        Assert.Contains("[ads] banner loaded and shown", launch);
        Assert.DoesNotContain("interstitial shown: YOUR_ENTRY_AD_UNIT_ID", launch);
        game.Run("right", "wait 0.1");
        Assert.Contains("[ads] banner hidden", game.Output());

        // A second Launch on the same DataDir counts as the next start of the game, and only from
        // that start is the entry interstitial shown.
        Assert.Contains("interstitial shown: YOUR_ENTRY_AD_UNIT_ID", new Launch(game.DataDir).Output());
    }

    [Fact]
    public void RemoteOddsAreFetchedKeptAndDecideTheGameOverAd()
    {
        Launch game;
        using (Server server = new Server())
        {
            server.Files[Constant<AdsController>("androidProbURL")] = Encoding.UTF8.GetBytes(ODDS);
            game = new Launch();
            AdsController ads = game.gc.GetComponent<AdsController>();
            game.WaitFor(() => 1 == ads.GameOverAdAfter);
            Assert.Equal(1f, ads.GameOverAdProb);
        }
        // The server is disposed by now, so the odds used below come from what the game kept.
        game.JumpRight();
        game.Run("left", "wait 0.25", "wait 6", "click Close", "wait 0.1");
        game.Output();
        game.Run("click PlayAgain");
        Assert.Contains("[ads] interstitial shown: YOUR_GAME_OVER_AD_UNIT_ID", game.Output());

        // The fresh launch has no server, so these values can only come from the saved data.
        AdsController kept = new Launch(game.DataDir).gc.GetComponent<AdsController>();
        Assert.Equal(1, kept.GameOverAdAfter);
        Assert.Equal(1f, kept.GameOverAdProb);
    }

    [Fact]
    public void HouseAdsAreFilteredCachedAndShownWithAStoreLink()
    {
        using (Server server = new Server())
        {
            Environment.SetEnvironmentVariable("GAME_INSTALLED_APPS", "com.example.installed");
            server.Files[Constant<HouseAdsController>("androidHouseAdsJsonUrl")] = Encoding.UTF8.GetBytes(HOUSE_ADS);
            server.Files[Constant<HouseAdsController>("houseAdsImagesUrl") + "com.example.puzzle.jpg"] = new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 };
            Launch game = new Launch();
            HouseAdsController hac = game.Get<HouseAdsController>();
            game.WaitFor(() => hac.HasHouseAds);
            // The variable is process-wide, so it is cleared as soon as the ad is chosen, which
            // keeps it away from other tests.
            Environment.SetEnvironmentVariable("GAME_INSTALLED_APPS", null);
            Assert.Equal("com.example.puzzle", hac.HouseAd.BundleId);
            Assert.True(File.Exists(Path.Combine(game.DataDir, "com.example.puzzle.jpg")));

            game.Run("esc");
            Assert.Equal("A puzzle game", game.Text("haDescText"));
            game.Output();
            game.Run("click DownloadApp");
            // The referrer names the dialog the link came from, HouseAdsExit here and HouseAdsInt
            // below, so both paths are checked against the same cached ad.
            Assert.Matches(@"\[open url\] market://details\?id=com\.example\.puzzle&referrer=utm_source%3D\w*HouseAdsExit", game.Output());
            game.Run("click Close");

            game.Obj("HouseAds").GetComponent<DravodexAds>().ShowInterstitialAd();
            Assert.Equal("A puzzle game", game.Text("haDescText"));
            Assert.Same(hac.houseAdButtonImage.sprite, game.Get<HouseAdsInterstitialDialogController>().houseAdButtonImage.sprite);
            game.Run("click DownloadApp");
            Assert.Matches(@"utm_source%3D\w*HouseAdsInt", game.Output());
        }
    }

    [Fact]
    public void APaidRemoveAdsHidesTheBannerAndStopsEveryAd()
    {
        Launch game = new Launch();
        game.Run("tap 826 96");
        // Completes the purchase of the product id held in IAPController's private REMOVE_ADS
        // field, as if the store had charged for it.
        UnityPurchasing.PayForTest((string)typeof(IAPController).GetField("REMOVE_ADS", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        Assert.Contains("[ads] banner hidden", game.Output());
        Assert.False(game.gc.Settings.MustShowAds);
        Assert.Equal("Ads removed", game.Text("adsRemovedText"));

        game.DieByWaiting();
        game.Run("click Close", "wait 0.1", "click PlayAgain");
        Assert.DoesNotContain("[ads]", game.Output());
        // A relaunch must still find the removal, so it has to be stored in the data folder.
        Launch next = new Launch(game.DataDir);
        Assert.False(next.gc.Settings.MustShowAds);
        string shown = next.Output();
        Assert.DoesNotContain("[ads]", shown);
        Assert.DoesNotContain("[video]", shown);
    }
}
