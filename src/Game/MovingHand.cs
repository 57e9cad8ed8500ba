using UnityEngine;

namespace Game
{
    /// <summary>
    /// The menu demo's pointing hand.
    /// </summary>
    public class MovingHand : MonoBehaviour
    {
    }
}
