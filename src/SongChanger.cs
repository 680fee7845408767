/*
 * A one-time trigger: a Player-tagged entry switches the music to song and deactivates this
 * object.
 */
using UnityEngine;

public class SongChanger : MonoBehaviour
{
    public AudioClip song;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            AudioController.instance.ChangeSong(song);
            gameObject.SetActive(false);
        }
    }
}
