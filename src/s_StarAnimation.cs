/*
 * Plays the star award sequence for a result of one to three stars. StartStarAnimation runs as a
 * coroutine: it reveals the placeholder children img-star-1 to img-star-3 one at a time, 0.6 s
 * apart, sliding each one up and shrinking it. iTween then calls StarAnimationCompelte with the
 * star's number. That method swaps the placeholder for its final star child, shows the star's
 * renderer shortly after, starts an idle bob and plays a sound. Disabling the object stops the
 * tweens and returns every child to its start position and hidden state, so the sequence can run
 * again.
 */
using UnityEngine;
using System.Collections;
using LannoLin.Controllers;

public class s_StarAnimation : MonoBehaviour
{
    public AudioClip starSound;
    Transform thisTransform;
    void Awake()
	{
        // Every child lookup goes through this cached transform, so Awake must run before
        // StartStarAnimation or resetLevelComplete.
        thisTransform = transform;
	}
	
	/// <summary>
	/// starValue sets how many stars appear: 1 shows the first, 2 the first two and 3 all three.
	/// The first star is shown for any value, and values above 3 stop at two.
	/// </summary>
	public IEnumerator StartStarAnimation(int starValue)
	{
        Transform BubbleImage1 = thisTransform.Find("img-star-1");
        BubbleImage1.gameObject.SetActive(true);
        iTween.MoveTo(BubbleImage1.gameObject, iTween.Hash("islocal", true, "y", 0.8f, "time", 0.6f, "easeType", iTween.EaseType.linear, "oncomplete", "StarAnimationCompelte", "oncompletetarget", gameObject, "oncompleteparams", 1));
        // The scale starts 0.4 s into the 0.6 s move and lasts 0.5 s, so the shrink ends 0.3 s
        // after the star stops moving.
        iTween.ScaleTo(BubbleImage1.gameObject, iTween.Hash("delay", 0.4f, "x", 0.8f, "y", 0.8f, "time", 0.5f, "easeType", iTween.EaseType.linear));
        // Each 0.6 s wait equals the move time, so the next star starts as the previous one
        // arrives. The second wait also runs when starValue is 1.
        yield return new WaitForSeconds(0.6f);
        if (starValue >= 2)
        {
            Transform BubbleImage2 = thisTransform.Find("img-star-2");
            BubbleImage2.gameObject.SetActive(true);
            iTween.MoveTo(BubbleImage2.gameObject, iTween.Hash("islocal", true, "y", 0.8, "time", 0.6f, "easeType", iTween.EaseType.linear, "oncomplete", "StarAnimationCompelte", "oncompletetarget", gameObject, "oncompleteparams", 2));
            iTween.ScaleTo(BubbleImage2.gameObject, iTween.Hash("delay", 0.4f, "x", 0.8f, "y", 0.8f, "time", 0.5f, "easeType", iTween.EaseType.linear));
        }
        yield return new WaitForSeconds(0.6f);
        if (starValue == 3)
        {
            Transform BubbleImage3 = thisTransform.Find("img-star-3");
            BubbleImage3.gameObject.SetActive(true);
            iTween.MoveTo(BubbleImage3.gameObject, iTween.Hash("islocal", true, "y", 0.8, "time", 0.6, "easeType", iTween.EaseType.linear, "oncomplete", "StarAnimationCompelte", "oncompletetarget", gameObject, "oncompleteparams", 3));
            iTween.ScaleTo(BubbleImage3.gameObject, iTween.Hash("delay", 0.4f, "x", 0.8f, "y", 0.8f, "time", 0.5f, "easeType", iTween.EaseType.linear));
        }
	}

