/*
 * Settings panel whose tumblers hold the music, sound and joystick-side options. Option 0 means on
 * for music and sound, while option 1 means the joystick is on the left. OnBackClick writes the
 * choices into GameData, saves and closes the panel. OnLevelWasLoaded sets the tumblers back from
 * GameData, and the other two handlers open external pages.
 */
using UnityEngine;
using Game;
using UnityEngine.UI;

namespace GUI
{
    public class SettingsPanel : MonoBehaviour
    {
        public Tumbler musicTumbler;
        public Tumbler soundTumbler;
        public Tumbler joystickTumbler;
        public Button backButton;
        public void OnBackClick()
        {
            GameData.Instance.Music = musicTumbler.curOption == 1 ? false : true;
            GameData.Instance.Sound = soundTumbler.curOption == 1 ? false : true;
            GameData.Instance.joyOnLeft = joystickTumbler.curOption == 1 ? true : false;
            GameData.Instance.SaveGame();
            SoundManager.Instance.PlayClick();

            GetComponentInParent<UIPanel>().Close();
        }
        public void OnLikeClick()
        {
            Application.OpenURL("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
        }
        public void OnFBClick()
        {
            Application.OpenURL("https://m.facebook.com/groups/YOUR_GROUP_ID/");
        }
        void OnLevelWasLoaded()
        {
            musicTumbler.curOption = GameData.Instance.Music ? 0 : 1;
            soundTumbler.curOption = GameData.Instance.Sound ? 0 : 1;
            joystickTumbler.curOption = GameData.Instance.joyOnLeft ? 1 : 0;
        }
    }
}
