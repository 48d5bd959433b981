/*
 * Plays a gift-box reward animation either on the episode screen or during gameplay, then closes
 * itself through the stack manager. While enabled, it sets the gameplay UI's paused flag, which is
 * cleared again on disable. The episode path raises the coin or life panel above the popup and
 * spawns flying coins that each add one unit of currency on arrival, then restores sorting. The
 * gameplay path flies a power-up toward a given block or adds three moves to the move counter.
 * Both reward methods are coroutines, so they run only when started with StartCoroutine.
 */
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using I2.Loc;

public class RewardsCommonPopup : MonoBehaviour
{
	public Transform powerContainer;
	[SerializeField]
	private AudioClip boxAnimSound;
	public GameObject coinObj;

	public GameObject giftAnimation;

	/// <summary>
	/// Pausing here and unpausing in OnDisable ties the paused flag to this popup being shown. The
	/// null check lets the popup open on screens without a gameplay UI.
	/// </summary>
	void OnEnable()
	{
		if (GamePlayUI.instance != null)
		{
			GamePlayUI.instance.isGamePaused = true;
		}
	}


	/// <summary>
	/// For coin and life rewards, the target panel is raised to sorting order 25 so the flying
	/// reward draws above the popup, with waits of 1 second and 0.5 seconds respectively. Other
	/// reward types go straight to the box animation.
	/// </summary>
	public IEnumerator StartRewardsAnimationForEpisode(GameRewardType rewardToGive, Transform endPoint)
	{
		if (rewardToGive == GameRewardType.Coin)
		{
			EpisodeScreen.instance.transform.Find("Top-Panel/btn-coins").GetComponent<Canvas>().overrideSorting = true;
			EpisodeScreen.instance.transform.Find("Top-Panel/btn-coins").GetComponent<Canvas>().sortingOrder = 25;
			yield return new WaitForSeconds(1f);
		}
		else if (rewardToGive == GameRewardType.SingleLife)
		{
			EpisodeScreen.instance.transform.Find("Top-Panel/life-button-panel").GetComponent<Canvas>().overrideSorting = true;
			EpisodeScreen.instance.transform.Find("Top-Panel/life-button-panel").GetComponent<Canvas>().sortingOrder = 25;
			yield return new WaitForSeconds(0.5f);
		}

		giftAnimation.SetActive(true);
		transform.audio_playOneShot(boxAnimSound);
		
		// Waits 0.85 seconds for the box animation before handing out the reward.
		yield return new WaitForSeconds(0.85f);

		if (rewardToGive == GameRewardType.Coin)
		{
			// Input stays disabled for 2 seconds while the coins fly.
			InputController.instance.DisableInputForDelay(2);
			// Spawns one coin per unit of the remote-config count. With a count of 5, the loop
			// spawns 5 coins 0.05 seconds apart, and each schedules AddCoins 0.8 seconds later to
			// match its travel time, so 5 units are added in total. A count of zero spawns nothing
			// and adds nothing.
			for (int i = 0; i < FirebaseController.remoteConfig.gameupdate_coin; i++)
			{
				GameObject coinImage = Instantiate(coinObj);
				coinImage.transform.SetParent(powerContainer);
				coinImage.transform.localScale = Vector3.one;
				coinImage.transform.localPosition = Vector3.zero;
				coinImage.SetActive(true);

				SlerpTest2 learpTest = coinImage.AddComponent<SlerpTest2>();
				learpTest.timeToTravel = 0.8f;
				learpTest.startAnimation(coinImage.transform.position, endPoint.position);
				yield return new WaitForSeconds(0.05f);
				Invoke("AddCoins", 0.8f);
				// Once its flight has started, the coin is moved under the popup content and its
				// scale is reset.
				coinImage.transform.SetParent(transform.Find("MainContent/Content"));
				coinImage.transform.localScale = Vector3.one;
			}
			// After a 1 second wait, the coin panel's sorting is restored and the episode screen
			// is told it no longer has to wait for the animation.
			yield return new WaitForSeconds(1f);
			EpisodeScreen.instance.transform.Find("Top-Panel/btn-coins").GetComponent<Canvas>().sortingOrder = 0;
			EpisodeScreen.instance.transform.Find("Top-Panel/btn-coins").GetComponent<Canvas>().overrideSorting = false;
			EpisodeScreen.instance.shouldWaitTillAnimationCompletion = false;
		}
		else if (rewardToGive == GameRewardType.SingleLife)
		{
			InputController.instance.DisableInputForDelay(2);
			yield return new WaitForSeconds(1.3f);
			EpisodeScreen.instance.transform.Find("Top-Panel/life-button-panel").GetComponent<Canvas>().sortingOrder = 0;
			EpisodeScreen.instance.transform.Find("Top-Panel/life-button-panel").GetComponent<Canvas>().overrideSorting = false;
		}
		

		// Closes the popup after the reward is handed out; every reward type reaches this call.
		LannoLin.Controllers.StackManager.instance.OnBackButtonPressed(true);
	}

	/// <summary>
	/// Called once per spawned coin through Invoke, adding one unit of currency each time.
	/// </summary>
	void AddCoins()
	{
		UserProfile.AddCurrency(1, false, "Free", null);
	}
	
