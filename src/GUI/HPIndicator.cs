/*
 * Shows health as the fill of the first child's Image. hpvalue stores the value, clamping
 * negatives to zero, and writes it to the fill; color tints that Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
    public class HPIndicator : MonoBehaviour
    {
        private Image HPImage;
        private float HPValue;
        private Color _color;

        void Awake()
        {
            HPImage = transform.GetChild(0).GetComponent<Image>();
        }

        /// <summary>
        /// The value is used directly as fillAmount, so it is a 0–1 fraction. Values above 1 are
        /// stored as given.
        /// </summary>
        public float hpvalue
        {
            set
            {
                HPValue = value;
                if (HPValue < 0)
                    HPValue = 0;

                if (HPImage)
                    HPImage.fillAmount = HPValue;
            }
            get
            {
                return HPValue;
            }
        }

        public Color color
        {
            get { return _color; }
            set
            {
                _color = value;
                HPImage.color = _color;
            }
        }
    }
}
