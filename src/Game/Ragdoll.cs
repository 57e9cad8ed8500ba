using UnityEngine;

namespace Game
{
    /// <summary>
    /// A stickman: a vehicle's driver, or a passer-by that may hang and cling to a vehicle. Its
    /// stick arms are the hands' hold on a vehicle.
    /// </summary>
    public class Ragdoll : MonoBehaviour
    {
        public bool driver;
        public bool canCling;
        public bool hanging;
        public HingeJoint2D stickArmLeft;
        public HingeJoint2D stickArmRight;
        public Transform stickHead;
    }
}
