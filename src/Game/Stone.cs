/*
 * Pushes the stone right with a single impulse once the level is active or when Activate is
 * called. If the stone hits the vehicle during play, the vehicle crashes. A VehiclePart causes a
 * crash only while its joint is enabled, so a loose part does not.
 */
using UnityEngine;

namespace Game
{
    public class Stone : MonoBehaviour
    {
        private Rigidbody2D body;
        public bool activated;
        [SerializeField]
        private float force = 20;
        [SerializeField]
        private bool selfActive = true;

        void Awake()
        {
            body = GetComponent<Rigidbody2D>();
        }

        void Update()
        {
            if (!LevelManager.Instance.active) return;

            if (selfActive && !activated) Activate();
        }

        public void Activate()
        {
            activated = true;
            // Scaling by mass turns force into a change in speed: force 20 gives about 20 units
            // per second at any mass.
            body.AddForce(new Vector2(1, 0) * body.mass * force, ForceMode2D.Impulse);
        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            if (LevelManager.Instance)
            {
                if (LevelManager.Instance.gameOver || LevelManager.Instance.completed)
                    return;
            }

            if (coll.transform.CompareTag("Vehicle"))
            {
                if (coll.transform.GetComponent<VehiclePart>() != null)
                {
                    if (coll.transform.GetComponent<VehiclePart>().joint != null && coll.transform.GetComponent<VehiclePart>().joint.enabled)
                    {
                        LevelManager.Instance.vehicle.Crash(true);
                    }
                }
                else
                {
                    // Vehicle colliders without a VehiclePart always cause a crash.
                    LevelManager.Instance.vehicle.Crash(true);
                }
            }
        }
    }
}
