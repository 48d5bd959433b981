using UnityEngine;

/// <summary>
/// Turns the object by inRotate degrees about Z every frame, so the speed depends on the frame
/// rate.
/// </summary>
public class rotaion_Z_axis : MonoBehaviour
{
    public float inRotate;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        var newRotation = transform.rotation;
        transform.rotation = newRotation * Quaternion.Euler(0f, 0f, inRotate);
    }
}
