/*
 * Loads the scene after the active one and unpauses the level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GUI
{
    public class NextButton : MonoBehaviour
    {
        public void LoadNextLevel()
        {
            Game.SoundManager.Instance.PlayClick();
            // Past the last scene in build settings it wraps to the first level scene, whose build
            // index equals nonLevelScenes.
            if (SceneManager.GetActiveScene().buildIndex + 1 < SceneManager.sceneCountInBuildSettings)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
                Game.LevelManager.Instance.paused = false;
            }
            else
            {
                SceneManager.LoadScene(Game.GameData.Instance.nonLevelScenes);
                Game.LevelManager.Instance.paused = false;
            }
        }
    }
}
