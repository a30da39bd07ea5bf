/*
 * Marks a collider as a damageable body part. It forwards damage to the StickMan at its root and
 * flashes the part's sprite and line red. It then fades them back to the color the sprite had at
 * start.
 */
using System.Collections;
using UnityEngine;

namespace Game
{
    public class DamageReceiver : MonoBehaviour
    {
        public enum elements
        {
            head,
            torso,
            hand,
            leg
        }

        public bool active = true;
        public bool onlyForSteelArms = false;

        /// <summary>
        /// DamageDealer indexes its multiplier and name tables by this value, so the enum order
        /// matters.
        /// </summary>
        public elements body_part;

        private SpriteRenderer sprite;
        private LineRenderer line;
        private Color partColor;
        private StickMan stickMan;

        void Start()
        {
            if (transform.GetComponent<SpriteRenderer>() != null)
                sprite = transform.GetComponent<SpriteRenderer>();
            if (transform.GetComponent<LineRenderer>() != null)
                line = transform.GetComponent<LineRenderer>();
            if (sprite)
                partColor = sprite.color;

            if (transform.root.GetComponent<StickMan>() != null)
                stickMan = transform.root.GetComponent<StickMan>();
        }

        public void ReceiveDamage(float damage)
        {
            if (stickMan != null)
                stickMan.Hit(damage);

            if (sprite)
                sprite.color = new Color(255, 0, 0); // Red damage effect
            if (line)
                line.SetColors(new Color(255, 0, 0), new Color(255, 0, 0));
            if (sprite)
            {
                // Stopping an earlier fade first keeps two fades from fighting over the color when
                // hits come quickly.
                StopAllCoroutines();
                StartCoroutine(SmoothColor(sprite.color, partColor, 5)); // Fade color back to default
            }
        }

        /// <summary>
        /// With time 5, the fade waits 0.5 s. Then, for about 5 s, it moves the sprite 5 *
        /// deltaTime of the way toward endColor each frame. The line copies the sprite's color, so
        /// a part without a sprite never fades its line.
        /// </summary>
        private IEnumerator SmoothColor(Color startColor, Color endColor, float time)
        {
            yield return new WaitForSeconds(time * 0.1f);
            
            float currTime = 0;

            do
            {
                sprite.color = Color.Lerp(sprite.color, endColor, Time.deltaTime * time);
                if (line)
                    line.SetColors(sprite.color, sprite.color);
                currTime += Time.deltaTime;
                yield return null;
            }
            while (currTime <= time);
    }
    }
}
