/*
 * On a Player-tagged entry, advances the level counter, starts loading that level, plays a key
 * sound and turns off its own trigger.
 */
using UnityEngine;

public class OnTriggerClearLevel : MonoBehaviour
{
    public AudioClip keySound;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // The pre-increment updates currentLevel before LoadLevel receives it, so level 3
            // loads 4.
            StartCoroutine(LevelController.instance.LoadLevel(++LevelController.instance.currentLevel));

            AudioController.instance.PlaySFX(keySound);

            // Disabling the collider keeps a second entry from advancing the level again.
            GetComponent<Collider2D>().enabled = false;
        }
    }
}
