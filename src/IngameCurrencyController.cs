/*
 * Counts coins and gems for the current run, and NewGame resets both to zero. Coins are only
 * counted here, while gems are also credited at once to the persistent CurrencyController.
 */
using UnityEngine;

public class IngameCurrencyController {
    private CurrencyController cc;

    public int Coins {
        get;
        private set;
    }

    public int Gems {
        get;
        private set;
    }

    public IngameCurrencyController(CurrencyController cc) {
        this.cc = cc;
    }

    public void NewGame() {
        Coins = 0;
        Gems = 0;
    }

    public void CollectCoins(int coins) {
        this.Coins += coins;
    }

    public void CollectGems(int gems = 1) {
        this.Gems += gems;
        cc.CreditAmmount(DebitableItem.DebitalbeItemType.GEMS, gems);        
    }
}
