/*
 * Keeps a pool of traffic vehicles moving along waypoint paths around the player. Each frame,
 * unless paused, it tries to activate one disabled vehicle at a random waypoint of the active
 * path. It also deactivates active vehicles that are farther than radiusRemoving from the player.
 * Vehicles move between the activeVehicles and disabledVehicles lists, and the pool array itself
 * is left unchanged. When the terrain controller's switch counter rises, the next tile's path
 * becomes active and the whole pool is reset onto it.
 */
using System.Collections.Generic;
using SWS;
using UnityEngine;

public class TrafficController : MonoBehaviour {
    public bool debug;
    public float radiusAdding;
    public float radiusRemoving;
    /// <summary>
    /// This is counted in waypoint indices, not world units.
    /// </summary>
    public int minDistanceBetweenVehicles = 3;
    [HideInInspector]
    public PlayerController player;
    public TrafficVehicleController[] vehiclePool;
    public List<TrafficVehicleController> activeVehicles;
    public List<TrafficVehicleController> disabledVehicles;
    bool isPaused;
    public PathManager[] paths;
    PathManager activePath;
    TerrainController terrainController;
    public int terrainSwitchCount;

    void Start() {
        // Builds one path per terrain tile in tile order, so a switch count maps to a path by
        // modulo.
        paths = new PathManager[GetComponent<TerrainController>().terrainTiles.Length];
        for (int i = 0; i < paths.Length; i++) {
            paths[i] = GetComponent<TerrainController>().terrainTiles[i].path;
        }

        activePath = paths[0];
        activeVehicles = new List<TrafficVehicleController>();
        disabledVehicles = new List<TrafficVehicleController>();
        ResetVehicles();
        terrainController = GetComponent<TerrainController>();
    }

    void Update() {
        if (isPaused) {
            return;
        }

        // Polls the terrain controller's counter instead of being notified. On a switch, this
        // frame is spent resetting the pool and no vehicle is spawned.
        if (terrainSwitchCount < terrainController.terrainSwitchCount) {
            terrainSwitchCount = terrainController.terrainSwitchCount;
            SwitchPath();
            return;
        }

        GenerateVehicle();
        RemoveVehicles();
    }

    public void SwitchPath() {
        Logger.LogW("switching path to " + (terrainSwitchCount % paths.Length));
        // For example, with three paths and a switch count of 4, paths[1] is chosen.
        activePath = paths[terrainSwitchCount % paths.Length];
        ResetVehicles();
        Logger.Log("disabled vehicles count: " + disabledVehicles.Count);
        Logger.Log("setting new terrain path");
        for (int i = 0; i < disabledVehicles.Count; i++) {
            disabledVehicles[i].GetComponent<splineMove>().pathContainer = activePath;
        }
    }

    void GenerateVehicle() {
        if (disabledVehicles.Count < 1) {
            Log("no more disabled vehicles. skipping...");
            return;
        }

        // There is at most one spawn attempt per frame. A rejected index is simply retried next
        // frame with a new random pick.
        int randomIndex = Random.Range(0, activePath.waypoints.Length);

        Log("random index: " + randomIndex);
        Log("checking is position available...");

        // Uses full 3D distance. The waypoint must lie in the ring between radiusAdding and
        // radiusRemoving, so a vehicle never appears close to the player or beyond the removal
        // radius.
        float distanceToPlayer = CalculateXYZDistance(player.transform.position, activePath.waypoints[randomIndex].position);
        bool isInDistance = distanceToPlayer > radiusAdding;
        bool isNotOutside = distanceToPlayer < radiusRemoving;

        if (isInDistance && isNotOutside) {
            Log("distances are OK. checking other vehicles...");
            for (int i = 0; i < activeVehicles.Count; i++) {
                // With minDistanceBetweenVehicles 3 and randomIndex 10, an active vehicle whose
                // current point is 7 through 12 blocks the spawn.
                bool isInRestrictedArea = activeVehicles[i].GetComponent<splineMove>().currentPoint >= randomIndex - minDistanceBetweenVehicles 
                    && activeVehicles[i].GetComponent<splineMove>().currentPoint < randomIndex + minDistanceBetweenVehicles;
                if (isInRestrictedArea) {
                    Log("this waypoint is taken currently. skipping...");
                    return;
                }
            }

            Log("other vehicles are OK. Instantiating vehicle " + disabledVehicles[0].gameObject.name);

            // Takes the head of the disabled list, and RemoveVehicle appends to its tail, so
            // vehicles are reused in the order they were freed.
            TrafficVehicleController instantiatedVehicle = disabledVehicles[0];
            disabledVehicles.RemoveAt(0);

            splineMove splineMove = instantiatedVehicle.GetComponent<splineMove>();
            // The start point is set before the object is activated, and movement is started
            // explicitly with StartMove.
            splineMove.onStart = false;
            splineMove.startPoint = randomIndex;
            instantiatedVehicle.gameObject.SetActive(true);
            splineMove.StartMove();

            activeVehicles.Add(instantiatedVehicle);

            Log("vehicle added.");
        } else {
            Log("position NOT OK. skipping...");
        }
    }

    void RemoveVehicles() {
        // Iterates backwards because RemoveVehicle deletes from activeVehicles inside the loop.
        for (int i = activeVehicles.Count - 1; i >= 0; i--) {
            if (Vector3.Distance(player.transform.position, activeVehicles[i].transform.position) > radiusRemoving) {
                RemoveVehicle(activeVehicles[i]);
            }
        }
    }

    /// <summary>
    /// Hides the vehicle and moves it from the active list to the end of the disabled list, which
    /// makes it available to GenerateVehicle again.
    /// </summary>
    public void RemoveVehicle(TrafficVehicleController vehicle) {
        Log("removing vehicle: " + vehicle.gameObject.name);
        vehicle.gameObject.SetActive(false);
        activeVehicles.Remove(vehicle);
        disabledVehicles.Add(vehicle);
    }

    public void ResetVehicles() {
        // Puts every pooled vehicle back on the disabled list, assigned to the current activePath,
        // and hides any that were on the road.
        activeVehicles.Clear();
        disabledVehicles.Clear();

        for (int i = 0; i < vehiclePool.Length; i++) {
            vehiclePool[i].GetComponent<splineMove>().pathContainer = activePath;
            vehiclePool[i].gameObject.SetActive(false);
            disabledVehicles.Add(vehiclePool[i]);
        }
    }

    /// <summary>
    /// These match the messages broadcast by GameStateController.ChangeState. While paused, Update
    /// neither spawns nor removes vehicles.
    /// </summary>
    public void OnPause() {
        isPaused = true;
    }

    public void OnResume() {
        isPaused = false;
    }

    static float CalculateXZDistance(Vector3 v1, Vector3 v2) {
        Vector3 dV = v2 - v1;
        dV.y = 0;
        return dV.magnitude;
    }

    static float CalculateXYZDistance(Vector3 v1, Vector3 v2) {
        return Vector3.Distance(v1, v2);
    }

    void Log(string message) {
        if (debug) Logger.Log(message);
    }
}
