/*
 * Builds the whole game scene in code. It first calls Host.Reset, then creates the analytics
 * object, the player, the camera, the GameController object with its managers, and house ads, and
 * then the background, level originals, HUD and dialogs. Every object comes from Obj, which names
 * a new GameObject and can parent and tag it. The builders set by hand the links that must reach
 * one specific object. After that, Wire goes over every component and fills the public fields that
 * are still empty, by reflection. Host.Load runs only once all wiring is done, and then the
 * GameController is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the game's Unity scene holds: one object per tag the scripts look up, their
/// components in the order the scripts need, and the inspector links. Art and sound are blank
/// placeholders named after their fields.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Rect shared by every dialog object, in the same pixel units as the button rects that Tap
    /// tests: x 90, y 400, 900 wide and 1100 high.
    /// </summary>
    private static readonly Rect DIALOG_RECT = new Rect(90, 400, 900, 1100);

    public static GameController Build()
    {
        Host.Reset();

        GameObject analytics = Obj("Analytics");
        analytics.AddComponent<AnalyticsController>();
        analytics.AddComponent<GoogleAnalyticsV3>();

        // The player comes before the GameController, so its Start runs first.
        GameObject player = Obj("Player", null, "Player");
        PlayerController pc = player.AddComponent<PlayerController>();
        player.AddComponent<ShieldController>();
        pc.anim = player.AddComponent<Animator>();
        pc.spriteBody = Obj("spriteBody", player);

        GameObject camera = Obj("Main Camera", null, "MainCamera");
        camera.AddComponent<Camera>();
        // The player link is set by hand because Wire would fill an empty GameObject field with a
        // new empty child.
        camera.AddComponent<CameraController>().player = player;

        GameObject gco = Obj("GameController", null, "GameController");
        GameController gc = gco.AddComponent<GameController>();
        // The cached objects get their own top-level parent object.
        gco.AddComponent<Cache>().cachedObjectsParent = Obj("CachedObjects").transform;
        gco.AddComponent<PauseMenu>();
        AudioManager am = gco.AddComponent<AudioManager>();
        gco.AddComponent<AudioSource>();
        // This music source sits on a child object and has a clip named music. A second
        // AudioSource stays on the GameController object itself.
        am.music = Obj("music", gco).AddComponent<AudioSource>();
        am.music.clip = new AudioClip { name = "music" };
        gco.AddComponent<AdsController>();
        gco.AddComponent<RewardedVideoAdsController>();
        gco.AddComponent<IAPController>();
        gco.AddComponent<LeaderboardController>();

        GameObject houseAds = Obj("HouseAds", null, Tags.DRAVODEX_ADS);
        houseAds.AddComponent<DravodexAds>();
        houseAds.AddComponent<HouseAdsController>();

        // Link only accepts a script type that occurs exactly once in the scene, so adding a
        // second component of a script type leaves that type's empty fields unlinked.
        BuildBackground(camera);
        BuildLevelOriginals();
        BuildHud();
        BuildDialogs(gc);

        // Wire creates objects while it runs, so the loop goes over a copy taken beforehand. Parts
        // made along the way are wired by Part itself.
        foreach (GameObject go in Host.Objects.ToArray())
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                Wire(c);
            }
        }
        Host.Load();
        return gc;
    }

    /// <summary>
    /// The background, its strips and its elements ride with the camera.
    /// </summary>
    private static void BuildBackground(GameObject camera)
    {
        GameObject background = Obj("Background", camera);
        background.AddComponent<SpriteRenderer>();
        background.AddComponent<BackgroundController>();
        // The three empty slots are filled later by Wire with new children named objs0, objs1 and
        // objs2.
        Obj("Distortion", camera).AddComponent<BGDistortionController>().objs = new GameObject[3];

        GameObject elements = Obj("BackgroundElements", camera, "BACKGROUND_ELEMENTS");
        BackgroundElementsController bec = elements.AddComponent<BackgroundElementsController>();
        bec.go = new GameObject[3];
        // These slots are filled here, so Slots finds them non-null and leaves them alone.
        for (int i = 0; i < bec.go.Length; i++)
        {
            bec.go[i] = Obj("element" + i, elements);
            bec.go[i].AddComponent<SpriteRenderer>().sprite = new Sprite { name = "element" + i };
            bec.go[i].AddComponent<BGEController>();
        }
    }

    /// <summary>
    /// The originals Cache.Awake registers and hides. Effects get their clip end events, which return
    /// them to the cache.
    /// </summary>
    private static void BuildLevelOriginals()
    {
        // Each original is tagged with its own name, which is how scripts find it by tag.
        GameObject level = Obj("Level");
        Box(level, "BOX", false);
        Box(level, "EMPTY_BOX", true);
        Obj("BOX_LINE", level, "BOX_LINE").AddComponent<BoxLineController>();

        foreach (string tag in new[] { "SPRING", "PUSH_LEFT", "PUSH_RIGHT" })
        {
            Obj(tag, level, tag).AddComponent<SpringController>();
        }
        foreach (string tag in new[] { "GEM", "COIN_1", "COIN_2", "COIN_3", "SHIELD" })
        {
            Obj(tag, level, tag).AddComponent<CollectablesRotator>();
        }
        Obj("CHAR", level, "CHAR").AddComponent<InGameCharController>();
        Obj("CHAR_STATIC", level, "CHAR_STATIC").AddComponent<CharController>();
        Obj("BOMB", level, "BOMB").AddComponent<BombController>();
        BombExplosion explosion = Obj("BOMB_EXPLOSION", level, "BOMB_EXPLOSION").AddComponent<BombExplosion>();
        explosion.ps = Obj("ps", explosion.gameObject).AddComponent<ParticleSystem>();
        explosion.ps.gameObject.AddComponent<Renderer>();

        Obj("STATIC_ENEMY", level, "STATIC_ENEMY").AddComponent<StaticEnemyController>();
        Obj("STRAIGHT_LINE_ENEMY", level, "STRAIGHT_LINE_ENEMY").AddComponent<StraightLineEnemyController>();
        Obj("H_LINE_ENEMY", level, "H_LINE_ENEMY").AddComponent<HLineEnemyController>();

        for (int i = 1; i <= 3; i++)
        {
            GameObject splash = Obj("COLLECT_SPLASH_" + i, level, "COLLECT_SPLASH_" + i);
            // Splashes 1 to 3 get animNum 0 to 2.
            splash.AddComponent<LightSplashController>().animNum = i - 1;
            Clip(splash, "LightSplashTerminated");
        }
        foreach (string tag in new[] { "ENEMY_DISINTEGRATE_ANIM", "ITEM_DISINTEGRATE_ANIM" })
        {
            GameObject anim = Obj(tag, level, tag);
            anim.AddComponent<DisintegrateAnimationController>();
            Clip(anim, "Terminated");
        }
        for (int i = 1; i <= 5; i++)
        {
            foreach (string tag in new[] { "DISINTEGRATE_BOX_" + i, "DISINTEGRATE_BOX_HOVER_" + i })
            {
                GameObject disintegrate = Obj(tag, level, tag);
                // Makes ten objects, DISINTEGRATE_BOX_1 to _5 and DISINTEGRATE_BOX_HOVER_1 to _5.
                // Each one's animator carries RemoveBox and then Disintegrated.
                disintegrate.AddComponent<DisintegrateBoxController>().anim = Clip(disintegrate, "RemoveBox", "Disintegrated");
            }
        }
    }

    private static void Box(GameObject level, string tag, bool fallThrough)
    {
        GameObject box = Obj(tag, level, tag);
        BoxController bc = box.AddComponent<BoxController>();
        // Only EMPTY_BOX gets true here.
        bc.isFallTrough = fallThrough;
        bc.goanim = Obj("goanim", box);
        // The animator goes on the goanim child, not on the box itself.
        bc.anim = bc.goanim.AddComponent<Animator>();
        bc.gostatic = Obj("gostatic", box);
    }

    private static Animator Clip(GameObject go, params string[] endEvents)
    {
        Animator anim = go.AddComponent<Animator>();
        anim.endEvents = endEvents;
        return anim;
    }

    private static void BuildHud()
    {
        GameObject hud = Obj("HUD");
        UIController uic = hud.AddComponent<UIController>();
        // Each button's object is named after its handler, and that is the name the click command
        // matches. The rect is what tap tests: HeadStart covers x 40 to 240 and y 700 to 900.
        uic.headStartButton = Btn(hud, "HeadStart", uic.HeadStart, new Rect(40, 700, 200, 200)).gameObject;
        uic.scoreBoostButton = Btn(hud, "ScoreBoost", uic.ScoreBoost, new Rect(840, 700, 200, 200)).gameObject;
        uic.pauseButton = Btn(hud, "PauseTheGame", uic.PauseTheGame, new Rect(940, 1780, 120, 120)).gameObject;
        // Creates the count text as a child of the button's object.
        Under(uic.headStartButton, uic, "headStartsCount");
        Under(uic.scoreBoostButton, uic, "scoreBoostsCount");
        hud.AddComponent<ScoreController>();
        hud.AddComponent<CoinsController>();
        hud.AddComponent<GemsController>();
        hud.AddComponent<LevelController>();
        Obj("HudBgLeft", hud).AddComponent<HudbgController>();
        // Only the right strip sets left to false. The left one keeps the field's default.
        Obj("HudBgRight", hud).AddComponent<HudbgController>().left = false;
        HintsController hints = Obj("Hints", hud).AddComponent<HintsController>();
        hints.leftAnimator = Obj("left", hints.gameObject).AddComponent<Animator>();
        hints.rightAnimator = Obj("right", hints.gameObject).AddComponent<Animator>();
        Under(hints.leftAnimator.gameObject, hints, "tapToJumpLeftText");
        Under(hints.rightAnimator.gameObject, hints, "tapToJumpRightText");

        // The progress banners start hidden; DCProgressChars shows one at a time.
        DCProgressChars dcpc = Obj("Progress", Camera.main.gameObject).AddComponent<DCProgressChars>();
        // Under sees that daysCompleted is an array and fills these five slots as daysCompleted0
        // to daysCompleted4 inside the completed panel.
        dcpc.daysCompleted = new GameObject[5];
        dcpc.completed = Panel(dcpc.gameObject, "completed", false);
        Under(dcpc.completed, dcpc, "dcCompletedText", "dcDay1NumText", "dcDay2NumText", "dcDay3NumText", "dcDay4NumText", "dcDay5NumText", "daysCompleted");
        dcpc.missionCompleted = Panel(dcpc.gameObject, "missionCompleted", false);
        Under(dcpc.missionCompleted, dcpc, "missionCompletedText");
        dcpc.missionSetCompleted = Panel(dcpc.gameObject, "missionSetCompleted", false);
        Under(dcpc.missionSetCompleted, dcpc, "missionSetCompletedText", "missionSetGemsObject", "missionSetFactorTextObject");
        // This must follow the line before, which creates missionSetFactorTextObject and
        // missionSetGemsObject. With the lines swapped, the panel passed in would be null and the
        // texts would become top-level objects.
        Under(dcpc.missionSetFactorTextObject, dcpc, "missionSetAwardText");
        Under(dcpc.missionSetGemsObject, dcpc, "missionSetGemCountText");
        PlayerGreetingManager greeting = Obj("Greeting", hud).AddComponent<PlayerGreetingManager>();
        Btn(greeting.gameObject, "PlayGreeting", greeting.PlayGreeting, new Rect(440, 1500, 200, 200));
    }

    private static void BuildDialogs(GameController gc)
    {
        GameObject root = Obj("Dialogs");
        DialogsController dc = root.AddComponent<DialogsController>();
        // Every dialog except the cookies one gets a Close button wired to HideDialog.
        UnityAction close = dc.HideDialog;

        dc.dcDialog = DailyChallenge(Dialog<DCDialogController>(root, "DCDialog", close));
        dc.missionDialog = Missions(Dialog<MissionDialogController>(root, "MissionDialog", close));

        InGamePauseDialogController pause = Dialog<InGamePauseDialogController>(root, "PauseDialog", close);
        dc.inGamePauseDialog = pause;
        // The pause dialog has its own DC and mission controllers, so the scene holds two of each
        // type and Link fills no field of those types.
        pause.dcDialogController = DailyChallenge(Obj("dcPanel", pause.gameObject).AddComponent<DCDialogController>());
        pause.missionDialogController = Missions(Obj("missionPanel", pause.gameObject).AddComponent<MissionDialogController>());

        StoreDialogController store = Dialog<StoreDialogController>(root, "StoreDialog", close);
        dc.storeDialog = store;
        // A button given no rect gets default(Rect), with zero width and height. The click command
        // still reaches it by name.
        store.scoreBoosterButton = Btn(store.gameObject, "BuyScoreBooster", store.BuyScoreBooster);
        store.headStartButton = Btn(store.gameObject, "BuyHeadStart", store.BuyHeadStart);
        store.removeAds = Obj("removeAds", store.gameObject);
        store.removeAdsButton = Btn(store.removeAds, "BuyRemoveAds", store.BuyRemoveAds);
        Under(store.removeAds, store, "removeAdsText", "removeAdsPriceText");
        store.adsRemoved = Obj("adsRemoved", store.gameObject);
        Under(store.adsRemoved, store, "adsRemovedText");

        dc.infoDialog = Dialog<InfoDialogController>(root, "InfoDialog", close);

        ContinueGameDialogController cont = Dialog<ContinueGameDialogController>(root, "ContinueDialog", close);
        dc.continueGameDialog = cont;
        cont.continueWithBoth = Obj("continueWithBoth", cont.gameObject);
        // Both continue handlers have a button in two panels under the same name. The click
        // command takes the first active, interactable one in Host.Objects order.
        Btn(cont.continueWithBoth, "ContinueWithGems", cont.ContinueWithGems);
        Btn(cont.continueWithBoth, "ContinueWithVideo", cont.ContinueWithVideo);
        cont.continueWithGems = Obj("continueWithGems", cont.gameObject);
        Btn(cont.continueWithGems, "ContinueWithGems", cont.ContinueWithGems);
        cont.continueWithVideo = Obj("continueWithVideo", cont.gameObject);
        Btn(cont.continueWithVideo, "ContinueWithVideo", cont.ContinueWithVideo);
        Under(cont.continueWithBoth, cont, "gemsCountText1");
        Under(cont.continueWithGems, cont, "gemsCountText2");

        GameOverDialogController over = Dialog<GameOverDialogController>(root, "GameOverDialog", close);
        dc.gameOverDialog = over;
        Btn(over.gameObject, "PlayAgain", over.PlayAgain);
        Btn(over.gameObject, "ShowLeaderboard", over.ShowLeaderboard);

        ExitDialogController exit = Dialog<ExitDialogController>(root, "ExitDialog", close);
        dc.exitDialog = exit;
        exit.withHouseAd = Obj("withHouseAd", exit.gameObject);
        Btn(exit.withHouseAd, "DownloadApp", exit.DownloadApp);
        Btn(exit.withHouseAd, "ExitGame", gc.ExitGame);
        exit.withoutHouseAd = Obj("withoutHouseAd", exit.gameObject);
        Btn(exit.withoutHouseAd, "ExitGame", gc.ExitGame);
        Under(exit.withHouseAd, exit, "titleHAText", "haDescText", "downloadButtonText", "exitButtonHAText");
        // Needs exactly one HouseAdsController, which is made at HouseAds. Otherwise Link gives
        // null and Under fails on it.
        Under(exit.withHouseAd, (Component)Link(typeof(HouseAdsController)), "houseAdButtonImage");
        Under(exit.withoutHouseAd, exit, "titleText", "areYouSureText", "exitButtonText");

        // A null action skips the Close button, so this dialog can only be left through its own
        // buttons.
        CookiesConsentDialogController cookies = Dialog<CookiesConsentDialogController>(root, "CookiesDialog", null);
        dc.cookiesConsentDialog = cookies;
        Btn(cookies.gameObject, "AcceptAndClose", cookies.AcceptAndClose);
        Btn(cookies.gameObject, "ShowMoreInfo", cookies.ShowMoreInfo);

        HouseAdsInterstitialDialogController houseAd = Dialog<HouseAdsInterstitialDialogController>(root, "HouseAdDialog", close);
        dc.houseAdsInterstitialDialog = houseAd;
        Btn(houseAd.gameObject, "DownloadApp", houseAd.DownloadApp);
    }

    private static MissionDialogController Missions(MissionDialogController mdc)
    {
        // These empty arrays are filled by Wire's Slots, for example missionText0 to missionText2,
        // each a child holding a Text.
        mdc.missionNum = new GameObject[3];
        mdc.missionCheck = new GameObject[3];
        mdc.missionText = new Text[3];
        mdc.gemsIcon = Obj("gemsIcon", mdc.gameObject);
        Under(mdc.gemsIcon, mdc, "gemsCountText");
        mdc.scoreTextObj = Obj("scoreTextObj", mdc.gameObject);
        Under(mdc.scoreTextObj, mdc, "rewardText");
        return mdc;
    }

    /// <summary>
    /// The word of the day and its countdown while it is open; the next challenge once it is done.
    /// </summary>
    private static DCDialogController DailyChallenge(DCDialogController dcd)
    {
        dcd.currentDC = Obj("currentDC", dcd.gameObject);
        dcd.panel5 = Obj("panel5", dcd.currentDC);
        dcd.panel6 = Obj("panel6", dcd.currentDC);
        // The panels must exist before the texts are placed under them.
        Under(dcd.panel5, dcd, "chars5");
        Under(dcd.panel6, dcd, "chars6");
        Under(dcd.currentDC, dcd, "collectLetters", "time", "timeLeft");
        dcd.nextDC = Obj("nextDC", dcd.gameObject);
        Under(dcd.nextDC, dcd, "nextChallengeIn", "comeBackAndWin", "timeToNextChallenge", "nextChallenge");
        return dcd;
    }

    private static GameObject Panel(GameObject parent, string name, bool active)
    {
        GameObject panel = Obj(name, parent);
        panel.SetActive(active);
        return panel;
    }

    /// <summary>
    /// Places a script's named inspector parts inside a panel, as the scene nests them.
    /// </summary>
    private static void Under(GameObject panel, Component c, params string[] fields)
    {
        foreach (string name in fields)
        {
            // GetField finds only public fields. A name the script lacks gives null, and the next
            // line then throws.
            FieldInfo f = c.GetType().GetField(name);
            // An array field must already hold an array, and only its empty slots are filled
            // inside the panel.
            if (f.FieldType.IsArray)
            {
                Slots(panel, f, (Array)f.GetValue(c));
            }
            else
            {
                // Unlike Wire, this replaces a value that is already set.
                f.SetValue(c, Part(panel, name, f.FieldType));
            }
        }
    }

    private static T Dialog<T>(GameObject root, string name, UnityAction close) where T : GenericDialogController, new()
    {
        GameObject go = Obj(name, root);
        // Dialogs start inactive, so their buttons are left out of Buttons until the dialog is
        // shown.
        go.SetActive(false);
        go.AddComponent<RectTransform>().rect = DIALOG_RECT;
        if (null != close)
        {
            Btn(go, "Close", close);
        }
        return go.AddComponent<T>();
    }

    private static Button Btn(GameObject parent, string handler, UnityAction action, Rect rect = default(Rect))
    {
        GameObject go = Obj(handler, parent);
        go.AddComponent<RectTransform>().rect = rect;
        Button b = go.AddComponent<Button>();
        b.onClick.AddListener(action);
        return b;
    }

    private static GameObject Obj(string name, GameObject parent = null, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (null != parent)
        {
            go.transform.parent = parent.transform;
        }
        if (null != tag)
        {
            go.tag = tag;
        }
        return go;
    }

    private static bool IsScript(Type type)
    {
        // A type counts as a script when it is in the same assembly as GameController. Wire fills
        // only those components, and fields of those types get links instead of new parts.
        return typeof(GameController).Assembly == type.Assembly;
    }

    /// <summary>
    /// Fills the inspector fields left empty: a link to the scene's only script of the field's
    /// type, or a child object named after the field holding the UI part, animator, sound or art.
    /// Array slots get new parts, scripts included.
    /// </summary>
    private static void Wire(Component c)
    {
        if (!IsScript(c.GetType()))
        {
            return;
        }
        // Only public instance fields are touched. Private and static fields are left as they are.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            object value = f.GetValue(c);
            // Values that are already set stay, and a null array stays null. Only its empty slots
            // are filled, with new parts named after the field.
            if (f.FieldType.IsArray && null != value)
            {
                Slots(c.gameObject, f, (Array)value);
            }
            else if (null == value && !f.FieldType.IsArray)
            {
                // An empty script-typed field gets the scene's one component of that type, or
                // stays null. Any other type gets a new child named after the field: a Text field
                // called score becomes a child named score that holds a Text.
                f.SetValue(c, IsScript(f.FieldType) ? Link(f.FieldType) : Part(c.gameObject, f.Name, f.FieldType));
            }
        }
    }

    /// <summary>
    /// Fills an array's empty slots with parts named after the field and the slot.
    /// </summary>
    private static void Slots(GameObject parent, FieldInfo f, Array array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (null == array.GetValue(i))
            {
                // Slot i is named after the field plus the index, so missionNum becomes
                // missionNum0, missionNum1 and so on.
                array.SetValue(Part(parent, f.Name + i, f.FieldType.GetElementType()), i);
            }
        }
    }

    private static object Link(Type type)
    {
        // Counts every component of the type or of a subclass across the scene. Any count other
        // than one gives null.
        List<Component> found = Host.Objects.SelectMany(o => o.GetComponents<Component>()).Where(type.IsInstanceOfType).ToList();
        return 1 == found.Count ? found[0] : null;
    }

    /// <summary>
    /// A GameObject or Transform is a new child. Another component is added on a new child and
    /// wired in turn. Other Unity objects, such as clips or sprites, are created outside the scene
    /// and named after the field. Any other type gives null.
    /// </summary>
    private static object Part(GameObject parent, string name, Type type)
    {
        if (typeof(GameObject) == type)
        {
            return Obj(name, parent);
        }
        if (typeof(Transform) == type)
        {
            return Obj(name, parent).transform;
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            Component part = Obj(name, parent).AddComponent(type);
            Wire(part);
            return part;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            UnityEngine.Object art = (UnityEngine.Object)Activator.CreateInstance(type);
            art.name = name;
            return art;
        }
        return null;
    }
}
