/*
 * Holds one cross-promotion entry read from a JSON node: its weight, bundle id and description,
 * plus two store URLs that are filled in afterwards.
 */
using UnityEngine;
using SimpleJSON;

public class HouseAd {

    public HouseAd(JSONNode node) {
        Prob = node["prob"].AsFloat;
        BundleId = node["bundleId"].Value;
        Description = node["description"].Value;
    }

    public float Prob { get; set; }

    public string BundleId { get; private set; }

    public string Description { get; private set; }

    public string StoreURLExit { get; set; }

    public string StoreURLInt { get; set; }
}
