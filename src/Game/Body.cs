using UnityEngine;

namespace Game
{
    /// <summary>
    /// A body part of a ragdoll; bones are the objects whose sprites draw it.
    /// </summary>
    public class Body : MonoBehaviour
    {
        [HideInInspector]
        public Ragdoll pRagDoll;
        // Torn off the ragdoll
        [HideInInspector]
        public bool detached;
        public GameObject[] bones;

        void Awake()
        {
            pRagDoll = GetComponentInParent<Ragdoll>();
        }
    }
}
