/*
 * Plays a countdown before play starts. Each number scales toward zoomFactor; when it gets there
 * the count drops and the scale snaps back. After the numbers and textOnEnd are shown, it
 * activates LevelManager and destroys itself.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
    public class Counter : MonoBehaviour
    {
        public float zoomSpeed = 10f;
        public float zoomFactor = 3f;
        public int countFrom = 3;
        public string textOnEnd = "GO!";
        private Vector3 startScale;
        private Vector2 startSize;
        private Text counterText;
        private int curCount;
        private RectTransform r_tform;

        void Start()
        {
            // The zoom depends on Time.deltaTime, so a time scale of 0 left from earlier would
            // freeze the countdown.
            Time.timeScale = 1;
            r_tform=(RectTransform)transform;
            startScale = r_tform.localScale;
            counterText = GetComponentInChildren<Text>();
            curCount = countFrom;
            counterText.color = GameData.Instance.backgroundStyle == 0 ? Color.white : Color.black;
        }

        void Update()
        {
            r_tform.localScale = Vector3.Lerp(r_tform.localScale, Vector3.one * zoomFactor, Time.deltaTime * zoomSpeed);

            // Vector3 == compares approximately, so the lerp counts as arrived once it is within a
            // tiny distance of the target.
            if (r_tform.localScale == Vector3.one * zoomFactor)
            {
                curCount--;
                r_tform.localScale = startScale;
            }

            // With countFrom 3 the text reads 3, 2, 1, then GO! at 0. At -1 the level is
            // activated.
            if (curCount > 0)
            {
                counterText.text = curCount.ToString();
            }
            else if (curCount == 0)
            {
                counterText.text = textOnEnd;
            }
            else if (curCount < 0)
            {
                LevelManager.Instance.active = true;
                Destroy(gameObject);
            }
        }
    }
}
