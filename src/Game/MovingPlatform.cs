/*
 * Moves a Rigidbody2D by velocity toward endPosition, measured in local space, in the Move
 * coroutine and stops it within 0.2 units. With returning set, the end points swap after each trip
 * so the next trip goes back. Activate, Deactivate and Update share the active and stopped flags.
 * Start must run first because it caches the body and the starting distance.
 */
using UnityEngine;
using System.Collections;

namespace Game
{
    public class MovingPlatform : MonoBehaviour
    {
        [SerializeField]
        private Vector3 endPosition;
        [SerializeField]
        private bool selfActive;
        [SerializeField]
        private bool returning;
        private Vector3 startPosition;
        private Vector3 direction;

        /// <summary>
        /// Distance still left to endPosition, refreshed on each Move step.
        /// </summary>
        private float curDistance;

        public float speed = 1;

        private bool active = false;
        private bool stopped;

        private Rigidbody2D body;

        void Start()
        {
            body = GetComponent<Rigidbody2D>();
            startPosition = transform.localPosition;

            curDistance = Vector3.Distance(transform.localPosition, endPosition);

            if (selfActive) Activate();
        }

        public void Activate()
        {
            // For selfActive platforms, calling this while moving stops the platform until the next
            // call. Otherwise it starts a new trip.
            if (selfActive && active)
            {
                Deactivate();
                stopped = true;
            }
            else
            {
                stopped = false;
                // direction is not normalized, so a trip takes about the same time at any length:
                // a 4-unit trip at speed 1 moves at 4 units per second and lasts about a second.
                direction = endPosition - startPosition;
                StartCoroutine("Move");
            }
        }

        public void Deactivate()
        {
            // StopCoroutine with a name stops only coroutines started by name, which is why
            // Activate starts Move with a string.
            StopCoroutine("Move");
            body.velocity = new Vector2(0, 0);
            active = false;
        }

        IEnumerator Move()
        {
            while(curDistance > 0.2f)
            {
                active = true;
                body.velocity = direction * speed;
                curDistance = Vector3.Distance(transform.localPosition, endPosition);
                yield return new WaitForSeconds(0.01f);
            }

            body.velocity = new Vector2(0, 0);
			active = false;

            if(returning)
            {
                Vector3 temp = endPosition;
                endPosition = startPosition;
                startPosition = temp;
                curDistance = Vector3.Distance(transform.localPosition, endPosition);
            }
		}

        void Update()
        {
            // A selfActive platform restarts in the next frame after each trip, so with returning
            // set it shuttles until Activate stops it.
            if (selfActive && !active && !stopped) Activate();
        }
    }
}
