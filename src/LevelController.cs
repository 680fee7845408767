/*
 * Tracks the current level, whether it is the main menu, and the pause state, and routes the back
 * and pause inputs. LoadLevel is a coroutine: it waits loadDelay seconds of scaled time before it
 * records the level and loads its scene, so pausing also freezes a pending load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelController : MonoBehaviour
{
    public static LevelController instance;

    // ChangeFirstScene opens build index 1, the main menu.
    public int currentLevel = 1;
    public bool isMainMenu = true;

    public float loadDelay;

    public GameObject pauseMenu;
    public GameObject[] menus;

    bool paused;

    private void Awake()
    {
        instance = this;
    }

    public IEnumerator LoadLevel(int level)
    {
        yield return new WaitForSeconds(loadDelay);
        currentLevel = level;
        isMainMenu = level == 1;
        SceneManager.LoadScene(level);
    }

    public void TogglePauseGame()
    {
        paused = !paused;
        pauseMenu.SetActive(paused);
        Time.timeScale = paused ? 0 : 1;
    }

    // Closes the open panels; with none open while paused, resumes.
    public void GoBack()
    {
        bool closed = false;
        foreach (GameObject menu in menus)
        {
            closed |= menu.activeSelf;
            menu.SetActive(false);
        }

        // For example, when paused with Options open, the first press only closes Options and the
        // second resumes.
        if (!closed && paused)
        {
            TogglePauseGame();
        }
    }

    public void GoBackOrTogglePause()
    {
        if (isMainMenu)
        {
            GoBack();
        }
        else
        {
            TogglePauseGame();
        }
    }
}
