/*
 * Destroys its own GameObject when its public method is called.
 */
using UnityEngine;

public class DestroyScoop : MonoBehaviour
{
    #region public Methods
    public void destroySelf()
    {
        if (this.gameObject != null)
        {
            Destroy(this.gameObject);
        }
    }
    #endregion
}
