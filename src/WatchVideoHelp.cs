/*
 * While this overlay is enabled, btnVideo's Canvas overrides sorting at order 1 and flashParticle
 * renders at order 2; disabling restores orders 0 and 1. Pressing the black background closes it
 * when input is allowed.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;


public class watchVideoHelp : MonoBehaviour
{
    public Transform btnVideo;
    public Transform flashParticle;
    private void OnEnable()
    {
        btnVideo.GetComponent<Canvas>().overrideSorting = true;
        btnVideo.GetComponent<Canvas>().sortingOrder = 1;
        flashParticle.GetComponent<ParticleSystemRenderer>().sortingOrder = 2;
    }

    private void OnDisable()
    {
        btnVideo.GetComponent<Canvas>().sortingOrder = 0;
        btnVideo.GetComponent<Canvas>().overrideSorting = false;
        flashParticle.GetComponent<ParticleSystemRenderer>().sortingOrder = 1;
        gameObject.SetActive(false);
    }

    public void OnBlackBGPressed()
    {
        if (InputController.canInput)
        {
            gameObject.SetActive(false);
        }
    }
}
