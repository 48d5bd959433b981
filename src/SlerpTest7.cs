/*
 * Moves this object from a start point to an end point over 0.9 seconds along an arc whose
 * sideways and vertical bow are drawn at random for each flight. startAnimation stores the
 * endpoints and starts MoveToPosition by name, and Update keeps the previous frame's position in
 * oldX and oldY.
 */
using UnityEngine;

public class SlerpTest7 : MonoBehaviour {
	private float oldX = 0f;
	private float oldY = 0f;
	
	private Vector3 startPos;
	private Vector3 endPos;
	Vector3 startPosition;
	Vector3 endPosition;
	Vector3 bending= Vector3.down;
	float timeToTravel =0.9f; //time the object takes to travel

	// Use this for initialization
	void Start () {
		
		
	}
	
	public void startAnimation(Vector3 sPos, Vector3 ePos)
	{
		oldX =  transform.position.x;
		oldY =  transform.position.y;
		startPos = sPos;
		endPos = ePos;
		// Unity cannot start a coroutine on an inactive object, so the call is skipped in that
		// case and no flight happens.
		if(gameObject.activeSelf)
		StartCoroutine("MoveToPosition");
	}
	// Update is called once per frame
	void Update () {
		
		float angle = Mathf.Atan2 (transform.position.y - oldY, transform.position.x - oldX) * Mathf.Rad2Deg - 180;
		
		oldX = transform.position.x;
		oldY = transform.position.y;
	}
	System.Collections.IEnumerator MoveToPosition()
	{
		yield return new WaitForSeconds(0f);
		
		startPosition = startPos;
		
		bending = new Vector3(Random.Range(-2f, 2f), Random.Range(-0.6f, 0.6f),0);
		endPosition = endPos;
		float timeStamp = Time.time; //time at the beginning
		while (Time.time < timeStamp + timeToTravel) {
			// Lerp clamps progress to 0..1. With 0.9 s of travel, at 0.45 s the object is halfway
			// along the straight line plus the full bending offset.
			Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);
			currentPos.x += (bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI)); //addition for moving in an arc
			currentPos.y += (bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI)); //addition for moving in an arc
			this.transform.position = currentPos;
			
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
		Destroy(gameObject.GetComponent<SlerpTest7>());
	}
}
