/*
 * Cycles the game language through the tags held by LocalizationManager, then refreshes every
 * cached LocaleString, reruns Start on each Tumbler under the same root, and rewrites this
 * button's caption. Awake caches the LocaleString list and finds the position of the current
 * language in the tags array. ChangeLanguage advances that position and starts ChangeStrings,
 * which waits for the end of the frame before the texts are read again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

namespace GUI
{
    public class LanguageButton : MonoBehaviour
    {
        /// <summary>
        /// Filled once in Awake, so only LocaleStrings that exist at that point are refreshed on a
        /// language change.
        /// </summary>
        private LocaleString[] ls;
        private int curLang;
        void Awake()
        {
            ls = transform.root.GetComponentsInChildren<LocaleString>();
            curLang = Array.IndexOf(LocalizationManager.instance.tags, LocalizationManager.instance.GetLang());
        }
        void Start()
        {
            GetComponentInChildren<Text>().text = LocalizationManager.instance.GetWord("Language") + ": " + LocalizationManager.instance.GetWord("LocLang");
        }
        public void ChangeLanguage()
        {
            curLang++;
            // Wraps to the first tag; e.g. with three tags, index 2 becomes 3 and is reset to 0.
            if (curLang == LocalizationManager.instance.tags.Length) curLang = 0;
            LocalizationManager.instance.SetLang(LocalizationManager.instance.tags[curLang]);
            StartCoroutine("ChangeStrings");
        }
        IEnumerator ChangeStrings()
        {
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < ls.Length; i++)
            {
                ls[i].RefreshString();
            }
            foreach (Tumbler tumbler in transform.root.GetComponentsInChildren<Tumbler>())
                tumbler.Start();
            GetComponentInChildren<Text>().text = LocalizationManager.instance.GetWord("Language") + ": " + LocalizationManager.instance.GetWord("LocLang");
        }
    }
}
