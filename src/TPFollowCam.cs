/*
 * Makes the camera follow the player's first child at a fixed offset, easing toward it each
 * physics step. It moves the orthographic size toward one of two sizes depending on whether the
 * car is running. After Shake, it jitters the position for about 0.3 seconds.
 */
using UnityEngine;

public class TPFollowCam : MonoBehaviour {

    private Transform target;
    public CarController car;
    private Vector3 offset;

    public Camera cam;
    private float iniZoom;
	public float tarZoom = 5.5f;
	public float minZoom = 4f;

    public float smoothing = 5f;
    float shakeTime;
    void Start()
    {

        target = GameObject.FindGameObjectWithTag("Player").transform;
        car = target.GetComponent<CarController>();
        // The offset is measured from the tagged root before target switches to its first child,
        // so the camera follows the child using the root's starting offset.
        offset = target.position - transform.position;
        target = target.GetChild(0).transform;

        cam = Camera.main;
        iniZoom = cam.orthographicSize;
    }

    void FixedUpdate()
    {
        FollowTarget();
        Zooming();

        if (shakeTime > 0)
        {
            shakeTime -= Time.deltaTime;
            // The jitter is added after the follow step, so the next lerp pulls the camera back
            // toward its path.
            transform.position += new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f), 0);
        }
    }

    public void Shake()
    {
        shakeTime = 0.3f;
    }

    void FollowTarget()
    {
        Vector3 targetCamPos =target.position- offset;
      
        // Each step covers deltaTime times smoothing of the gap, e.g. 0.02 s times 5 gives 10%;
        // LerpUnclamped lets a factor above 1 overshoot.
        transform.position = Vector3.LerpUnclamped(transform.position, targetCamPos, Time.deltaTime * smoothing);
    }

    void Zooming()
    {
        float zoom;
        if (car.run)
        {
            zoom = tarZoom;
        }
        else
        {
            zoom = minZoom;
        }

		// Eases orthographicSize towards the target, about half a unit fraction per second.
		cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, zoom, Time.deltaTime * 0.5f);

    }
}
