/*
 * Toggles a child particle system: it emits for activeTime seconds and pauses for pauseTime
 * seconds, because the Activate and Deactivate coroutines start each other by name. Start only
 * plays or stops the particles according to selfActive.
 */
using UnityEngine;
using System.Collections;

namespace Game
{
    public class Torch : MonoBehaviour
    {
        [SerializeField]
        bool selfActive;
        bool active;

        ParticleSystem particles;

        [SerializeField]
        private float activeTime = 2;
        [SerializeField]
        private float pauseTime = 3;

        void Start()
        {
            particles = GetComponentInChildren<ParticleSystem>();
            if (selfActive) particles.Play(); else particles.Stop();
        }

        IEnumerator Activate()
        {
            particles.Play();
            active = true;
            yield return new WaitForSeconds(activeTime);
            // Each phase starts the next, so once the cycle runs it does not end by itself.
            StartCoroutine("Deactivate");
        }

        IEnumerator Deactivate()
        {
            particles.Stop();
            active = false;
            yield return new WaitForSeconds(pauseTime);
            StartCoroutine("Activate");
        }
	}
}
