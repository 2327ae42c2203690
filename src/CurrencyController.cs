/*
 * Holds one DebitableItem for every DebitalbeItemType value and stores the balances as JSON in
 * SecurePlayerPrefs. The constructor creates the entries and then loads them. Stored JSON restores
 * the balances, and with no stored data the player gets the initial 5 gems. Balance, DebitAmmount
 * and CreditAmmount forward to the matching entry. Changes persist only when Save is called.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using SimpleJSON;

public class CurrencyController {
    private const int INITIAL_GEMS_COUNT = 5;
    private const string CURRENCIES = "CURRENCIES";

    private Dictionary<DebitableItem.DebitalbeItemType, DebitableItem> currencies = new Dictionary<DebitableItem.DebitalbeItemType, DebitableItem>();

    public CurrencyController() {
        DebitableItem.DebitalbeItemType[] types = TrackingEngine.GetEnumValues<DebitableItem.DebitalbeItemType>();
        for (int i = 0; i < types.Length; i++) {
            currencies.Add(types[i], new DebitableItem(types[i]));
        }
        Load();        
    }

    /// <summary>
    /// Replaces every entry with a zero-balance item, then grants the initial gems. Nothing is
    /// saved here.
    /// </summary>
    public void Reset() {
        DebitableItem.DebitalbeItemType[] types = TrackingEngine.GetEnumValues<DebitableItem.DebitalbeItemType>();
        for (int i = 0; i < types.Length; i++) {
            currencies[types[i]] = new DebitableItem(types[i]);
        }
        currencies[DebitableItem.DebitalbeItemType.GEMS].CreditAmmount(INITIAL_GEMS_COUNT);
    }

    public int Balance(DebitableItem.DebitalbeItemType type) {
        return currencies[type].Balance;
    }

    public bool DebitAmmount(DebitableItem.DebitalbeItemType type, int ammount = 1) {
        return currencies[type].DebitAmmount(ammount);
    }

    public void CreditAmmount(DebitableItem.DebitalbeItemType type, int ammount = 1) {
        currencies[type].CreditAmmount(ammount);
    }

    private string ToJson() {
        StringBuilder sb = new StringBuilder();
        sb.Append("{");
        DebitableItem.DebitalbeItemType[] types = TrackingEngine.GetEnumValues<DebitableItem.DebitalbeItemType>();
        for (int i = 0; i < types.Length; i++) {
            // Produces output such as {"COINS":"10","GEMS":"5",...}, with each balance written as
            // a quoted string.
            sb.Append("\"").Append(types[i].ToString()).Append("\":\"").Append(currencies[types[i]].Balance).Append("\"");
            if (i < types.Length-1) {
                sb.Append(",");
            }
        }
        sb.Append("}");
        return sb.ToString();
    }

    private void Load() {
        string json = SecurePlayerPrefs.GetString(CURRENCIES); 
        // An empty stored string counts as a first launch.
        if (0 < json.Length) {
            FromJson(json);
        }
        else {
           currencies[DebitableItem.DebitalbeItemType.GEMS].CreditAmmount(INITIAL_GEMS_COUNT);
        }    
    }

    private void FromJson(string json) {
        JSONNode n = JSON.Parse(json);
        DebitableItem.DebitalbeItemType[] types = TrackingEngine.GetEnumValues<DebitableItem.DebitalbeItemType>();
        for (int i = 0; i < types.Length; i++) {
            // Each type is read by its enum name, the same key that ToJson writes.
            currencies[types[i]].Init(n[types[i].ToString()]);
        }
    }  

    public void Save() {
        SecurePlayerPrefs.SetString(CURRENCIES, ToJson());        
    }
}
