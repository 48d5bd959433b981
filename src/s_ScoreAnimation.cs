/*
 * Animates a score readout. DoAnimation pulses the object's scale and counts a TextMesh up from 0
 * to Score over TimeToCompleteAnimation seconds. StopItween then halts the tweens, restores unit
 * scale and writes the exact final score.
 */
using UnityEngine;
using LannoLin.Controllers;
using System.Globalization;

public class s_ScoreAnimation : MonoBehaviour
{
    private TextMesh txt_score;
    public int Score;
    public float TimeToCompleteAnimation = 1.5f;
	void OnEnable()
	{
        txt_score = GetComponent("TextMesh") as TextMesh;
	}
	public void DoAnimation()
	{
        if (AudioManager.isSoundEnabled && GetComponent<AudioSource>() != null )
        {
            GetComponent<AudioSource>().Play();
        }
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1.3f, "y", 1.3f, "time", 0.1f, "easetype", "linear", "loopType", iTween.LoopType.pingPong));
        // iTween calls OnUpdateScore on this object on each update with the current interpolated
        // value.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", Score, "time", TimeToCompleteAnimation, "easetype", "linear", "onupdate", "OnUpdateScore", "onupdatetarget", gameObject));
        // The extra 0.1 s lets the count reach its end before the tweens are stopped and the text
        // is fixed to Score.
        Invoke("StopItween", TimeToCompleteAnimation + 0.1f);
	}

	void StopItween()
    {
        iTween.Stop(gameObject);
        transform.localScale = Vector3.one;
        if (txt_score != null)
        {
            // The format "##,#" groups thousands with commas under the invariant culture, so 12345
            // shows as 12,345. A score of 0 gives an empty string, because no digit is forced.
            txt_score.text = Score.ToString("##,#",CultureInfo.InvariantCulture);
        }
        if (GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().Stop();
        }
	}
	void OnUpdateScore(int Progress)
	{
        if (txt_score != null)
        {
            txt_score.text = Progress.ToString("##,#", CultureInfo.InvariantCulture);
        }
	}
}
