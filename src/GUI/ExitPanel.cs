/*
 * Saves game data and then quits the application when Exit is called.
 */
using UnityEngine;
using Game;

namespace GUI
{
public class ExitPanel : MonoBehaviour
{

	public void Exit()
    {
        GameData.Instance.SaveGame();
        Application.Quit();
    }
}
}
