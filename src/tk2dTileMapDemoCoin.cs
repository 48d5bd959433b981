/*
 * Keeps a coin's tk2d animation running only while it is on screen. Awake starts the animator off,
 * and the visibility callbacks turn it on and off.
 */
using UnityEngine;

public class tk2dTileMapDemoCoin : MonoBehaviour
{
    public tk2dSpriteAnimator animator;

    void Awake()
    {
        if (animator == null)
        {
            Debug.LogError("Coin - Assign animator in the inspector before proceeding.");
            this.enabled = false;
        }
        else
        {
            animator.enabled = false;
        }
    }

    void OnBecameInvisible()
    {
        if (animator.enabled == true)
        {
            animator.enabled = false;
        }
    }

    void OnBecameVisible()
    {
        if (animator.enabled == false)
        {
            animator.enabled = true;
        }
    }
}
