/*
 * Turns a UI element into an on-screen pedal. It counts as pressed while the pointer is over it.
 * Every frame it writes 1 or 0 into the static VehicleMobileInput field chosen by type.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Pedal : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    public bool isPressed;
    public Type type;

    void Update() {
        switch (type) {
            case Type.THROTTLE:
                VehicleMobileInput.INPUTThrottle = isPressed ? 1 : 0;
                break;

            case Type.BRAKE:
                VehicleMobileInput.INPUTBrake = isPressed ? 1 : 0;
                break;

            case Type.HANDBRAKE:
                VehicleMobileInput.INPUTHandbrake = isPressed ? 1 : 0;
                break;
        }
    }

    /// <summary>
    /// The state follows pointer enter and exit, not down and up.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData) {
        isPressed = true;
    }

    public void OnPointerExit(PointerEventData eventData) {
        isPressed = false;
    }

    public enum Type {
        THROTTLE, BRAKE, HANDBRAKE
    }

}
