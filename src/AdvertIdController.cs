/*
 * Requests the device advertising identifier asynchronously and stores it in
 * UserProfile.instance.GAID, or stores "NA : " followed by the error text when the callback
 * reports an error.
 */
using UnityEngine;

public class AdvertIdController : Singleton<AdvertIdController>
{
    void GetAdvertisingIdCallback(string advertisingId, bool trackingEnabled, string error)
    {
        if(string.IsNullOrEmpty(error))
            UserProfile.instance.GAID = advertisingId;
        else
            UserProfile.instance.GAID = "NA : "+error;

        Debug.LogError("ICP :: Advertising Id " + advertisingId + " " + trackingEnabled + " " + error);
    }

    public void GetAdIdFunction()
    {
        Application.RequestAdvertisingIdentifierAsync(GetAdvertisingIdCallback);
    }
}