    /// <summary>
    /// Receives the star number passed as oncompleteparams. After a 0.2 s pause it swaps that
    /// star's placeholder for its final star.
    /// </summary>
    IEnumerator StarAnimationCompelte(int starNumber)
    {
        // Each draw from zValue is independent, so the tween delay and the sign of the vertical
        // offset are picked separately.
        int[] zValue = new int[] { -1, 1 };
        int AnimationTime = 3;
        yield return new WaitForSeconds(0.2f);

        if (starNumber == 1)
        {
            thisTransform.Find("img-star-1").gameObject.SetActive(false);
            thisTransform.Find("star1").gameObject.SetActive(true);
			// The star turns active at once, but its renderer, which the last reset switched off,
			// comes back 0.15 s later through EnableStars.
			StartCoroutine("EnableStars",thisTransform.Find("star1"));
			iTween.MoveBy(thisTransform.Find("star1").gameObject, iTween.Hash("delay", zValue[Random.Range(0, zValue.Length)], "y", 0.1f * zValue[Random.Range(0, zValue.Length)], "time", AnimationTime, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
            // A ping-pong RotateTo toward local z 0 swings the star back and forth between its
            // starting tilt and upright, over 3 s each way.
            iTween.RotateTo(thisTransform.Find("star1").gameObject, iTween.Hash("isLocal", true, "z", 0, "time", AnimationTime, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
            if (AudioManager.isSoundEnabled)
                gameObject.GetComponent<AudioSource>().PlayOneShot(starSound);
        }
        else if (starNumber == 2)
        {
            thisTransform.Find("img-star-2").gameObject.SetActive(false);
			thisTransform.Find("star2").gameObject.SetActive(true);
			StartCoroutine("EnableStars",thisTransform.Find("star2"));
			// Star 2 bobs by only 0.05 units, against 0.1 for stars 1 and 3, and gets no rotation
			// tween.
			iTween.MoveBy(thisTransform.Find("star2").gameObject, iTween.Hash("delay", zValue[Random.Range(0, zValue.Length)], "y", 0.05f * zValue[Random.Range(0, zValue.Length)], "time", AnimationTime, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
            if (AudioManager.isSoundEnabled)
                gameObject.GetComponent<AudioSource>().PlayOneShot(starSound);
        }
        else if (starNumber == 3)
        {
            thisTransform.Find("img-star-3").gameObject.SetActive(false);
			thisTransform.Find("star3").gameObject.SetActive(true);
			StartCoroutine("EnableStars",thisTransform.Find("star3"));
			iTween.MoveBy(thisTransform.Find("star3").gameObject, iTween.Hash("delay", zValue[Random.Range(0, zValue.Length)], "y", 0.1f * zValue[Random.Range(0, zValue.Length)], "time", AnimationTime, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
			iTween.RotateTo(thisTransform.Find("star3").gameObject, iTween.Hash("isLocal", true, "z", 0, "time", AnimationTime, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
            if (AudioManager.isSoundEnabled)
                gameObject.GetComponent<AudioSource>().PlayOneShot(starSound);
        }
    }

	IEnumerator EnableStars(Transform star)
	{
		yield return new WaitForSeconds (0.15f);
		// The star needs a Renderer component; until this line runs, the star is active but not
		// drawn.
		star.GetComponent<Renderer> ().enabled = true;
	}
    void OnDisable()
    {
       resetLevelComplete();
    }

    /// <summary>
    /// Each of the three slots is reset. The placeholders go back to local y -0.8, the start of
    /// their rise to 0.8. The final stars are stopped, deactivated and have their renderers turned
    /// off.
    /// </summary>
    private void resetLevelComplete()
    {
        for (int i = 1; i <= 3; i++)
        {
            thisTransform.Find("img-star-" + i).gameObject.SetActive(false);
            Vector3 LocalStar = thisTransform.Find("img-star-" + i).localPosition;
            thisTransform.Find("img-star-" + i).transform.localPosition = new Vector3(LocalStar.x, -0.8f, LocalStar.z);
            iTween.Stop(thisTransform.Find("star" + i).gameObject);
            thisTransform.Find("star" + i).gameObject.SetActive(false);
            thisTransform.Find("star" + i).GetComponent<Renderer>().enabled = false;

        }
         // The final stars are put back at fixed local positions, which undoes the drift left by
         // their bob tweens.
         thisTransform.Find("star" + 1).localPosition = new Vector3(-1.68f, -0.42f, 0.06f);
         thisTransform.Find("star" + 2).localPosition = new Vector3(0.01f, -0.26f, 0.06f);
         thisTransform.Find("star" + 3).localPosition = new Vector3(1.67f, -0.42f, 0.06f);

    }

}
