/*
 * Flies a pooled effect object upward in an arc to a target over one second. It then applies a
 * power effect to a candy and hands the object back to the particle pool. startAnimation stores
 * the block manager, the candy tag and the candy number, which OnCompleteAnim later passes to
 * GamePlay.instance.AddPowerEffectToCandy.
 */
using UnityEngine;
using System.Collections;

public class SlerpTestPinkWormTrail : MonoBehaviour {
    private float oldX, oldY;
    private Vector3 startPos, endPos;
    BlockManager BM;
    private int candyTag, candyNO;
    private Vector3 startPosition;
    private Vector3 endPosition;

    private Vector3 bending = Vector3.down;
    private float timeToTravel = 1.0f;

    public void startAnimation(Vector3 sPos, Vector3 ePos, BlockManager bm, int _candyTag, int _candyNO)
    {
        oldX = transform.position.x;
        oldY = transform.position.y;
        startPos = sPos;
        endPos = ePos;
        StartCoroutine(MoveToPosition());
        // These are set after StartCoroutine, but they are read only once the one-second flight
        // ends.
        BM = bm;
        candyTag = _candyTag;
        candyNO = _candyNO;
    }

    // Update is called once per frame
    void Update()
    {
        oldX = transform.position.x;
        oldY = transform.position.y;
    }

    IEnumerator MoveToPosition()
    {
        yield return new WaitForSeconds(0f);
        startPosition = startPos;
        // Only y is offset, by 2.5 to 3.0 units, so the arc rises above the straight line and
        // peaks halfway.
        bending = new Vector3(0, Random.Range(2.5f, 3.0f), 0);
        endPosition = endPos;
        float timeStamp = Time.time;
        while (Time.time < timeStamp + timeToTravel)
        {
            Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);
            currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
            currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
            this.transform.position = currentPos;
            yield return new WaitForSeconds(0.0001f);

        }
        // This snaps to the exact target before the completion work runs.
        this.transform.position = endPosition;
        StartCoroutine(OnCompleteAnim());

    }

    IEnumerator OnCompleteAnim()
    {
        GamePlay.instance.trophySoundEnabel();
        StartCoroutine(GamePlay.instance.AddPowerEffectToCandy(BM, candyTag, false, true, false, false, candyNO, "R", false, false, false));
        // Deactivating the object triggers OnDisable, which removes this component. The despawn
        // after 0.001 s and the reparenting under the pool root still run in this same step.
        transform.gameObject.SetActive(false);
        ParticleSpawner.ParticlePool.Despawn(transform, 0.001f);
        transform.SetParent(ParticleSpawner.PartiplePoolRoot);
        yield return null;

    }
    void OnDisable()
    {
        // Destroy takes effect at the end of the frame, so the lines in OnCompleteAnim that follow
        // SetActive(false) still run.
        Destroy(gameObject.GetComponent<SlerpTestPinkWormTrail>());
    }

}
