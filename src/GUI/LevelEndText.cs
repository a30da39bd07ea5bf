/*
 * Shows the end-of-round caption. On start it picks a text color for the background style and a
 * message for the game mode and win flag. Each frame it eases its scale toward zoomFactor, and
 * once there it opens the result panel and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
    public class LevelEndText : MonoBehaviour
    {
        public float showTime = 1f;

        public float zoomFactor = 2;
        public float zoomSpeed = 10;

        Vector2 startSize;
        RectTransform r_tform;

        void Start()
        {
            r_tform = (RectTransform)transform;
            startSize = r_tform.sizeDelta;
            GetComponent<Text>().color = (Game.GameData.Instance.backgroundStyle == 0) ? Color.white : Color.black;

            if (!Game.GameData.Instance.EndlessMode && !Game.GameData.Instance.TwoPlayersMode)
                GetComponent<Text>().text = Game.LevelManager.Instance.isWin ? "Win!" : "Lose!";
            else if (!Game.GameData.Instance.EndlessMode && Game.GameData.Instance.TwoPlayersMode)
                GetComponent<Text>().text = Game.LevelManager.Instance.isWin ? "Player 1 wins!" : "Player 2 wins!";
            else if (Game.GameData.Instance.EndlessMode)
                GetComponent<Text>().text = "You died!";
        }

        void Update()
        {
            // Lerp closes a fraction deltaTime * zoomSpeed of the remaining gap each frame. At
            // zoomSpeed 10 and 60 fps, about a sixth of the gap closes per frame.
            r_tform.localScale = Vector3.Lerp(r_tform.localScale, Vector3.one * zoomFactor, Time.deltaTime * zoomSpeed);
            // Unity's Vector3 equality allows a tiny difference, so the easing, which never lands
            // exactly on the target, still ends here.
            if (r_tform.localScale == Vector3.one * zoomFactor)
            {
                Game.LevelManager.Instance.resultPanel.Show();
                Destroy(gameObject);
            }
        }
    }
}
