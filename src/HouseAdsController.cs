using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class HouseAdsController : MonoBehaviour {

    private const string androidHouseAdsJsonUrl = "http://www.dravodex.com/promo/and_house_ads_v1.json";
    private const string houseAdsImagesUrl = "http://www.dravodex.com/promo/Images/";
    private const string PLAY_STORE_URL = "market://details?id=";
    private const string UTM_SOURCE_EXIT = "DravodexHouseAdsExit";
    private const string UTM_SOURCE_INT = "DravodexHouseAdsInt";
    private const string UTM_MEDIUM = "referral";
    private static string UTM_CAMPAIGN = Application.bundleIdentifier;
    private const string PARAMS = "&referrer=utm_source%3DCrossPromoting%26utm_medium%3Dreferral%26utm_content%3D";

    public bool HasHouseAds { get; private set; }


    public HouseAd HouseAd {
        get {
            return selectedHouseAd >= 0 ? ads[selectedHouseAd] : null;
        }
    }

    public Image houseAdButtonImage;

    private bool isLoadingJson;
    private WWW jsonwww;

    private bool isLoadingImage;
    private WWW houseAdwww;

    private List<HouseAd> ads = new List<HouseAd>();

    int selectedHouseAd;
    
    public void Awake() {
        HasHouseAds = false;
        isLoadingJson = true;
        jsonwww = new WWW(androidHouseAdsJsonUrl);
        isLoadingImage = false;
    }

	public void Update () {
        if (isLoadingJson) {
            if(jsonwww.isDone) {
                isLoadingJson = false;
                if(jsonwww.text.Trim().Length > 10) {
                    ParseJson(jsonwww.text.Trim());
                    FilterHouseAds();
                    RecalculateProb();
                    SelectHouseAd();
                    if(selectedHouseAd >= 0) {
                        ads[selectedHouseAd].StoreURLExit = GenerateAndroidURLForSelectedAd(UTM_SOURCE_EXIT);
                        ads[selectedHouseAd].StoreURLInt = GenerateAndroidURLForSelectedAd(UTM_SOURCE_INT);
                        LoadHouseAdImageFromFileOrStartDownloadingFromServer();
                    }
                }
            }
        }
        else if(isLoadingImage && houseAdwww.isDone) {
            isLoadingImage = false;
            LoadHouseAdImage();
        }

    }

    private string GenerateAndroidURLForSelectedAd(string src) {
        return PLAY_STORE_URL + ads[selectedHouseAd].BundleId + "&referrer=utm_source%3D" + src + "%26utm_medium%3D" + UTM_MEDIUM + "%26utm_campaign%3D" + UTM_CAMPAIGN;
    }

    private void LoadHouseAdImageFromFileOrStartDownloadingFromServer() {
        string imgName = ads[selectedHouseAd].BundleId + ".jpg";
        string path = Application.persistentDataPath + "/" + imgName;
        if (File.Exists(path)) {
            byte[] data = File.ReadAllBytes(path);
            Texture2D tex = new Texture2D(2, 2);

            if (tex.LoadImage(data)) {
                houseAdButtonImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                HasHouseAds = true;
            }
            else {
                File.Delete(path);
            }
        } else {
            isLoadingImage = true;
            houseAdwww = new WWW(houseAdsImagesUrl + imgName);
        }
    }


    private void LoadHouseAdImage() {
        string imgName = ads[selectedHouseAd].BundleId + ".jpg";
        string path = Application.persistentDataPath + "/" + imgName;
        File.WriteAllBytes(path, houseAdwww.bytes);
        LoadHouseAdImageFromFileOrStartDownloadingFromServer();

    }

    private void ParseJson(string json) {
        JSONNode root = JSON.Parse(json);
        JSONArray appsList = root["apps"].AsArray;

        for (int i = 0; i < appsList.Count; ++i) {
            ads.Add(new HouseAd(appsList[i]));
        }
    }

    private void FilterHouseAds() {
        for (int i = ads.Count - 1; i >= 0; --i) {            
            if (ads[i].Prob <= 0 || !IsValidImageName(ads[i].BundleId) || IsAppInstalled(ads[i].BundleId)) {
                ads.RemoveAt(i);
            }
        }
    }

    private static bool IsValidImageName(string bundleId) {
        if (string.IsNullOrEmpty(bundleId) || bundleId.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0
            || bundleId.IndexOf(Path.DirectorySeparatorChar) >= 0 || bundleId.IndexOf(Path.AltDirectorySeparatorChar) >= 0) {
            return false;
        }
        string imgName = bundleId + ".jpg";
        return Path.GetFileName(imgName) == imgName;
    }

    private void RecalculateProb() {
        float total = 0;
        foreach (HouseAd ad in ads) {
            total += ad.Prob;
        }

        float mult = 1;
        if (total > 0) {
            mult = 1 / total;
        }

        foreach (HouseAd ad in ads) {
            ad.Prob *= mult;
        }
    }

    private void SelectHouseAd() {
        float rand = UnityEngine.Random.value;
        float currSum = 0;
        for(int i = 0; i < ads.Count; i++) {
            currSum += ads[i].Prob;
            if(rand < currSum) {
                selectedHouseAd = i;
                return;
            }
        }
        selectedHouseAd = ads.Count - 1;
    }

    private bool IsAppInstalled(string bundleID) {
        // The Android Java bridge works only on an Android player; elsewhere no app counts as installed.
#if UNITY_ANDROID && !UNITY_EDITOR
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaClass pm = new AndroidJavaClass("android.content.pm.PackageManager");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");

        bool isInstalled = false;
        try {
            packageManager.Call<AndroidJavaObject>("getPackageInfo", bundleID, pm.GetStatic<int>("GET_ACTIVITIES"));
            isInstalled = true;
        }
        catch (AndroidJavaException) {
            isInstalled = false;
        }

        return isInstalled;
#else
        return false;
#endif
    }
}
