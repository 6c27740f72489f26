using UnityEngine;

/// <summary>
/// The player's vehicle. It drives forward along z at a speed that the pedals change.
/// </summary>
public class PlayerController : MonoBehaviour {
    public float speed;
    public float topSpeed = 20;
    public float acceleration = 5;
    public float deceleration = 20;

    void Awake() {
        FindObjectOfType<TrafficController>().player = this;
    }

    void Update() {
        speed += VehicleMobileInput.INPUTThrottle * acceleration * Time.deltaTime;
        speed -= (VehicleMobileInput.INPUTBrake + VehicleMobileInput.INPUTHandbrake) * deceleration * Time.deltaTime;
        speed = System.Math.Clamp(speed, 0, topSpeed);
        transform.position += new Vector3(0, 0, speed * Time.deltaTime);
    }
}
