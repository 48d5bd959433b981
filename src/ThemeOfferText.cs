/*
 * Shows the theme offer percentage: 50% once the user has any in-app purchase, otherwise 60%. It
 * refreshes on enable and listens to InAppDataManager.OnPurchaseCompleted only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeOfferText : MonoBehaviour
{
    public Text offerValue;

    private void OnEnable()
    {
        InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
        SetPurchaseText();
    }

    private void OnDisable()
    {
        InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
    }

    public void SetPurchaseText()
    {
        if(UserProfile.GetTotalInAppCount() > 0)
        {
            offerValue.text = "50%";
        }
        else
        {
            offerValue.text = "60%";
        }
    }

    private void OnPurchaseCompletedEvent(string ProductId, bool didSucceded)
    {
        if (didSucceded)
        {
            // A successful purchase switches to 50% directly, without rereading the purchase
            // count.
            offerValue.text = "50%";
        }
        else if (UserProfile.GetTotalInAppCount() > 0)
        {
            offerValue.text = "50%";
        }
        else
        {
            offerValue.text = "60%";
        }
    }
}
