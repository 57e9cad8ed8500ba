/*
 * Runs the player's vehicle during a level. Awake configures the wheel joints and leaves the motor
 * braked, the active property switches between the Accelerate and Brake ramps, and Update reports
 * distance, air time and a no-movement countdown to LevelManager. Ground collisions spawn hit
 * particles and, above an impact threshold, call Crash, which frees the ragdoll driver, breaks the
 * vehicle apart and marks the level as game over. Most game logic reads LevelManager.Instance and
 * is skipped when none exists, while the motor and ragdoll setup still run.
 */
using UnityEngine;
using System.Collections;

namespace Game
{
    // Inital Setup
    public class Vehicle : MonoBehaviour
    {
        // Transform with center of vehicle
        [SerializeField]
        private Transform centerOfMass;
        // Array for vehicle parts
        private VehiclePart[] vehicleParts;

        // Is vehicle crashed?
        public bool crushed;

        public int cost;
        public string name;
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
                // Starting by string lets StopCoroutine find the other motor coroutine, which is
                // stopped first, so a quick toggle never leaves both running on the motor value.
                StopCoroutine(value ? "Brake" : "Accelerate");
                if (value) StartCoroutine("Accelerate");
                else StartCoroutine("Brake");
            }
        }
        /// <summary>
        /// True for 0.2 seconds after a ground or NPC hit. Only the ground branch checks it, so it
        /// limits hit effects and crashes caused by ground contact.
        /// </summary>
        private bool justHit;
        /// <summary>
        /// Recomputed on every Update from the wheel contacts, speed and the contact flag.
        /// </summary>
        private bool isFlying;
        private bool contact;

        // Jet effect after crash
        private Vector3 spawnEffectPos;

        private Rigidbody2D body;
        /// <summary>
        /// Seconds the body has stayed below 0.5 units per second. Going past 3 ends the level.
        /// </summary>
        private float noMoveTimeCount;
        /// <summary>
        /// Per-wheel contact flags that Update reads to decide whether the vehicle is airborne.
        /// </summary>
        private WheelContact[] wheelContacts;
        // Connected ragdoll
        [HideInInspector]
        public Ragdoll pRagdoll;
        // Connected ragdolls
        private Body[] stickParts;
        /// <summary>
        /// Found in Awake with FindObjectOfType and may be null, which every use checks.
        /// </summary>
        public RagdollSpawner ragdollSpawner;

        // Vehicle audio source
        private AudioSource audioComponent;
        // Wheel joint variables
        private int wheelsContactCount;
        private WheelJoint2D[] wheels;
        /// <summary>
        /// JointMotor2D and JointSuspension2D are structs, so a change reaches the wheels only when
        /// the whole value is assigned back to each joint.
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

        // Max fuel for vehicle
        public int fuel = 20;
        // Speed for motor
        public float speed = 750;
        // Power for motor
        public float power = 50;
        // Suspension for vehicle
        public float suspension = 7;

        // Height of vehicle
        public float height = 1;
        // For storing vehicle hits impact force
        private float hitForce;
        private Collider2D pickedItemCol;
        /// <summary>
        /// The whole-unit x position last sent to LevelManager, so the distance is written only
        /// when it changes.
        /// </summary>
        private int distance, oldDistance;
        private int coinsAdd = 10;

        private void Awake()
        {
            // Attaching components
            audioComponent = GetComponent<AudioSource>();
            body = GetComponent<Rigidbody2D>();
            // Uses the marker's localPosition, which matches the body's local space when the
            // marker is a direct child.
            body.centerOfMass = centerOfMass.localPosition;

            wheels = GetComponents<WheelJoint2D>();
            wheelContacts = GetComponentsInChildren<WheelContact>();
            vehicleParts = GetComponentsInChildren<VehiclePart>();

            // Setting defauts values for motor and suspension
            jointMotor.motorSpeed = 0;
            jointMotor.maxMotorTorque = maxMotorTorque;
            jointSuspension.dampingRatio = 0.3f;
            jointSuspension.angle = 90;
            jointSuspension.frequency = suspensionFrequency;
            noMoveTimeCount = 0f;
            wheelsContactCount = wheels.Length;
            cabin.gameObject.layer = LayerMask.NameToLayer("StickmanCarBounds");
            // May find nothing, so every use of ragdollSpawner checks for null.
            ragdollSpawner = FindObjectOfType<RagdollSpawner>();

            // Applying values for each wheel
            foreach (WheelJoint2D w in wheels)
            {
                w.suspension = jointSuspension;
                w.motor = jointMotor;
            }

            // Brake
            active = false;

            // Find vehicle ragdoll
            Ragdoll[] rds = GetComponentsInChildren<Ragdoll>();
            // The first child Ragdoll flagged as driver becomes pRagdoll. If there is none, the
            // GetComponentsInChildren call below throws on the null reference.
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
            // Play movement sound
            audioComponent.volume = 0.25f;
            // The engine sound loops only inside a level, but its volume is set either way.
            if (LevelManager.Instance)
            {
                audioComponent.loop = true;
                audioComponent.Play();
            }

            // Ignore crash behaviors
            foreach (Body s in stickParts)
                Physics2D.IgnoreCollision(s.GetComponent<Collider2D>(), cabin.attachedRigidbody.GetComponent<Collider2D>(), false);

            // Set body connections
            pRagdoll.stickArmRight.connectedBody = body;
            pRagdoll.stickArmLeft.connectedBody = body;
        }

        // Detect collisions with the environment
        void OnTriggerEnter2D(Collider2D col)
        {
            // No level logic runs without a LevelManager or after the level has ended, so a Finish
            // trigger sets completed only once.
            if (LevelManager.Instance == null) return;
            if (LevelManager.Instance.gameOver || LevelManager.Instance.completed) return;
            if (col.transform.tag == "Finish") LevelManager.Instance.completed = true;
        }

        // Detect collisions with the environment
        void OnCollisionEnter2D(Collision2D col)
        {
            if (LevelManager.Instance == null) return;
            // Cleared on every collision and once Update has read it, so contact only marks a
            // ground hit, past the justHit guard, since the last frame.
            contact = false;
            // An NPC hit restarts the guard even while it is running, which extends the window.
            // Stopping it by name works because it was started by name. A hanging NPC ragdoll that
            // can cling asks the spawner for a new ragdoll.
            if (col.transform.tag == "NPC")
            {
                StopCoroutine("IgnoreCollision");
                StartCoroutine("IgnoreCollision", 0.2f);
                Ragdoll r = col.transform.GetComponent<Body>().pRagDoll;
                if (r.canCling && r.hanging && ragdollSpawner != null)
                    ragdollSpawner.SpawnRagdoll();
            }
            
            // Check if the vehicle is hitting the ground
            if (col.transform.tag == "Ground" && !justHit)
            {
                contact = true;
                StopCoroutine("IgnoreCollision");
                StartCoroutine("IgnoreCollision", 0.2f);
                Vector2 pos = col.contacts[0].point;
                // This is the squared relative speed of the first contact. A hit at 6 units per
                // second gives 36, above 35, while 5.9 gives about 34.8, below it. The crushed
                // flag stops a second Crash.
                hitForce = col.contacts[0].relativeVelocity.sqrMagnitude;

                // Show hit effects
                ParticleEffect(LevelManager.Instance.partHitEffect, pos, 2);
                if (hitForce > 35 && !crushed)
                    Crash(true);
            }
        }

        /// <summary>
        /// Spawns a fresh instance and destroys it after the given number of seconds. Ground hits
        /// pass 2.
        /// </summary>
        private void ParticleEffect(GameObject obj, Vector3 pos, float time)
        {
            GameObject particlesObj = Instantiate(obj, pos, obj.transform.rotation);
            Destroy(particlesObj, time);
        }

        /// <summary>
        /// Public entry point that forwards the request to the spawner when one was found.
        /// </summary>
        public void SpawnRagdoll()
        {
            if (ragdollSpawner != null)
                ragdollSpawner.SpawnRagdoll();
        }

        /// <summary>
        /// crushed is set and the engine sound stopped before the game-over check. A crash after
        /// game over therefore still silences the vehicle and stops Update's pitch changes, but
        /// skips everything else.
        /// </summary>
        public void Crash(bool breakParts)
        {
            crushed = true;
            audioComponent.Stop();
            if (LevelManager.Instance.gameOver) return;

            // Disable  driver controls
            cabin.enabled = false;
            pRagdoll.stickArmLeft.enabled = false;
            pRagdoll.stickArmRight.enabled = false;
            // A ragdoll the spawner has attached with a stick also lets go of the vehicle.
            if (ragdollSpawner != null && ragdollSpawner.hasStick)
            {
                ragdollSpawner.ragdoll.GetComponent<Ragdoll>().stickArmLeft.enabled = false;
                ragdollSpawner.ragdoll.GetComponent<Ragdoll>().stickArmRight.enabled = false;
            }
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
                    if (obj.joint != null)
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

            // Only a crash while the level is still running triggers slow motion, the crash sound
            // and game over. A crash after completion leaves the level completed.
            if (!LevelManager.Instance.completed && !LevelManager.Instance.gameOver)
            {
                // Slow motion, crash sound and game over
                if (!LevelManager.Instance.gameOver && PlayerData.Instance.slowMo)
                    LevelManager.Instance.StartCoroutine(LevelManager.Instance.SlowMoEffect(1f, 0.25f, true));
                // The crash sound plays at half pitch while LevelManager reports slow motion.
                if (LevelManager.Instance.slowMo)
                    SoundManager.Instance.audioComponent.pitch = 0.5f;
                else
                    SoundManager.Instance.audioComponent.pitch = 1f;
                SoundManager.Instance.PlayCrash();
                LevelManager.Instance.gameOver = true;
            }
        }

        // Shows some jet effects after crash
        private void CrashEffect()
        {
            // Spawns one instance per prefab in LevelManager's crashEffects, each destroyed after
            // 8 seconds.
            GameObject[] crashEffectList = new GameObject[LevelManager.Instance.crashEffects.Length];
            int i = 0;
            foreach (GameObject particle in LevelManager.Instance.crashEffects)
            {
                crashEffectList[i] = Instantiate(particle, spawnEffectPos, particle.transform.rotation);
                Destroy(crashEffectList[i], 8f);
                i++;
            }
        }

        void Update()
        {
            // Pitch rises with squared speed. At 5 units per second it is 0.5 plus 25 times 0.01,
            // which gives 0.75, and it reaches the 1.6 cap at a squared speed of 110. Under slow
            // motion it eases toward 0.4 instead.
            if (LevelManager.Instance && !crushed)
            {
                // Adjusting vehicle audio
                if (!LevelManager.Instance.slowMo) audioComponent.pitch = Mathf.Clamp(0.5f + body.velocity.sqrMagnitude * 0.01f, 0.5f, 1.6f);
                else
                    audioComponent.pitch = Mathf.Lerp(audioComponent.pitch, 0.4f, Time.deltaTime * 15);
            }

            if (LevelManager.Instance)
            {
                // Distance, air time and the idle countdown stop once the level has ended or is
                // inactive, though the pitch above still updates.
                if (LevelManager.Instance.gameOver || LevelManager.Instance.completed || !LevelManager.Instance.active) return;

                // Casting to int truncates the x position, so moving from 12.9 to 13.1 changes the
                // distance from 12 to 13.
                distance = (int)transform.position.x;
                if (distance != oldDistance)
                {
                    LevelManager.Instance.distance = distance;
                    oldDistance = distance;
                }

                // Check if vehicle in the air
                isFlying = true;
                // The vehicle counts as flying only when no wheel touches anything, speed is at
                // least 2, and no guarded ground hit happened since the last frame.
                foreach (WheelContact c in wheelContacts)
                    if (c.contact)
                        isFlying = false;

                if (body.velocity.magnitude < 2 || contact)
                    isFlying = false;
                contact = false;

                // Air time accumulates in scaled seconds.
                if (isFlying)
                    LevelManager.Instance.flyingTime += Time.deltaTime;

                // End level when the vehicle has not been moving for a while
                if (body.velocity.magnitude < .5f) noMoveTimeCount += Time.deltaTime;
                else
                {
                    // Any speed of 0.5 or more resets the countdown and hides its text.
                    noMoveTimeCount = 0f;
                    LevelManager.Instance.endCounterText.enabled = false;
                }

                if (noMoveTimeCount > 1f)
                {
                    LevelManager.Instance.endCounterText.enabled = true;
                    // Shows 4 minus the whole seconds spent idle, so 1.2 shows 3, 2.5 shows 2 and
                    // 3.1 shows 1.
                    LevelManager.Instance.endCounterText.text = (4 - (int)noMoveTimeCount).ToString();
                }

                if (noMoveTimeCount > 3f)
                {
                    // Once game over is set, the early return above stops further updates, and the
                    // counter hides 1.25 scaled seconds later.
                    LevelManager.Instance.gameOver = true;
                    Invoke("HideEndCounter", 1.25f);
                }
            }
        }

        /// <summary>
        /// Called through Invoke by name from Update.
        /// </summary>
        void HideEndCounter()
        {
            LevelManager.Instance.endCounterText.enabled = false;
        }

        #region Motor Logic
        /// <summary>
        /// Pushes motorSpeed from the braked value 0 toward -motorSpeed. With a 0.02 physics step
        /// the first step is -5, and the step at -375 is -7.5. The loop stops once the magnitude
        /// reaches motorSpeed.
        /// </summary>
        IEnumerator Accelerate()
        {
            while (Mathf.Abs(jointMotor.motorSpeed) < motorSpeed)
            {
                jointMotor.motorSpeed -= 250 * (1f - (jointMotor.motorSpeed / motorSpeed)) * Time.fixedDeltaTime;

                foreach (WheelJoint2D w in wheels)
                {
                    w.suspension = jointSuspension;
                    w.motor = jointMotor;
                }
                yield return new WaitForFixedUpdate();
            }
        }

        /// <summary>
        /// Raises a negative motorSpeed back to zero, with steps shrinking as it approaches zero.
        /// When Awake sets active to false with the motor at 0, the loop is skipped.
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
            // The last step can pass zero, so the value is pinned to exactly 0 and sent to every
            // wheel.
            jointMotor.motorSpeed = 0;
            foreach (WheelJoint2D w in wheels)
                w.motor = jointMotor;
        }
        #endregion

        // Ignoring crash settings
        IEnumerator IgnoreCollision(float Length)
        {
            // Runs at once up to the yield, so justHit is true as soon as the coroutine is
            // started.
            justHit = true;
            yield return new WaitForSeconds(Length);
            justHit = false;
        }
    }
}
