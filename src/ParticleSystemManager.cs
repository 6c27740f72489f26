/*
 * Moves the explosion effect to a given point and plays it there.
 */
using UnityEngine;

public class ParticleSystemManager : MonoBehaviour {
    public ParticleSystem explosion;

    public void Explode(Vector3 point) {
        explosion.transform.position = point;
        explosion.Play();
    }
}
