using UnityEngine;
using UnityEngine.SceneManagement;

namespace GUI
{
    public class NextButton : MonoBehaviour
    {
        public void LoadNextLevel()
        {
            Game.SoundManager.Instance.PlayClick();
            if (SceneManager.GetActiveScene().buildIndex <= SceneManager.sceneCountInBuildSettings - Game.GameData.Instance.nonLevelScenes)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
                Game.LevelManager.Instance.paused = false;
            }
            else
            {
                SceneManager.LoadScene(2);
                Game.LevelManager.Instance.paused = false;
            }
        }
    }
}
