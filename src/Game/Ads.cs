/*
 * Shows interstitial ads through Appodeal from a single persistent object. Start reads the stored
 * GDPR consent, initializes the SDK and registers this object for callbacks. Update counts
 * unscaled idle time outside the main menu, and once it passes 15 seconds it shows an interstitial
 * if one is loaded. Touches reset the count. The shown, closed and clicked callbacks stop or
 * resume counting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System;

namespace Game
{
    public class Ads : MonoBehaviour, IInterstitialAdListener
    {
        private static Ads instance = null;

        public static Ads Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(Ads)) as Ads;
                }
                if (instance == null)
                {
                    GameObject obj = new GameObject("Ads");
                    instance = obj.AddComponent(typeof(Ads)) as Ads;
                    Debug.Log("Could not locate an Ads object. Ads was generated automatically.");
                }
                return instance;
            }

            private set { }
        }


        public float timeSleep;
        private bool countEnabled = true;
        void Start()
        {
            bool consent;
            // GDPR holds 1 or 0 as written by GetCountry. Without the key, consent is treated as
            // given.
            if (PlayerPrefs.HasKey("GDPR"))
                consent = Convert.ToBoolean(PlayerPrefs.GetInt("GDPR"));
            else
                consent = true;
            timeSleep = 0f;

            Appodeal.disableLocationPermissionCheck();
            Appodeal.setTesting(false);
            Appodeal.initialize("YOUR_APPODEAL_APP_KEY", Appodeal.INTERSTITIAL, consent);
            Appodeal.setInterstitialCallbacks(this);
        }
        void Update()
        {
            // Counting is skipped when ads were removed, in the MainMenu scene, or while an ad is
            // on screen.
            if (GameData.Instance.AdsRemoved || SceneManager.GetActiveScene().name == "MainMenu" || !countEnabled)
                return;
            // Unscaled time keeps the timer running even when Time.timeScale is 0.
            timeSleep += Time.unscaledDeltaTime;
            if (timeSleep > 15)
            {
                timeSleep = 0;
                if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
                {
                    Appodeal.show(Appodeal.INTERSTITIAL);
                }
            }
            // Any touch that began, moved or stayed down this frame resets the timer, so ads
            // appear only after roughly 15 seconds without touching.
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
                {
                    timeSleep = 0;
                }
            }
        }
        void Awake()
        {
            // A second Ads object, for example one brought in by reloading a scene, destroys
            // itself so only the first keeps running.
            DontDestroyOnLoad(this);
            if (FindObjectsOfType(GetType()).Length > 1)
            {
                Destroy(gameObject);
            }
        }
        /// <summary>
        /// The scene is loaded only if showing throws, and only for a sceneNum of 0 or more; -1
        /// skips loading.
        /// </summary>
        public void ShowInterstitialAd(int sceneNum)
        {
            try
            {
                    Appodeal.show(Appodeal.INTERSTITIAL);
            }
            catch
            {
                Debug.Log("Failed to Show Interstitial");
                    if (sceneNum > -1) SceneManager.LoadScene(sceneNum);
            }
        }

        #region IInterstitialAdListener implementation
        public void onInterstitialLoaded(bool isPrecache)
        {
        }

        public void onInterstitialFailedToLoad()
        {
        }

        public void onInterstitialShown()
        {
            timeSleep = 0;
            countEnabled = false;
        }

        /// <summary>
        /// Time resumes only if the level is neither paused nor completed.
        /// </summary>
        public void onInterstitialClosed()
        {
            if (!LevelManager.Instance.paused && !LevelManager.Instance.completed)
            {
                Time.timeScale = 1;
            }
            timeSleep = 0;
            countEnabled = true;
        }

        /// <summary>
        /// A click resets the timer and resumes counting, just like closing.
        /// </summary>
        public void onInterstitialClicked()
        {
            timeSleep = 0;
            countEnabled = true;
        }
        #endregion
    }
}
