/*
 * Shows a value as the fill of this object's Image and as text in a child Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    public class BarIndicator : MonoBehaviour
    {
        public float value
        {
            get
            {
                return Value;
            }
            set
            {
                Value = value;
                // The 0.05 floor keeps a sliver visible at zero: a value of 0 out of 100 still
                // fills 5%.
                indicatorImage.fillAmount = Mathf.Clamp(value / maxValue, 0.05f, 1f);
                valueText.text = value.ToString();
            }
        }

        public float minValue;
        public float maxValue;

        float Value;

        Image indicatorImage;
        Text valueText;

        void Awake()
        {
            indicatorImage = GetComponent<Image>();
            valueText = GetComponentInChildren<Text>();
        }
	}
}
