using UnityEngine;
using Assets.Scripts.Common;

namespace Game
{
    [System.Serializable]
    public class PlayerData : MonoBehaviour
    {
        // Static singleton instance
        private static PlayerData instance = null;

        // Static singleton property
        public static PlayerData Instance
        {
            get
            {
                // Instance doesn't exist on the scene so we try to find it
                if (instance == null)
                {
                    // This finds an existing PlayerData in the scene before creating a new one.
                    instance = FindObjectOfType(typeof(PlayerData)) as PlayerData;
                }

                // Instance doesn't exist adding new game object
                if (instance == null)
                {
                    GameObject container = new GameObject("PlayerData");
                    instance = container.AddComponent(typeof(PlayerData)) as PlayerData;
                }

                return instance;
            }

            // The setter is empty, so instance can only be set through the getter's lookup.
            private set
            {

            }
        }

        //Amounds of instant power ups
        public int boosters;
        //Amount of Coins
        public int coins;

        //Show blood or not
        public bool blood;
        //Sounds off or not
        public bool sound;
        //Slow motion enabled or disabled
        public bool slowMo;
        //No ads flag
        public bool noAds;
        //Show tutorial or not
        public bool tutor;

        //Array of opened levels
        public bool[] levelsOpen;
        //Array of opened vehicles
        public bool[] vehiclesOpen;

        private void Awake()
        {
            DontDestroyOnLoad(this);
            // A duplicate destroys itself, but this method keeps going, so the copy still loads
            // and saves before it is removed.
            if (FindObjectsOfType(GetType()).Length > 1)
            {
                Destroy(gameObject);
            }
            if (!LoadData())
            {
                StartNewGame();
            }
            else
            {
                // After a successful load, blood is always forced on and the tutorial off,
                // whatever was saved.
                blood = true;
                tutor = false;
                SaveData();
            }
        }

        //New game
        private void StartNewGame()
        {
            levelsOpen = new bool[GameData.Instance.levels.Length];
            // The first level and first vehicle are always open; this expects the GameData arrays
            // to hold at least one entry.
            levelsOpen[0] = true;

            for (int i = 1; i < levelsOpen.Length; i++)
                levelsOpen[i] = false;

            vehiclesOpen = new bool[GameData.Instance.vehiclesPrefabs.Length];
            vehiclesOpen[0] = true;

            for (int i = 1; i < vehiclesOpen.Length; i++)
                vehiclesOpen[i] = false;

            blood = false;
            sound = true;
            slowMo = true;
            noAds = true;
            tutor = true;
            coins = 100100100;
            SaveData();
        }

        //Loading data
        public bool LoadData()
        {
            if (!PlayerPrefs.HasKey("PlayerData")) return false;
            string source = PlayerPrefs.GetString("PlayerData");
            // Encrypt and Decrypt must be called with the same arguments, or old saves cannot be
            // read.
            string commonString = Crypto.Decrypt(source, "PASSWORD_HERE", "SALT_HERE", "SHA1", 2, "IV_16_CHARS_HERE", 256);

            // This overwrites the fields of the live singleton, which may not be this component.
            JsonUtility.FromJsonOverwrite(commonString, Instance);

            return true;
        }

        //Saving
        public void SaveData()
        {
            // Every public serialized field is written, including the level and vehicle arrays.
            string data = JsonUtility.ToJson(Instance);
            string commonString = Crypto.Encrypt(data, "PASSWORD_HERE", "SALT_HERE", "SHA1", 2, "IV_16_CHARS_HERE", 256);
            PlayerPrefs.SetString("PlayerData", commonString);
            PlayerPrefs.Save();
        }
    }
}
