using UnityEngine;

/// <summary>
/// The game's log, written to the engine's console.
/// </summary>
public static class Logger {
    public static void Log(string message) {
        Debug.Log(message);
    }

    public static void LogW(string message) {
        Debug.LogWarning(message);
    }
}
