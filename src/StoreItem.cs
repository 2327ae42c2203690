/*
 * Describes a store item as a type plus a fixed price, built only through the GetStoreItem factory
 * because the constructor is private. CanPurchase compares coin or gem prices with the
 * CurrencyController balance. Real-money items instead depend on the IAP controller being
 * initialized and the internet being reachable. Each construction looks up the
 * GameController-tagged object, so that object must exist in the scene.
 */
using UnityEngine;

public class StoreItem
{
	public enum StoreItemType
	{
		ScoreBooster,
		HeadStart,
		RemoveAds
	};

	private const int SCORE_BOOSTER_PRICE = 750;
	private const int HEAD_START_PRICE = 500;
	/// <summary>
	/// CanPurchase never compares this -1 amount with a balance, because RealMoney prices take the
	/// IAP check instead.
	/// </summary>
	private const int REMOVE_ADS_PRICE = -1;
	private CurrencyController cc;
	private IAPController iapc;

	private StoreItem(StoreItemType type, Price price, CurrencyController cc)
	{
		this.Type = type;
		this.Price = price;
		this.cc = cc;
		iapc = GameObject.FindGameObjectWithTag (Tags.GAME_CONTROLLER).GetComponent<IAPController>();
	}

	public Price Price {
		get;
		private set;
	}

	public StoreItemType Type {
		get;
		private set;
	}

	public bool CanPurchase()
	{
		switch(Price.Type)
		{
		case Price.PriceType.Coin:
			return cc.Balance(DebitableItem.DebitalbeItemType.COINS) >= Price.Ammount;
		case Price.PriceType.Gem:
			return cc.Balance(DebitableItem.DebitalbeItemType.GEMS) >= Price.Ammount;			
			case Price.PriceType.RealMoney:
			return iapc.IsInitialized && Utils.IsInternetReachable();
		}
		return false;
	}

	public static StoreItem GetStoreItem(StoreItemType type, CurrencyController cc)
	{
		switch(type)
		{
		case StoreItemType.ScoreBooster:
			return new StoreItem(type, new Price(Price.PriceType.Coin, SCORE_BOOSTER_PRICE), cc);
		case StoreItemType.HeadStart:
			return new StoreItem(type, new Price(Price.PriceType.Coin, HEAD_START_PRICE), cc);
		case StoreItemType.RemoveAds:
			return new StoreItem(type, new Price(Price.PriceType.RealMoney, REMOVE_ADS_PRICE), cc);
		}
		return null;
	}
}
