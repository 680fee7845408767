/*
 * Zooms the main camera and moves this object according to how far apart p1 and p2 are on the XY
 * plane, easing both every physics step. At least minDistanceChange apart, the camera eases toward
 * maxSize and the position recorded in Awake; closer than that, it eases toward minSize and the
 * offset position.
 */
using UnityEngine;

public class CameraDistanceController : MonoBehaviour
{
    public Transform p1;
    public Transform p2;

    public float minSize;
    public float maxSize;

    public float speed;

    public float minDistanceChange;

    public Vector3 offset;

    public Vector3 originalPos;

    private void Awake()
    {
        // Captured once, so the wide-view position is wherever this object starts in the scene.
        originalPos = transform.position;
    }

    private void FixedUpdate()
    {
        CameraChange();
    }

    private void CameraChange()
    {
        float distance = Vector2.Distance(p1.position, p2.position);

        if(distance >= minDistanceChange)
        {
            // In FixedUpdate, Time.deltaTime is the fixed step, so with speed 2 and a 0.02 step
            // each call closes 4% of the remaining gap.
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, maxSize, speed * Time.deltaTime);
            transform.position = Vector3.Lerp(transform.position, originalPos, speed * Time.deltaTime);
        }
        else
        {
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, minSize, speed * Time.deltaTime);
            // offset is used directly as a world-space target here, not added to any other
            // position.
            transform.position = Vector3.Lerp(transform.position, offset, speed * Time.deltaTime);
        }
    }
}
