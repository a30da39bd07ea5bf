/*
 * A remove-ads button whose sprite matches the background style and which hides itself once ads
 * are removed. A click asks PurchaseManager for the non-consumable purchase. The success callback
 * sets AdsRemoved, saves, and reruns checkNoAds to deactivate the button.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;
namespace GUI
{
    public class NoAdsButton : MonoBehaviour
    {
        public Sprite onBlackSprite;
        public Sprite onWhiteSprite;
        void Start()
        {
            GetComponent<Image>().sprite = GameData.Instance.backgroundStyle == 0 ? onBlackSprite : onWhiteSprite;
            checkNoAds();
        }
        public void NoAdsClick()
        {
            PurchaseManager.Instance.BuyNonConsumable(PurchaseManager.pNoAds, OnNoAdsBought);
        }
        void OnNoAdsBought()
        {
            GameData.Instance.AdsRemoved = true;
            GameData.Instance.SaveGame();
            checkNoAds();
        }
        public void checkNoAds()
        {
            gameObject.SetActive(!GameData.Instance.AdsRemoved);
        }
    }
}
