using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Game
{
    /// <summary>
    /// The level's state and its scene parts. Each level scene holds one; the menu has none, so
    /// Instance is null there.
    /// </summary>
    public class LevelManager : MonoBehaviour
    {
        private static LevelManager instance = null;

        public static LevelManager Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<LevelManager>();
                return instance;
            }
        }

        // Set by the Counter when the countdown ends
        [HideInInspector]
        public bool active;
        [HideInInspector]
        public bool gameOver;
        [HideInInspector]
        public bool completed;
        [HideInInspector]
        public bool slowMo;
        [HideInInspector]
        public int fuel;
        [HideInInspector]
        public int distance;
        [HideInInspector]
        public float flyingTime;
        // The spawned vehicle
        [HideInInspector]
        public Vehicle vehicle;

        // Scene parts
        public GameObject coinPickEffect;
        public GameObject fuelPickText;
        public GameObject partHitEffect;
        public GameObject[] crashEffects;
        public Text endCounterText;

        // Slow motion, as in DemoVehicle; slowMo stays raised while it lasts when setSlowMo is set
        public IEnumerator SlowMoEffect(float Length, float Scale, bool setSlowMo)
        {
            slowMo = setSlowMo;
            Time.timeScale = Scale;
            Time.fixedDeltaTime = Time.timeScale * 0.02f;

            yield return new WaitForSeconds(Length);

            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            slowMo = false;
        }
    }
}
