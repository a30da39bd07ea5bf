/*
 * Loads the scene named MainMenu when the button is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GUI
{
    public class MenuButton : MonoBehaviour
    {
        public void BackToMenu()
        {
            SceneManager.LoadScene("MainMenu");
        }
    }
}
