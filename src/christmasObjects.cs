/*
 * Sets a sprite renderer to one of five inspector-set sprites and can start a repeating shake
 * animation trigger.
 */
using UnityEngine;

public class christmasObjects : MonoBehaviour
{
    public Sprite christmasGoodies1;
    public Sprite christmasGoodies2;
    public Sprite christmasGoodies3;
    public Sprite christmasGoodies4;
    public Sprite christmasGoodies5;

    public SpriteRenderer goodiesObject;

    
    /// <summary>
    /// Any i outside 1 to 5 leaves the current sprite unchanged.
    /// </summary>
    public void SetChristmasGoodies(int i) {
        if (i == 1)
        {
            goodiesObject.sprite = christmasGoodies1;
        }
        else if (i == 2)
        {
            goodiesObject.sprite = christmasGoodies2;
        }
        else if (i == 3)
        {
            goodiesObject.sprite = christmasGoodies3;
        }
        else if (i == 4)
        {
            goodiesObject.sprite = christmasGoodies4;
        }
        else if (i == 5)
        {
            goodiesObject.sprite = christmasGoodies5;
        }
    }

    public void CallShakeAnim()
    {
        // The first shake fires after 5 seconds. After that, StartShakeAnim reschedules itself
        // with no stopping condition in this class.
        Invoke("StartShakeAnim", 5f);
    }

    void StartShakeAnim()
    {
        GetComponent<Animator>().SetTrigger("shakeAnim");

        // Integer Random.Range excludes the maximum, so the next shake comes 7 to 11 whole seconds
        // later.
        int randomSec = Random.Range(7, 12);
        Invoke("StartShakeAnim", randomSec);
    }

}
