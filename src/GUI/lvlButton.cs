/*
 * A level-grid button that loads the scene index LevelSelector assigned to it, after clearing
 * GameData's ShowAdsOnLoad flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GUI
{
    public class lvlButton : MonoBehaviour
    {
        public Image[] starImages;
        public Image lockedImage;
        internal int sceneIndex;
        public void LoadLevel()
        {
            Game.SoundManager.Instance.PlayClick();
            Game.GameData.Instance.ShowAdsOnLoad = false;
            SceneManager.LoadScene(sceneIndex);
        }
    }
}
