/*
 * Shows and hides a UI panel either by toggling its GameObject or by sliding its RectTransform.
 * With effect on, Show slides the panel to anchoredPosition zero, and Close slides it back to the
 * position recorded in Awake. With effect off, the panel starts inactive and is only activated and
 * brought to front, or deactivated. Each call first stops running slides, so the latest request
 * wins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GUI
{

    public class UIPanel : MonoBehaviour
    {
        public float effectTime;
        public bool effect = true;
        Vector2 initialPos;
        Vector2 direction;
        float distance;
        RectTransform PanelRect;

        void Awake()
        {
            PanelRect = (RectTransform)transform;
            initialPos = PanelRect.anchoredPosition;
            if (!effect) gameObject.SetActive(false);
        }

        public void Show()
        {
            StopAllCoroutines();
            if (!effect)
            {
                gameObject.SetActive(true);
                transform.SetAsLastSibling();
            }
            else StartCoroutine(MovePanel(Vector2.zero));
            // Sends OnShow to this object and its children; objects without the method are
            // ignored.
            GetComponentInChildren<Component>().BroadcastMessage("OnShow", SendMessageOptions.DontRequireReceiver);
        }

        public void Close()
        {
            StopAllCoroutines();
            if (effect) StartCoroutine(MovePanel(initialPos));
            else gameObject.SetActive(false);
        }

        IEnumerator MovePanel(Vector2 targetPos)
        {
            Vector2 startPos = PanelRect.anchoredPosition;
            direction = targetPos - PanelRect.anchoredPosition;
            distance = (targetPos - PanelRect.anchoredPosition).magnitude;
            float counter = 0;

            while (true)
            {
                // Progress rises by deltaTime/effectTime. With effectTime 0.5 at 60 fps it goes up
                // about 0.033 per frame and reaches 1 in about 30 frames. Lerp clamps overshoot to
                // the target exactly.
                counter += Time.deltaTime * (1 / effectTime);
                PanelRect.anchoredPosition = Vector2.Lerp(startPos, targetPos, counter);
                if (counter >= 1) yield break;
                else yield return null;
            }
        }
    }
}
