/*
 * HighlightObj waits one second, then shows the "highlight" child for 1.5 seconds and hides it.
 * While GamePlay's jellyCounter is 6 or less, it waits four more seconds and restarts by name.
 */
using UnityEngine;
using System.Collections;

public class highlight_jelly : MonoBehaviour {
	void OnEnable(){
	}
	public IEnumerator HighlightObj () {
		yield return new WaitForSeconds(1f);
		// The child is looked up again after each wait, in case it has been removed in the
		// meantime.
		if(transform != null && transform.Find ("highlight") != null)
		{
			transform.Find ("highlight").gameObject.SetActive (true);
			yield return new WaitForSeconds(1.5f);
			if(transform != null && transform.Find ("highlight") != null)
			{
				transform.Find ("highlight").gameObject.SetActive (false);

				if(GamePlay.instance.jellyCounter <= 6)
				{
					yield return new WaitForSeconds(4f);
					StopCoroutine("HighlightObj");
					StartCoroutine("HighlightObj");
				}
			}
	   }
	}
	void OnDisable(){
		StopCoroutine("HighlightObj");
	}
}
