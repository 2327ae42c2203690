/*
 * A single currency balance with its type. A debit succeeds only when the balance covers the
 * amount; otherwise the balance stays unchanged and the call returns false.
 */
using UnityEngine;
using SimpleJSON;

public class DebitableItem {
    public int Balance {
        get;
        private set;
    }

    public DebitalbeItemType Type {
        get;
        private set;
    }

    public DebitableItem(DebitalbeItemType type) {
        this.Type = type;
    }	
    
    public enum DebitalbeItemType {
        COINS,
        GEMS,
        SCORE_BOOSTS,
        HEAD_STARTS
    }

    /// <summary>
    /// For example, debiting 5 from a balance of 3 returns false and leaves the balance at 3.
    /// </summary>
    public bool DebitAmmount(int ammount) {
        if (ammount <= Balance) {
            Balance -= ammount;
            return true;
        }
        return false;
    }

    public void CreditAmmount(int ammount) {
        Balance += ammount;
    }

    public void Init (JSONNode n) {
        Balance = n.AsInt;        
    }    
}
