/*
 * Quit panel that pauses the game with timeScale 0 while shown and resumes it on close. Quit ends
 * the analytics session before quitting the application.
 */
using UnityEngine;

namespace Interface
{
    public class ExitPanel : UIPanel
    {
        Animator anim;

        void Awake()
        {
            anim = GetComponent<Animator>();
        }

        public override void Show()
        {
            Time.timeScale = 0;
            base.Show();
            anim.Play("ExitPanel");
        }

        public void Quit()
        {
            FindObjectOfType<GoogleAnalyticsV3>().StopSession();
            Application.Quit();
        }

        public override void Close()
        {
            Time.timeScale = 1;
            base.Close();
        }
	}
}
