/*
 * Spawns the selected vehicle prefab from a pool at Awake, raised above the spawner by the
 * prefab's Vehicle height. It registers the vehicle with LevelManager and the main camera's follow
 * script. SpawnRagdoll calls the vehicle's RagdollSpawner if it has one.
 */
using UnityEngine;


namespace Game
{
    public class VehicleSpawner : MonoBehaviour
    {
        GameObject curVehicleObject;

        void Awake()
        {
            SpawnVehicle();
        }

        public void SpawnVehicle()
        {
            curVehicleObject = SimplePool.Spawn(GameData.Instance.vehiclesPrefabs[GameData.Instance.selectedVehicle], transform.position + new Vector3(0, GameData.Instance.vehiclesPrefabs[GameData.Instance.selectedVehicle].GetComponent<Vehicle>().height, 0), Quaternion.identity);

            LevelManager.Instance.vehicle = curVehicleObject.GetComponent<Vehicle>();
			// crushed is reset on each spawn so the vehicle never starts out crushed.
			curVehicleObject.GetComponent<Vehicle>().crushed = false;
            Camera.main.GetComponent<Camera2DFollow>().target = curVehicleObject.transform;
            Camera.main.GetComponent<Camera2DFollow>().targetBody = curVehicleObject.GetComponent<Rigidbody2D>();
        }

        public void SpawnRagdoll()
        {
			var ragdollSpawner = curVehicleObject.GetComponentInChildren<RagdollSpawner> ();
			if (ragdollSpawner != null) {
				ragdollSpawner.SpawnRagdoll ();
			}
        }
	}
}
