/*
 * Main menu controller that opens the various UIPanels from button clicks, playing a click sound
 * for every button except exit. Pressing Escape opens the exit panel, checked in Update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
    public class MainMenu : MonoBehaviour
    {
        public UIPanel _1PlayerPanel;
        public UIPanel _2PlayersPanel;
        public UIPanel optionsPanel;
        public UIPanel stylePanel;
        public UIPanel levelSelectPanel;
        public UIPanel exitPanel;
        void Start()
        {
            // When AutoShowLevelsPanel is set on return from a level, the menu reopens the
            // player-mode panel that matches TwoPlayersMode and then the level selector on top of
            // it. The player lands back on level selection.
            if (Game.GameData.Instance.AutoShowLevelsPanel)
            {
                if (!Game.GameData.Instance.TwoPlayersMode)
                     _1PlayerPanel.Show();
                else
                   _2PlayersPanel.Show();
                levelSelectPanel.Show();
            }
        }
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                exitPanel.Show();
            }
        }
        public void _1PlayerClick()
        {
            Game.SoundManager.Instance.PlayClick();
            _1PlayerPanel.Show();
        }
        public void _2PlayerClick()
        {
            Game.SoundManager.Instance.PlayClick();
            _2PlayersPanel.Show();
        }
        public void optionsPanelClick()
        {
            Game.SoundManager.Instance.PlayClick();
            optionsPanel.Show();
        }
        public void stylePanelClick()
        {
            Game.SoundManager.Instance.PlayClick();
            stylePanel.Show();
        }
        public void ExitClick()
        {
            exitPanel.Show();
        }
    }
}
