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

        }
        public void checkNoAds()
        {
            gameObject.SetActive(!GameData.Instance.AdsRemoved);
        }
    }
}
