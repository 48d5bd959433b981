using UnityEngine;

namespace LannoLin.Controllers
{
	/// <summary>
	/// The one input lock of the game. Every tap handler checks canInput before acting; screens
	/// lock it while they animate, either until EnableInput or for a given time.
	/// </summary>
	public class InputController : MonoBehaviour
	{
		public static InputController instance;

		/// <summary>True while taps may be handled.</summary>
		public static bool canInput = true;

		/// <summary>Set while a help (tutorial) step owns the screen; the back key is ignored then.</summary>
		public bool isHelpOn = false;

		// Time (on the game clock) until which a timed lock holds. A plain DisableInput holds until
		// EnableInput, whatever the timer says.
		float unlockTime = -1f;
		bool lockedUntilEnabled = false;

		void Awake()
		{
			instance = this;
			canInput = true;
		}

		void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}

		public void EnableInput()
		{
			lockedUntilEnabled = false;
			unlockTime = -1f;
			canInput = true;
		}

		/// <summary>Locks input until EnableInput; a timed lock still running is dropped.</summary>
		public void DisableInput()
		{
			lockedUntilEnabled = true;
			unlockTime = -1f;
			canInput = false;
		}

		/// <summary>
		/// Locks input for the given seconds, then unlocks it by itself. A longer timed lock
		/// already running is kept. It also turns a DisableInput lock into a timed one.
		/// </summary>
		public void DisableInputForDelay(float delay = 0.5f)
		{
			lockedUntilEnabled = false;
			canInput = false;
			float until = Time.time + delay;
			if (until > unlockTime)
				unlockTime = until;
		}

		void Update()
		{
			if (!canInput && !lockedUntilEnabled && unlockTime >= 0f && Time.time >= unlockTime)
			{
				unlockTime = -1f;
				canInput = true;
			}
		}
	}
}
