/*
 * Handles the start menu buttons. On start it clears both players' hero and weapon choices. Each
 * click plays the click sound, then sets the shared GameData mode flags and either loads a level
 * scene or opens another panel. TwoPlayersPanel decides which saved level Continue loads and
 * whether endless mode is two-player.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GUI
{
    public class StartGamePanel : MonoBehaviour
    {
        public bool TwoPlayersPanel = false;
		public UIPanel LevelSelectPanel; 
		public UIPanel SelectorPanel; 
		
		void Start()
		{
			Game.GameData.Instance.p1Hero = 0;
			Game.GameData.Instance.p2Hero = 0;
			Game.GameData.Instance.p1Weapon = 0;
			Game.GameData.Instance.p2Weapon = 0;    
		}

        public void OnContinueClick()
        {
            Game.SoundManager.Instance.PlayClick();
            if (!this.TwoPlayersPanel)
            {
                // The scene argument combines nonLevelScenes with the saved solo level, so
                // Continue resumes from the current solo level.
                SceneManager.LoadScene(Game.GameData.Instance.nonLevelScenes + Game.GameData.Instance.curSoloLevel);
            } else
            {
                SceneManager.LoadScene(Game.GameData.Instance.nonLevelScenes + Game.GameData.Instance.curTwoPlayersLevel);
            }
			// SceneManager.LoadScene switches scenes only at the end of the frame, so these flag
			// resets still take effect before the level starts.
			Game.GameData.Instance.EndlessMode = false;
			Game.GameData.Instance.TwoPlayersMode = false;
        }
		public void OnLevelSelectClick()
		{
			Game.SoundManager.Instance.PlayClick();
			Game.GameData.Instance.EndlessMode = false;
			Game.GameData.Instance.TwoPlayersMode = false;
			LevelSelectPanel.Show();
		}	
		public void OnEndlessModeClick()
		{
			Game.SoundManager.Instance.PlayClick();
			Game.GameData.Instance.EndlessMode = true;
			// Endless mode is two-player only when this panel is the two-player one.
			Game.GameData.Instance.TwoPlayersMode = TwoPlayersPanel;
			SelectorPanel.Show();
		}		
		public void OnPvPClick()
		{
			Game.SoundManager.Instance.PlayClick();
			Game.GameData.Instance.EndlessMode = false;
			Game.GameData.Instance.TwoPlayersMode = true;
			SelectorPanel.Show();
		}

        public void OnBackClick()
        {

            Game.SoundManager.Instance.PlayClick();
            GetComponent<UIPanel>().Close();
        }
    }


}
