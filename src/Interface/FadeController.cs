/*
 * Fades a full-screen Image in or out by changing only its alpha and keeping its colour channels,
 * and reloads the active scene after a fade-out. DemoVehicle starts SmoothFade(false) when a scene
 * opens and SmoothFade(true) to restart it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Interface
{
    public class FadeController : MonoBehaviour
    {
        // Fade image
        Image AlphaImage;

        private void Awake()
        {
            AlphaImage = GetComponent<Image>();
        }

        // Fade animatoin
        public IEnumerator SmoothFade(bool restart)
        {
            if (restart)
            {
                // Alpha climbs by 0.5 per scaled second from 0, so the fade-out takes about two
                // seconds before the reload, and longer during slow motion.
                AlphaImage.color = new Color(AlphaImage.color.r, AlphaImage.color.g, AlphaImage.color.b, 0);
                while (AlphaImage.color.a <= 1)
                {
                    AlphaImage.color = new Color(AlphaImage.color.r, AlphaImage.color.g, AlphaImage.color.b, AlphaImage.color.a + 0.5f * Time.deltaTime);
                    yield return new WaitForEndOfFrame();
                }
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
            else
            {
                // The fade-in starts fully opaque and drops at the same rate until alpha goes
                // below 0.
                AlphaImage.color = new Color(AlphaImage.color.r, AlphaImage.color.g, AlphaImage.color.b, 1);
                while (AlphaImage.color.a >= 0)
                {
                    AlphaImage.color = new Color(AlphaImage.color.r, AlphaImage.color.g, AlphaImage.color.b, AlphaImage.color.a - 0.5f * Time.deltaTime);
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }
}
