/*
 * Shrinks the button's child Text to 75% scale while pressed and restores full scale on release,
 * through public handlers meant for pointer events.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
public class ButtonEffect : MonoBehaviour
{
    private RectTransform r_tform;
    private Button button;

    void Start()
    {
        r_tform = GetComponentInChildren<Text>().rectTransform;
            button = GetComponent<Button>();
    }

    public void onPointerDown()
    {
        r_tform.localScale = Vector3.one * 0.75f;
    }
        public void onPointerUp()
    {
            r_tform.localScale = Vector3.one;
        }
    }
}