	/// <summary>
	/// The gameplay path waits 1 second, plays the sound, then shows the box 0.2 seconds later.
	/// candyNo is passed on to the trail animation, and isStripe only affects the BombStripe case.
	/// </summary>
	public IEnumerator StartRewardsAnimationForGamePlay(GameRewardType rewardToGive, BlockManager b, int candyNo = 1, bool isStripe = false)
	{
		yield return new WaitForSeconds(1f);
		transform.audio_playOneShot(boxAnimSound);
		yield return new WaitForSeconds(0.2f);
		giftAnimation.SetActive(true);
		yield return new WaitForSeconds(0.85f);
		// The three power-up cases share one pattern: show the named child of the power container,
		// scale it to 1 over 0.5 seconds, and fly it to the target block at z -5. The code passed
		// along is 4 for Rainbow, 7 for BombPlus, and 1 or 3 for BombStripe depending on isStripe.
		switch (rewardToGive)
		{
			case GameRewardType.Rainbow:
				{
					Transform power = powerContainer.Find("Rainbow");

					power.gameObject.SetActive(true);
					power.DOScale(new Vector3(1, 1, 1), .5f).SetEase(Ease.OutSine);

					power.gameObject.AddComponent<SlerpTrophyTrail>();
					power.GetComponent<SlerpTrophyTrail>().startAnimation(power.position, new Vector3(b._Block.position.x, b._Block.position.y, -5f), b, 4, candyNo, true);
					yield return new WaitForSeconds(1f);
				}
				break;
			case GameRewardType.BombPlus:
			{
				Transform power = powerContainer.Find("BombPlus");

				power.gameObject.SetActive(true);
				power.DOScale(new Vector3(1, 1, 1), .5f).SetEase(Ease.OutSine);

				power.gameObject.AddComponent<SlerpTrophyTrail>();
				power.GetComponent<SlerpTrophyTrail>().startAnimation(power.position, new Vector3(b._Block.position.x, b._Block.position.y, -5f), b, 7, candyNo, true);
				yield return new WaitForSeconds(1f);
			}
			break;
			case GameRewardType.BombStripe:
				{
					Transform power = powerContainer.Find("BombStripe");

					power.gameObject.SetActive(true);
					power.DOScale(new Vector3(1, 1, 1), .5f).SetEase(Ease.OutSine);

					power.gameObject.AddComponent<SlerpTrophyTrail>();
					if (isStripe)
					{
						power.GetComponent<SlerpTrophyTrail>().startAnimation(power.position, new Vector3(b._Block.position.x, b._Block.position.y, -5f), b, 1, candyNo, true);
					}
					else
					{
						power.GetComponent<SlerpTrophyTrail>().startAnimation(power.position, new Vector3(b._Block.position.x, b._Block.position.y, -5f), b, 3, candyNo, true);
					}
					yield return new WaitForSeconds(1f);
				}
				break;
			// ThreeMove starts at 0.3 scale, rises 1.5 units while growing to 1.5, then after 0.7
			// seconds flies to the moves text while shrinking. It is hidden at 0.39 seconds, just
			// before the 0.4 second move ends.
			case GameRewardType.ThreeMove:
				{
					Transform txtMoves = GamePlayUI.instance.txtMoves.transform;
					Transform power = powerContainer.Find("ThreeMove");
                    
					power.gameObject.SetActive(true);
					power.localScale = Vector3.one*0.3f;
					Transform raysImage = ParticleSpawner.ParticlePool.Spawn("plus rays");
					raysImage.transform.localPosition = Vector3.zero;

					power.DOMove(new Vector3(power.transform.position.x, power.transform.position.y + 1.5f, power.transform.position.z), 0.5f);
					power.DOScale(new Vector3(1.5f, 1.5f, 1.5f), .5f).SetEase(Ease.OutSine);
					yield return new WaitForSeconds(0.7f);
					power.DOMove(new Vector3(txtMoves.position.x, txtMoves.position.y-0.2f, txtMoves.position.z-10f), 0.4f);
					power.DOScale(new Vector3(0.5f, 0.5f, 0.5f), .35f).SetEase(Ease.OutSine);
					yield return new WaitForSeconds(0.39f);
					power.gameObject.SetActive(false);
					Transform collectAnim = ParticleSpawner.ParticlePool.Spawn("plus_one_collect");
					// The collect effect appears where the power flew to: 0.2 below the moves text
					// and 10 units lower on z.
					collectAnim.position=new Vector3(txtMoves.position.x, txtMoves.position.y - 0.2f, txtMoves.position.z - 10f);
					ParticleSpawner.ParticlePool.Despawn(raysImage);
					// The total and the remaining move count each grow by 3, then the displayed
					// count is refreshed.
					GamePlayUI.instance.totalMoves += 3;
					GamePlayUI.instance.moveCount += 3;
					GamePlayUI.instance.updateMovesCountText(GamePlayUI.instance.moveCount, false);
                    // Only the ThreeMove case pushes this popup onto the stack, just before the
                    // back-button call below.
                    LannoLin.Controllers.StackManager.instance.PushScreen(gameObject);
                }
				break;
			// Any other reward type only plays the box animation before the popup closes.
			default:
				break;
		}

		LannoLin.Controllers.StackManager.instance.OnBackButtonPressed(true);
	}


	void OnDisable()
	{
		if (GamePlayUI.instance != null)
		{
			GamePlayUI.instance.isGamePaused = false;
		}
	}

}
