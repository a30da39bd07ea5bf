using System;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseManager : MonoBehaviour
{
    /// <summary>
    /// Ad-removal product id. Both store constants have the same value.
    /// </summary>
    public const string pNoAds = "no_ads";
    public const string pNoAdsGooglePlay = "no_ads";

    private static PurchaseManager instance = null;
    public static PurchaseManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(PurchaseManager)) as PurchaseManager;
            return instance;
        }
    }

    /// <summary>
    /// Asks the store for the product. onBought runs only once the store answers paid.
    /// </summary>
    public void BuyNonConsumable(string productId, Action onBought)
    {
        AppStore.Purchase(productId, paid => { if (paid) onBought(); });
    }
}
