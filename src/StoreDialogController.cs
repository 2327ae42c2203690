/*
 * Drives a store dialog where score boosters and head starts are bought with coins, and ad removal
 * goes through an in-app purchase controller. The first Init finds the GameController-tagged
 * object, caches its components, sets the static texts and creates the three store items. Every
 * Init and every successful coin purchase then refreshes the counts, the ads panel and button
 * availability through InitState. InitState relies on those items, so it needs a prior Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreDialogController : GenericDialogController
{

    public Button scoreBoosterButton;
    public Button headStartButton;
    public Button removeAdsButton;
    public UIController uiController;

    public Text dialogTitleText;

    public Text scoreBoosterText;
    public Text scoreBoosterPriceText;
    public Text screoBoosterCountText;

    public Text headStartText;
    public Text headStartPriceText;
    public Text headStartCountText;
    
	public Text removeAdsText;
	public Text adsRemovedText;
	public Text removeAdsPriceText;

    public GameObject removeAds;
	public GameObject adsRemoved;

    StoreItem scoreBoostItem;
    StoreItem headStartItem;
    StoreItem removeAdsItem;

    GameController gc;
    AudioManager am;
	IAPController iapc;

	/// <summary>
	/// Guards the one-time lookups, texts and item creation in Init.
	/// </summary>
	private bool isNotInitialized = true;

    public override void Init()
    {
        base.Init();

        if (isNotInitialized)
        {
            GameObject gco = GameObject.FindGameObjectWithTag("GameController");
            gc = gco.GetComponent<GameController>();
            am = gco.GetComponent<AudioManager>();
			iapc = gco.GetComponent<IAPController>();

			isNotInitialized = false;

			InitTexts();
			InitStoreItems();

        }

        InitState();
    }

    public void BuyScoreBooster()
    {
        // DebitAmmount gates the purchase: only when it succeeds is one booster credited, the
        // sound played, the buy tracked and the dialog refreshed; otherwise nothing changes.
        if (gc.GetCurrencyController().DebitAmmount(DebitableItem.DebitalbeItemType.COINS, scoreBoostItem.Price.Ammount))
        {
            gc.GetCurrencyController().CreditAmmount(DebitableItem.DebitalbeItemType.SCORE_BOOSTS, 1);
            am.PlayShopBuyItem();
            gc.GetTrackingEngine().ScoreBoostsBought(1);
            InitState();
        }
    }

    public void BuyHeadStart()
    {
        // Same flow as the booster purchase, crediting one head start.
        if (gc.GetCurrencyController().DebitAmmount(DebitableItem.DebitalbeItemType.COINS, headStartItem.Price.Ammount))
        {
            gc.GetCurrencyController().CreditAmmount(DebitableItem.DebitalbeItemType.HEAD_STARTS, 1);
            am.PlayShopBuyItem();
            gc.GetTrackingEngine().HeadStartBought(1);
            InitState();
        }
    }

    /// <summary>
    /// Delegates to the IAP controller; no state refresh happens here.
    /// </summary>
    public void BuyRemoveAds()
    {
        iapc.PurchaseRemoveAds();
    }

    private void InitTexts()
    {
        dialogTitleText.text = Texts.Store;

        scoreBoosterText.text = Texts.ScoreBoosterStore;
        headStartText.text = Texts.HeadStartStore;
        removeAdsText.text = Texts.RemoveAdsStore;
        adsRemovedText.text = Texts.AdsRemovedStore;

		// The price label is set only if IAP is ready at the first Init. InitTexts does not run
		// again, so the label is not filled in later.
		if (iapc.IsInitialized)
		{
			removeAdsPriceText.text = iapc.RemoveAdsPrice;
		}

    }

    private void InitStoreItems()
    {
        scoreBoostItem = StoreItem.GetStoreItem(StoreItem.StoreItemType.ScoreBooster, gc.GetCurrencyController());
        scoreBoosterPriceText.text = scoreBoostItem.Price.Ammount.ToString();
        
        headStartItem = StoreItem.GetStoreItem(StoreItem.StoreItemType.HeadStart, gc.GetCurrencyController());
        headStartPriceText.text = headStartItem.Price.Ammount.ToString();
        
        // The remove-ads item gets no price label here; its price text comes from IAP in
        // InitTexts.
        removeAdsItem = StoreItem.GetStoreItem(StoreItem.StoreItemType.RemoveAds, gc.GetCurrencyController());
    }

    public void InitState()
    {
        screoBoosterCountText.text = gc.GetCurrencyController().Balance(DebitableItem.DebitalbeItemType.SCORE_BOOSTS) + "";
        headStartCountText.text = gc.GetCurrencyController().Balance(DebitableItem.DebitalbeItemType.HEAD_STARTS) + "";
        // Exactly one of the remove-ads and ads-removed panels is active, chosen by the
        // MustShowAds setting.
        bool adsRem = !gc.Settings.MustShowAds;
		removeAds.SetActive(!adsRem);
		adsRemoved.SetActive(adsRem);

        // Each button is enabled by its item's CanPurchase, re-evaluated on every refresh, so a
        // purchase can disable it.
        scoreBoosterButton.interactable = scoreBoostItem.CanPurchase();
        headStartButton.interactable = headStartItem.CanPurchase();
        removeAdsButton.interactable = removeAdsItem.CanPurchase();

        // This also initializes the footer, which will take care of the rest
        uiController.InitUIButtons();

    }

}
