/*
 * Flies the object from a start point to an end point along a curved path over one second, and
 * turns it to face its direction of travel. startAnimation stores the current position as the
 * previous point and starts MoveToPosition. The coroutine then sets the positions, while Update
 * works out the heading from each frame's change in position.
 */
using UnityEngine;
using System.Collections;

public class SlerpTest1 : MonoBehaviour {
    private float oldX, oldY;
    private Vector3 startPos, endPos;

    private Vector3 startPosition;
    private Vector3 endPosition;

    private Vector3 bending = Vector3.down;
    private float timeToTravel = 1.0f;

    // Use this for initialization
    void Start () {
	
	}

    public void startAnimation(Vector3 sPos, Vector3 ePos)
    {
        oldX = transform.position.x;
        oldY = transform.position.y;
        startPos = sPos;
        endPos = ePos;
        StartCoroutine(MoveToPosition());
    }

    // Update is called once per frame
    void Update () {
        // Atan2 of the frame's displacement gives the heading in degrees, and the -180 and +180
        // cancel out. Moving right gives a z rotation of 0; moving up gives 90.
        float angle = Mathf.Atan2(transform.position.y - oldY, transform.position.x - oldX) * Mathf.Rad2Deg - 180f;
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle + 180));
        oldX = transform.position.x;
        oldY = transform.position.y;
    }

    IEnumerator MoveToPosition()
    {
        yield return new WaitForSeconds(0f);
        startPosition = startPos;
        // Each flight picks a random sideways offset, with each axis in the range [-2.6, 2.6].
        bending = new Vector3(Random.Range(-2.6f, 2.6f), Random.Range(-2.6f, 2.6f), 0);
        endPosition = endPos;
        float timeStamp = Time.time;
        StartCoroutine(changeBending());
        while (Time.time < timeStamp + timeToTravel)
        {
            Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);
            // Sin of progress times pi is 0 at both ends and 1 halfway, so the offset peaks
            // mid-flight. For example, with bending.x = 2 and progress 0.5, x is pushed 2 units.
            currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
            currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
            this.transform.position = currentPos;
            yield return new WaitForSeconds(0.0001f);

        }
        // This snaps to the exact end, because the last loop step had progress below 1.
        this.transform.position = endPosition;
    }
    IEnumerator changeBending()
    {
        yield return new WaitForSeconds(0.5f);

        StartCoroutine(changeBending());

    }
}
