/*
 * A collectible that, when a Player-tagged collider touches it, can reveal an axolotl object,
 * removes its particle effect, enables the end points and plays a cage sound. It then hides itself
 * by turning off its renderer and collider, and a coroutine mutes the music for the length of a
 * victory clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pickable : MonoBehaviour
{
    public GameObject axolotl;
    public GameObject endPoints;
    public bool enableAxolotl;

    public AudioClip cage;
    public AudioClip victorySound;

    SpriteRenderer sR;
    CircleCollider2D col2D;

    public GameObject particles;

    private void Start()
    {
        sR = GetComponent<SpriteRenderer>();
        col2D = GetComponent<CircleCollider2D>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            if (enableAxolotl)
            {
                axolotl.SetActive(true);
            }

            // Unity's object check skips the Destroy when no particle object is assigned or it is
            // already gone.
            if (particles)
            {
                Destroy(particles);
            }

            AudioController.instance.PlaySFX(cage);
            StartCoroutine(PlayVictory());
            endPoints.SetActive(true);
            // Only the renderer and collider are disabled, leaving the GameObject active so the
            // PlayVictory coroutine started on it keeps running.
            sR.enabled = false;
            col2D.enabled = false;
        }
    }

    IEnumerator PlayVictory()
    {
        AudioController.instance.musicSource.mute = true;
        AudioController.instance.PlaySFX(victorySound);
        // Music stays muted for exactly the victory clip's duration before being restored.
        yield return new WaitForSeconds(victorySound.length);
        AudioController.instance.musicSource.mute = false;
    }
}
