/*
 * Spins the object by RotationValue degrees every frame. If DoAnimatePosition is set, it also uses
 * an iTween ping-pong loop to move the object in local space to y = maxUpValue.
 */
using UnityEngine;

public class RotationSample : MonoBehaviour {

    public Vector3 RotationValue;
    public bool DoAnimatePosition;
    public float maxUpValue, animationTime;
    // Use this for initialization
    void Start () {
        AnimationCompleted();
    }

    void AnimationCompleted()
    {
        if (DoAnimatePosition == true)
        {
            // oncomplete names AnimationCompleted, so each completion runs this check again with
            // the same settings.
            iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "y", maxUpValue, "time", animationTime, "loopType", iTween.LoopType.pingPong, "easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "AnimationCompleted"));
        }
    }
	
	// Update is called once per frame
	void Update () {
        // The rotation is applied per frame, not per second, so the spin speed depends on the
        // frame rate.
        transform.Rotate(RotationValue);
	}
}
