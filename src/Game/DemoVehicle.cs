/*
 * Drives a scripted demo run of a wheeled vehicle with a ragdoll driver. Awake configures the
 * wheel joints and starts the motor ramp, Start resets audio and time settings and fades the
 * screen in, and the collision callbacks add hit particles and slow motion. Crash frees the driver
 * from the vehicle. Both Crash and a Finish trigger fade the screen out through FadeController,
 * which then reloads the active scene. The motor value lives in one JointMotor2D struct, which the
 * Accelerate and Brake coroutines change one physics step at a time and copy to every wheel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Interface;

namespace Game
{
    // Inital Setup
    public class DemoVehicle : MonoBehaviour
    {
        // Vehicle crash effectes
        [SerializeField]
        private GameObject[] crashEffects;
        // Hit of surface effect
        [SerializeField]
        private GameObject hitEffect;

        // Transform with center of vehicle
        [SerializeField]
        private Transform centerOfMass;
        // Array for vehicle parts
        private VehiclePart[] vehicleParts;
        // Edge collider used for cabin
        [SerializeField]
        private EdgeCollider2D cabin;

        // Is vehicle currently active?
        private bool Active;
        // Function to set active
        public bool active
        {
            get { return Active; }
            set
            {
                Active = value;
                // True starts the Accelerate ramp and false starts the Brake ramp, each started by
                // name. Awake sets this to true, so the demo vehicle begins accelerating as soon
                // as it loads.
                if (value) StartCoroutine("Accelerate");
                else StartCoroutine("Brake");
            }
        }

        // For restarting when crashed
        [HideInInspector]
        public bool restarting;

        /// <summary>
        /// IgnoreCollision sets this for 0.2 seconds after a ground or NPC hit, so further contacts
        /// in that window add no effects.
        /// </summary>
        private bool justHit;

        // Jet effect after crash
        private Vector3 spawnEffectPos;

        private Rigidbody2D body;
        // Connected ragdoll
        [HideInInspector]
        public Ragdoll pRagdoll;
        // Connected ragdolls
        private Body[] stickParts;

        // Wheel joint variables
        private WheelJoint2D[] wheels;
        /// <summary>
        /// JointMotor2D and JointSuspension2D are structs, so a change to these fields reaches a
        /// wheel only when the whole value is assigned back to its motor or suspension, as Awake
        /// and the motor coroutines do.
        /// </summary>
        private JointMotor2D jointMotor;
        private JointSuspension2D jointSuspension;

        // Motor settings
        [SerializeField]
        private float motorSpeed = 750f;
        [SerializeField]
        private float maxMotorTorque = 50f;
        [SerializeField]
        private float suspensionFrequency = 7f;

        // For storing vehicle hits impact force
        private float hitForce;

        private void Awake()
        {
            // Attaching components
            body = GetComponent<Rigidbody2D>();
            // Uses the marker's localPosition, which matches the body's local space when the
            // marker is a direct child of this object.
            body.centerOfMass = centerOfMass.localPosition;

            // Wheel joints are read from this object itself, while vehicle parts are collected
            // from its children.
            wheels = GetComponents<WheelJoint2D>();
            vehicleParts = GetComponentsInChildren<VehiclePart>();

            // Setting defauts values for motor and suspension
            jointMotor.motorSpeed = 0;
            jointMotor.maxMotorTorque = maxMotorTorque;
            jointSuspension.dampingRatio = 0.3f;
            jointSuspension.angle = 90;
            jointSuspension.frequency = suspensionFrequency;
            cabin.gameObject.layer = LayerMask.NameToLayer("StickmanCarBounds");

            // Applying values for each wheel
            foreach (WheelJoint2D w in wheels)
            {
                w.suspension = jointSuspension;
                w.motor = jointMotor;
            }

            // Accelerate
            active = true;

            // Find vehicle ragdoll
            Ragdoll[] rds = GetComponentsInChildren<Ragdoll>();
            // The first child Ragdoll flagged as driver becomes pRagdoll. If there is none,
            // pRagdoll stays null and the GetComponentsInChildren call below throws.
            foreach (Ragdoll r in rds)
                if (r.driver)
                {
                    pRagdoll = r;
                    break;
                }

            // Finding ragdoll body
            stickParts = pRagdoll.GetComponentsInChildren<Body>();
        }

        // After Awake()
        void Start()
        {
            // Setting sound
            MusicManager.Instance.audioComponent.mute = false;
            // Music resumes only if it is not already playing, so a scene reload lets it continue
            // rather than restarting it.
            if (!MusicManager.Instance.audioComponent.isPlaying) MusicManager.Instance.audioComponent.Play();
            // Master volume follows the saved sound setting: 1 when sound is on, 0 when it is off.
            AudioListener.volume = PlayerData.Instance.sound ? 1 : 0;
            SoundManager.Instance.audioComponent.Stop();
            // Vehicle.Crash can leave the effect pitch at 0.5, so it is put back to 1 here.
            SoundManager.Instance.audioComponent.pitch = 1f;

            // Setting time settings
            Time.timeScale = 1f;
            // Time settings are global and survive the scene reload that a crash or finish
            // triggers, so any slow motion still running is cancelled here.
            Time.fixedDeltaTime = 0.017f;

            // Ignore crash behaviors
            foreach (Body s in stickParts)
                Physics2D.IgnoreCollision(s.GetComponent<Collider2D>(), cabin.attachedRigidbody.GetComponent<Collider2D>(), false);

            // Set body connections
            pRagdoll.stickArmRight.connectedBody = body;
            pRagdoll.stickArmLeft.connectedBody = body;

            // Fades the overlay from opaque to clear as the scene opens.
            StartCoroutine(FindObjectOfType<FadeController>().SmoothFade(false));
        }

        // Detect collisions with the environment
        void OnTriggerEnter2D(Collider2D col)
        {
            // Restart current scene
            if (col.transform.tag == "Finish")
            {
                // SmoothFade(true) fades out and then reloads the active scene, so reaching Finish
                // restarts the demo while the wheels brake in the meantime.
                StartCoroutine(FindObjectOfType<FadeController>().SmoothFade(true));
                active = false;
            }
        }

        // Detect collisions with the environment
        void OnCollisionEnter2D(Collision2D col)
        {
            // Check if the vehicle is hitting the ground
            if (col.transform.tag == "Ground" && !justHit)
            {
                // The coroutine runs up to its first yield at once, so justHit is already true for
                // any further collision in the same step.
                StartCoroutine(IgnoreCollision(0.2f));
                Vector2 pos = col.contacts[0].point;
                // This is the squared relative speed of the first contact point. A hit at 6 units
                // per second gives 36, above the threshold of 30, while 5 units per second gives
                // 25, below it.
                hitForce = col.contacts[0].relativeVelocity.sqrMagnitude;

                // Show hit effects
                StartCoroutine(ParticleEffect(hitEffect, pos, 2));
                // A hard landing hides the MovingHand object, points the camera at the ground
                // object that was hit and slows time.
                if (hitForce > 30)
                {
                    FindObjectOfType<MovingHand>().gameObject.SetActive(false);
                    Camera.main.GetComponent<Camera2DFollow>().target = col.transform;
                    StartCoroutine(SlowMoEffect(0.8f, 0.25f));
                }
            }

            // An NPC hit only opens the same 0.2 second guard window.
            if (col.transform.tag == "NPC" && !justHit)
            {
                StartCoroutine(IgnoreCollision(0.2f));
                Ragdoll r = col.transform.GetComponent<Body>().pRagDoll;
            }
        }

        /// <summary>
        /// Turns off the cabin collider, both arm joints and every wheel joint so the ragdoll falls
        /// free, and moves the camera to follow its head. When breakParts is true, each VehiclePart
        /// joint is also disabled so the pieces separate.
        /// </summary>
        public void Crash(bool breakParts)
        {
            // Disable  driver controls
            cabin.enabled = false;
            pRagdoll.stickArmLeft.enabled = false;
            pRagdoll.stickArmRight.enabled = false;
            foreach (WheelJoint2D w in wheels)
                w.enabled = false;

            // Camera now focus on the body
            FindObjectOfType<Camera2DFollow>().target = pRagdoll.stickHead;

            // Jet effect settings
            spawnEffectPos = transform.position;            
            // CrashEffect reads spawnEffectPos, so the position has to be stored first.
            CrashEffect();

            // Parts break behaviors
            if (breakParts == true) 
                foreach (VehiclePart obj in vehicleParts)
                    obj.joint.enabled = false;

            // Set physical parameters for body parts to appear dynamicall
            foreach (Body s in stickParts)
            {
                // Low drag keeps the loose limbs moving, and the raised sorting orders draw the
                // body sprite 3 and each bone 4 places higher than before.
                s.GetComponent<Rigidbody2D>().drag = 0.2f;
                s.GetComponent<Rigidbody2D>().angularDrag = 1f;
                SpriteRenderer r = s.GetComponent<SpriteRenderer>();
                r.sortingOrder += 3;
                s.gameObject.layer = LayerMask.NameToLayer("StickmanDismounted");
                // The dismounted layer and the ignored collider pair stop the limbs from hitting
                // the vehicle body's collider, reversing what Start set.
                Physics2D.IgnoreCollision(s.GetComponent<Collider2D>(), cabin.attachedRigidbody.GetComponent<Collider2D>(), true);

                foreach (GameObject o in s.bones)
                {
                    SpriteRenderer sr = o.GetComponent<SpriteRenderer>();
                    sr.sortingOrder += 4;
                }
            }

            // Slow motion runs only when the player has it enabled.
            if (PlayerData.Instance.slowMo)
                StartCoroutine(SlowMoEffect(0.8f, 0.25f));

            // The fade-out is driven by scaled deltaTime, so it starts more slowly while slow
            // motion is active. When it ends, the scene reloads.
            StartCoroutine(FindObjectOfType<FadeController>().SmoothFade(true));
        }

        // Shows some jet effects after crash
        private void CrashEffect()
        {
            // Spawns one instance per prefab in crashEffects and removes each after 8 seconds. An
            // empty array spawns nothing.
            GameObject[] crashEffectList = new GameObject[crashEffects.Length];
            int i = 0;
            foreach (GameObject particle in crashEffects)
            {
                crashEffectList[i] = Instantiate(particle, spawnEffectPos, particle.transform.rotation);
                Destroy(crashEffectList[i], 8f);
                i++;
            }
        }

        // Show hit settingss
        private IEnumerator ParticleEffect(GameObject obj, Vector3 pos, float time)
        {
            // Takes an instance from SimplePool and returns it after two scaled seconds, which
            // last longer in real time during slow motion.
            GameObject particlesObj = SimplePool.Spawn(obj, pos, obj.transform.rotation);
            yield return new WaitForSeconds(2);
            SimplePool.Despawn(particlesObj);
        }

        #region Motor Logic
        /// <summary>
        /// Pushes motorSpeed toward -motorSpeed, one step per physics update, and the steps grow as
        /// the value gets more negative. With fixedDeltaTime at 0.017, the first step from 0 is
        /// -4.25 and the step at -375 is -6.375. The loop stops once the magnitude reaches
        /// motorSpeed, so the last step can overshoot slightly.
        /// </summary>
        IEnumerator Accelerate()
        {
            while (Mathf.Abs(jointMotor.motorSpeed) < motorSpeed)
            {
                jointMotor.motorSpeed -= 250 * (1f - (jointMotor.motorSpeed / motorSpeed)) * Time.fixedDeltaTime;

                foreach (WheelJoint2D w in wheels)
                {
                    // Both structs are reassigned to every wheel on each step, because the joints
                    // keep their own copies.
                    w.suspension = jointSuspension;
                    w.motor = jointMotor;
                }
                yield return new WaitForFixedUpdate();
            }
        }

        /// <summary>
        /// Raises a negative motorSpeed back to zero. At -750 the step is 500 times fixedDeltaTime,
        /// and it shrinks toward 250 times fixedDeltaTime near zero. A motor already at 0 or above
        /// skips the loop.
        /// </summary>
        IEnumerator Brake()
        {
            while (jointMotor.motorSpeed < 0f)
            {
                jointMotor.motorSpeed += 250 * (1f - (jointMotor.motorSpeed / motorSpeed)) * Time.fixedDeltaTime;
                foreach (WheelJoint2D w in wheels)
                    w.motor = jointMotor;
                yield return new WaitForFixedUpdate();
            }
            // The last step can pass zero, so the value is pinned to exactly 0 and sent to the
            // wheels.
            jointMotor.motorSpeed = 0;
            foreach (WheelJoint2D w in wheels)
                w.motor = jointMotor;
        }
        #endregion

        // Ignoring crash settings
        IEnumerator IgnoreCollision(float Length)
        {
            // Runs at once up to the yield, so justHit is true by the time StartCoroutine returns.
            justHit = true;
            yield return new WaitForSeconds(Length);
            justHit = false;
        }

        // SlomMotion settings
        public IEnumerator SlowMoEffect(float Length, float Scale)
        {
            // With Scale 0.25 the physics step becomes 0.005 scaled seconds, which still gives 50
            // physics updates per real second. WaitForSeconds counts scaled time, so a Length of
            // 0.8 lasts 3.2 real seconds.
            Time.timeScale = Scale;
            Time.fixedDeltaTime = Time.timeScale * 0.02f;

            yield return new WaitForSeconds(Length);

            // Restores normal time speed and a 0.02 second physics step.
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
        }

    }
}
