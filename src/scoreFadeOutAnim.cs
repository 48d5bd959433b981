/*
 * Shows a floating score label that grows, fades and then goes back to the particle pool.
 * startAnimation sets the text and top colour, then scales the label to 2x over 0.65 s. It also
 * tweens alpha from 1 to 0.3 over 1.15 s, calling updateScoreOpecity on each update. A coroutine
 * despawns the label after 0.75 s.
 */
using UnityEngine;
using System.Collections;
public class scoreFadeOutAnim : MonoBehaviour {
	private float time = 0.65f;
	public void startAnimation(string score, int colorId = -1){
	
		EasyFontTextMesh textScore = GetComponent<EasyFontTextMesh> ();
		textScore.text = score;

		// Colour ids 1 to 7 pick preset colours, and -1 or any other value falls back to the
		// near-white default.
		if (colorId == 1) {
			textScore.FontColorTop = new Color (fValue (18f), fValue (156f), fValue (230f));
		} else if (colorId == 2) {
			textScore.FontColorTop = new Color (fValue (228f), fValue (64f), fValue (2f));
		} else if (colorId == 3) {
			textScore.FontColorTop = new Color (fValue (153f), fValue (60f), fValue (13f));
		}else if (colorId == 4) {
			textScore.FontColorTop = new Color (fValue (192f), fValue (157f), fValue (20f));
		}else if (colorId == 5) {
			textScore.FontColorTop = new Color (fValue (9f), fValue (156f), fValue (9f));
		}else if (colorId == 6) {
			textScore.FontColorTop = new Color (fValue (197f), fValue (0f), fValue (0f));
		}else if (colorId == 7) {
			textScore.FontColorTop = new Color (fValue (228f), fValue (7f), fValue (173f));
		}
		else {
			textScore.FontColorTop = new Color (fValue (233f), fValue (230f), fValue (228f));
		}

		iTween.ScaleTo (gameObject, iTween.Hash ("x", 2.0f, "y", 2.0f, "time", time, "easetype", "linear"));

		iTween.ValueTo (gameObject, iTween.Hash ("from", 1.0f, "to", 0.3f, "time", time+0.5f,  "easetype", "linear", "onupdate", "updateScoreOpecity", "onupdatetarget", gameObject));

		StartCoroutine (destroythis ());
	}

	/// <summary>
	/// Turns a 0–255 channel into Unity's 0–1 range, e.g. 255 gives 1.0 and 18 gives about 0.07.
	/// </summary>
	private float fValue(float f){
		return f / 255f;
	}

	private IEnumerator destroythis(){
		yield return new WaitForSeconds (time + 0.1f);
		// Despawns the label and parents it under the pool root so it can be reused.
		ParticleSpawner.ParticlePool.Despawn (transform);
		transform.SetParent (ParticleSpawner.PartiplePoolRoot);

	}

	private void updateScoreOpecity(float alpha){
		EasyFontTextMesh textScore = gameObject.GetComponent<EasyFontTextMesh> ();

		// Rebuilds the colour from FontColorTop's RGB with the tweened alpha.
		textScore.SetColor (new Color (textScore.FontColorTop.r, textScore.FontColorTop.g, textScore.FontColorTop.b, alpha));
	}

}
