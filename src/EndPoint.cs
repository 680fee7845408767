/*
 * A trigger zone that reports to a shared EndPointsController when either player enters or leaves,
 * matching colliders by GameObject name. Each arrival plays a sound and asks the controller
 * whether both players are now present.
 */
using UnityEngine;

public class EndPoint : MonoBehaviour
{
    public GameObject whiteP;
    public GameObject blackP;

    public EndPointsController ePC;

    public AudioClip sound;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name == whiteP.name)
        {
            ePC.whiteArrived = true;
            AudioController.instance.PlaySFX(sound);
        }

        if (collision.name == blackP.name)
        {
            ePC.blackArrived = true;
            AudioController.instance.PlaySFX(sound);
        }

        // Runs for every entering collider, but the arrival flags change only for the two matching
        // names.
        ePC.CheckPlayers();
    }

    /// <summary>
    /// Leaving only clears the flag; CheckPlayers is not called on exit.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.name == whiteP.name)
        {
            ePC.whiteArrived = false;
        }

        if (collision.name == blackP.name)
        {
            ePC.blackArrived = false;
        }
    }
}
