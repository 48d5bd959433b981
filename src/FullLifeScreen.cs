/*
 * Handles the full-lives popup, whose two buttons ask Facebook friends for lives or send lives to
 * them. Each button animates the tap, locks input for 0.5 s and runs its action after the same
 * delay. An action needs a connection and a Facebook login. Without a connection, the connection
 * screen opens with isConnectionCalled cleared. Without a login, the button's name is kept in
 * pressedButton, the connection screen opens, and the login event runs the action again 1 s later.
 */
using UnityEngine;
using LannoLin.Controllers;

public class FullLifeScreen : MonoBehaviour 
{
	/// <summary>
	/// Names the action waiting for a Facebook login started from this popup; empty when none is
	/// waiting.
	/// </summary>
	private string pressedButton = string.Empty;

	void OnEnable ()
	{
		FacebookManager.OnLoginCompleted += OnLoginCompleted;
	}

	void OnDisable()
	{
		FacebookManager.OnLoginCompleted -= OnLoginCompleted;
	}

	/// <summary>
	/// A login this screen asked for goes on with the button pressed, once the connection screen
	/// has closed (0.5 s after the login).
	/// </summary>
	void OnLoginCompleted(bool isLoggedIn)
	{
		if (isLoggedIn && pressedButton == "AskLives")
			Invoke("OnAskLives", 1f);
		else if (isLoggedIn && pressedButton == "SendLives")
			Invoke("OnSendLives", 1f);
		// Cleared on every login event, successful or not, so a later login does not repeat an old
		// request.
		pressedButton = string.Empty;
    }

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		//Lock Input 
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
			Invoke("OnClose", 0.5f);
        }
	}

	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed(true);
    }

	public void OnAskLivesButtonPressed(Transform clickedButton)
	{
		//Lock Input 
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay (0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.blue_button_type_1, true);
			Invoke ("OnAskLives", 0.5f);
        }
    }

    void OnAskLives()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            GameObject fc = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f);
            fc.GetComponent<LoginToFacebook>().isConnectionCalled = false;      //Not connecting to facebook from here
            return;
        }
        if (FacebookManager.instance.isUserLoggedIn())
        {
            // This popup is dismissed before the lives screen is spawned, so the two are not
            // stacked.
            OnClose();
            StackManager.instance.SpawnUIScreen("Facebook-Lives", false, 0.7f);
		}
		else
		{
			pressedButton = "AskLives";
			StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.7f);
        }
    }

	public void OnSendLivesButtonPressed(Transform clickedButton)
	{
		//Lock Input 
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay (0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.blue_button_type_1, true);
			Invoke ("OnSendLives", 0.5f);
        }
    }

	void OnSendLives()
	{
		if (!UserProfile.instance.isInternetAvailable())
		{
            GameObject fc = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f);
            fc.GetComponent<LoginToFacebook>().isConnectionCalled = false;      //Not connecting to facebook from here
            return;
		}
		
		if (FacebookManager.instance.isUserLoggedIn())
		{
			OnClose();
			StackManager.instance.SpawnUIScreen("Facebook-SendLives", false, 0.7f);
		}
		else
		{
			pressedButton = "SendLives";
			StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.7f);
		}
    }
}
