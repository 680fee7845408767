using UnityEngine;

public class EndPointsController : MonoBehaviour
{
    public bool whiteArrived;
    public bool blackArrived;

    private bool isLoading;

    /// <summary>
    /// isLoading is never reset here, so the level load starts only once for this controller.
    /// </summary>
    public void CheckPlayers()
    {
        if (whiteArrived && blackArrived && !isLoading)
        {
            isLoading = true;
            // Pre-increment advances currentLevel before loading the next one.
            StartCoroutine(LevelController.instance.LoadLevel(++LevelController.instance.currentLevel));
        }
    }
}
