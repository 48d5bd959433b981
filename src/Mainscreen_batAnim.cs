/*
 * Periodically shows the bat for five seconds, first one second after Start and then every Delay
 * seconds; enabling the component hides it.
 */
using UnityEngine;
public class Mainscreen_batAnim : MonoBehaviour 
{
	public GameObject bat;
	public float Delay=11f;
	void Start () 
	{
		InvokeRepeating ("ActiveBAtParticle",1f, Delay);
	}
	void OnEnable()
	{
		DeActiveBatAnim ();
	}
	void ActiveBAtParticle()
	{
		bool flag=true;
		// During gameplay on level one the bat stays hidden unless the current episode is special.
		if (GamePlay.instance != null && UserProfile.CurrentLevel == 1) {
			flag=false;
			if(EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
			{
				flag=true;
			}
		}

		if(flag)
			bat.gameObject.SetActive (true);

		Invoke ("DeActiveBatAnim",5f);
	}
	void DeActiveBatAnim()
	{
		bat.gameObject.SetActive (false);
	}
}
