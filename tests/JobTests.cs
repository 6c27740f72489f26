/*
 * Drives the scene that Host builds through Host.Run commands and checks the status line it
 * returns, or the controllers' state directly. xUnit makes a new instance for each test, so the
 * constructor reloads scene 1 each time, and the traffic and player it finds belong to that fresh
 * scene. GameStateController.IS_RESTART is static and outlives a test, so it is cleared before the
 * load. Some tests call Engine.Frame themselves to inspect the state between single frames.
 */
using System.Linq;
using SWS;
using UnityEngine;
using Xunit;

/// <summary>Each test plays through the scene that the example builds, one command a line.</summary>
public class JobTests {
    readonly TrafficController traffic;
    readonly PlayerController player;

    public JobTests() {
        GameStateController.IS_RESTART = false;
        Host.Start();
        traffic = Object.FindObjectOfType<TrafficController>();
        player = Object.FindObjectOfType<PlayerController>();
    }

    /// <summary>
    /// Runs the lines in order and keeps only the status after the last one.
    /// </summary>
    static string Run(params string[] lines) => lines.Aggregate("", (status, line) => Host.Run(line));

    [Fact]
    public void EachDialogShowsAloneOverTheBackground() {
        DialogController dialogs = Object.FindObjectOfType<DialogController>();
        System.Action[] shows = { dialogs.ShowLoadingDialog, dialogs.ShowStartingDialog, dialogs.ShowPausedMenu, dialogs.ShowGameOverTitle, dialogs.ShowGameOverMenu };
        string[] names = { "Loading", "Starting", "Paused", "FinishedMessage", "Finished" };
        // Each show is expected to leave the background plus exactly that dialog visible, so the
        // previous one must have been hidden.
        for (int i = 0; i < shows.Length; i++) {
            shows[i]();
            Assert.Contains("| dialogs: Bg " + names[i] + " |", Host.Status());
        }
        dialogs.Clear();
        Assert.Contains("| dialogs: none |", Host.Status());
    }

    [Fact]
    public void SceneLoadShowsStartingWithTrafficPaused() {
        // Without StartGame the game stays paused, and fifty frames bring no traffic.
        Assert.Contains("PAUSED | dialogs: Bg Starting |", Run("frames 50"));
        Assert.Empty(traffic.activeVehicles);
    }

    [Fact]
    public void StartPauseAndResumeGateTheTraffic() {
        // The first frame runs the Start methods, which the constructor's single Frame, spent on
        // loading, did not reach.
        Assert.Contains("RESUMED | dialogs: none |", Run("frames 1", "send StartGame"));
        Assert.Contains("PAUSED | dialogs: Bg Paused |", Run("send PauseGame", "frames 50"));
        Assert.Empty(traffic.activeVehicles);
        Assert.Contains("RESUMED | dialogs: none |", Run("send ResumeGame", "frames 50"));
        Assert.NotEmpty(traffic.activeVehicles);
        Run("send PauseGame");
        // Moving the player 500 back while paused leaves every active vehicle in place, so the
        // pause halts returns to the pool as well as spawns.
        player.transform.position = new Vector3(0, 0, -500);
        Run("frames 5");
        Assert.NotEmpty(traffic.activeVehicles);
    }

    [Theory]
    [InlineData("true")]
    [InlineData("false")]
    public void FinishEndsOnTheFinishedMenu(string showAds) {
        Assert.Contains("PAUSED | dialogs: Bg Finished |", Run("frames 1", "send StartGame", "send FinishGame " + showAds));
    }

    [Theory]
    [InlineData("PauseGame")]
    [InlineData("StartGame")]
    public void QuitLoadsSceneZero(string state) {
        // The status is exactly scene 0 because scene 0 has no game; frames 1 performs the load
        // that QuitGame queued.
        Assert.Equal("scene 0", Run("frames 1", "send " + state, "send QuitGame", "frames 1"));
    }

    [Fact]
    public void RestartReloadsTheSceneStraightToStarting() {
        GameStateController before = Object.FindObjectOfType<GameStateController>();
        // Set to 0 so that the test can see the restart put it back to 1.
        Time.timeScale = 0;
        // The first of the two frames completes the reload and the second runs the new scene's
        // Start methods.
        Assert.Contains("scene 1 | PAUSED | dialogs: Bg Starting |", Run("frames 1", "send RestartGame", "frames 2"));
        Assert.True(GameStateController.IS_RESTART);
        Assert.Equal(1, Time.timeScale);
        Assert.NotSame(before, Object.FindObjectOfType<GameStateController>());
    }

    [Fact]
    public void PedalsDriveThePlayerUpToTopSpeedAndToAStop() {
        // With 0.02 second frames the throttle adds 5 × 0.02 = 0.1 per frame, so 200 of the 300
        // frames reach the top speed of 20 and the rest stay clamped; the brake takes 20 × 0.02 =
        // 0.4 per frame, stopping from 20 within 50 of the 100 frames.
        Assert.Contains("speed 20.0 | throttle 1 brake 0 handbrake 0", Run("frames 1", "press throttle", "frames 300"));
        Assert.Contains("speed 0.0 | throttle 0 brake 1 handbrake 0", Run("release throttle", "press brake", "frames 100"));
        // Fifty frames of throttle give speed 5, which the handbrake's 0.4 per frame removes well
        // within the next 100 frames.
        Run("release brake", "press throttle", "frames 50", "release throttle", "press handbrake");
        Assert.Contains("speed 0.0 | throttle 0 brake 0 handbrake 1", Run("frames 100"));
    }

