/*
 * Reloads the active scene, clears LevelManager's paused and completed flags, and restores
 * timeScale to 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GUI
{
    public class Restart : MonoBehaviour
    {
        public void RestartLevel()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            Game.LevelManager.Instance.paused = false;
            Game.LevelManager.Instance.completed = false;
            Time.timeScale = 1;
        }
    }
}
