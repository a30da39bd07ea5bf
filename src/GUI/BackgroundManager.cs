/*
 * Sets this object's SpriteRenderer sprite to the Backgrounds entry chosen by the saved background
 * style when the object wakes.
 */
using Game;
using UnityEngine;

namespace GUI
{
public class BackgroundManager : MonoBehaviour
{
    public Sprite[] Backgrounds;
    public int curBackground;

    void Awake()
    {
        if (curBackground >= Backgrounds.Length) curBackground = 0;
        if (Backgrounds!=null) SetBackground();
    }

    void SetBackground()
        {
            curBackground = GameData.Instance.backgroundStyle;
        GetComponent<SpriteRenderer>().sprite = Backgrounds[curBackground];
    }
}
}
