/*
 * Gives other scripts the music's AudioSource through a lazily found singleton. Instance stays
 * null in a scene without a MusicManager, and audioComponent is set only once Awake has run.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Holds the music's AudioSource.
    /// </summary>
    public class MusicManager : MonoBehaviour
    {
        private static MusicManager instance = null;

        public static MusicManager Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<MusicManager>();
                return instance;
            }
        }

        [HideInInspector]
        public AudioSource audioComponent;

        void Awake()
        {
            audioComponent = GetComponent<AudioSource>();
        }
    }
}
