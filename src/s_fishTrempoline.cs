/*
 * Restarts and replays the animation on the Fish_Trempoline clone found under b's _Block. Run as a
 * coroutine, it fires a restart trigger, waits 0.1 s, then fires the jump trigger, and does
 * nothing if any link in the lookup is missing.
 */
using UnityEngine;
using System.Collections;

public class s_fishTrempoline : MonoBehaviour
{
    public BlockManager b;
    public IEnumerator callTrempolineAnimation()
    {
       if (b!=null && b._Block.transform != null && b._Block.transform.Find("Fish_Trempoline(Clone)")!=null)
       {
        b._Block.transform.Find("Fish_Trempoline(Clone)").GetComponent<Animator>().SetTrigger("TrempolineRestart");
        yield return new WaitForSeconds(0.1f);    
        b._Block.transform.Find("Fish_Trempoline(Clone)").GetComponent<Animator>().SetTrigger("TrempolineJump");
       }
      
    }
}
