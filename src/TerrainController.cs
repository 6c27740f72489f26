using UnityEngine;

/// <summary>
/// The active tile is terrainTiles[terrainSwitchCount % terrainTiles.Length]. Once the player passes
/// the last waypoint of its path, the count goes up and the tile moves ahead of all the others, so
/// the tiles and their paths cycle endlessly in their order.
/// </summary>
public class TerrainController : MonoBehaviour {
    public TerrainTile[] terrainTiles;
    public int terrainSwitchCount;
    public float tileLength = 100;

    PlayerController player;

    void Awake() {
        player = FindObjectOfType<PlayerController>();
    }

    void Update() {
        TerrainTile activeTile = terrainTiles[terrainSwitchCount % terrainTiles.Length];
        Transform[] waypoints = activeTile.path.waypoints;
        if (player.transform.position.z > waypoints[waypoints.Length - 1].position.z) {
            terrainSwitchCount++;
            activeTile.transform.position += new Vector3(0, 0, tileLength * terrainTiles.Length);
        }
    }
}
