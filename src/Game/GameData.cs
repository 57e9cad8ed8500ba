using UnityEngine;

namespace Game
{
    /// <summary>
    /// The game's fixed data: the levels' scene names and the vehicles to choose from.
    /// </summary>
    public class GameData : MonoBehaviour
    {
        // Static singleton instance
        private static GameData instance = null;

        // Static singleton property
        public static GameData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(GameData)) as GameData;
                }

                if (instance == null)
                {
                    GameObject container = new GameObject("GameData");
                    instance = container.AddComponent(typeof(GameData)) as GameData;
                }

                return instance;
            }
        }

        // Scene names of the levels
        public string[] levels;
        // Vehicles the player can choose from
        public GameObject[] vehiclesPrefabs;
        // Index of the chosen vehicle
        public int selectedVehicle;
    }
}
