/*
 * Slides a RectTransform toward a target position over frames. After a short delay, each frame
 * moves every axis by the fraction moveSpeed of its remaining gap, so with the default of 1 the
 * panel reaches the target on the first step. The loop ends when Unity's vector comparison treats
 * the position as equal to the target.
 */
using UnityEngine;
using System.Collections;

namespace GUI
{
    public class PanelEffect : MonoBehaviour
    {
        RectTransform panel_tform;
        public float moveSpeed = 1f;

        void Awake()
        {
            panel_tform = GetComponent<RectTransform>();
        }

        public void ActivateEffect(Vector3 targetPosition)
        {
            StartCoroutine(MovePanel(targetPosition, moveSpeed));
        }

        IEnumerator MovePanel(Vector3 pos, float speed)
        {
            yield return new WaitForSeconds(0.01f);
            while (panel_tform.position != pos)
            {
                panel_tform.position = new Vector3(Mathf.Lerp(panel_tform.position.x, pos.x, speed), Mathf.Lerp(panel_tform.position.y, pos.y, speed), Mathf.Lerp(panel_tform.position.z, pos.z, speed));
                Debug.Log(panel_tform.position);
                yield return null;
            }
        }
    }
}
