// The start: plays the host's part (builds the scene, runs frames, delivers touches, clicks and
// collisions) and reads one command a line from standard input, printing the status after each.
using System;
using SWS;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Host {
    /// <summary>
    /// Indexed by (int)Pedal.Type; BuildGame refills it on every load of scene 1, so press and
    /// release reach the current scene's pedals.
    /// </summary>
    static Pedal[] pedals;

    public static void Main() {
        Start();
        // Start runs first so that scene 1 exists before any command; the loop ends when standard
        // input closes and ReadLine gives null.
        for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(Run(line));
    }

    /// <summary>Registers scene 0 (the menu, empty here) and scene 1, and loads scene 1.</summary>
    public static void Start() {
        // Scene builders are keyed by build index; scene 0 builds nothing, so once it loads Status
        // finds no game and prints only the scene number.
        Engine.scenes[0] = () => { };
        Engine.scenes[1] = BuildGame;
        // LoadScene only records the index; the Frame after it clears the objects, builds the
        // scene and calls Awake, while Start methods wait for the next frame.
        SceneManager.LoadScene(1);
        Engine.Frame();
    }

    public static string Run(string line) {
        // Runs of spaces give no empty words; the argument is the second word, or empty when there
        // is none.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : "";
        // Found before the command runs; it is null in scene 0, so there every command but frames
        // falls to the default.
        GameStateController game = Object.FindObjectOfType<GameStateController>();
        switch (words.Length > 0 ? words[0] : "") {
            // A count that parses but is zero or negative runs no frame; text that doesn't parse
            // falls to the default.
            case "frames" when int.TryParse(argument, out int count):
                for (int i = 0; i < count; i++) Engine.Frame();
                break;
            case "send" when game != null && argument != "":
                // The third word gives true only when it is exactly true, any other word gives
                // false, and no third word gives null; every component of the Game object with
                // that method receives it.
                game.gameObject.SendMessage(argument, words.Length > 2 ? words[2] == "true" : null);
                break;
            // The when clause guards both words; parsing ignores case, so press throttle names the
            // throttle pedal.
            case "press" or "release" when game != null && Enum.TryParse(argument, true, out Pedal.Type type):
                // Pointer enter stands for a touch starting on the pedal and pointer exit for it
                // ending; no event data is passed.
                if (words[0] == "press") pedals[(int)type].OnPointerEnter(null);
                else pedals[(int)type].OnPointerExit(null);
                break;
            // The index is unsigned, so a minus sign fails to parse, and it must be below the
            // number of active vehicles.
            case "hit" when game != null && uint.TryParse(argument, out uint n) && n < game.GetComponent<TrafficController>().activeVehicles.Count:
                TrafficVehicleController vehicle = game.GetComponent<TrafficController>().activeVehicles[(int)n];
                // The single contact point is the vehicle's own position, so the tests expect the
                // explosion to appear exactly there.
                ContactPoint contact = new ContactPoint { point = vehicle.transform.position };
                vehicle.gameObject.SendMessage("OnCollisionEnter", new Collision { contacts = new[] { contact } });
                break;
            default:
                // This line is printed before the status that Run returns, so a bad command gives
                // two output lines.
                Console.WriteLine("unknown command or bad number: " + line);
                break;
        }
        return Status();
    }

    public static string Status() {
        string status = "scene " + SceneManager.GetActiveScene().buildIndex;
        GameStateController game = Object.FindObjectOfType<GameStateController>();
        // Without a game, as in scene 0, only the scene number is reported.
        if (game == null) return status;
        Transform dialogs = Object.FindObjectOfType<DialogController>().transform;
        string visible = "";
        // Lists the names of the dialog object's active children in creation order, giving for
        // example dialogs: Bg Starting.
        for (int i = 0; i < dialogs.childCount; i++) {
            if (dialogs.GetChild(i).gameObject.activeSelf) visible += " " + dialogs.GetChild(i).gameObject.name;
        }
        PlayerController player = Object.FindObjectOfType<PlayerController>();
        TrafficController traffic = game.GetComponent<TrafficController>();
        TerrainController terrain = game.GetComponent<TerrainController>();
        ParticleSystem explosion = Object.FindObjectOfType<ParticleSystemManager>().explosion;
        return status + " | " + game.state + " | dialogs:" + (visible == "" ? " none" : visible)
            + $" | player z {player.transform.position.z:0.0} speed {player.speed:0.0}"
            + $" | throttle {VehicleMobileInput.INPUTThrottle} brake {VehicleMobileInput.INPUTBrake} handbrake {VehicleMobileInput.INPUTHandbrake}"
            + $" | traffic {traffic.activeVehicles?.Count ?? 0} active {traffic.disabledVehicles?.Count ?? 0} disabled"
            + $" | switches {terrain.terrainSwitchCount} path {traffic.terrainSwitchCount % terrain.terrainTiles.Length}"
            + " | explosion " + (explosion.isPlaying ? explosion.transform.position.ToString() : "none");
    }

    /// <summary>Scene 1 as the scene holds it: three tiles of 100 along z, each with ten waypoints.</summary>
    static void BuildGame() {
        GameObject game = new GameObject("Game");
        game.AddComponent<GameStateController>();
        TrafficController traffic = game.AddComponent<TrafficController>();
        // The tests expect new vehicles to start between these two distances from the player.
        traffic.radiusAdding = 30;
        traffic.radiusRemoving = 80;
        TerrainController terrain = game.AddComponent<TerrainController>();
        DialogController dialogs = new GameObject("Dialogs").AddComponent<DialogController>();
        dialogs.dialogBg = Place("Bg", dialogs.transform, 0);
        dialogs.dialogLoading = Place("Loading", dialogs.transform, 0);
        dialogs.dialogStarting = Place("Starting", dialogs.transform, 0);
        dialogs.dialogPaused = Place("Paused", dialogs.transform, 0);
        dialogs.dialogFinishedMessage = Place("FinishedMessage", dialogs.transform, 0);
        dialogs.dialogFinished = Place("Finished", dialogs.transform, 0);
        // All dialogs start hidden; DialogController's show methods turn them on.
        for (int i = 0; i < dialogs.transform.childCount; i++) dialogs.transform.GetChild(i).gameObject.SetActive(false);
        terrain.terrainTiles = new TerrainTile[3];
        for (int t = 0; t < 3; t++) {
            // Tile t sits at z 100t and its waypoints at 100t + 10w, so tile 0's last waypoint is
            // at 90 and tile 1 runs from 100 to 190. Positions are kept relative to parents, so
            // waypoints follow their tile when TerrainController moves it.
            TerrainTile tile = Place("Tile" + t, null, 100 * t).AddComponent<TerrainTile>();
            tile.path = Place("Path", tile.transform, 100 * t).AddComponent<PathManager>();
            tile.path.waypoints = new Transform[10];
            for (int w = 0; w < 10; w++) tile.path.waypoints[w] = Place("W" + w, tile.path.transform, 100 * t + 10 * w).transform;
            terrain.terrainTiles[t] = tile;
        }
        traffic.vehiclePool = new TrafficVehicleController[4];
        for (int v = 0; v < 4; v++) {
            GameObject vehicle = new GameObject("Vehicle" + v);
            vehicle.AddComponent<splineMove>();
            // Each pooled vehicle gets child wheels named WFL, WFR and WR, which the tests look up
            // by name.
            foreach (string wheel in new[] { "WFL", "WFR", "WR" }) Place(wheel, vehicle.transform, 0);
            traffic.vehiclePool[v] = vehicle.AddComponent<TrafficVehicleController>();
        }
        new GameObject("Player").AddComponent<PlayerController>();
        pedals = new Pedal[3];
        foreach (Pedal.Type type in Enum.GetValues<Pedal.Type>()) {
            pedals[(int)type] = new GameObject(type.ToString()).AddComponent<Pedal>();
            pedals[(int)type].type = type;
        }
        new GameObject("Particles").AddComponent<ParticleSystemManager>().explosion = new GameObject("Explosion").AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// The parent is set before the position, so the world z given is stored as an offset from the
    /// parent.
    /// </summary>
    static GameObject Place(string name, Transform parent, float z) {
        GameObject placed = new GameObject(name);
        placed.transform.parent = parent;
        placed.transform.position = new Vector3(0, 0, z);
        return placed;
    }
}
