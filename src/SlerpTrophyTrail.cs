/*
 * Flies an object along an upward arc from a start to an end position over one second, then
 * applies a power effect to a candy on the given block. Afterwards it hands the object back to the
 * particle pool. startAnimation stores the target data and launches the movement coroutine. That
 * coroutine adds a sine-shaped bump to a straight lerp. On arrival a second coroutine asks
 * GamePlay to add the effect, deactivates the object and despawns it. Disabling the object removes
 * this component from it.
 */
using UnityEngine;
using System.Collections;
using LannoLin;

public class SlerpTrophyTrail : MonoBehaviour
{
    Vector3 startPos;
    Vector3 endPos;
    BlockManager BM;
    int candyTag;
    int candyNO;
    bool isBoostVideoPower;

    Vector3 startPosition;
    Vector3 endPosition;
    Vector3 bending = Vector3.down;
    float timeToTravel = 1f;

    public void startAnimation(Vector3 sPos, Vector3 ePos, BlockManager bm, int _candyTag, int _candyNO, bool _isBoostVideoPower = false)
    {
        startPos = sPos;
        endPos = ePos;
        // The coroutine starts before BM, candyTag, candyNO and isBoostVideoPower are assigned;
        // this only works because MoveToPosition yields once before reading any of them.
        StartCoroutine(MoveToPosition());
        BM = bm;
        candyTag = _candyTag;
        candyNO = _candyNO;
        isBoostVideoPower = _isBoostVideoPower;
    }

    IEnumerator MoveToPosition()
    {
        yield return new WaitForSeconds(0f);
        startPosition = startPos;
        if (!isBoostVideoPower)
        {
            // Normal trails arc a random 2 to 2.5 units above the straight path, while boost-video
            // trails always use 2.5.
            bending = new Vector3(0, Random.Range(2f, 2.5f), 0);
        }
        else
        {
            bending = new Vector3(0, 2.5f, 0);
        }

        endPosition = endPos;
            float timeStamp = Time.time;
            while (Time.time < timeStamp + timeToTravel)
            {
                // The lerping will handle the straight-line position
                Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, (Time.time - timeStamp) / timeToTravel );

                // now we will handle the bending:
                currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
                // Sin(t·π) is 0 at both ends and peaks at t = 0.5, so the full bend is reached
                // halfway; at t = 0.25 the offset is about 0.71 × bending.y.
                currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);

                //Finally move the object to its new position: 
                transform.position = currentPos;
                // Waiting 0.01 s per step makes the position update roughly once a frame, and the
                // loop ends on elapsed time rather than on a step count.
                yield return new WaitForSeconds(0.01f);
            }

        StartCoroutine(OnCompleteAnim());
    }

    IEnumerator OnCompleteAnim()
    {
        // do stuffs on reach end 
        StartCoroutine(GamePlay.instance.AddPowerEffectToCandy(BM, candyTag, false, true, false, false, candyNO, "R", false, false, false));

        gameObject.SetActive(false);

        ParticleSpawner.ParticlePool.Despawn(transform, 0.001f);
        transform.SetParent(ParticleSpawner.PartiplePoolRoot);
        yield return null;
    }

    void OnDisable()
    {
        // Destroy removes only this component, not the GameObject, so the pooled object goes back
        // without it.
        Destroy(gameObject.GetComponent<SlerpTrophyTrail>());
    }
}
