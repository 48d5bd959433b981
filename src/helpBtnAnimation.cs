/*
 * When an Animator is present, waits 0.5 s, triggers StartAnimation, waits 0.1 s, then shows the
 * renderers on this object and its direct children. It disables the Animator once the current clip
 * has had time to finish.
 */
using UnityEngine;
using System.Collections;

public class helpBtnAnimation : MonoBehaviour
{
    // Use this for initialization
    IEnumerator Start()
    {
        if (transform.GetComponent<Animator>())
        {
            yield return new WaitForSeconds(0.5f);
            GetComponent<Animator>().SetTrigger("StartAnimation");
            yield return new WaitForSeconds(0.1f);
            transform.GetComponent<Renderer>().enabled = true;
            foreach (Transform item in transform)
            {
                if (item.GetComponent<SpriteRenderer>())
                {
                    item.GetComponent<SpriteRenderer>().enabled = true;
                }
                item.GetComponent<Renderer>().enabled = true;
            }
            // Uses the first clip playing on layer 0 plus 0.15 s of margin; a 1.2 s clip gives a
            // 1.35 s wait.
            float timeDelay = GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length + 0.15f;
            yield return new WaitForSeconds(timeDelay);
            GetComponent<Animator>().enabled = false;
        }
    }
}
