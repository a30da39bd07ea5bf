/*
 * Shows a localized "Level N" caption, where N is the active build index minus nonLevelScenes plus
 * one, so the first level scene reads 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GUI
{
    public class LevelPanel : MonoBehaviour
    {
        Text TextField;
        void Start()
        {
            TextField = GetComponentInChildren<Text>();
            TextField.text = LocalizationManager.instance.GetWord("Level") + " " + (SceneManager.GetActiveScene().buildIndex - Game.GameData.Instance.nonLevelScenes + 1).ToString();
        }
    }
}
