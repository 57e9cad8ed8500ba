/*
 * Gives fuel once when a vehicle or a still-attached player body enters this pickup's trigger
 * during a running level. It then plays an effect, spawns a "+10" popup and removes the pickup.
 * The picked flag and the disabled collider stop a second overlapping collider from paying out
 * twice.
 */
using UnityEngine;

namespace Game
{
    public class Fuel : MonoBehaviour
    {
        FixedJoint2D joint;
        bool picked = false;

        void OnTriggerEnter2D(Collider2D col)
        {
            if (LevelManager.Instance == null) return;
            if (LevelManager.Instance.gameOver || LevelManager.Instance.completed) return;

            if (col.transform.tag == "Vehicle" && !picked)
            {
                joint = col.GetComponent<FixedJoint2D>();
                if (joint != null)
                {
                    // A vehicle part whose FixedJoint2D is disabled has come loose and cannot
                    // collect fuel; colliders without a joint still can.
                    if (!joint.enabled) return;
                }

                picked = true;
                AddFuel();
            }
            else if (col.transform.tag == "Player" && !picked)
            {
				var body = col.GetComponent<Body>();
				if (body != null && !body.detached) {
					picked = true;
					AddFuel ();
				}
            }
        }

        void AddFuel()
        {
            GetComponent<Collider2D>().enabled = false;
            ParticleEffect(LevelManager.Instance.coinPickEffect, gameObject.transform.position, 1);
            // Each pickup adds a fixed 10, which matches the popup text.
            LevelManager.Instance.fuel += 10;
            var popup = Instantiate(LevelManager.Instance.fuelPickText);
            popup.GetComponent<Interface.PopupText>().point = gameObject.transform.position;
            popup.GetComponent<Interface.PopupText>().popupString = "+10";
            DestroyObject(gameObject);
        }

        void ParticleEffect(GameObject obj, Vector3 pos, float time)
        {
            GameObject part = Instantiate(obj, pos, obj.transform.rotation);
            Destroy(part, time);
        }
    }
}
