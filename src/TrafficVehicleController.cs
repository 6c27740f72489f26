/*
 * Animates a traffic vehicle and returns it to the TrafficController pool when its path ends or it
 * collides. The wheels spin by a fixed angle each frame, and the body's roll is set to zero every
 * physics step.
 */
using UnityEngine;

public class TrafficVehicleController : MonoBehaviour {
    public float wheelRotationSpeed = 30f;

    Transform wheelFL;
    Transform wheelFR;
    Transform wheelsR;

    ParticleSystemManager particleManager;

    void Awake() {
        particleManager = FindObjectOfType<ParticleSystemManager>();
        wheelFL = transform.FindChild("WFL");
        wheelFR = transform.FindChild("WFR");
        wheelsR = transform.FindChild("WR");
    }

    void FixedUpdate() {
        transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, 0);
    }

    void Update() {
        UpdateWheels();
    }

    void UpdateWheels() {
        // The angle is applied per frame and not scaled by time, so wheel speed follows the frame
        // rate.
        wheelFL.Rotate(wheelRotationSpeed, 0, 0, Space.Self);
        wheelFR.Rotate(wheelRotationSpeed, 0, 0, Space.Self);
        wheelsR.Rotate(wheelRotationSpeed, 0, 0, Space.Self);
    }

    public void OnPathCompleted() {
        Logger.Log("path completed");
        FindObjectOfType<TrafficController>().RemoveVehicle(this);
    }

    void OnCollisionEnter(Collision collision) {
        // Only the first contact point is used for the explosion. RemoveVehicle then deactivates
        // this vehicle.
        ContactPoint contact = collision.contacts[0];
        particleManager.Explode(contact.point);
        FindObjectOfType<TrafficController>().RemoveVehicle(this);
    }
}
