/*
 * Moves the object in a repeating bob. It waits one second, ping-pongs it down by 0.05 over a
 * one-second window, then stops the tween, puts it back at its stored position, and rests for two
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class SantaThumbAnim : MonoBehaviour
{

    // Use this for initialization
    Vector3 pos;
    void Start()
    {
        // Start runs after the first OnEnable, but the coroutine waits a second before it uses
        // pos, so pos is set by then.
        pos = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnEnable()
    {
        StartCoroutine("thumbAnim");
    }
    void OnDisable()
    {

    }
    IEnumerator thumbAnim()
    {
        yield return new WaitForSeconds(1);
        while(true)
        {
            
            iTween.MoveBy(gameObject, iTween.Hash("y", -0.05f, "time", 0.25f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(1f);
            iTween.Stop(gameObject);
            transform.localPosition = pos;
            yield return new WaitForSeconds(2);
        }
    }
}
