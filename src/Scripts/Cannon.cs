/*
 * Spawns a cannonBall at shootingPoint with the cannon's rotation, first after fireDelay seconds
 * and then every fireDelay seconds.
 */
using UnityEngine;

public class Cannon : MonoBehaviour {
    [SerializeField] private float fireDelay = 2f;
    [SerializeField] private GameObject shootingPoint;
    [SerializeField] private GameObject cannonBall;

    private void Start() {
        InvokeRepeating("Shoot", fireDelay, fireDelay);
    }

    private void Shoot() {
        Instantiate(cannonBall, shootingPoint.transform.position, transform.rotation);
    }
}
