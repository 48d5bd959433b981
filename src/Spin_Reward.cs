/*
 * Shows a spin reward of extra moves, using the object's tag as the number in its "+N" label. When
 * disabled, whether closed by the play-on button or otherwise, it hands a cloned label to the
 * gameplay's spin reward animation.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class Spin_Reward : MonoBehaviour {

	public Text RewardMovesText;

	public AudioClip SpinReward;

	Transform Reward;

	bool isClickOnPlayOn;

	void OnEnable()
	{
		transform.audio_playOneShot(SpinReward);
		Invoke("SetMovesCount", 0.05f);
	}

	void SetMovesCount()
	{
		// The tag text is shown as the move amount, so a tag of "3" becomes "+3".
		RewardMovesText.text = "+" + gameObject.tag;
		if (GamePlayUI.instance != null && GamePlayUI.instance.BlackBG != null)
		{
			GamePlayUI.instance.BlackBG.gameObject.SetActive(true);
			GamePlayUI.instance.BlackBG.transform.localPosition = new Vector3(0, 0, -4.8f);
			GamePlayUI.instance.BlackBG.FadeInAlpha(0.3f, 0.7f);
		}
	}	

	/// <summary>
	/// Pops two screens, keeping the second as the spin window, then pushes this popup back so the
	/// delayed OnClose pops it after the spin window starts despawning.
	/// </summary>
	public void OnPlayOnClick()
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInput();
			GameUIController.instance.PlayButtonTapSound(GameUIController.ButtonTypes.blue_button_type_1);
			isClickOnPlayOn = true;
			SetRewardAnim();
			LannoLin.Controllers.StackManager.instance.PopScreeen();
			GameObject spinWindow = LannoLin.Controllers.StackManager.instance.PopScreeen();
			LannoLin.Controllers.StackManager.instance.PushScreen(gameObject);
			spinWindow.transform.GetComponent<WindowTransition>().OnWindowDespawn();
			Invoke("OnClose", 0.3f);
		}
	}

	void OnClose()
	{
		LannoLin.Controllers.StackManager.instance.OnBackButtonPressed(true);
	}

	/// <summary>
	/// Clones the label's parent beside this popup at y 50, z -3, and copies the tag so the amount
	/// travels with the clone.
	/// </summary>
	void SetRewardAnim()
	{
		Reward = Instantiate(RewardMovesText.transform.parent);
		Reward.SetParent(transform.parent);
		Reward.localScale = Vector3.one;
		Reward.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 50, -3);
		Reward.gameObject.name = "AddMoves";
		Reward.gameObject.tag = transform.gameObject.tag;
	}

	/// <summary>
	/// If play-on was not pressed, the clone is created here and input is blocked for 1 second
	/// while it animates.
	/// </summary>
	void OnDisable()
	{
		if (GamePlay.instance != null)
		{
			if (isClickOnPlayOn)
			{
				GamePlay.instance.SpinRewardAnim(Reward);
			}
			else
			{
				SetRewardAnim();
				InputController.instance.DisableInputForDelay(1f);
				GamePlay.instance.SpinRewardAnim(Reward);
			}
		}
		else
		{
			Destroy(Reward.gameObject);
		}
	}

}
