/*
 * Relays animation events upward: fires the grandparent Animator's JellyMove trigger, or destroys
 * this object's parent.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin;

public class OnJellyMoveStart : MonoBehaviour
{


    public void onstart()
    {
      gameObject.transform.parent.parent.GetComponent<Animator>().SetTrigger("JellyMove");
    }


   public void DestroyObject()
    {
        Destroy(gameObject.transform.parent.gameObject);
    }

  
}
