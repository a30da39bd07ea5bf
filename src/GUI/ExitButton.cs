/*
 * Opens the exit panel whenever Escape, which is also the Android back key, is pressed.
 */
using UnityEngine;

namespace GUI
{
public class ExitButton : MonoBehaviour
{
    public UIPanel exitPanel;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        exitPanel.Show();
    }
}
}
