/*
 * Each frame, freezes game time by setting timeScale to 0 while pauseScreen is active, and sets it
 * back to 1 otherwise.
 */
using UnityEngine;

public class Paused : MonoBehaviour {
    [SerializeField] private GameObject pauseScreen;
    public bool isPaused = false;

    void Update() {
        if (pauseScreen.activeSelf) {
            isPaused = true;
            // Game is frozen, if timescale is 0
            Time.timeScale = 0f;
        }
        else {
            isPaused = false;
            Time.timeScale = 1f;
        }
    }
}
