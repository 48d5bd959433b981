/*
 * Forwards a mole reset request to GamePlayUI's setMoleMask.
 */
using UnityEngine;

public class setMoleAnimation : MonoBehaviour
{
    public void ResetMoleTornadoAnimation()
    {
        GamePlayUI.instance.setMoleMask();
    }
}
