/*
 * Runs a one-time tutorial hand when a vehicle enters this trigger while the saved tutor flag is
 * set. It freezes time and mutes audio, then slides the hand toward endPos. Afterwards it restores
 * time and the saved sound setting.
 */
using UnityEngine;
using System.Collections;

namespace Game
{
    public class Tutor : MonoBehaviour
    {
        [SerializeField]
        private Vector3 endPos;
        [SerializeField]
        private Transform hand;
        private bool activated;

        [SerializeField]
        private float speed = 10;

        void Start()
        {
            hand.gameObject.SetActive(false);
        }

        void OnTriggerEnter2D(Collider2D col)
        {
            if (LevelManager.Instance.gameOver) return;

            if(col.CompareTag("Vehicle") && !activated && PlayerData.Instance.tutor)
            {
                activated = true;
                // The flag is cleared and saved at once, so the tutorial does not run again in
                // later sessions.
                PlayerData.Instance.tutor = false;
                PlayerData.Instance.SaveData();

                hand.gameObject.SetActive(true);
                AudioListener.volume = 0;
                StartCoroutine("MoveHand");
                Time.timeScale = 0;
            }
        }

        IEnumerator MoveHand()
        {
            while (true)
            {
                // Unscaled time and a realtime wait are used because timeScale is 0 here, so
                // scaled waits would never end.
                hand.position = Vector3.MoveTowards(hand.position, endPos, Time.fixedUnscaledDeltaTime * speed);
                // Only the x gap is checked, so endPos must lie to the right of the hand;
                // otherwise the loop stops at once.
                if (endPos.x - hand.position.x < 0.1f)
                {
                    break;
                }

                yield return new WaitForSecondsRealtime(Time.fixedUnscaledDeltaTime);
            }

            Time.timeScale = 1;
            AudioListener.volume = PlayerData.Instance.sound ? 1 : 0;
            hand.gameObject.SetActive(false);
        }
	}
}
