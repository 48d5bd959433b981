/*
 * Fades the alpha of this object's SpriteRenderer with DOTween. Fading out then destroys or
 * deactivates the object.
 */
using DG.Tweening;
using UnityEngine;

public class FadeAlpha : UnityEngine.MonoBehaviour
{
	public void FadeInAlpha(float time, float AlphaValue = 0.7f)
	{
		var blckBG = this.GetComponent<SpriteRenderer>();
		if (blckBG != null)
		{
			Color c = blckBG.color;
			DOTween.To(
					new DG.Tweening.Core.DOSetter<float>((newVal) =>
					{
						// Only alpha is tweened, and the RGB stays as it was captured when the
						// fade started.
						blckBG.color = new Color(c.r, c.g, c.b, newVal);
					}), 0, AlphaValue, time);
		}
	}

	public void FadeOutAlpha(float time, float delay, bool Destroytransform)
	{
		var blckBG = this.GetComponent<SpriteRenderer>();
		if (blckBG != null)
		{
			Color c = blckBG.color;
			DOTween.To(
				new DG.Tweening.Core.DOSetter<float>((newVal) =>
				{
					blckBG.color = new Color(c.r, c.g, c.b, newVal);
				}), c.a, 0, time);
		}
		// The delay only postpones the removal, and the fade itself starts at once. Deactivation
		// waits a further 0.1 s after time + delay.
		if (Destroytransform)
		{
			Destroy(gameObject, time + delay);
		}
		else
		{
			Invoke("DeactivateObject", (time + delay + 0.1f));
		}
	}

	private void OnDisable()
	{
		// The colour is reset to transparent white, so the next FadeInAlpha tweens white up from
		// 0.
		this.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
	}

	private void DeactivateObject()
	{
		gameObject.SetActive(false);
	}
}
