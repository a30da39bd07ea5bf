/*
 * Cycles through a looping list of sprites and animates each change. The shown image slides
 * sideways, shrinks and fades over 0.2 seconds, then snaps back to the center with the new sprite.
 * NextItem and PrevItem wrap curItem around the sprites array and restart the Transition
 * coroutine. They then send OnItemChanged to the parent object, which SelectorPanel uses to keep
 * the heroes distinct.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace GUI
{
    public class Selector : MonoBehaviour
    {

        public Sprite[] sprites;
        internal int curItem;
        internal int prevItem;
        internal int nextItem;
        private Image itemImage;
        private Vector2 initialPos;
        private Vector2 direction;
        private float distance;
        private RectTransform imageRect;

        void Start()
        {
            curItem = 0;
            itemImage = transform.Find("CurItem").GetComponent<Image>();
            imageRect = (RectTransform)itemImage.transform;
            // prevItem and nextItem are set only here, from index 0 with wrap-around; e.g. with 4
            // sprites they are 3 and 1.
            prevItem = curItem - 1;
            if (prevItem < 0) prevItem = sprites.Length - 1;
            nextItem = curItem + 1;
            if (nextItem > sprites.Length - 1) nextItem = 0;
            itemImage.sprite = sprites[curItem];
        }
        public void NextItem()
        {
            curItem++;
            if (curItem > sprites.Length - 1) curItem = 0;
            // Stopping first keeps rapid clicks from running two animations on one image. The
            // restarted animation begins from wherever the image was left.
            StopCoroutine("Transition");
            StartCoroutine("Transition", new Vector2(-160, 0));
            transform.parent.SendMessage("OnItemChanged", SendMessageOptions.DontRequireReceiver);
        }
        public void PrevItem()
        {
            curItem--;
            if (curItem < 0) curItem = sprites.Length - 1;
            StopCoroutine("Transition");
            StartCoroutine("Transition", new Vector2(160, 0));
            transform.parent.SendMessage("OnItemChanged", SendMessageOptions.DontRequireReceiver);
        }
        IEnumerator Transition(Vector2 targetPos)
        {
            Vector2 startPos = imageRect.anchoredPosition;
            direction = targetPos - imageRect.anchoredPosition;
            distance = (targetPos - imageRect.anchoredPosition).magnitude;
            float counter = 0;
            while (true)
            {
                // The counter reaches 1 after 0.2 seconds of scaled time. At a counter of 0.5 the
                // image is halfway to the target, at scale 0.625 and alpha 0.5.
                counter += Time.deltaTime / 0.2f;
                imageRect.anchoredPosition = Vector2.Lerp(startPos, targetPos, counter);
                imageRect.localScale = new Vector2(1 - counter * 0.75f, 1 - counter * 0.75f);
                itemImage.color = new Color(itemImage.color.r, itemImage.color.g, itemImage.color.b, 1 - counter);
                if (counter >= 1)
                {
                    imageRect.anchoredPosition = Vector2.zero;
                    imageRect.localScale = Vector2.one;
                    itemImage.color = new Color(itemImage.color.r, itemImage.color.g, itemImage.color.b, 1f);
                    itemImage.sprite = sprites[curItem];
                    yield break;
                }
                yield return null;
            }

        }
    }
}
