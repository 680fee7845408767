/*
 * Plays UI sounds through the shared AudioController, either a clip passed in or the assigned open
 * and close clips, for UI events to call.
 */
using UnityEngine;

public class UISounds : MonoBehaviour
{
    public AudioClip open;
    public AudioClip close;

    public void PlaySound(AudioClip sound)
    {
        AudioController.instance.PlaySFX(sound);
    }

    public void OpenSound()
    {
        AudioController.instance.PlaySFX(open);
    }

    public void CloseSound()
    {
        AudioController.instance.PlaySFX(close);
    }
}
