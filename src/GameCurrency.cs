/*
 * Keeps a coin label in step with the player's balance. It listens to UserProfile's currency event
 * while enabled and asks for the current balance each time it is enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LannoLin.Controllers;
using System.Globalization;

public class GameCurrency : MonoBehaviour 
{
	public Text txtCurrency;

	void OnEnable()
	{
		//Observe for Currency update
		UserProfile.OnCurrencyUpdated += OnCurrencyUpdatedEvent;
		UserProfile.UpdateCurrencyBalance ();
	}

	void OnDisable()
	{
		UserProfile.OnCurrencyUpdated -= OnCurrencyUpdatedEvent;
    }

    void OnCurrencyUpdatedEvent(int currentBalance, float delay)
	{
		if (txtCurrency != null)
		{
            // Zero is written at once because the "##,#" pattern prints no digits for 0. Other
            // balances wait the event's delay and then show grouped digits, for example 12345 as
            // 12,345.
            if (currentBalance == 0)
            {
                txtCurrency.text = currentBalance.ToString();
            }
            else
            {
                StartCoroutine(UpdateWithDelay(currentBalance, delay));
            }
		}
	}

	IEnumerator UpdateWithDelay(int currentBalance, float delay)
	{
		yield return new WaitForSeconds (delay);
        txtCurrency.text = currentBalance.ToString("##,#", CultureInfo.InvariantCulture);
    }
}
