using UnityEngine;

namespace Game
{
    /// <summary>
    /// Plays the interface's and the crash's sounds on its own AudioSource.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager instance = null;

        public static SoundManager Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<SoundManager>();
                return instance;
            }
        }

        [HideInInspector]
        public AudioSource audioComponent;

        [SerializeField]
        private AudioClip clickSound;
        [SerializeField]
        private AudioClip crashSound;

        void Awake()
        {
            audioComponent = GetComponent<AudioSource>();
        }

        public void PlayClick()
        {
            Play(clickSound);
        }

        public void PlayCrash()
        {
            Play(crashSound);
        }

        // On the source itself, so its pitch applies and Stop stops the sound
        void Play(AudioClip clip)
        {
            audioComponent.clip = clip;
            audioComponent.Play();
        }
    }
}
