/*
 * Keeps settings and progress in a single object that survives scene loads. Instance finds that
 * object or creates it on demand. On Awake, the first copy loads the encrypted JSON saved in
 * PlayerPrefs and grows the level list if the build has more level scenes. With no save, it builds
 * a fresh list instead. Both paths end by saving.
 */
using Assets.Scripts.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{
    [System.Serializable]
    public class GameData : MonoBehaviour
    {
        private static GameData instance = null;

        public int backgroundStyle;
        public int curSoloLevel;
        public int curTwoPlayersLevel;

        public Level[] Levels;

        public bool Music = true;
        public bool Sound = true;

        public bool joyOnLeft;

        public bool AdsRemoved;

        internal bool TwoPlayersMode;
        internal bool EndlessMode;
        internal bool AutoShowLevelsPanel;
        internal bool ShowAdsOnLoad;

        internal int p1Hero;
        internal int p1Weapon;

        internal int p2Hero;
        internal int p2Weapon;

        internal int healBoosters;
        internal int weaponBoosters;
        internal int powerBoosters;

        /// <summary>
        /// Level count is scenes in build settings minus this, so 15 scenes give 10 levels.
        /// </summary>
        internal int nonLevelScenes = 5;

        public static GameData Instance
        {
            get
            {
                // Searches the scene first and creates a GameData object only when none exists, so
                // reading Instance never returns null.
                if (instance == null)
                    instance = FindObjectOfType(typeof(GameData)) as GameData;
                if (instance == null)
                {
                    GameObject gameData = new GameObject("GameData");
                    instance = gameData.AddComponent(typeof(GameData)) as GameData;
                }
                return instance;
            }
            private set { }
        }

        [System.Serializable]
        public struct Level
        {
            // level name to show in campaign select menu
            public string name;

            public bool locked;

            public bool onePlayer;
            public bool twoPlayers;
        }


        private void Awake()
        {
            DontDestroyOnLoad(this);

            // A copy that arrives with a new scene finds the persistent one and destroys itself
            // before loading anything.
            if (FindObjectsOfType(GetType()).Length > 1)
            {
                Destroy(gameObject);
                return;
            }
                       
            if (LoadGame())
                CheckLevels();
            else
                StartNewGame();
        }

        public void CheckLevels()
        {
		    // If new scene(s) was(were) added later on
            if (Levels.Length < SceneManager.sceneCountInBuildSettings - nonLevelScenes)
            {
                Level[] tempLevs = new Level[SceneManager.sceneCountInBuildSettings - nonLevelScenes];
                System.Array.Copy(Levels, tempLevs, Levels.Length);
                for (int i = Levels.Length; i < SceneManager.sceneCountInBuildSettings - nonLevelScenes; ++i)
                {
                    tempLevs[i].name = "Level" + i.ToString();
                    tempLevs[i].onePlayer = true;
                    tempLevs[i].twoPlayers = true;
                    tempLevs[i].locked = true;
                }

                Levels = new Level[SceneManager.sceneCountInBuildSettings - nonLevelScenes];
                System.Array.Copy(tempLevs, Levels, tempLevs.Length);

                healBoosters = 1;
                weaponBoosters = 1;
                powerBoosters = 1;
            }
            SaveGame();
		}

        public void StartNewGame()
        {
		    Levels = new Level[SceneManager.sceneCountInBuildSettings - nonLevelScenes];
            for (int i = 0; i < Levels.Length; ++i)
            {
                // A fresh array has null names, so every entry gets its defaults here.
                if (Levels[i].name == null)
                {
                    Levels[i].name = "Level" + i.ToString();
                    Levels[i].onePlayer = true;
                    Levels[i].twoPlayers = true;
                    Levels[i].locked = true;
                }
            }
            // Only the first level starts unlocked.
            Levels[0].locked = false;
            healBoosters = 1;
            weaponBoosters = 1;
            powerBoosters = 1;
            SaveGame();
        }

        public bool LoadGame()
        {
            // The Saved key is written by SaveGame and marks that stored data exists.
            if (!PlayerPrefs.HasKey("Saved"))
                return false;

            string data = PlayerPrefs.GetString("GameData");
            string decryptedData = Crypto.Decrypt(data,
                "YOUR_PASSWORD", // password
                "YOUR_SALT",
                "SHA1",
                2,
                "YOUR_INIT_VECTOR",
                256);
            // Fields are overwritten in place on the existing instance, and fields absent from the
            // JSON keep their current values.
            JsonUtility.FromJsonOverwrite(decryptedData, Instance);
            return true;
        }

        public void SaveGame()
        {
            // JsonUtility serializes only the fields it can see, here the public ones.
            string data = JsonUtility.ToJson(Instance);
            string encryptedData = Crypto.Encrypt(data,
                "YOUR_PASSWORD", // password
                "YOUR_SALT",
                "SHA1",
                2,
                "YOUR_INIT_VECTOR",
                256);
            PlayerPrefs.SetString("GameData", encryptedData);
            PlayerPrefs.SetString("Saved", "True");
            // Save writes the changed PlayerPrefs to storage right away instead of waiting for the
            // application to quit.
            PlayerPrefs.Save();
        }
    }
}
