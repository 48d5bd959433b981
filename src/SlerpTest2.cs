/*
 * Moves the object from sPos to ePos over timeToTravel seconds, along a curve that bows mainly
 * upward, without rotating it. startAnimation stores the two points and starts the MoveToPosition
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class SlerpTest2 : MonoBehaviour {

    private Vector3 startPos, endPos;

    private Vector3 startPosition;
    private Vector3 endPosition;

    private Vector3 bending = Vector3.down;
    /// <summary>
    /// Public, so the Inspector value applies. With a value of 0, the loop condition fails at once
    /// and the object jumps straight to the end.
    /// </summary>
    public float timeToTravel = 1.0f;

    // Use this for initialization
    void Start()
    {

    }

    public void startAnimation(Vector3 sPos, Vector3 ePos)
    {
        startPos = sPos;
        endPos = ePos;
        StartCoroutine(MoveToPosition());
    }

    IEnumerator MoveToPosition()
    {
        yield return new WaitForSeconds(0f);
        startPosition = startPos;
        // x is in [-0.6, 0.6] and y is in [2.0, 2.5], so the arc always bulges upward, by the full
        // y amount at the halfway point.
        bending = new Vector3(Random.Range(-0.6f, 0.6f), Random.Range(2.0f, 2.5f), 0);
        endPosition = endPos;
        float timeStamp = Time.time;
        StartCoroutine(changeBending());
        // The loop stops once timeToTravel has passed; the object is then set on endPosition.
        while (Time.time < timeStamp + timeToTravel)
        {
            Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);
            currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
            currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
            this.transform.position = currentPos;
            // A 0.0001 s wait still yields for at least one frame, so the position is updated
            // about once per frame.
            yield return new WaitForSeconds(0.0001f);

        }
        this.transform.position = endPosition;
    }
    IEnumerator changeBending()
    {
        yield return new WaitForSeconds(0.5f);

        StartCoroutine(changeBending());

    }
}
