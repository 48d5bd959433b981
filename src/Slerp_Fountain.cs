/*
 * Moves its object along an arc from a start to an end position over a set time, then snaps it to
 * the end and spawns a collect particle there. startAnimation stores the inputs and starts the
 * move coroutine. That coroutine starts the scale and fade tweens at once, runs the arc loop and
 * then the finish step. The object destroys itself when disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Slerp_Fountain : MonoBehaviour {

    Vector3 startPos;
    Vector3 endPos;
    
    BlockManager BM;
    int candyTag;
    int candyNO;
    bool isBoostVideoPower;

    
    int GiftNo = 1;
    GameObject TragetObject;

    Vector3 startPosition;
    Vector3 endPosition;
    /// <summary>
    /// Overwritten with 2.5 units upward at the start of each move.
    /// </summary>
    Vector3 bending = Vector3.down;
    float timeToTravel = 1.0f;
    
    public void startAnimation(Vector3 sPos, Vector3 ePos, GameObject _tragetObject,float _time = 1f,int _GiftNo = 1)
    {
        startPos = sPos;
        endPos = ePos;
        timeToTravel = _time;
        GiftNo = _GiftNo;
        TragetObject = _tragetObject;
        StartCoroutine(MoveToPosition());
    }

    void Update()
    {
    }

    IEnumerator MoveToPosition()
    {
        yield return new WaitForSeconds(0f);
        startPosition = startPos;
        endPosition = endPos;

        bending = new Vector3(0,2.5f,0);

        float timeStamp = Time.time;
        StartCoroutine(OnStartAnim());
        // The position is a straight lerp plus bending scaled by sin(pi·t), which is 0 at both
        // ends and peaks at the midpoint. At t = 0.5 the object sits 2.5 units above the straight
        // line.
        while (Time.time < timeStamp + timeToTravel)
        {
            Vector3 currentPos = Vector3.Lerp(startPosition, endPosition,
                                              (Time.time - timeStamp) / timeToTravel);
            currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01(
                                          (Time.time - timeStamp) / timeToTravel) * Mathf.PI);
            currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01(
                                          (Time.time - timeStamp) / timeToTravel) * Mathf.PI);

            transform.position = currentPos;
            // The tiny wait resumes the loop about once per frame.
            yield return new WaitForSeconds(.0001f);
        }
        StartCoroutine(OnCompleteAnim());
    }

    IEnumerator OnCompleteAnim()
    {
        // Snaps to the end, because the loop stops before t reaches 1.
        transform.position = endPos;
        // Uses the pool on ParticleSpawner; the particle gets the end x and y with a local z of
        // -1.
        Transform collectingAnim = ParticleSpawner.ParticlePool.Spawn("count increase gift event");
        collectingAnim.transform.localPosition = new Vector3( endPos.x, endPos.y, -1 );
        yield return null;
    }

    IEnumerator OnStartAnim()
    {
        // GiftNo 3 ends at 0.8 scale and any other value at full scale, while the Image child
        // fades to opaque in half the travel time.
        if (GiftNo == 3)
        {
            transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), timeToTravel).SetEase(Ease.Linear);
        }
        else
        {
            transform.DOScale(Vector3.one, timeToTravel).SetEase(Ease.Linear);
        }
        transform.Find("Image").GetComponent<Image>().DOFade(1, timeToTravel / 2).SetEase(Ease.Linear);
        yield return null;
    }

    void OnDisable()
    {
        // Any disable, including the parent screen closing, destroys the object, so flown clones
        // are not kept.
        Destroy(gameObject);
    }
}
