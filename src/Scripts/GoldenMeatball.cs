/*
 * A collectible that hides itself on enable if its PlayerPrefs key is already saved and, on player
 * contact, passes the key to GameHandler to save later or, with autoSave, at once.
 */
using UnityEngine;
using TMPro;

public class GoldenMeatball : MonoBehaviour {
    public string playerPrefsName;
    public bool autoSave = false;

    private GameHandler gameHandler;

    private void Start() {
        gameHandler = GameObject.FindGameObjectWithTag("GameHandler").GetComponent<GameHandler>();
    }

    private void OnEnable() {
        if (PlayerPrefs.HasKey(playerPrefsName)) {
            this.gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.gameObject.tag == "Player") {
            gameHandler.RememberMeatball(playerPrefsName);
            this.gameObject.SetActive(false);
        }

        if (autoSave) {
            gameHandler.SaveMeatballs();
        }
    }
}
