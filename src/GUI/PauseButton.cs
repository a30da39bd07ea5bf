/*
 * Pauses the level through LevelManager's paused flag, either from the button or when Escape is
 * pressed.
 */
using UnityEngine;

namespace GUI
{
    public class PauseButton : MonoBehaviour
    {

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Pause();
            }
        }
        public void Pause()
        {
            Game.LevelManager.Instance.paused = true;
        }
    }
}
