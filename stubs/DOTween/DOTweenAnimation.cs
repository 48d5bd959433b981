// Stand-in for DOTween's DOTweenAnimation component (DG.Tweening): a tween set up on the object (fields a
// prefab sets), made on Start, played with DOPlayById and replayed with DORestartById.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum DOTweenAnimationType
	{
		None,
		Move,
		LocalMove,
		Rotate,
		Scale,
		Fade
	}

	public class DOTweenAnimation : MonoBehaviour
	{
		public string id = "";
		public DOTweenAnimationType animationType = DOTweenAnimationType.None;
		public float duration = 1f;
		public float delay;
		public Ease easeType = Ease.OutQuad;
		public int loops = 1;
		public LoopType loopType = LoopType.Restart;
		public bool autoPlay = true;
		public float endValueFloat;
		public Vector3 endValueV3;

		Tween tween;

		void Start()
		{
			if (tween == null)
			{
				CreateTween();
				if (!autoPlay && tween != null)
				{
					tween.Pause();
				}
			}
		}

		void OnDestroy()
		{
			if (tween != null)
			{
				tween.Kill();
				tween = null;
			}
		}

		void CreateTween()
		{
			Tweener t = null;
			switch (animationType)
			{
				case DOTweenAnimationType.Move:
					t = transform.DOMove(endValueV3, duration);
					break;
				case DOTweenAnimationType.LocalMove:
					t = transform.DOLocalMove(endValueV3, duration);
					break;
				case DOTweenAnimationType.Rotate:
					t = transform.DORotate(endValueV3, duration);
					break;
				case DOTweenAnimationType.Scale:
					t = transform.DOScale(endValueV3, duration);
					break;
				case DOTweenAnimationType.Fade:
					Image image = GetComponent<Image>();
					if (image != null)
					{
						t = image.DOFade(endValueFloat, duration);
					}
					break;
			}
			if (t == null)
			{
				return;
			}
			t.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetId(id);
			t.autoKill = false;
			tween = t;
		}

		/// <summary>Plays this object's tween if it has the given id.</summary>
		public void DOPlayById(string id)
		{
			if (this.id != id)
			{
				return;
			}
			if (tween == null)
			{
				CreateTween();
			}
			if (tween != null)
			{
				tween.Play();
			}
		}

		/// <summary>Plays this object's tween with the given id again from its start.</summary>
		public void DORestartById(string id)
		{
			if (this.id != id)
			{
				return;
			}
			if (tween == null)
			{
				CreateTween();
			}
			if (tween != null)
			{
				tween.Restart();
			}
		}
	}
}
