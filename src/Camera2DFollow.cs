using UnityEngine;

/// <summary>
/// On the level's camera. While ZoomIn is set it eases toward hitPosition and zooms in; once ZoomIn
/// is cleared it eases back to the view it started with. It eases in unscaled time, so slow motion
/// does not slow it.
/// </summary>
public class Camera2DFollow : MonoBehaviour
{
    public Vector3 hitPosition;
    public bool ZoomIn;
    public float zoomFactor = 0.6f;
    public float speed = 5f;

    private Camera cam;
    private Vector3 startPosition;
    private float startSize;

    void Start()
    {
        cam = GetComponent<Camera>();
        startPosition = transform.position;
        startSize = cam.orthographicSize;
    }

    void LateUpdate()
    {
        float t = Time.unscaledDeltaTime * speed;
        Vector3 target = ZoomIn ? new Vector3(hitPosition.x, hitPosition.y, startPosition.z) : startPosition;
        transform.position = Vector3.Lerp(transform.position, target, t);
        cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, ZoomIn ? startSize * zoomFactor : startSize, t);
    }
}
