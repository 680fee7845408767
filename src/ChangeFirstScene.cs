/*
 * Keeps one object alive across scene loads and then loads build-index scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeFirstScene : MonoBehaviour
{
    public GameObject notToDestroy;

    private void Awake()
    {
        DontDestroyOnLoad(notToDestroy);
        SceneManager.LoadScene(1);
    }
}
