/*
 * Shows a remotely loaded image as a button that opens a remotely loaded link. Start hides the
 * Image and runs two separate downloads. LoadImage turns the fetched texture into a centered
 * sprite and shows it, or deactivates the whole object on error. LoadLink stores the response text
 * as the address that OnClick opens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace GUI
{
    public class LinkButton : MonoBehaviour
    {
        public string imageURL;
        public string linkURL;
        private string loadedLink;
        private Image image;

        void Start()
        {
            image = GetComponent<Image>();
            image.enabled = false;
            StartCoroutine(LoadImage());
            StartCoroutine(LoadLink());
        }

        public void OnClick()
        {
            // A click does nothing before the link download finishes or when the response is
            // empty.
            if (!string.IsNullOrEmpty(loadedLink))
                Application.OpenURL(loadedLink);
        }

        IEnumerator LoadImage()
        {
            WWW www = new WWW(imageURL);
            yield return www;
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                Texture2D texture = www.texture;
                if (texture != null)
                {
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
                    image.enabled = true;
                    image.sprite = sprite;
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        IEnumerator LoadLink()
        {
            WWW www = new WWW(linkURL);
            yield return www;
            loadedLink = www.text;
        }
    }
}
