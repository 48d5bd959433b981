/*
 * Ends a particle effect a set time after each enable by destroying it, reparenting it, or
 * deactivating it, and also runs the deactivate step whenever it is disabled.
 */
using UnityEngine;
using LannoLin.Controllers;

public class EpisodeParticleDespawn : MonoBehaviour
{
    public float Duration = 3.0f;
    public bool doDestroyObject;
    public bool SetParentAfterCompletion;
    public Transform parent;
    public bool DiactivateOnDisable;
    public bool setparentOnDisable;
    /// <summary>
    /// Makes DisableAndSetParent act once per enable; its own SetActive(false) fires OnDisable
    /// again, which then returns at once.
    /// </summary>
    private bool Activeoff = false;
	
	void OnEnable()
	{
        Activeoff = false;
		// A zero Duration means no timer; CancelInvoke drops a timer left from an earlier enable.
		if(Duration != 0.0f)
		{
			CancelInvoke("DisableThisObject");
			Invoke("DisableThisObject", Duration);
		}
	}

    private void OnDisable()
    {
        DisableAndSetParent();
    }
    private void DisableThisObject()
    {
        if (doDestroyObject)
        {
            Destroy(this.gameObject);
        }
        else if (SetParentAfterCompletion)
        {
            // Falls back to EpisodeScreenManager's transform when no parent is set, and the object
            // stays active.
            if (parent != null)
            {
                this.transform.SetParent(parent);
            }
            else
            {
                this.transform.SetParent(EpisodeScreenManager.instance.transform);
            }
        }
        else
        {
            DisableAndSetParent();
        }
    }
    private void DisableAndSetParent()
    {
        if (!Activeoff)
        {
            Activeoff = true;
            // Reparenting needs both flags and a parent.
            if (DiactivateOnDisable && setparentOnDisable && parent != null)
            {
                this.transform.SetParent(parent);
            }
            this.gameObject.SetActive(false);
        }
    }
}
