/*
 * Floating text that appears at a world-space collision point, drifts upward on screen and fades
 * out. Start reparents it to the first Canvas found and places it at the screen projection of
 * collisionPoint, using the Camera2DFollow camera. It also schedules the text's destruction after
 * popupTime.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;

namespace GUI
{
    public class Popup : MonoBehaviour
    {
        public Vector3 collisionPoint;
        internal string popupString;
        public float popupTime = 0.6f;
        public float distance = 1f;
        public float speedUp = 1f;

        private RectTransform r_tform;
        private float transparency;
        private float time;
        private float xPos;
        private float yPos;
        private Text text;
        private Vector3 startScreenPoint, endScreenPoint;
        private Camera cam;
        private Canvas canvas;

        void Start()
        {
            text = GetComponent<Text>();
            canvas = FindObjectOfType<Canvas>();
            cam = FindObjectOfType<Camera2DFollow>().GetComponent<Camera>();
            transform.SetParent(canvas.transform);
            GetComponent<Text>().text = popupString;
            r_tform = (RectTransform)transform;
            startScreenPoint = cam.WorldToScreenPoint(collisionPoint);
            r_tform.position = startScreenPoint;
            Destroy(gameObject, popupTime);
        }

        void Update()
        {
            time += Time.deltaTime;
            // The anchor is projected again every frame so the text follows the point as the
            // camera moves. The y position eases toward a point distance pixels above it.
            startScreenPoint = cam.WorldToScreenPoint(collisionPoint);
            endScreenPoint = startScreenPoint + new Vector3(0, distance, 0);
            xPos = startScreenPoint.x;
            yPos = Mathf.Lerp(r_tform.position.y, endScreenPoint.y, Time.deltaTime * speedUp);
            if (xPos <= Screen.width && yPos <= Screen.height && xPos >= 0 && yPos >= 0)
            {
                r_tform.position = new Vector3(xPos, yPos, 0);
            }
            // Alpha falls linearly; e.g. with popupTime 0.6, at time 0.3 it is 1.05 - 0.5 = 0.55.
            transparency = 1.05f - time / popupTime;
            text.color = new Color(text.color.r, text.color.g, text.color.b, transparency);
        }

    }
}
