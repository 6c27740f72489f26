/*
 * Shows one dialog panel at a time over a shared background. Each Show method first calls Clear,
 * which deactivates every direct child of this object, and then activates the background and a
 * single panel.
 */
using UnityEngine;

public class DialogController : MonoBehaviour {
    public GameObject dialogBg;
    public GameObject dialogLoading;
    public GameObject dialogStarting;
    public GameObject dialogPaused;
    public GameObject dialogFinishedMessage;
    public GameObject dialogFinished;

    public void ShowLoadingDialog() {
        Clear();
        dialogBg.SetActive(true);
        dialogLoading.SetActive(true);
    }

    public void ShowStartingDialog() {
        Clear();
        dialogBg.SetActive(true);
        dialogStarting.SetActive(true);
    }

    public void ShowPausedMenu() {
        Clear();
        dialogBg.SetActive(true);
        dialogPaused.SetActive(true);
    }

    public void ShowGameOverTitle() {
        Clear();
        dialogBg.SetActive(true);
        dialogFinishedMessage.SetActive(true);
    }

    public void ShowGameOverMenu() {
        Clear();
        dialogBg.SetActive(true);
        dialogFinished.SetActive(true);
    }

    /// <summary>
    /// Only direct children are switched off, so a panel that is not a child of this object keeps
    /// its current state. Deeper descendants keep their own active flag but are hidden along with
    /// their parent.
    /// </summary>
    public void Clear() {
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
