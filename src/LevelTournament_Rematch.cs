/*
 * Fills the rematch screen with the current tournament's rewards. Each reward is matched by its Id
 * text to a power object of the same name, which is shown with its amount or an hours-of-life
 * label and moved to the end of the container. The container shrinks when there are more than four
 * or six rewards. InfiniteLife is forced last, and the last active entry loses its plus sign.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using UnityEngine.SceneManagement;
using LannoLin.Controllers;
using UnityEngine.UI;

public class LevelTournament_Rematch : MonoBehaviour {

	public Text Title_txt;
	public List<GameObject> PowerContainer=new List<GameObject> ();
	public Transform rewardsContainer;

	TournamentTypes CurrentActiveType;
	private List<RewardDetails> rewards = new List<RewardDetails>();

	void Start()
	{
		if(Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails != null)
		{
			rewards  = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.rewards;
			CurrentActiveType = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType;

			// For example, 7 rewards scale to 0.7, 5 rewards to 0.78, and 4 or fewer keep the
			// prefab's scale.
			if(rewards.Count > 6)
			{
				rewardsContainer.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			}
			else if(rewards.Count > 4)
			{
				rewardsContainer.transform.localScale = new Vector3(0.78f, 0.78f, 0.78f);
			}
			for(int i =0;i < rewards.Count;i++)
			{
				// Rewards with no object of the matching name are skipped.
				int indx = PowerContainer.FindIndex(f=>f.name==rewards[i].Id.ToString());
				if(indx>-1)
				{
					PowerContainer[indx].SetActive(true);
					if(PowerContainer[indx].name == "InfiniteLife")
					{
						// A value of exactly 1 uses the txt_2Hours text and any other value uses
						// txt_HoursLife, with "###" replaced by the value.
						if(rewards[i].Value == 1)
							PowerContainer[indx].transform.Find("Image/Text").GetComponent<Text> ().text = LocaleManager.instance.GetFormattedTextFromID ("txt_2Hours", new TextFormation ("###", rewards[i].Value.ToString ()));
						else
							PowerContainer[indx].transform.Find("Image/Text").GetComponent<Text> ().text = LocaleManager.instance.GetFormattedTextFromID ("txt_HoursLife", new TextFormation ("###", rewards[i].Value.ToString ()));
					}
					else 
					{
						PowerContainer[indx].transform.Find("Image/Text").gameObject.SetActive(true);
						PowerContainer[indx].transform.Find("Image/Text").GetComponent<Text> ().text = rewards[i].Value.ToString ();
					}
					// Moving each match to the end makes the display order follow the reward list.
					PowerContainer[indx].transform.SetAsLastSibling();
				}
			}
		}

		List<GameObject> rewardsActiveList = new List<GameObject>();

		if(rewardsContainer.Find("InfiniteLife") != null && rewardsContainer.Find("InfiniteLife").gameObject.activeSelf)
		{
			rewardsContainer.Find("InfiniteLife").SetAsLastSibling();
		}

		foreach(Transform child in rewardsContainer)
		{
			if(child.gameObject.activeSelf)
			{
				rewardsActiveList.Add(child.gameObject);
			}
		}

		// Hides the plus sign on the last active entry in sibling order.
		if(rewardsActiveList.Count > 0 && rewardsActiveList[rewardsActiveList.Count - 1] != null)
		{
			GameObject _refObj = rewardsActiveList[rewardsActiveList.Count - 1];

			if(_refObj != null && _refObj.transform.Find("Image-plus") != null)
			{
				_refObj.transform.Find("Image-plus").gameObject.SetActive(false);
			}
		}
	}
	public void OnClosePressed(Transform clickedButton)
	{
		// Ignored while input is locked; otherwise it locks input for 0.5 s, plays the tap sound
		// and navigates back at once.
		if (InputController.canInput) {

			InputController.instance.DisableInputForDelay (0.5f);
			GameUIController.instance.PlayButtonTapSound (GameUIController.ButtonTypes.blue_button_type_1);
			OnClose ();
		}

	}

	void OnClose (){
		StackManager.instance.OnBackButtonPressed (true);

	}

	void OnDisable()
	{

	}
}
