/*
 * Flies the object from sPos to ePos in 0.8 seconds, along an arc bowed toward -x. The size of the
 * arc depends on the screen orientation and on tag. Tags 500 and 501 pick smaller arcs and leave
 * the rotation alone. Any other tag makes the object turn along its path once the flight has
 * started. Disabling the object removes this component.
 */
using UnityEngine;
using System.Collections;

public class SlerpTest5 : MonoBehaviour
{
    private float oldX, oldY;
    private Vector3 startPos, endPos;
    private bool isStartRotation;

    private Vector3 startPosition;
    private Vector3 endPosition;

    private Vector3 bending = Vector3.down;
    private float timeToTravel = 0.8f;

    /// <summary>
    /// tag defaults to 0, which takes the branch for tags other than 500 and 501.
    /// </summary>
    public void startAnimation(Vector3 sPos, Vector3 ePos, int tag = 0)
    {
        oldX = transform.position.x;
        oldY = transform.position.y;
        startPos = sPos;
        endPos = ePos;
        StartCoroutine(MoveToPosition(tag));
    }

    // Update is called once per frame
    void Update()
    {
        // This is the frame's heading minus 180; with +90 below, the z rotation becomes heading
        // minus 90, which points the object's local up axis along its motion.
        float angle = Mathf.Atan2(transform.position.y - oldY, transform.position.x - oldX) * Mathf.Rad2Deg - 180f;
        if (isStartRotation == true)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle + 90));
        }
        // The previous position is tracked even while rotation is off, so the first turn uses a
        // displacement of just one frame.
        oldX = transform.position.x;
        oldY = transform.position.y;

    }

    IEnumerator MoveToPosition(int tag = 0)
    {
        yield return new WaitForSeconds(0f);
        startPosition = startPos;
        // In landscape left, bending is -5 for other tags, -2 for tag 500 and -4 for tag 501. In
        // any other orientation it is -3, -0.5 and -1.5. Only x is set.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            if (tag != 500 && tag != 501)
            {
                bending = new Vector3(-5, 0, 0); 
            }else
            {
                if (tag == 500)
                {
                    bending = new Vector3(-2, 0, 0);
                }
                else
                {
                    bending = new Vector3(-4, 0, 0);
                }
            }   
        }else
        {
            if (tag != 500 && tag != 501)
            {
                bending = new Vector3(-3, 0, 0);
            }
            else
            {
                if (tag == 500)
                {
                    bending = new Vector3(-0.5f, 0, 0);
                }
                else
                {
                    bending = new Vector3(-1.5f, 0, 0);
                }
            }
        }
        endPosition = endPos;
        float timeStamp = Time.time;
        
            // Duration is 0.8 seconds; the object is then set on endPosition.
            while (Time.time < timeStamp + timeToTravel)
            {
                Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);
                currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
                currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
                this.transform.position = currentPos;
                yield return new WaitForSeconds(0.0001f);
                // This is set after the first wait, so turning starts one frame into the flight.
                // No line here sets it back to false, so the object keeps turning after it
                // arrives.
                if (tag != 500 && tag != 501)
                {
                    isStartRotation = true;
                }
                
            }
            this.transform.position = endPosition;
       
    }

    void OnDisable()
    {
        // Removes only this component and leaves the GameObject in place.
        Destroy(gameObject.GetComponent<SlerpTest5>());
    }
}
