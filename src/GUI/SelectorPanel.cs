/*
 * Hero and weapon selection screen for endless and player-versus-player modes. OnStartClick copies
 * each selector's curItem into GameData's player hero and weapon fields, then loads the scene that
 * matches the EndlessMode and TwoPlayersMode flags. OnShow points the caption at the Endless or
 * PvP key. OnItemChanged, sent up by child Selectors, keeps both players from choosing the same
 * hero.
 */
using UnityEngine;
using Game;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GUI
{
    public class SelectorPanel : MonoBehaviour
    {
        public Text caption;
        public Selector P1HeroSelector;
        public Selector P1WeaponSelector;
        public Selector P2HeroSelector;
        public Selector P2WeaponSelector;


        public void OnStartClick()
        {
            // Solo story mode, with neither flag set, has no branch here, so a click then does
            // nothing.
            if (GameData.Instance.EndlessMode && GameData.Instance.TwoPlayersMode)
            {
                StartTwoPlayersEndless();
            }
            else if (GameData.Instance.EndlessMode && !GameData.Instance.TwoPlayersMode)
            {
                StartSoloEndless();
            }
            else if (!GameData.Instance.EndlessMode && GameData.Instance.TwoPlayersMode)
            {
                StartPVP();
            }
        }
        public void OnShow()
        {
            if (GameData.Instance.EndlessMode)
            {
                // Changing Key alone leaves the text as it was; the RefreshString call below
                // applies it.
                caption.transform.GetComponent<LocaleString>().Key = "Endless";
            }
            else
            {
                caption.transform.GetComponent<LocaleString>().Key = "PvP";
            }
            caption.transform.GetComponent<LocaleString>().RefreshString();
        }

        public void OnItemChanged()
        {
            // Hero index 0 may be shared by both players, but any other match moves player two to
            // the next hero. NextItem sends OnItemChanged again, so this check runs again whenever
            // this panel receives that message.
            if (P2HeroSelector != null && P1HeroSelector.curItem == P2HeroSelector.curItem && P1HeroSelector.curItem != 0)
            {
                P2HeroSelector.NextItem();
            }
        }

        public void OnBackClick()
        {
            SoundManager.Instance.PlayClick();
            GetComponent<UIPanel>().Close();
        }

        void StartSoloEndless()
        {
            GameData.Instance.p1Hero = P1HeroSelector.curItem;
            GameData.Instance.p1Weapon = P1WeaponSelector.curItem;
            SceneManager.LoadScene("EndlessModeLevelSolo");
        }

        void StartTwoPlayersEndless()
        {
            GameData.Instance.p1Hero = P1HeroSelector.curItem;
            GameData.Instance.p1Weapon = P1WeaponSelector.curItem;
            GameData.Instance.p2Hero = P2HeroSelector.curItem;
            GameData.Instance.p2Weapon = P2WeaponSelector.curItem;
            SceneManager.LoadScene("EndlessModeLevelTwoPlayers");
        }

        void StartPVP()
        {
            GameData.Instance.p1Hero = P1HeroSelector.curItem;
            GameData.Instance.p1Weapon = P1WeaponSelector.curItem;
            GameData.Instance.p2Hero = P2HeroSelector.curItem;
            GameData.Instance.p2Weapon = P2WeaponSelector.curItem;
            SceneManager.LoadScene("PlayerVsPlayer");
        }
    }
}
