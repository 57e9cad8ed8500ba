using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    public class ConfirmPanel : UIPanel
    {
        [HideInInspector]
        public int cost;

        [SerializeField]
        private Button YesButton;

        public override void Show()
        {
            Game.SoundManager.Instance.PlayClick();
            base.Show();
            // The Yes button shows only when coins cover cost, so set cost before calling Show.
            YesButton.gameObject.SetActive(cost <= Game.PlayerData.Instance.coins);
        }

        public override void Close()
        {
            Game.SoundManager.Instance.PlayClick();
            base.Close();
        }
	}
}
