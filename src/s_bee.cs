/*
 * Flies a bee through four waypoints and back in an endless loop, while a small vertical hover
 * runs alongside. On enable, leftover tweens are cleared and the bee returns to startPosition,
 * then the hover starts. StartBeeAnimation queues five delayed moves, each with a buzz half a
 * second before it, and the last move's completion calls StartBeeAnimation again for the next
 * round.
 */
using UnityEngine;
using LannoLin.Controllers;

public class s_bee : MonoBehaviour
{
    public Transform[] points;
    public Vector3 startPosition;

    void OnEnable()
    {
         // Only when an iTween component is left from an earlier round is the bee stopped and put
         // back, so a re-enable starts from startPosition rather than mid-flight.
         if (GetComponent<iTween>() != null)
        {
            iTween.Stop(gameObject);
            transform.localPosition = startPosition;
        }
        iTween.MoveBy(
            gameObject,
            iTween.Hash(
                "islocal",
                true,
                "y",
                0.2f,
                "time",
                1.5,
                "loopType",
                iTween.LoopType.pingPong,
                "easeType",
                iTween.EaseType.linear));
        StartBeeAnimation();
    }



    /// <summary>
    /// points needs at least four entries, read through localPosition; only x and y are set, so z
    /// is unchanged. All delays count from this call, so legs begin at 3, 5, 7, 9 and 11 s, each
    /// moving at speed 10 rather than over a fixed time.
    /// </summary>
    void StartBeeAnimation()
    {
        iTween.MoveTo(
            gameObject,
            iTween.Hash(
                "islocal",
                true,
                "delay",
                3f,
                "x",
                points[0].localPosition.x,
                "y",
                points[0].localPosition.y,
                "speed",
                10f,
                "easeType",
                iTween.EaseType.easeOutSine));
        Invoke("PlayAudio", 2.5f);

        iTween.MoveTo(
            gameObject,
            iTween.Hash(
                "islocal",
                true,
                "delay",
                5f,
                "x",
                points[1].localPosition.x,
                "y",
                points[1].localPosition.y,
                "speed",
                10f,
                "easeType",
                iTween.EaseType.easeOutSine));
        Invoke("PlayAudio", 4.5f);


        iTween.MoveTo(
            gameObject,
            iTween.Hash(
                "islocal",
                true,
                "delay",
                7f,
                "x",
                points[2].localPosition.x,
                "y",
                points[2].localPosition.y,
                "speed",
                10f,
                "easeType",
                iTween.EaseType.easeOutSine));
        Invoke("PlayAudio", 6.5f);

        iTween.MoveTo(
            gameObject,
            iTween.Hash(
                "islocal",
                true,
                "delay",
                9f,
                "x",
                points[3].localPosition.x,
                "y",
                points[3].localPosition.y,
                "speed",
                10f,
                "easeType",
                iTween.EaseType.easeOutSine));
        Invoke("PlayAudio", 8.5f);

        // The return leg uses a fixed 0.2 s instead of a speed, and its oncomplete restarts the
        // cycle, so one round lasts about 11.2 s.
        iTween.MoveTo(
            gameObject,
            iTween.Hash(
                "islocal",
                true,
                "delay",
                11f,
                "x",
                startPosition.x,
                "y",
                startPosition.y,
                "time",
                0.2f,
                "easeType",
                iTween.EaseType.easeOutSine,
                "oncompletetarget",
                gameObject,
                "oncomplete",
                "StartBeeAnimation"
            ));
        Invoke("PlayAudio", 10.5f);
    }

    /// <summary>
    /// Replays the clip already assigned to the AudioSource, so that clip must be set on the
    /// component.
    /// </summary>
    void PlayAudio()
    {
        if (AudioManager.isSoundEnabled) {
            GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
        }
    }
}
