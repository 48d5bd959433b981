/*
 * Hides its own GameObject once the player is logged in to Facebook: on enable or start when
 * PlayerPrefs "IsFirstTimeLoggedIn" is 1, or on a successful login event. When the top
 * StackManager screen is one of five named menus, it first moves the sibling "Text" to x=0, so the
 * label can take the button's place.
 */
using UnityEngine;
using LannoLin.Controllers;

public class UpdateFacebookButton : MonoBehaviour {

	void OnEnable () {
		FacebookManager.OnLoginCompleted += OnLoginCompleted;
		if (PlayerPrefs.GetInt ("IsFirstTimeLoggedIn", 0) == 1) 
		{
			UpdateButton ();
		}
	}

        void OnDisable()
        {
            FacebookManager.OnLoginCompleted -= OnLoginCompleted;
        }

        void OnLoginCompleted(bool isSuccess)
        {
            if (isSuccess) 
            {
                UpdateButton ();
            }
        }

        void Start()
        {
            if (PlayerPrefs.GetInt ("IsFirstTimeLoggedIn", 0) == 1) 
            {
                UpdateButton ();
            }
        }

        void UpdateButton()
        {
            GameObject rightClickScreen = StackManager.instance.PeekScreen ();
            if (rightClickScreen != null) 
            {
                if (rightClickScreen.name == "MainMenu" || 
                    rightClickScreen.name == "LevelFail" || 
                    rightClickScreen.name == "LevelComplete" 
                    || rightClickScreen.name == "BoostScreen"
                    || rightClickScreen.name == "FacebookLogin") 
                {
                    Vector2 anchorPos = transform.parent.Find ("Text").GetComponent<RectTransform> ().anchoredPosition;
                    transform.parent.Find ("Text").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0.0f, anchorPos.y);
                }
        }
			// This runs even when the stack is empty, so the button hides whichever screen is on
			// top.
			this.gameObject.SetActive (false);
      }

}
