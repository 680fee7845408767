/*
 * Shows and selects a UI button while a Player-tagged collider is inside this trigger, and hides
 * it again on exit.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonController : MonoBehaviour
{
    public GameObject button;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            button.SetActive(true);
            // Selecting makes the button the current UI selection as soon as it appears.
            button.GetComponent<Button>().Select();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            button.SetActive(false);
        }
    }
}
