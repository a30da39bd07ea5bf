/*
 * Fills in the end-of-level screen each time it is enabled, and sends its buttons to the next
 * level, level selection, the menu or a restart. OnEnable writes the result text for endless,
 * two-player or solo play and chooses which navigation buttons show. On a solo win it unlocks the
 * next level, may grant a booster, and saves. The click handlers share one pattern: click sound,
 * interstitial ad request, timeScale back to 1, then a scene load 0.7 seconds later by Invoke.
 * StopTime freezes the game five seconds after the panel appears.
 */
using UnityEngine;
using System.Collections;
using Game;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GUI
{
    public class ResultPanel : MonoBehaviour
    {
        public Text resultText;
        public Button nextButton, selectLevelButton, toMenuButton;

        void OnEnable()
        {
            if (resultText)
            {
                if (GameData.Instance.EndlessMode)
                {
                    EnemiesSpawner spawner = FindObjectOfType<EnemiesSpawner>();
                    // Endless mode reports the wave the spawner reached, appended to the localized
                    // Result word.
                    resultText.text = LocalizationManager.instance.GetWord("Result") + spawner.curWave;
                }
                else if (GameData.Instance.TwoPlayersMode)
                {
                    // In two-player mode isWin means player one won.
                    resultText.text = LevelManager.Instance.isWin ? LocalizationManager.instance.GetWord("Player1Wins") : LocalizationManager.instance.GetWord("Player2Wins");
                }
                else resultText.text = LevelManager.Instance.isWin ? LocalizationManager.instance.GetWord("Win") : LocalizationManager.instance.GetWord("Fail");
            }
            if (LevelManager.Instance.isWin && !GameData.Instance.EndlessMode && !GameData.Instance.TwoPlayersMode)
            {
                selectLevelButton.gameObject.SetActive(true); toMenuButton.gameObject.SetActive(false);
                // The value buildIndex - nonLevelScenes + 1 is the Levels index of the next level.
                // E.g. with 2 non-level scenes, a win in build scene 4 (level index 2) checks
                // Levels[3], which needs Levels.Length above 3.
                if (SceneManager.GetActiveScene().buildIndex - GameData.Instance.nonLevelScenes + 1 < GameData.Instance.Levels.Length)
                {
                    nextButton.gameObject.SetActive(true);
                    // The unlock, curSoloLevel update and reward happen only the first time the
                    // next level is unlocked, so replaying a won level does not repeat them.
                    if (GameData.Instance.Levels[SceneManager.GetActiveScene().buildIndex - GameData.Instance.nonLevelScenes + 1].locked)
                    {
                        GameData.Instance.Levels[SceneManager.GetActiveScene().buildIndex - GameData.Instance.nonLevelScenes + 1].locked = false;
                        GameData.Instance.curSoloLevel = SceneManager.GetActiveScene().buildIndex - GameData.Instance.nonLevelScenes + 1;
                        // Every third unlocked index (3, 6, 9 and so on) grants one booster picked
                        // by Random.Range(0, 3), which returns 0, 1 or 2.
                        if ((SceneManager.GetActiveScene().buildIndex - GameData.Instance.nonLevelScenes + 1) % 3 == 0)
                        {
                            switch (UnityEngine.Random.Range(0, 3))
                            {
                                case 0: GameData.Instance.healBoosters += 1; break;
                                case 1: GameData.Instance.weaponBoosters += 1; break;
                                case 2: GameData.Instance.weaponBoosters += 1; break;
                            }
                        }
                        GameData.Instance.SaveGame();
                    }
                }
            }
            else
            {
                nextButton.gameObject.SetActive(false);
                selectLevelButton.gameObject.SetActive(false); toMenuButton.gameObject.SetActive(true);
            }
            StartCoroutine("StopTime");
        }
        public void onNextClick()
        {
            SoundManager.Instance.PlayClick();
            Ads.Instance.ShowInterstitialAd(SceneManager.GetActiveScene().buildIndex + 1);
            Time.timeScale = 1;
            Invoke("NextLevel", 0.7f);
        }
        public void onLevelsClick()
        {
            SoundManager.Instance.PlayClick();
            GameData.Instance.AutoShowLevelsPanel = true;
            Ads.Instance.ShowInterstitialAd(1);
            Time.timeScale = 1;
            Invoke("ToMenu", 0.7f);
        }
        public void onMenuClick()
        {
            SoundManager.Instance.PlayClick();
            GameData.Instance.AutoShowLevelsPanel = false;
            Ads.Instance.ShowInterstitialAd(1);
            Time.timeScale = 1;
            Invoke("ToMenu", 0.7f);
        }
        public void onRestartClick()
        {
            SoundManager.Instance.PlayClick();
            Ads.Instance.ShowInterstitialAd(SceneManager.GetActiveScene().buildIndex);
            Time.timeScale = 1;
            Invoke("Restart", 0.7f);
        }
        void ToMenu()
        {
            SceneManager.LoadScene("MainMenu");
        }
        void Restart()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        void NextLevel()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
        IEnumerator StopTime()
        {
            // Lets the result scene keep running for five seconds before time stops. The click
            // handlers set timeScale back to 1 so their Invoke calls still fire.
            yield return new WaitForSeconds(5f);
            Time.timeScale = 0;
        }
    }
}
