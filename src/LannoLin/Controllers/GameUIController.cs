using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LannoLin.Controllers
{
	/// <summary>
	/// Owner of the UI canvas every screen is spawned under, of the menu background music and of
	/// the common button tap: a short press animation on the button and the tap sound.
	/// </summary>
	public class GameUIController : MonoBehaviour
	{
		/// <summary>The look of a button; it picks the tap sound.</summary>
		public enum ButtonTypes
		{
			None,
			close_button,
			Green_button_type_1,
			green_button_type_2,
			blue_button_type_1,
			blue_button_type_fconnect,
			purple_button,
			Circlebutton_orange
		}

		public static GameUIController instance;

		/// <summary>The canvas the screens live under (GamePlay is found there by name).</summary>
		public GameObject UICanvas;
		/// <summary>Tap sound of the coloured buttons.</summary>
		public AudioClip ButtonTapSound;
		/// <summary>Tap sound of the close buttons and the help screens' OK buttons.</summary>
		public AudioClip ButtonTapSound2;
		/// <summary>The menu and map background music.</summary>
		public AudioSource UIBGSound;
		/// <summary>How long the tap animation runs; handlers wait this long before acting.</summary>
		public float OnButtonClickMethodInvokeDelay = 0.3f;

		/// <summary>How far a tapped button shrinks before springing back.</summary>
		public float tapScale = 0.9f;

		void Awake()
		{
			instance = this;
			if (UICanvas == null)
			{
				Transform canvas = transform.Find("UICanvas");
				UICanvas = canvas.gameObject;
			}
		}

		void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}

		/// <summary>Starts the menu music once the main screen is up (invoked by name), if music is on.</summary>
		void EnableBGSoundForUI()
		{
			if (UIBGSound != null && AudioManager.isMusicEnabled && !UIBGSound.isPlaying)
			{
				UIBGSound.loop = true;
				UIBGSound.Play();
			}
		}

		public void OnButtonTap(Component button, ButtonTypes type = ButtonTypes.None, bool keepButtonScale = false)
		{
			OnButtonTap(button != null ? button.transform : null, type, keepButtonScale);
		}

		public void OnButtonTap(GameObject button, ButtonTypes type = ButtonTypes.None, bool keepButtonScale = false)
		{
			OnButtonTap(button != null ? button.transform : null, type, keepButtonScale);
		}

		/// <summary>
		/// Plays the tap sound of the button type and a press animation on the button. With
		/// keepButtonScale the animation returns to the button's present scale (buttons of scaled
		/// popups), else to one.
		/// </summary>
		public void OnButtonTap(Transform button, ButtonTypes type = ButtonTypes.None, bool keepButtonScale = false)
		{
			PlayButtonTapSound(type);
			if (button == null)
				return;
			Vector3 restScale = keepButtonScale ? button.localScale : Vector3.one;
			StartCoroutine(TapAnimation(button, restScale));
		}

		/// <summary>Plays the tap sound of the given button type, when sound is on.</summary>
		public void PlayButtonTapSound(ButtonTypes type = ButtonTypes.None)
		{
			if (!AudioManager.isSoundEnabled)
				return;
			AudioClip clip = (type == ButtonTypes.close_button || type == ButtonTypes.None) ? ButtonTapSound2 : ButtonTapSound;
			if (clip == null)
				clip = ButtonTapSound != null ? ButtonTapSound : ButtonTapSound2;
			if (clip == null)
				return;
			AudioSource source = GetComponent<AudioSource>();
			source.PlayOneShot(clip);
		}

		IEnumerator TapAnimation(Transform button, Vector3 restScale)
		{
			float half = OnButtonClickMethodInvokeDelay * 0.5f;
			Vector3 pressed = restScale * tapScale;
			float t = 0f;
			while (t < half && button != null)
			{
				t += Time.deltaTime;
				button.localScale = Vector3.Lerp(restScale, pressed, Mathf.Clamp01(t / half));
				yield return null;
			}
			t = 0f;
			while (t < half && button != null)
			{
				t += Time.deltaTime;
				button.localScale = Vector3.Lerp(pressed, restScale, Mathf.Clamp01(t / half));
				yield return null;
			}
			if (button != null)
				button.localScale = restScale;
		}
	}
}