    [Fact]
    public void VehiclesSpawnOneAFrameInTheRingAwayFromOtherVehicles() {
        Run("frames 1", "send StartGame", "press throttle");
        // Each frame records the active vehicles, their waypoints and the player's position before
        // it runs, then checks every vehicle added by that single frame.
        for (int frame = 0; frame < 600; frame++) {
            TrafficVehicleController[] before = traffic.activeVehicles.ToArray();
            int[] taken = before.Select(v => v.GetComponent<splineMove>().currentPoint).ToArray();
            Vector3 from = player.transform.position;
            Engine.Frame();
            splineMove[] spawned = traffic.activeVehicles.Except(before).Select(v => v.GetComponent<splineMove>()).ToArray();
            Assert.True(spawned.Length <= 1);
            foreach (splineMove move in spawned) {
                // The start waypoint must lie strictly inside the ring from 30 to 80 around the
                // player's position at the start of the frame.
                Assert.InRange(Vector3.Distance(from, move.pathContainer.waypoints[move.startPoint].position), 30.001f, 79.999f);
                // No vehicle that was already active may sit within three waypoints of the new
                // start: a start at 5 forbids points 2 to 7.
                Assert.DoesNotContain(taken, point => point >= move.startPoint - 3 && point < move.startPoint + 3);
            }
        }
    }

    [Fact]
    public void AnEmptyPoolSpawnsNothing() {
        Run("frames 1", "send StartGame");
        // With the disabled list emptied, no vehicle is left to spawn.
        traffic.disabledVehicles.Clear();
        Run("frames 50");
        Assert.Empty(traffic.activeVehicles);
    }

    [Fact]
    public void FarAndFinishedVehiclesReturnToThePool() {
        // Spacing 0 lets all four vehicles spawn; moving the player to -500 then puts all of them
        // out of range in one frame.
        traffic.minDistanceBetweenVehicles = 0;
        Assert.Contains("traffic 4 active 0 disabled", Run("frames 1", "send StartGame", "frames 50"));
        player.transform.position = new Vector3(0, 0, -500);
        Assert.Contains("traffic 0 active 4 disabled", Run("frames 1"));
        traffic.minDistanceBetweenVehicles = 3;
        player.transform.position = new Vector3(0, 0, 30);
        Run("frames 50");
        // With spacing 3 and the player at 30, exactly one vehicle is expected to be active, which
        // Single checks.
        TrafficVehicleController finishing = traffic.activeVehicles.Single();
        // At 1000 per second a vehicle moves 20 per frame, so it reaches its last waypoint within
        // the five frames and completing the path is expected to return it.
        finishing.GetComponent<splineMove>().speed = 1000;
        Run("frames 5");
        Assert.Contains(finishing, traffic.disabledVehicles);
    }

    [Fact]
    public void PassingATileMovesItAheadAndPutsTrafficOnTheNextPath() {
        TerrainTile[] tiles = Object.FindObjectOfType<TerrainController>().terrainTiles;
        Run("frames 1", "send StartGame");
        for (int count = 1; count <= 4; count++) {
            // The player lands 5 past the active tile's last waypoint: for count 1 at 95 against
            // tile 0's 90, for count 4 at 395 against tile 0's moved 390.
            player.transform.position = new Vector3(0, 0, 100 * count - 5);
            Assert.Contains($"switches {count} path {count % 3}", Run("frames 2"));
            // The passed tile moves ahead by 3 × 100, so for count 1 tile 0's last waypoint goes
            // from 90 to 390, which is 100 × 1 + 290.
            Assert.Equal(100 * count + 290, tiles[(count - 1) % 3].path.waypoints[9].position.z);
            Assert.All(traffic.vehiclePool, v => Assert.Same(tiles[count % 3].path, v.GetComponent<splineMove>().pathContainer));
        }
    }

    [Fact]
    public void HitExplodesAtTheVehicleAndReturnsIt() {
        Run("frames 1", "send StartGame", "frames 50");
        TrafficVehicleController vehicle = traffic.activeVehicles[0];
        // The explosion is expected at the vehicle's position because the hit's contact point is
        // that position.
        Assert.Contains("explosion " + vehicle.transform.position, Run("hit 0"));
        Assert.Contains(vehicle, traffic.disabledVehicles);
    }

    [Fact]
    public void WheelsSpinEveryFrameAndRollIsZeroed() {
        Run("frames 1", "send StartGame", "frames 50");
        Transform vehicle = traffic.activeVehicles[0].transform, wheel = vehicle.FindChild("WR");
        float before = wheel.eulerAngles.x;
        // The roll of 45 is expected to be zeroed while pitch and yaw stay, and the rear wheel to
        // turn 60 degrees over the two frames.
        vehicle.rotation = Quaternion.Euler(5, 10, 45);
        Run("frames 2");
        Assert.Equal(new Vector3(5, 10, 0), vehicle.eulerAngles);
        Assert.Equal(before + 60, wheel.eulerAngles.x);
    }
}
