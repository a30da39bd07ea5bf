using UnityEngine;
using UnityEngine.UI;

public class PurchaseManager : MonoBehaviour
{
    /// <summary>
    /// Ad-removal product id. Both store constants have the same value.
    /// </summary>
    public const string pNoAds = "no_ads";
    public const string pNoAdsGooglePlay = "no_ads";
}
