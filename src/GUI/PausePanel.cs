/*
 * Pause menu inside its parent UIPanel, offering resume, restart, return to menu or level
 * selection, and exit. Restart, ToMenu and SelectLevel follow one pattern: play a click, request
 * an interstitial ad, set timeScale to 1, then load the scene 0.7 seconds later through Invoke.
 * Invoke runs on scaled time, so it would not fire while timeScale is 0.
 */
using UnityEngine;
using Game;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GUI
{
    public class PausePanel : MonoBehaviour
    {
        public UIPanel exitPanel;
        public Button selectLevelButton, toMenuButton;
        private UIPanel parentPanel;
        void Start()
        {
            parentPanel = transform.parent.GetComponent<UIPanel>();
            // Level selection is offered only in solo story play; endless and two-player modes get
            // the menu button instead.
            if (!GameData.Instance.EndlessMode && !GameData.Instance.TwoPlayersMode)
            {
                selectLevelButton.gameObject.SetActive(!GameData.Instance.TwoPlayersMode);
                toMenuButton.gameObject.SetActive(GameData.Instance.TwoPlayersMode);
            }
            else
            {
                selectLevelButton.gameObject.SetActive(false);
                toMenuButton.gameObject.SetActive(true);
            }
        }
        public void Resume()
        {
            SoundManager.Instance.PlayClick();
            Game.LevelManager.Instance.paused = false;
            parentPanel.Close();
        }
        public void Restart()
        {
            SoundManager.Instance.PlayClick();
            Ads.Instance.ShowInterstitialAd(SceneManager.GetActiveScene().buildIndex);
            Time.timeScale = 1;
            Invoke("RestartLevel", 0.7f);
        }
        public void ToMenu()
        {
            SoundManager.Instance.PlayClick();
            GameData.Instance.AutoShowLevelsPanel = false;
            Ads.Instance.ShowInterstitialAd(1);
            Time.timeScale = 1;
            Invoke("GoToMenu", 0.7f);
        }
        public void SelectLevel()
        {
            SoundManager.Instance.PlayClick();
            // Tells the main menu to reopen the level selector when it loads.
            GameData.Instance.AutoShowLevelsPanel = true;
            Ads.Instance.ShowInterstitialAd(1);
            Time.timeScale = 1;
            Invoke("GoToMenu", 0.7f);
        }
        void GoToMenu()
        {
            SceneManager.LoadScene("MainMenu");
        }
        void RestartLevel()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        public void Exit()
        {
            exitPanel.Show();
        }
    }
}
