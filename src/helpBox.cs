/*
 * Marks a help popup as on screen through GamePlayUI.isHelpOnScreen while it is enabled. On Start
 * it triggers its StartAnimation and turns on its children's SpriteRenderers. resetIsHelpOnScreen
 * set to false leaves the flag on after the box is disabled.
 */
using UnityEngine;

public class helpBox : MonoBehaviour
{
    GameObject Ui;
    public Sprite handDownSprite;
    public bool resetIsHelpOnScreen = true;
    // Use this for initialization
    void Start()
    {
        Ui= GameObject.Find("GamePlayUI");
        if (transform.GetComponent<Animator>())
        {
            GetComponent<Animator>().SetTrigger("StartAnimation");
        }
        // Covers direct children only; grandchildren keep their renderer state.
        foreach (Transform item in transform)
        {
            if (item.GetComponent<SpriteRenderer>())
            {
                item.GetComponent<SpriteRenderer>().enabled = true;
            }
        }

    }
    /// <summary>
    /// Assigns the layer to this object, then depth-first to every descendant; a null object ends
    /// that branch.
    /// </summary>
    void SetLayerRecursively(GameObject gameObject, int layer)
    {
        if (gameObject != null)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform)
            {
                SetLayerRecursively(child.gameObject, layer);
            }
        }
    }
    void OnEnable()
    {

        if (Ui == null)
        {
            Ui = GameObject.Find("GamePlayUI");
        }
        // OnEnable runs before Start, so the flag is set before the popup animates.
        GamePlayUI.instance.isHelpOnScreen = true;
    }

    void OnDisable()
    {
        if (resetIsHelpOnScreen)
        {
            GamePlayUI.instance.isHelpOnScreen = false;
        }
    }
}
