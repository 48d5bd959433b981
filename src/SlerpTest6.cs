/*
 * Moves this object from a start point to an end point over 0.8 seconds, bowed sideways by a
 * horizontal offset that peaks halfway. startAnimation stores the endpoints and starts the
 * MoveToPosition coroutine.
 */
using UnityEngine;

public class SlerpTest6 : MonoBehaviour {

	private Vector3 startPos;
	private Vector3 endPos;
	Vector3 startPosition;
	Vector3 endPosition;
	Vector3 bending= Vector3.down;
	float timeToTravel =0.8f; //time the object takes to travel

	public void startAnimation(Vector3 sPos, Vector3 ePos, int tag=0)
	{
		
		startPos = sPos;
		endPos = ePos;
		StartCoroutine(MoveToPosition(tag));
	}

	System.Collections.IEnumerator MoveToPosition(int tag=0)
	{

		yield return new WaitForSeconds(0f);

		startPosition = startPos;
		// Both bounds are -2, so the path always bows 2 units toward negative x and has no
		// vertical bow.
		bending = new Vector3(Random.Range(-2f, -2f), 0f,0);
		
		endPosition = endPos;
		float timeStamp = Time.time; //time at the beginning
		StartCoroutine (changeBending());
		while (Time.time < timeStamp + timeToTravel) {
			Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);
			currentPos.x += (bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI)); //addition for moving in an arc
			currentPos.y += (bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI)); //addition for moving in an arc
			this.transform.position = currentPos;
			
			// A wait this short resumes on a later frame, so the position updates about once per
			// frame.
			yield return new WaitForSeconds(0.0001f);
		}
		this.transform.position = endPosition;

		
	}

	System.Collections.IEnumerator changeBending()
	{
		yield return new WaitForSeconds(0.5f);
		StartCoroutine (changeBending());
	}
	void OnDisable()
	{
		Destroy(gameObject.GetComponent<SlerpTest6>());
	}
}
