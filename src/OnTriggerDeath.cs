/*
 * Any collider entering this trigger reloads the current level, deactivates the entering object
 * and plays the death clip.
 */
using UnityEngine;

public class OnTriggerDeath : MonoBehaviour
{
    public AudioClip deathClip;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // currentLevel is passed without incrementing, so the same level restarts.
        StartCoroutine(LevelController.instance.LoadLevel(LevelController.instance.currentLevel));
        collision.gameObject.SetActive(false);

        AudioController.instance.PlaySFX(deathClip);
    }
}
