/*
 * Immutable pair of a currency kind and an amount, set only through the constructor.
 */
using UnityEngine;

public class Price
{

	public enum PriceType{
		Coin,
		Gem,
		RealMoney
	};

	public Price (PriceType type, int ammount)
	{
		Ammount = ammount;
		Type = type;
	}

	public int Ammount{get; private set;}
	public PriceType Type{get; private set;}
}
