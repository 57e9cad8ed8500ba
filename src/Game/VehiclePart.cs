using UnityEngine;

namespace Game
{
    /// <summary>
    /// A part of a vehicle; joint holds it to the vehicle, or is null where there is none.
    /// </summary>
    public class VehiclePart : MonoBehaviour
    {
        [HideInInspector]
        public Joint2D joint;

        void Awake()
        {
            joint = GetComponent<Joint2D>();
        }
    }
}
