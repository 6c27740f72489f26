/*
 * Links a terrain tile to the waypoint path laid out on it.
 */
using SWS;
using UnityEngine;

public class TerrainTile : MonoBehaviour {
    public PathManager path;
}
