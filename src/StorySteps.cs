/*
 * Shows one numbered story-step popup and ties it into gameplay. When enabled, it works out its
 * step from its own object name, stores that step as completed in PlayerPrefs, replays the intro
 * tween and schedules that step's character animation, some of which loop. While it is shown,
 * gameplay is paused and input is re-enabled. The close button waits 0.3 s, then records the close
 * and asks the stack manager to go back. On disable, the stored step number decides which help
 * component to add or which episode-screen callback to make, which looping coroutine to stop, and
 * gameplay is unpaused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;
public class StorySteps : MonoBehaviour, INavigationController
{
	public Transform popupParticle;
	/// <summary>
	/// Set only by ClosePopup and returned by OnBackButton, so it stays false until the close
	/// button's delayed close has run.
	/// </summary>
	bool PressedCloseButton = false;
	/// <summary>
	/// Stays 0 when the object name matches no case in OnEnable, and then OnDisable does no
	/// step-specific work.
	/// </summary>
	int storystepnumber = 0;

	public AudioClip YetiJumpSound;
	public AudioClip YetiHmmmSound;
	/// <summary>
	/// False on the first panda cycle, so the girl animation is skipped once; it is set true at the
	/// end of each cycle and never reset.
	/// </summary>
	bool doAnim = false;

	void OnEnable()
	{
		// Instantiated copies carry a "(Clone)" suffix, and stripping it lets the switch below
		// match the prefab name; the renamed object keeps the shorter name.
		name = name.Replace("(Clone)", string.Empty);
		switch (name)
		{
			// Both names count as step 1 and record the same completion key.
			case "StoryStep-1":	case "StoryStep-1-Intro":
				PlayerPrefs.SetInt("StoryStep1Completed", 1);

				storystepnumber = 1;
				transform.Find("MainContent").GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("0");
				Invoke("GirlHiAnim",0.7f);
				break;
			case "StoryStep-2" :
				PlayerPrefs.SetInt("StoryStep2Completed", 1);
				storystepnumber = 2;
				transform.Find("MainContent").GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("0");
				Invoke("startGirlAnim",1f);
				break;
			case "StoryStep-3":
				storystepnumber = 3;
				PlayerPrefs.SetInt("StoryStep3Completed", 1);
				transform.Find("MainContent").GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("0");
				break;
			case "StoryStep-4":
				storystepnumber = 4;
				PlayerPrefs.SetInt("StoryStep4Completed", 1);
				transform.Find("MainContent").GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("0");
			 	Invoke("GirlSadAnim",1f);
				break;
			case "StoryStep-5":
				storystepnumber = 5;
				PlayerPrefs.SetInt("StoryStep5Completed", 1);
				transform.Find("MainContent").GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("0");
				Invoke("startPandaAnim",1f);
				break;
			case "StoryStep-6":
				PlayerPrefs.SetInt("StoryStep6Completed", 1);
				storystepnumber = 6;
				transform.Find("MainContent").GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("0");
				Invoke("startMoleAnim",1f);
				break;
			case "StoryStep-7":
				PlayerPrefs.SetInt("StoryStep7Completed", 1);
				storystepnumber = 7;
				transform.Find("MainContent").GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("0");
				StartCoroutine("startYetiAnim");
				break;

		}
		// The pause flag and input are only touched when a GamePlayUI instance exists.
		if (GamePlayUI.instance)
		{
			GamePlayUI.instance.isGamePaused = true;
			LannoLin.Controllers.InputController.instance.EnableInput();
		}	
	}

	void GirlSadAnim(){
		transform.Find("MainContent/Content/Girl_Animation/Global_CTRL").GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Sad", false, 0f);
	}
	public void GirlHiAnim()
	{
	}

	/// <summary>
	/// Starts the text panel animation, then shows and tweens the replay button one second later.
	/// </summary>
	public void OnFirstStepComplete()
	{
		transform.Find("MainContent/Content/Text-Panel").GetComponent<Animator>().SetTrigger("StartAnimation");

		Invoke("EnableOkButton",1f);
	}

	private void EnableOkButton()
	{
		transform.Find("MainContent/Bottom-Panel/btn-replay").gameObject.SetActive(true);
		transform.Find("MainContent/Bottom-Panel/btn-replay").GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("0");
	}

	public void RepeatHandAnimation(Transform handObject)
	{
		handObject.GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("0");
	}

	/// <summary>
	/// Plays the attached audio source only when sound is enabled; the particle object is activated
	/// either way.
	/// </summary>
	public  void InitPopupParticle()
	{
		popupParticle.gameObject.SetActive(true);
		if(AudioManager.isSoundEnabled)
			transform.audioSource().Play();
	}

	void startGirlAnim(){
		StartCoroutine("SS2_GirlAnimation");
	}
	void startPandaAnim(){
		StartCoroutine("SS5_PandaAnimation");
	}
	void startMoleAnim(){
		StartCoroutine("SS6_MoleAnimation");
	}

	/// <summary>
	/// Replays the mole animation every 5 s by starting itself again under the same string name,
	/// which is what lets OnDisable end the loop with StopCoroutine using that name.
	/// </summary>
	IEnumerator SS6_MoleAnimation(){
		transform.Find("MainContent/Content/Mole_Backup_Animation_4/Mole").GetComponent<MoleAnimationController>().PlayMoleAnimation("Story_Step-6", false, 0f);
		yield return new WaitForSeconds(5f);
		StartCoroutine("SS6_MoleAnimation");

	}

	/// <summary>
	/// Runs once, about 1.11 s in total: a 0.01 s wait, then the jump animation, the jump sound 0.5
	/// s later, a shake of three objects 0.2 s after that, and the hmm sound after a further 0.4 s.
	/// </summary>
	IEnumerator startYetiAnim(){
		yield return new WaitForSeconds(0.01f);
		transform.Find("MainContent/Content/Yeti_Animation/Yeti").GetComponent<YetiAnimationController>().PlayYetiAnimation("Yeti_Story_Step_Jump", false, 0f);
		yield return new WaitForSeconds(0.5f);
		if(AudioManager.isSoundEnabled)
			transform.audioSource().PlayOneShot(YetiJumpSound);
		yield return new WaitForSeconds(0.2f);
		// The same shake settings are used for the episode screen, the episode zoom object and
		// this popup's content, so all three move together.
		iTween.ShakePosition(EpisodeScreen.instance.gameObject, iTween.Hash("x",0.15f, "y",0.15f, "speed", 0.3f, "easeType",iTween.EaseType.easeOutCirc, "loopType", iTween.LoopType.none));
		iTween.ShakePosition(EpisodeScreenManager.instance.episodeZoom.gameObject, iTween.Hash("x",0.15f, "y",0.15f, "speed", 0.3f, "easeType",iTween.EaseType.easeOutCirc, "loopType", iTween.LoopType.none));
		iTween.ShakePosition(transform.Find("MainContent").gameObject, iTween.Hash("x",0.15f, "y",0.15f, "speed", 0.3f, "easeType",iTween.EaseType.easeOutCirc, "loopType", iTween.LoopType.none));
		yield return new WaitForSeconds(0.4f);
		if(AudioManager.isSoundEnabled)
			transform.audioSource().PlayOneShot(YetiHmmmSound);

	}

	IEnumerator SS7_YetiAnimation(){
		transform.Find("MainContent/Content/Yeti_Animation/Yeti").GetComponent<YetiAnimationController>().PlayYetiAnimation("Yeti_Story_Step_Jump", false, 0f);
		yield return new WaitForSeconds(5f);
		StartCoroutine("SS7_YetiAnimation");

	}

	IEnumerator SS2_GirlAnimation(){
		transform.Find("MainContent/Content-Girl/Girl_Animation/Global_CTRL").GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Extreme_Happy", false, 0f);
		yield return new WaitForSeconds(5f);
		StartCoroutine("SS2_GirlAnimation");

	}

	/// <summary>
	/// Each cycle lasts 5 s: a 1 s wait, the panda's extremeHappy flag held true for 1 s, then a 3
	/// s wait before the coroutine restarts itself.
	/// </summary>
	IEnumerator SS5_PandaAnimation(){
		if(doAnim){
			transform.Find("MainContent/Content/Girl_Animation/Global_CTRL").GetComponent<GirlAnimationController>().PlayGirlAnimation("Story_Step_3_&_5_2nd", false, 0f);
		}
		yield return new WaitForSeconds(1f);
		transform.Find("MainContent/Content/Panda Animation final all 2/panda_animation").GetComponent<Animator>().SetBool("extremeHappy", true);
		yield return new WaitForSeconds(1f);
		transform.Find("MainContent/Content/Panda Animation final all 2/panda_animation").GetComponent<Animator>().SetBool("extremeHappy", false);
		yield return new WaitForSeconds(3f);
		doAnim = true;
		StartCoroutine("SS5_PandaAnimation");

	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		// DisableInputForDelay blocks repeat taps for 0.5 s, which covers the 0.3 s wait before
		// ClosePopup runs.
		if(InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);

			// Step 1 uses a different button style and also stops the text panel animator.
			if(storystepnumber == 1)
			{
				LannoLin.Controllers.GameUIController.instance.OnButtonTap(clickedButton, LannoLin.Controllers.GameUIController.ButtonTypes.green_button_type_2, true);
				transform.Find("MainContent/Content/Text-Panel").GetComponent<Animator>().enabled = false;
			}
			else
				LannoLin.Controllers.GameUIController.instance.OnButtonTap(clickedButton, LannoLin.Controllers.GameUIController.ButtonTypes.Green_button_type_1, true);

			Invoke("ClosePopup", 0.3f);
		}
	}

	void ClosePopup()
	{
		// The flag is set before the stack manager is asked to go back, so any OnBackButton call
		// made during that request already sees true.
		PressedCloseButton = true;
		StackManager.instance.OnBackButtonPressed(true);
	}

	void OnDisable()
	{
		// Steps 2 to 5 each set their help stage to 1 and attach the matching help component to
		// the GamePlay object. Steps 6 and 7 notify the episode screen manager only if it exists.
		switch(storystepnumber)
		{
			case 1:
				GamePlayUI.instance.isGamePaused = false;
				break;
			case 2:
				GamePlay.instance.helpIceBagStage = 1;
				GamePlay.instance.gameObject.AddComponent<HelpIceBag>();
				StopCoroutine("SS2_GirlAnimation");
				break;
			case 3:
				GamePlay.instance.helpDecorativeStage = 1;
				GamePlay.instance.gameObject.AddComponent<HelpDecorative>();
				break;
			case 4:
				GamePlay.instance.helpMatchDropStage = 1;
				GamePlay.instance.gameObject.AddComponent<HelpMatchDrop>();
				break;
			case 5:
				GamePlay.instance.helpBigBombStage = 1;
				GamePlay.instance.gameObject.AddComponent<HelpBigBomb>();
				StopCoroutine("SS5_PandaAnimation");
				break;
			case 6:
				StopCoroutine("SS6_MoleAnimation");
				if(EpisodeScreenManager.instance!=null){
					EpisodeScreenManager.instance.CalledFromStoryStep6();
				}
				break;
			case 7:
				StopCoroutine("SS7_YetiAnimation");
				if(EpisodeScreenManager.instance!=null){
					EpisodeScreenManager.instance.CalledFromStoryStep7();
				}
				break;
		}
		
		if (GamePlayUI.instance)
		{
			GamePlayUI.instance.isGamePaused = false;
		}	
	}

	public bool OnBackButton()
	{
		return PressedCloseButton;
	}
}
