/*
 * Moves a platform back and forth between two waypoints. Update decides when to switch targets,
 * pausing waitTime seconds once within minDistance of the current one, and FixedUpdate steps the
 * platform toward whichever target is current.
 */
using UnityEngine;

public class MobilePlatform : MonoBehaviour
{
    public Transform p1;
    public Transform p2;

    private Transform target;

    public float minDistance;
    public float speed;
    public float waitTime;

    float chrono;

    private void Start()
    {
        // Set in Start, so the first trip always heads to p1.
        target = p1;
    }

    private void Update()
    {
        GetNextWaypoint();
    }

    private void FixedUpdate()
    {
        PlatformMovement();
    }

    private void GetNextWaypoint()
    {
        if (Vector2.Distance(transform.position, target.position) < minDistance)
        {
            // chrono grows only while within minDistance; with waitTime 1 the target flips about
            // one second after arrival.
            chrono += Time.deltaTime;

            if (chrono > waitTime)
            {
                if (target == p1)
                {
                    target = p2;
                }
                else
                {
                    target = p1;
                }

                // Reset after each switch so the next stop waits the full time again.
                chrono = 0;
            }
        }
    }

    private void PlatformMovement()
    {
        // MoveTowards never overshoots the target, and assigning a Vector2 sets the platform's z
        // to 0.
        transform.position = Vector2.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
    }
}
