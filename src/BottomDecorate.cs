/*
 * Creates one copy of a decoration prefab inside this UI element when the scene starts, sized to
 * its sprite and offset from its anchor.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomDecorate : MonoBehaviour
{
    public GameObject decorateObject;

    void Start()
    {
        if(decorateObject != null)
        {
            GameObject _go = Instantiate(decorateObject);
            _go.transform.SetParent(transform);
            _go.transform.localScale = Vector3.one;

            RectTransform _rectTransform = _go.GetComponent<RectTransform>();
            
            // The prefab needs an Image component; native size makes the rect match its sprite.
            _rectTransform.GetComponent<Image>().SetNativeSize();
            _rectTransform.anchoredPosition = new Vector2(-10, -10);
        }
    }
}
