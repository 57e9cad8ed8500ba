/*
 * Toggles the saved blood setting on click, saves it and refreshes the button. The button shows
 * localized "On" or "Off" text on a white or gray image. Start caches the Text and Image before
 * calling SetStatus, because SetStatus needs both.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    public class BloodButton : MonoBehaviour
    {
        Text buttonText;
        Image buttonImage;

        void Start()
        {
            buttonText = GetComponentInChildren<Text>();
            buttonImage = GetComponent<Image>();

            SetStatus();
        }

        public void onBloodButtonClick()
        {
            Game.SoundManager.Instance.PlayClick();

            Game.PlayerData.Instance.blood = !Game.PlayerData.Instance.blood;
            Game.PlayerData.Instance.SaveData();

            SetStatus();
        }

        void SetStatus()
        {
            buttonText.text = Game.PlayerData.Instance.blood ? LocalizationManager.Instance.GetWord("On") : LocalizationManager.Instance.GetWord("Off");

            if(Game.PlayerData.Instance.blood)
            {
                buttonImage.color = Color.white;
            }
            else
            {
                buttonImage.color = Color.gray;
            }
        }
	}
}
