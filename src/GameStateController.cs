/*
 * Runs the game's pause and resume flow and shows the matching dialog at each step. Entering the
 * game, a game over with ads, and quitting while paused call NativeHandler and continue only when
 * the matching Callback method is invoked. The other paths call that Callback directly. Each state
 * change is broadcast with SendMessage to the components on this object. A static flag survives
 * scene reloads, so a restart skips the native entry call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStateController : MonoBehaviour {
    /// <summary>
    /// This flag is static, so it outlives the scene reload in RestartGame. Nothing here sets it
    /// back to false, so every later load of this scene takes the restart path.
    /// </summary>
    public static bool IS_RESTART = false;

    public State state;

    DialogController dialogController;

    void Awake() {
        // Awake runs before Start, so the dialog controller is already found when OnStart uses it.
        dialogController = FindObjectOfType<DialogController>();
    }

    void Start() {
        OnStart();
    }

    public void OnStart() {
        NativeHandler.EnableTestMode(gameObject);
        ChangeState(State.PAUSED);
        dialogController.ShowLoadingDialog();

        if (!IS_RESTART) {
            NativeHandler.OnGameEnter();
            return;
        } else {
            OnGameEnterCallback();
        }
    }

    public void OnGameEnterCallback() {
        dialogController.ShowStartingDialog();
    }

    public void StartGame() {
        Logger.Log("start clicked");
        ChangeState(State.RESUMED);
        dialogController.Clear();
    }

    public void PauseGame() {
        ChangeState(State.PAUSED);
        dialogController.ShowPausedMenu();
    }

    public void ResumeGame() {
        dialogController.Clear();
        ChangeState(State.RESUMED);
    }

    public void FinishGame(bool showAds) {
        ChangeState(State.PAUSED);

        if (showAds) {
            dialogController.ShowGameOverTitle();
            NativeHandler.OnGameBreak();
        } else {
            OnGameBreakCallback();
        }
    }

    public void OnGameBreakCallback() {
        dialogController.ShowGameOverMenu();
    }

    public void QuitGame() {
        if (state == State.PAUSED) {
            NativeHandler.OnGameExit();
            return;
        } else {
            OnGameExitCallback();
        }
    }

    public void OnGameExitCallback() {
        SceneManager.LoadScene(0);
    }

    public void RestartGame() {
        IS_RESTART = true;
        // Time.timeScale is global and stays set across scene loads, so it is put back to normal
        // speed before the reload.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// SendMessage calls OnPause or OnResume on every component of this game object. With the
    /// default options it logs an error if no component has a receiver.
    /// </summary>
    void ChangeState(State state) {
        this.state = state;
        switch (state) {
            case State.PAUSED:
                gameObject.SendMessage("OnPause");
                break;

            case State.RESUMED:
                gameObject.SendMessage("OnResume");
                break;
        }
    }

    public enum State {
        PAUSED, RESUMED
    }
}
