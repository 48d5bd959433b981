/*
 * Hides its own GameObject at start whenever Constants.isFacebookInviteAvaiable is false.
 */
using UnityEngine;

public class ManageFacebookInvite : MonoBehaviour {

	// Use this for initialization
	void Start () {
    
        
        if(!Constants.isFacebookInviteAvaiable)
        {
            gameObject.SetActive(false);
        }
	}
}
