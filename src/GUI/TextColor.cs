/*
 * On start, colours the attached Text white for background style 0 and black for any other style.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
    public class TextColor : MonoBehaviour
    {

        Text textField;

        void Start()
        {
            textField = GetComponent<Text>();
            textField.color = Game.GameData.Instance.backgroundStyle == 0 ? Color.white : Color.black;
        }
    }
}
