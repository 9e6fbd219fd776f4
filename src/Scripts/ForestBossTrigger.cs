/*
 * Turns on the boss and its UI when the player enters; the boss hides both again when the player
 * dies.
 */
using UnityEngine;

public class ForestBossTrigger : MonoBehaviour {
    [SerializeField] private GameObject boss;
    [SerializeField] private GameObject BossUI;

    private void OnTriggerEnter2D(Collider2D collider) {
        if (collider.gameObject.tag == "Player") {
            boss.SetActive(true);
            BossUI.SetActive(true);
        }
    }
}
