/*
 * Provides pinch-to-zoom on the episode map by changing the orthographic size of the Camera-UI
 * camera. On enable it picks a starting size and zoom range from the orientation and, in portrait,
 * whether the device is a phone, and sets a parent ScrollRect's vertical scrolling. It then shows
 * level data, particles and multi-touch after staggered delays. Each frame with exactly two
 * touches while EpisodeScreen tops the screen stack, the camera size follows the change in finger
 * distance.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class PinchZoom : MonoBehaviour
{
    public static PinchZoom instance;
    public Camera cam;
    public float perspectiveZoomSpeed = 0.5f;        // The rate of change of the field of view in perspective mode.
    public float orthoZoomSpeed = 0.05f;        // The rate of change of the orthographic size in orthographic mode.
    /// <summary>
    /// Both limits are overwritten in OnEnable from the starting camera size, so inspector values
    /// only hold until then.
    /// </summary>
    public float MinZoomSize = 5f;    //Min Zoom Value
    public float MaxZoomSize = 9f;    // Max Zoom Value
    public float ZoomDiff = 2f;
    void Awake()
    {
        instance = this;
    }
    void OnEnable()
    {
        cam = GameObject.Find("Camera-UI").GetComponent<Camera>();
        // Landscape and portrait phones get size 3, range 3 to 5, and vertical scrolling on; other
        // portrait devices get size 5, range 5 to 9, and vertical scrolling off. Any other
        // orientation leaves the camera and limits unchanged.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            cam.orthographicSize = 3f;
            if (transform.parent != null)
            {
                if (transform.parent.GetComponent<ScrollRect>() != null)
                {
                    transform.parent.GetComponent<ScrollRect>().vertical = true;
                }
            }
            MinZoomSize=cam.orthographicSize;
            MaxZoomSize = MinZoomSize + 2f ;           
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            if (ScreenTest.instance.isPhone)
            {
                cam.orthographicSize = 3f;
                if (transform.parent != null)
                {
                    if (transform.parent.GetComponent<ScrollRect>() != null)
                    {
                        transform.parent.GetComponent<ScrollRect>().vertical = true;
                    }
                }
                MinZoomSize = cam.orthographicSize;
                MaxZoomSize = MinZoomSize + 2f;
            }
            else
            {
                cam.orthographicSize = 5f;
                if (transform.parent != null)
                {
                    if (transform.parent.GetComponent<ScrollRect>() != null)
                    {
                        transform.parent.GetComponent<ScrollRect>().vertical = false;
                    }
                }
                MinZoomSize = cam.orthographicSize;
                MaxZoomSize = MinZoomSize + 4f;            
            }
        }
        // Staggered: level buttons after 0.5 s, particles after 1 s, multi-touch after 2.5 s.
        // Start turns multi-touch on only once, so after OnDisable has turned it off, this delayed
        // call is what restores it on a later enable.
        Invoke("EnableMultiTouch", 2.5f);
        Invoke("EnableLevelButtons", 0.5f);
        Invoke("EnableParticleContainer", 1f);
    }
    void EnableLevelButtons()
    {
        transform.Find("Episode-Level-Data").gameObject.SetActive(true);
    }
    void EnableParticleContainer()
    {
        transform.Find("ParticleContainer").gameObject.SetActive(true);
    }
     void Start()
    {
        Input.multiTouchEnabled = true;
    }
    void EnableMultiTouch()
    {
        Input.multiTouchEnabled = true;
    }
    void OnDisable()
    {
        // Multi-touch stays off while this is disabled, until Start or the delayed
        // EnableMultiTouch turns it back on.
        Input.multiTouchEnabled = false;
    }
    void Update()
    {      
        
        if (Input.touchCount == 2 && StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == "EpisodeScreen")
        {
            // Disabling the scroll view during a pinch keeps the two fingers from also dragging
            // the map; the else branch turns it back on every frame without a pinch.
            EpisodeScreenManager.instance.episodeZoom.GetComponent<ScrollRect>().enabled = false;
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
            cam.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
            // Keep the orthographic size within the zoom limits.
            cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, MinZoomSize, MaxZoomSize);
        }
        else
        {
            EpisodeScreenManager.instance.episodeZoom.GetComponent<ScrollRect>().enabled = true;
        }
    }
}
