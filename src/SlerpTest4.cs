/*
 * Moves this object from a start point to an end point over 1.2 seconds along a bowed path and
 * rotates it each frame from its direction of movement. startAnimation sets the heading baseline
 * and the endpoints, then starts MoveToPosition, which draws the arc offset once per flight.
 */
using UnityEngine;
using System.Collections;

public class SlerpTest4 : MonoBehaviour {
	private float oldX = 0f;
	private float oldY = 0f;
	
	private Vector3 startPos;
	private Vector3 endPos;
	Vector3 startPosition;
	Vector3 endPosition;
	Vector3 bending= Vector3.down;
	float timeToTravel =1.2f; //time the object takes to travel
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
		
		float angle = Mathf.Atan2 (transform.position.y - oldY, transform.position.x - oldX) * Mathf.Rad2Deg - 180;
		// The total offset from the heading is -270 degrees, so moving straight up (90 degrees)
		// gives a z rotation of -180.
		transform.rotation =  Quaternion.Euler (new Vector3 (0, 0,  angle -90));
		
		oldX = transform.position.x;
		oldY = transform.position.y;
	}
	System.Collections.IEnumerator MoveToPosition()
	{
		yield return new WaitForSeconds(0f);
		
		startPosition = startPos;
		
		// Both x bounds are -0.6, so the x offset is fixed at -0.6, and y comes from the -2 to
		// -2.5 range, which bows the path downward at its midpoint.
		bending = new Vector3(Random.Range(-0.6f, -0.6f), Random.Range(-2f, -2.5f),0);
		endPosition = endPos;
		float timeStamp = Time.time; //time at the beginning
		StartCoroutine (changeBending());
		while (Time.time < timeStamp + timeToTravel) {
			Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);
			currentPos.x += (bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI)); //addition for moving in an arc
			currentPos.y += (bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI)); //addition for moving in an arc
			this.transform.position = currentPos;
			
			yield return new WaitForSeconds(0.0001f);
		}
		// Snaps to the endpoint because the loop exits before progress reaches exactly 1.
		this.transform.position = endPosition;
		
	}
	
	IEnumerator changeBending()
	{
		yield return new WaitForSeconds(0.5f);
		StartCoroutine (changeBending());
	}
	void OnDisable()
	{
		Destroy(gameObject.GetComponent<SlerpTest4>());
	}
}
