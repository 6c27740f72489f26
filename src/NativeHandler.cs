using UnityEngine;

/// <summary>
/// The bridge to the native host app. In test mode each call is answered at once, as the host would
/// answer later, by sending its callback to the receiver.
/// </summary>
public static class NativeHandler {
    static GameObject receiver;

    public static void EnableTestMode(GameObject gameObject) {
        receiver = gameObject;
    }

    public static void OnGameEnter() {
        receiver.SendMessage("OnGameEnterCallback");
    }

    public static void OnGameBreak() {
        receiver.SendMessage("OnGameBreakCallback");
    }

    public static void OnGameExit() {
        receiver.SendMessage("OnGameExitCallback");
    }
}
