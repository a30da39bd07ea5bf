/*
 * Sets the child Text to the localized word for Key on Start and whenever RefreshString is called,
 * for example after a language change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
    public class LocaleString : MonoBehaviour
    {
        public string Key; // ключ, по которому выводится значение 
        void Start()
        {
            RefreshString();
        }
        public void RefreshString()
        {
            GetComponentInChildren<Text>().text = LocalizationManager.instance.GetWord(Key);
        }
    }
}
