/*
 * Shows a past-offer popup. Its header comes from the offer controller when the locale is "EN" and
 * from the localized text table otherwise. While enabled, it listens for the offer countdown
 * ending, which closes it at once. The Ok and close buttons block input for half a second and
 * close after the same delay, so the tap effect can play. Closing pops the screen through the
 * stack manager and, when isPopupClicked is set, records the offer click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
// ReSharper disable once CheckNamespace
public class PreviousOfferScreen : MonoBehaviour
{
    #region public_variables
    public Text txtHeader;
    [HideInInspector]
    public bool isPopupClicked;
    #endregion
    #region private_variables

    #endregion


    #region unity_methods
    void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable so an inactive screen stops reacting to this
        // static event.
        OfferController.OnOfferCountDownCompleted += OfferController_OnOfferCountDownCompleted;
    }
    void Start()
    {
        if (txtHeader != null)
        {
            if (LocaleManager.instance.currentLocale.languageLocale == "EN") 
            {
                txtHeader.text = OfferController.instance.GetOfferTitle();
            }

            else 
            {
                txtHeader.text = LocaleManager.instance.GetTextFromID("txtOfferTitle");
            }
        }
    }

    void OnDisable()
    {
        OfferController.OnOfferCountDownCompleted -= OfferController_OnOfferCountDownCompleted;
	}

	void OfferController_OnOfferCountDownCompleted()
	{
        InputController.instance.DisableInputForDelay(0.5f);
        OnClose();
	}
    #endregion

    #region custom_methods

    /// <summary>
    /// When Ok button is pressed
    /// </summary>
    /// <param name="clickedButton">The button the player clicked</param>
    public void OnOkPressed(Transform clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.green_button_type_2, true);
        // Invoke looks up OnClose by name, so renaming that method would stop the screen from
        // closing, with no compile error.
        Invoke("OnClose", 0.5f);
    }

    /// <summary>
    /// When close button is pressed
    /// </summary>
    /// <param name="clickedButton">The button the player clicked</param>
    public void OnClosePressed(Transform clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
        Invoke("OnClose", 0.5f);
    }

    /// <summary>
    /// Closes the screen through the Stack Manager
    /// </summary>
    void OnClose()
    {
		StackManager.instance.OnBackButtonPressed(true);
        if (isPopupClicked) 
        {
            DataBaseManager.instance.UpdateIndividualOfferCountdownClick();
        }
    }

    #endregion
}
