using System;
using System.IO;
using System.Text;
using UnityEngine.Purchasing;
using Xunit;

public class AdsTests
{
    private const string ODDS = "{\"entry\":{\"am\":1,\"nn\":0},\"inter\":{\"am\":1,\"nn\":0},\"banner\":{\"am\":1},\"goprop\":{\"goaafter\":1,\"goaprob\":1},\"rewvid\":{\"dist\":15,\"mins\":1,\"mul\":true,\"tj\":{\"prob\":1}}}";
    private const string HOUSE_ADS = "{\"apps\":[{\"bundleId\":\"com.example.installed\",\"prob\":5,\"description\":\"Installed\"},{\"bundleId\":\"../bad\",\"prob\":5,\"description\":\"Bad\"},{\"bundleId\":\"com.example.zero\",\"prob\":0,\"description\":\"Zero\"},{\"bundleId\":\"com.example.puzzle\",\"prob\":1,\"description\":\"A puzzle game\"}]}";

    [Fact]
    public void BannerShowsOnTheMenuHidesInPlayAndTheEntryAdComesFromTheSecondLaunch()
    {
        Launch game = new Launch();
        string launch = game.Output();
        Assert.Contains("[ads] banner loaded and shown", launch);
        Assert.DoesNotContain("interstitial shown: YOUR_ENTRY_AD_UNIT_ID", launch);
        game.Run("right", "wait 0.1");
        Assert.Contains("[ads] banner hidden", game.Output());

        Assert.Contains("interstitial shown: YOUR_ENTRY_AD_UNIT_ID", new Launch(game.DataDir).Output());
    }

    [Fact]
    public void RemoteOddsAreFetchedKeptAndDecideTheGameOverAd()
    {
        Launch game;
        using (Server server = new Server())
        {
            server.Files["/BoxJump/json/adbalancer_and_v1.json"] = Encoding.UTF8.GetBytes(ODDS);
            game = new Launch();
            AdsController ads = game.gc.GetComponent<AdsController>();
            game.WaitFor(() => 1 == ads.GameOverAdAfter);
            Assert.Equal(1f, ads.GameOverAdProb);
        }
        game.JumpRight();
        game.Run("left", "wait 0.25", "wait 6", "click Close", "wait 0.1");
        game.Output();
        game.Run("click PlayAgain");
        Assert.Contains("[ads] interstitial shown: YOUR_GAME_OVER_AD_UNIT_ID", game.Output());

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
            server.Files["/promo/and_house_ads_v1.json"] = Encoding.UTF8.GetBytes(HOUSE_ADS);
            server.Files["/promo/Images/com.example.puzzle.jpg"] = new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 };
            Launch game = new Launch();
            HouseAdsController hac = game.Get<HouseAdsController>();
            game.WaitFor(() => hac.HasHouseAds);
            Environment.SetEnvironmentVariable("GAME_INSTALLED_APPS", null);
            Assert.Equal("com.example.puzzle", hac.HouseAd.BundleId);
            Assert.True(File.Exists(Path.Combine(game.DataDir, "com.example.puzzle.jpg")));

            game.Run("esc");
            Assert.Equal("A puzzle game", game.Text("haDescText"));
            game.Output();
            game.Run("click DownloadApp");
            Assert.Contains("[open url] market://details?id=com.example.puzzle&referrer=utm_source%3DDravodexHouseAdsExit", game.Output());
            game.Run("click Close");

            game.Obj("HouseAds").GetComponent<DravodexAds>().ShowInterstitialAd();
            Assert.Equal("A puzzle game", game.Text("haDescText"));
            Assert.Same(hac.houseAdButtonImage.sprite, game.Get<HouseAdsInterstitialDialogController>().houseAdButtonImage.sprite);
            game.Run("click DownloadApp");
            Assert.Contains("utm_source%3DDravodexHouseAdsInt", game.Output());
        }
    }

    [Fact]
    public void APaidRemoveAdsHidesTheBannerAndStopsEveryAd()
    {
        Launch game = new Launch();
        game.Run("tap 826 96");
        UnityPurchasing.PayForTest("com.dravodex.removeads");
        Assert.Contains("[ads] banner hidden", game.Output());
        Assert.False(game.gc.Settings.MustShowAds);
        Assert.Equal("Ads removed", game.Text("adsRemovedText"));

        game.DieByWaiting();
        game.Run("click Close", "wait 0.1", "click PlayAgain");
        Assert.DoesNotContain("[ads]", game.Output());
        Launch next = new Launch(game.DataDir);
        Assert.False(next.gc.Settings.MustShowAds);
        Assert.DoesNotContain("[ads]", next.Output());
        Assert.DoesNotContain("[video]", next.Output());
    }
}
