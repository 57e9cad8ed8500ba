using UnityEngine;

namespace Game
{
    /// <summary>
    /// A vehicle's child that spawns a ragdoll at itself, holding the vehicle's body with both
    /// stick arms.
    /// </summary>
    public class RagdollSpawner : MonoBehaviour
    {
        [SerializeField]
        private GameObject ragdollPrefab;

        // The spawned ragdoll
        [HideInInspector]
        public GameObject ragdoll;
        // Is a spawned ragdoll holding on?
        [HideInInspector]
        public bool hasStick;

        public void SpawnRagdoll()
        {
            ragdoll = Instantiate(ragdollPrefab, transform.position, transform.rotation);
            Ragdoll r = ragdoll.GetComponent<Ragdoll>();
            Rigidbody2D body = GetComponentInParent<Rigidbody2D>();
            r.stickArmLeft.connectedBody = body;
            r.stickArmRight.connectedBody = body;
            hasStick = true;
        }
    }
}
