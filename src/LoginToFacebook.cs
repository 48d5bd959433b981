using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Facebook-Connection" popup. Opened with isConnectionCalled left true it connects the player
/// to Facebook at once and closes when the login succeeds; callers that only want to tell the
/// player there is no connection set isConnectionCalled to false right after spawning it, and the
/// popup then shows the no-internet message until it is closed.
/// </summary>
public class LoginToFacebook : MonoBehaviour
{
	public bool isConnectionCalled = true;
	public Text txtMessage;
	public GameObject btnRetry;

	bool isWaitingForLogin;

	void OnEnable()
	{
		FacebookManager.OnLoginCompleted += OnLoginCompleted;
	}

	void OnDisable()
	{
		FacebookManager.OnLoginCompleted -= OnLoginCompleted;
		isWaitingForLogin = false;
	}

	void Start()
	{
		if (txtMessage == null)
			txtMessage = transform.Find("Text-message").GetComponent<Text>();
		if (btnRetry == null)
			btnRetry = transform.Find("btn-retry").gameObject;
		btnRetry.SetActive(false);
		// Callers set the flag after SpawnUIScreen returns, so it is read here rather than in
		// OnEnable.
		if (!isConnectionCalled || (UserProfile.instance != null && !UserProfile.instance.isInternetAvailable()))
		{
			txtMessage.setTextWithID("msg_internet");
			return;
		}
		Connect();
	}

	void Connect()
	{
		if (FacebookManager.instance == null)
			return;
		if (FacebookManager.instance.isUserLoggedIn())
		{
			Invoke("OnClose", 0.5f);
			return;
		}
		txtMessage.setTextWithID("txt_fbconnecting");
		btnRetry.SetActive(false);
		isWaitingForLogin = true;
		FacebookManager.instance.Login();
	}

	void OnLoginCompleted(bool isSuccess)
	{
		if (!isWaitingForLogin)
			return;
		isWaitingForLogin = false;
		if (isSuccess)
		{
			Invoke("OnClose", 0.5f);
		}
		else
		{
			txtMessage.setTextWithID("msg_fbloginfailed");
			btnRetry.SetActive(true);
		}
	}

	public void OnRetryButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.blue_button_type_fconnect, true);
			if (!UserProfile.instance.isInternetAvailable())
			{
				txtMessage.setTextWithID("msg_internet");
				return;
			}
			Invoke("Connect", 0.5f);
		}
	}

	public void OnClosePressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
			Invoke("OnClose", 0.5f);
		}
	}

	void OnClose()
	{
		isWaitingForLogin = false;
		StackManager.instance.OnBackButtonPressed(true);
	}
}
