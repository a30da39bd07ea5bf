/*
 * Builds the level-selection grid in Awake, one button per level scene that allows the current
 * player mode, and closes the enclosing UIPanel on back. Level index i maps to build index i +
 * nonLevelScenes. Levels, levelNames and levelsSprites are all read at that same i, so each needs
 * at least as many entries as there are level scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GUI
{
    public class LevelSelector : MonoBehaviour
    {
        public bool TwoPlayersMode = false;
        public GameObject buttonPrefab;
        public Scrollbar scroll;
        public Sprite[] levelsSprites;
        public string[] levelNames;
        private GameObject[] lvlButton;
        private Image lvlImage;

        void Awake()
        {
            // Restores normal time, since the result screen can leave timeScale at 0.
            Time.timeScale = 1;
            CreateTableOfLevels();
        }

        void CreateTableOfLevels()
        {
            // Sized for every level scene; slots for levels that the mode filter skips stay null.
            lvlButton = new GameObject[SceneManager.sceneCountInBuildSettings - Game.GameData.Instance.nonLevelScenes];
            for (int i = 0; i < SceneManager.sceneCountInBuildSettings - Game.GameData.Instance.nonLevelScenes; i++)
            {
                if (TwoPlayersMode)
                {
                    if (!Game.GameData.Instance.Levels[i].twoPlayers) continue;
                }
                else
                {
                    if (!Game.GameData.Instance.Levels[i].onePlayer) continue;
                }
                lvlButton[i] = Instantiate(buttonPrefab);
                lvlButton[i].GetComponent<lvlButton>().sceneIndex = i + Game.GameData.Instance.nonLevelScenes;
                lvlButton[i].transform.SetParent(transform);
                lvlButton[i].transform.localScale = Vector3.one;
                lvlButton[i].transform.GetComponent<lvlButton>().sceneIndex = i + Game.GameData.Instance.nonLevelScenes;
                lvlButton[i].GetComponentInChildren<Text>().text = levelNames[i];
                lvlButton[i].GetComponent<Image>().sprite = levelsSprites[i];
                // A locked level gets a button that cannot be clicked and shows its lock image.
                lvlButton[i].GetComponent<Button>().interactable = !Game.GameData.Instance.Levels[i].locked;
                lvlButton[i].GetComponent<lvlButton>().lockedImage.gameObject.SetActive(Game.GameData.Instance.Levels[i].locked);
            }
            scroll.value = 0;
        }

        public void BackClick()
        {
            Game.SoundManager.Instance.PlayClick();
            GetComponentInParent<UIPanel>().Close();
        }
    }
}
