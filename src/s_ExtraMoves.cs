/*
 * Listens for touch and mouse-button presses, casts a 2D ray from the main camera into the scene
 * and, when the close or claim button is hit, blocks further input for a short time. The handler
 * is hooked to the gesture events only while the component is enabled.
 */
using UnityEngine;
using LannoLin.Controllers;

public class s_ExtraMoves : MonoBehaviour {

	private bool ClaimbuttonClicked;

    private   void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable keeps the static events from calling
		// into a disabled component.
		IT_Gesture.onTouchDownE +=OnTouchDown;
		IT_Gesture.onMouse1DownE += OnTouchDown;
	}
	private void OnDisable()
	{
		IT_Gesture.onTouchDownE -=OnTouchDown;
		IT_Gesture.onMouse1DownE -= OnTouchDown;
	}

	private void OnTouchDown(Vector2 pos)
	{
		Ray ray =Camera.main.ScreenPointToRay(pos);
		// The mask 1 << 9 limits the cast to layer 9 and 10 is the ray length, so colliders on
		// other layers or farther away are ignored.
		RaycastHit2D hitInfo=Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 9);
		if(hitInfo.collider!=null)
		{
			if(hitInfo.transform.name=="btn-close-move")
			{
				if(InputController.canInput)
				{
					// Both buttons react the same way: input is shut off for half a second, but
					// only if it is currently accepted.
					InputController.instance.DisableInputForDelay(0.5f);
				}
			}
			else if(hitInfo.transform.name=="btn-claim")
			{
				if(InputController.canInput)
				{
					InputController.instance.DisableInputForDelay(0.5f);
				}
			}
		}
	}
		
    private void OnCloseClick()
    {
    }

    private void OnClaimButtonClick()
    {
		ClaimbuttonClicked = true;
    }
    public void OnRemoveCalled()
    {
        if (ClaimbuttonClicked)
        {
            
        }
    }

}
