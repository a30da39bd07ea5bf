/*
 * Lets the player pick one of three background styles, highlighting the selected button's text.
 * The buttons array is indexed by GameData.backgroundStyle, so it needs entries for styles 0 to 2
 * in that order. A theme click first turns the old button's text black, then changes the style and
 * highlights the new button. Back saves the game and closes the parent panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
    public class StylePanel : MonoBehaviour
    {
        public Button[] buttons;


        // Use this for initialization
        void Start()
        {
            SetPointer();
        }

        /// <summary>
        /// Restores the highlight after a scene load, because the style may have changed elsewhere.
        /// </summary>
        void OnLevelWasLoaded()
        {
            SetPointer();
        }
        void SetPointer()
        {
            buttons[Game.GameData.Instance.backgroundStyle].GetComponentInChildren<Text>().color = new Color32 (120, 150, 180,255);
        }

        public void OnClassicThemeClick()
        {
            Game.SoundManager.Instance.PlayClick();
            // The old button is reset while backgroundStyle still points at it; otherwise two
            // buttons would stay highlighted.
            buttons[Game.GameData.Instance.backgroundStyle].GetComponentInChildren<Text>().color = Color.black;
            Game.GameData.Instance.backgroundStyle = 0;
            SetPointer();
        }
        public void OnWhiteThemeClick()
        {
            Game.SoundManager.Instance.PlayClick();
            buttons[Game.GameData.Instance.backgroundStyle].GetComponentInChildren<Text>().color = Color.black;
            Game.GameData.Instance.backgroundStyle = 1;
            SetPointer();
        }
        public void OnColorThemeClick()
        {
            buttons[Game.GameData.Instance.backgroundStyle].GetComponentInChildren<Text>().color = Color.black;
            Game.GameData.Instance.backgroundStyle = 2;
            SetPointer();
        }


        public void OnBackClick()
        {
            // Saving before closing keeps the chosen style across sessions.
            Game.GameData.Instance.SaveGame();
            Game.SoundManager.Instance.PlayClick();
            GetComponentInParent<UIPanel>().Close();
        }
    }


}
