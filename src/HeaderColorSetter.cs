/*
 * On Awake, restyles a header for the active theme: a Halloween theme tints the header text pale
 * yellow and adds a bat-eye child built from StackManager's prefab, a Christmas theme removes
 * header light objects after a short delay, and any other case removes just this component.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class HeaderColorSetter : MonoBehaviour {

    UnityEngine.Color headerColor;
    public Text headerText;

    void Awake()
    {
        if (UserProfile.ThemeAvailble && UserProfile.CurrentTheme.Contains("Halloween"))
        {
            headerColor = new UnityEngine.Color(1, 1, 0.411f);
            if (headerText != null)
            {
                headerText.color = headerColor;
            }
            GameObject batEye = Instantiate(StackManager.instance.Theme_batEye) as GameObject;
            batEye.transform.SetParent(transform);
            // Setting the parent keeps world scale by default, so local scale is reset to one.
            batEye.transform.localScale = Vector3.one;
            batEye.transform.GetComponent<RectTransform>().GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-10, 27, -20);
            batEye.SetActive(true);
        }
        else if (UserProfile.ThemeAvailble && UserProfile.CurrentTheme.Contains("Christmas"))
        {
            Invoke("DestroyHeaderLights", 0.1f);
        }
        else
        {
            // Only this script is removed; the header itself stays.
            Destroy(GetComponent<HeaderColorSetter>());
        }

    }
    void DestroyHeaderLights()
    {
        if (transform.Find("decorationLights") != null)
        {
            Destroy(transform.Find("decorationLights").gameObject);
        }
        if (transform.Find("HeaderLights") != null)
        {
            Destroy(transform.Find("HeaderLights").gameObject);
        }
        // Requires a parent transform, since lights may also sit beside the header.
        if (transform.parent.Find("HeaderLights") != null)
        {
            Destroy(transform.parent.Find("HeaderLights").gameObject);
        }
    }
}
