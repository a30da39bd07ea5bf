/*
 * Cycles a setting through localized option labels with left and right buttons, wrapping at both
 * ends. The curOption setter does the wrapping and updates the label. The click handlers then map
 * option 1 to off and any other index to on for music or sound; music also refreshes its volume
 * and playback. The joystick type changes only the label here. Start shows the label for the
 * current option, which begins at 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
    public class Tumbler : MonoBehaviour
    {
        public enum TumblerTypes
        {
            musicTumbler,
            soundTumbler,
            joystickTumbler
        }
        public string[] localeStrings;               //Locale string for TV values
        public Text text;   //Text element of TV
        public TumblerTypes tumblerType;

        int CurOption;                               // Current Value
        public int curOption
        {
            get
            {
                return CurOption;
            }
            set
            {
                CurOption = value;
                // Wrapping reassigns through the property itself. With three strings, -1 becomes 2
                // and 3 becomes 0, and the nested call also sets the label. localeStrings must be
                // non-empty.
                if (curOption < 0) curOption = localeStrings.Length - 1;                    //Loop if reach first of last option
                if (curOption > localeStrings.Length - 1) curOption = 0;
                text.text = LocalizationManager.instance.GetWord(localeStrings[curOption]); //Set new text
            }
        }

        public void Start()
        {
            text.text = LocalizationManager.instance.GetWord(localeStrings[curOption]);
        }

        public void OnLeftClick()
        {
            Game.SoundManager.Instance.PlayClick();
            curOption--;
            if (tumblerType == TumblerTypes.musicTumbler)
            {
                // Option index 1 means off; volume and playback are updated right away to follow
                // the new flag.
                Game.GameData.Instance.Music = curOption == 1 ? false : true;
                Game.MusicManager.Instance.SetVolume();
                Game.MusicManager.Instance.PlayAudio();
            }
            if (tumblerType == TumblerTypes.soundTumbler)
            {
                Game.GameData.Instance.Sound = curOption == 1 ? false : true;
            }
        }
        public void OnRightClick()
        {
            Game.SoundManager.Instance.PlayClick();
            curOption++;

            if (tumblerType == TumblerTypes.musicTumbler)
            {
                Game.GameData.Instance.Music = curOption == 1 ? false : true;
                Game.MusicManager.Instance.SetVolume();
                Game.MusicManager.Instance.PlayAudio();
            }
            if (tumblerType == TumblerTypes.soundTumbler)
            {
                Game.GameData.Instance.Sound = curOption == 1 ? false : true;
            }
        }

    }

}
