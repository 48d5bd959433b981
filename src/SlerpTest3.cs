/*
 * Flies this object from a start point to an end point over 0.35 seconds along a random arc, and
 * Update turns it each frame to face the way it moved since the last frame. startAnimation records
 * the current position as the heading baseline and then starts the MoveToPosition coroutine.
 */
using System.Collections;
using UnityEngine;

public class SlerpTest3 : MonoBehaviour {
	private float oldX = 0f;
	private float oldY = 0f;
	
	private Vector3 startPos;
	private Vector3 endPos;
	 Vector3 startPosition;
	 Vector3 endPosition;
	 Vector3 bending= Vector3.down;
	 float timeToTravel = 0.35f; //time the object takes to travel

	// Use this for initialization
	void Start () {
		
	}
	
	public void startAnimation(Vector3 sPos, Vector3 ePos)
	{
		oldX =  transform.position.x;
		oldY =  transform.position.y;
		startPos = sPos;
		endPos = ePos;
		StartCoroutine(MoveToPosition());
	}
	// Update is called once per frame
	void Update () {
		
		// The -180 here and the +180 below cancel, so the z rotation is the heading itself: moving
		// straight up gives Atan2(1, 0) = 90 degrees.
		float angle = Mathf.Atan2 (transform.position.y - oldY, transform.position.x - oldX) * Mathf.Rad2Deg - 180;
		transform.rotation =  Quaternion.Euler (new Vector3 (0, 0,  angle + 180));

		oldX = transform.position.x;
		oldY = transform.position.y;
	}
	System.Collections.IEnumerator MoveToPosition()
	{
		yield return new WaitForSeconds(0f);
		
		startPosition = startPos;
		
		bending = new Vector3(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-0.6f, 0.6f),0);
		endPosition = endPos;
		float timeStamp = Time.time; //time at the beginning
		StartCoroutine (changeBending());
		while (Time.time < timeStamp + timeToTravel) {
			Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);
			// Sin of progress times PI is 0 at the start and end and 1 halfway, so at 0.175 s the
			// full bending offset is added.
			currentPos.x += (bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI)); //addition for moving in an arc
			currentPos.y += (bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI)); //addition for moving in an arc
			this.transform.position = currentPos;
			
			yield return new WaitForSeconds(0.0001f);
		}
		this.transform.position = endPosition;

	}
	
	IEnumerator changeBending()
	{
		yield return new WaitForSeconds(0.5f);
		StartCoroutine (changeBending());
	}
	void OnDisable()
	{
		// Disabling the object removes this component, so it has to be added again before another
		// flight.
		Destroy(gameObject.GetComponent<SlerpTest3>());
	}
}
