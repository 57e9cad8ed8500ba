using UnityEngine;

namespace Game
{
    public class ButtonTrigger : MonoBehaviour
    {
        // Target object with animation
        public GameObject target;
        // Rotation angle when pressed
        [SerializeField]
        float endAngle;
        // Transform pos
        Vector3 initialPos;
        // Direction property
        float direction;
        // For triggering once
        bool activated;

        // Save initial position
        private void Start()
        {
            initialPos = transform.localPosition;
        }

        // Moves the button when detects vehicle
        private void OnTriggerEnter2D(Collider2D col)
        {
            // Only colliders tagged Vehicle or Player press the button.
            if (!col.CompareTag("Vehicle") && !col.CompareTag("Player")) return;
            if (!activated)
            {
                activated = true;
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, endAngle));
                // RequireReceiver logs an error if no component on target has an Activate method.
                target.SendMessage("Activate", SendMessageOptions.RequireReceiver);
            }
        }
    }
}
