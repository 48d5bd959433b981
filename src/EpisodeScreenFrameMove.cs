/*
 * Drives the player's frame marker on an episode map: it moves the marker from one level node to
 * the next, plays the star and unlock effects on those nodes, and shows the current-level marker.
 * It also keeps a "MovingTrophy" child in step with the trophy tournament and swaps the
 * placeholder user image for the downloaded Facebook picture. Without a special theme, or when the
 * running special theme equals CurrentTheme, the marker follows a level's BezierSpline: MoveToPath
 * stores the spline and starts an iTween value tween, and OnProgress samples that spline on each
 * update, so the spline must be set first. Under any other running special theme, straight iTween
 * moves and fixed offsets are used instead. OnEnable subscribes to orientation and Facebook
 * events, and OnDisable removes the same handlers.
 */
using System.Collections;
using UnityEngine;
using System.Linq;
using DG.Tweening;
using LannoLin.Controllers;

/// <summary>
/// Level nodes are siblings of this object, found under transform.parent by the name
/// "Level-&lt;n&gt;", and the marker's own visuals sit on it or on its "Content" child.
/// </summary>
public class EpisodeScreenFrameMove : MonoBehaviour
{
	/// <summary>
	/// Reassigned from a level node's BezierSpline before each path move or placement, but only
	/// when no special theme is running or it equals CurrentTheme; OnProgress reads it on every
	/// tween update.
	/// </summary>
	public BezierSpline spline;
	/// <summary>
	/// Applies only to the spline ValueTo tween; the straight MoveTo calls always use easeOutSine.
	/// </summary>
	public iTween.EaseType easeType;
	/// <summary>
	/// LevelUnlock2 plays as a level is unlocked, and only when AudioManager.isSoundEnabled is
	/// true.
	/// </summary>
	public AudioClip LevelUnlock1,LevelUnlock2;
	public Sprite NoPhoto;
    /// <summary>
    /// Length in seconds of MoveToPath's tween. Callers then wait duration - 0.8 = 0.4 s, so the
    /// next node unlocks while the last 0.8 s of movement is still running.
    /// </summary>
    float duration = 1.2f;

	/// <summary>
	/// Unlock sequence for the level CurrentUnlockedLevel. Level 1 with episode details loaded only
	/// plays its effects in place; every other case travels from level N-1 to level N.
	/// </summary>
	IEnumerator MoveToPath(int CurrentUnlockedLevel){ 
        bool MovePath = true;
		// With no previous node to travel from, level 1 is handled here, and MovePath is cleared
		// so the travel block below is skipped.
		if (UserProfile.instance.AllEpisodeLastLevelDetails != null && CurrentUnlockedLevel == 1) {
			
			Transform LevelObject = transform.parent.Find ("Level-" + CurrentUnlockedLevel);
            // Under a special theme that differs from CurrentTheme, the spline and position are
            // left untouched, so the marker stays where it was.
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty || UserProfile.instance.GetCurrentRunningSpecialTheme() == UserProfile.CurrentTheme)
            {
                spline = LevelObject.GetComponent<BezierSpline>();
                transform.position = spline.GetPoint(0);
            }
            // The star is hidden while _unlockLevel is true, before the star animation is started
            // on it.
            LevelObject.Find("enable").Find("star").gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
			yield return new WaitForSeconds(1.5f);
			// Yielding the Coroutine returned by the other component's StartCoroutine makes this
			// sequence wait until the star animation finishes.
			yield return EpisodeScreenManager.instance._container_episodeLevel.GetComponent<EpisodeStarAnim>().StartCoroutine ("StartStarAnimation", LevelObject.Find("enable/star"));
			// Passing true shows the unlock particle and waits 2 s inside SetLevelUnlockParticle.
			yield return StartCoroutine(SetLevelUnlockParticle(LevelObject, true));
            // Exactly one of the two current-level markers is shown: the theme variant for special
            // episodes and the plain one otherwise. Both are pushed to z -80.
            if (EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
            {
                EpisodeScreenManager.instance.p_currentLevelTheme.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -80);
                EpisodeScreenManager.instance.p_currentLevelTheme.gameObject.SetActive(true);
                EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(false);
            }
            else
            {
                EpisodeScreenManager.instance.p_currentLevel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -80);
                EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(true);
                EpisodeScreenManager.instance.p_currentLevelTheme.gameObject.SetActive(false);
            }
            MovePath = false;
		}
        if (MovePath) {

            // The marker starts at the start of level N-1's spline. OnProgress then carries it
            // along that same spline from progress 0 to 1.
            Transform LevelObject = transform.parent.Find("Level-" + (CurrentUnlockedLevel - 1));
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty || UserProfile.instance.GetCurrentRunningSpecialTheme() == UserProfile.CurrentTheme)
            {
                spline = LevelObject.GetComponent<BezierSpline>();
                transform.position = spline.GetPoint(0);
            }
            if (UserProfile.LastUnlokedLevel > 2)
            {
                PlayerPrefs.SetInt("IntroAnimation", 2);
            }
			if (PlayerPrefs.GetInt ("IntroAnimation") > 1) {
				
				LevelObject.Find("enable").Find("star").gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
				yield return new WaitForSeconds(1.5f);
				EpisodeScreenManager.instance._container_episodeLevel.GetComponent<EpisodeStarAnim>().StartCoroutine ("StartStarAnimation", LevelObject.Find("enable/star"));
				// Passing false hides the particle and only marks level N-1 as enabled, with no
				// wait.
				yield return StartCoroutine(SetLevelUnlockParticle(LevelObject, false));
                // An extra 3 s pause while the star tournament timer is still counting.
                if (Singleton<StarTournamentTimerController>.Instance.TournamentRemainingTime > 0)
                {
                    yield return new WaitForSeconds(3f);
                }
			}
			PlayerPrefs.SetInt ("IntroAnimation", 2);
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty || UserProfile.instance.GetCurrentRunningSpecialTheme() == UserProfile.CurrentTheme)
            {
                // Tweens a float from 0 to 1 over duration and passes each value to OnProgress on
                // this object. That callback, not iTween, moves the transform along spline.
                iTween.ValueTo(this.gameObject, iTween.Hash(
                            "from", 0.0f,
                            "to", 1.0f,
                            "time", duration,
                            "easeType", easeType,
                            "onupdate", "OnProgress",
                            "onupdatetarget", this.gameObject
                        ));
            }
            else
            {
                // Special theme branch: moves straight to level N, offset by +0.35 x and +0.1 y,
                // or +0.9 x in LandscapeLeft. SetPositionForFrame uses the same offsets.
                Transform startPoint = transform.parent.Find("Level-" + CurrentUnlockedLevel);
                Vector3 endPoint = new Vector3(startPoint.position.x + 0.35f, (startPoint.position.y + 0.1f), startPoint.position.z);

                if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                {
                    endPoint = new Vector3(startPoint.position.x + 0.9f, (startPoint.position.y + 0.1f), startPoint.position.z);
                }

                iTween.MoveTo(this.gameObject, iTween.Hash("position", endPoint, "time", duration, "easeType", iTween.EaseType.easeOutSine, "ignoretimescale", true));

            }
            // Waits 0.4 s, not the full duration, so the unlock below starts before the move ends.
            yield return new WaitForSeconds(duration - 0.8f);

			// Level N is unlocked with sound and particle, which adds a 2 s wait, only when the
			// episode itself is not being unlocked.
			if (!EpisodeScreenManager.instance.EpisodeData._unlockEpisode) {
				LevelObject = transform.parent.Find("Level-" + CurrentUnlockedLevel);
                if (AudioManager.isSoundEnabled)
                {
                    transform.audio_playOneShot(LevelUnlock2);
                }
				yield return StartCoroutine(SetLevelUnlockParticle(LevelObject,true));
			}
            // For level 21 the current-level marker is not shown; trophy handling below still
            // runs.
            if (CurrentUnlockedLevel != 21)
            {
                if (EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
                {
                    EpisodeScreenManager.instance.p_currentLevelTheme.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -80);
                    EpisodeScreenManager.instance.p_currentLevelTheme.gameObject.SetActive(true);
                    EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(false);
                }
                else
                {
                    EpisodeScreenManager.instance.p_currentLevel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -80);
                    EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(true);
                    EpisodeScreenManager.instance.p_currentLevelTheme.gameObject.SetActive(false);
                }
            }
            // Trophy state is refreshed after arrival. The extra 2 s pause applies only while a
            // trophy tournament is active with time left.
            CheckAndChangeTrophy();
            if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament) && Singleton<Trophy_Timer>.Instance != null && Singleton<Trophy_Timer>.Instance.TrophyTime > 0)
            {
                yield return new WaitForSeconds(2f);
            }
        }
    }

	/// <summary>
	/// Marks a level node as enabled and places the shared unlock particle on it. The node's name
	/// must have the form "Level-&lt;n&gt;".
	/// </summary>
	public IEnumerator SetLevelUnlockParticle(Transform LevelToSetParticle , bool EnableLevelUnlockParticle){
		// Always deactivated first and reactivated only for true, so a false call leaves the
		// particle hidden.
		EpisodeScreenManager.instance.p_levelUnlock.gameObject.SetActive (false);
		if (EnableLevelUnlockParticle) {
			EpisodeScreenManager.instance.p_levelUnlock.gameObject.SetActive (true);
		}
		if (LevelToSetParticle != null) {
			// z is forced to -2 while x and y follow the node.
			EpisodeScreenManager.instance.p_levelUnlock.transform.position = new Vector3 (LevelToSetParticle.position.x, LevelToSetParticle.position.y, -2f);
			LevelToSetParticle.Find ("enable").gameObject.SetActive (true);
			LevelToSetParticle.Find ("disable").gameObject.SetActive (false);
			// Split('-')[1] takes the number from the node name, so "Level-7" resolves to
			// "Level-7/txt-level-7", the node's own level label.
			LevelToSetParticle.parent.Find ("Level-" + LevelToSetParticle.name.Split ('-') [1] + "/txt-level-" + LevelToSetParticle.name.Split ('-') [1]).gameObject.SetActive (true);
		}
		// Both branches wait the same 2 s, so the delay depends only on EnableLevelUnlockParticle.
		if (EnableLevelUnlockParticle) {
			if (LevelToSetParticle != null) {
				yield return new WaitForSeconds (2f);
			}
			else {
				yield return new WaitForSeconds (2f);
			}
		}
	}

	/// <summary>
	/// Places the marker without travelling, for an overall unlocked level number. Does nothing
	/// when no episode details are loaded.
	/// </summary>
	IEnumerator SetPositionForFrame(int CurrentUnlockedLevel){
		if (UserProfile.instance.AllEpisodeLastLevelDetails != null) {
			// Converts the overall level number to one local to this episode by subtracting the
			// level counts of every earlier episode. Example: earlier episodes of 20 and 20 levels
			// with CurrentUnlockedLevel 45 give local level 5.
			int previousLevels = UserProfile.instance.AllEpisodeLastLevelDetails
				.Where (details => details._episodeNumber < EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber)
				.Sum (details => details._totalLevelsInEpisode);
			int currentUnlockedLevelNumber = CurrentUnlockedLevel - previousLevels;

			// Local level 1 gets its star, sound and particle only when _unlockLevel is true. The
			// current-level marker is shown in either case.
			if (currentUnlockedLevelNumber == 1) {
				Transform LevelObject = transform.parent.Find ("Level-" + currentUnlockedLevelNumber);
                if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty || UserProfile.instance.GetCurrentRunningSpecialTheme() == UserProfile.CurrentTheme)
                {
                    spline = LevelObject.GetComponent<BezierSpline>();
                    transform.position = spline.GetPoint(0);
                }
                else
                {
                    // Under a differing special theme the marker sits on the node itself rather
                    // than on a spline start.
                    transform.position = LevelObject.position;
                }
                LevelObject.Find("enable").Find("star").gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
				yield return new WaitForSeconds(1.5f);
				if (EpisodeScreenManager.instance.EpisodeData._unlockLevel){
					yield return EpisodeScreenManager.instance._container_episodeLevel.GetComponent<EpisodeStarAnim>().StartCoroutine ("StartStarAnimation", LevelObject.Find("enable/star"));
                    if (AudioManager.isSoundEnabled)
                    {
                        transform.audio_playOneShot(LevelUnlock2);
                    }
					yield return StartCoroutine(SetLevelUnlockParticle(LevelObject,true));
				}
                if (EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
                {
                    EpisodeScreenManager.instance.p_currentLevelTheme.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -80);
                    EpisodeScreenManager.instance.p_currentLevelTheme.gameObject.SetActive(true);
                    EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(false);
                }
                else
                {
                    EpisodeScreenManager.instance.p_currentLevel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -80);
                    EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(true);
                    EpisodeScreenManager.instance.p_currentLevelTheme.gameObject.SetActive(false);
                }
            }else if (!EpisodeScreenManager.instance.EpisodeData._unlockLevel) {
                Transform startPoint = transform.parent.Find("Level-" + currentUnlockedLevelNumber);
                if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty || UserProfile.instance.GetCurrentRunningSpecialTheme() == UserProfile.CurrentTheme)
                {
                    spline = startPoint.GetComponent<BezierSpline>();
                    transform.position = spline.GetPoint(0);
                    startPoint.Find("enable").Find("star").gameObject.SetActive(true);
                }
                else
                {
                    // Under a differing special theme the node comes from Theme_LastUnlokedLevel
                    // instead of the computed local number.
                    startPoint = transform.parent.Find("Level-" + UserProfile.Theme_LastUnlokedLevel);
                    // Scale is 2 in LandscapeLeft and 1.3 otherwise. While
                    // isLevelTournamentRunning holds, the marker sits exactly on the node;
                    // otherwise it gets the same offsets MoveToPath uses.
                    if (isLevelTournamentRunning())
                    {
                        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                        {
                            transform.localScale = Vector3.one * 2;
                        }
                        else {
                            transform.localScale = Vector3.one * 1.3f;
                        }
                        transform.position = startPoint.position;
                            } else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                    {
                        transform.localScale = Vector3.one * 2;
                        transform.position = new Vector3(startPoint.position.x + 0.9f, (startPoint.position.y + 0.1f), startPoint.position.z);
                    }
                    else
                    {
                        transform.localScale = Vector3.one * 1.3f;
                        transform.position = new Vector3(startPoint.position.x + 0.35f,(startPoint.position.y + 0.1f),startPoint.position.z);
                    }
                }
            }
		}
	}

	/// <summary>
	/// iTween onupdate callback: progress runs from 0 to 1 and is mapped to a point on spline.
	/// Under a differing special theme it does nothing, because MoveTo drives the position there.
	/// </summary>
	void OnProgress(float progress){
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty || UserProfile.instance.GetCurrentRunningSpecialTheme() == UserProfile.CurrentTheme)
        {
            var point = spline.GetPoint(progress);
            transform.position = point;
        }
	}
	void OnComplete(){
	}
	/// <summary>
	/// Subscriptions made here are removed in OnDisable. The direct call shows an
	/// already-downloaded profile picture without waiting for the event.
	/// </summary>
	void OnEnable(){
		OrientationDetector.OnOrientationChanged += HandleOnOrientationChanged;
		FacebookManager.OnImageDownloadCompleted += OnImageDownloadCompleted;
		FacebookManager.OnLogoutCompleted += OnLogoutCompleted;
		OnImageDownloadCompleted (FacebookManager.instance.MeId);

        if (UserProfile.ThemeAvailble)
        {
            // Halloween and Christmas themes resize the placeholder image to 36 x 45 and shift it
            // down by 1.
            if (UserProfile.CurrentTheme.Contains("Halloween") || UserProfile.CurrentTheme.Contains("Christmas"))
            {
                Transform trans = null;
                // During a level tournament the images live under the "Content" child;
                // OnLogoutCompleted and OnImageDownloadCompleted use the same lookup.
                if (isLevelTournamentRunning())
                {
                     trans = transform.Find("Content");
                }
                else {
                     trans = transform;
                }

                trans.Find("user_Image").GetComponent<RectTransform>().sizeDelta = new Vector2(36, 45);
                trans.Find("user_Image").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1);
            }
        }

        // Same condition as isLevelTournamentRunning, and the same orientation scales of 2 and 1.3
        // used elsewhere.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
        {
            if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
            {
                transform.localScale = Vector3.one * 2;
            }
            else
            {
                transform.localScale = Vector3.one * 1.3f;
            }
        }

        SetTrophyOnFramMove();
	}

    /// <summary>
    /// Shows the trophy only with no special theme, a level above
    /// Constants.TrophyTournamentMinlevel, a running trophy timer and a positive trophy status.
    /// Otherwise, when the status is 0, any existing trophy is removed.
    /// </summary>
    public void SetTrophyOnFramMove()
    {
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && UserProfile.LastUnlokedLevel > Constants.TrophyTournamentMinlevel
            && Singleton<TrophyTournamentManager>.Instance != null && Singleton<Trophy_Timer>.Instance.TrophyTime > 0 && Singleton<TrophyTournamentManager>.Instance.GetTrophyStatus() > 0)
        {
            if (transform.Find("MovingTrophy") == null)
            {
                GameObject Trophy = (GameObject)Instantiate(Resources.Load("Prefabs/MovingTrophy"));
                Trophy.transform.name = "MovingTrophy";
                Trophy.transform.parent = transform;
                Trophy.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, 0f);
                Trophy.transform.localScale = new Vector3(0.8f, 0.8f, .8f);
                // The prefab holds one child per trophy number, and only the current one is
                // activated.
                Trophy.transform.Find(Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO().ToString()).gameObject.SetActive(true);
                Trophy.SetActive(true);
            }
            else
            {
                if (Singleton<TrophyTournamentManager>.Instance.GetTrophyStatus() == 0)
                {
                    Transform movingObj = transform.Find("MovingTrophy");
                    movingObj.DOScale(new Vector3(0f, 0f, 0f), 0.15f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        movingObj.Find(Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO(false).ToString()).gameObject.SetActive(false);
                        Destroy(movingObj.gameObject);
                    });
                }
            }
        }
        else
        {
            if (Singleton<TrophyTournamentManager>.Instance.GetTrophyStatus() == 0)
            {
                Transform movingObj = transform.Find("MovingTrophy");
                if (movingObj != null)
                {
                    Destroy(movingObj.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Reacts to a trophy status change after arrival. With a positive stored count and status, a
    /// trophy change above that count shrinks the trophy to zero over 0.15 s, swaps its visible
    /// child, then pops it back to 0.8 with OutBack. Otherwise a trophy is created at scale 0 and
    /// popped in, or removed when the status is 0.
    /// </summary>
    public void CheckAndChangeTrophy()
    {
        int count = Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount;
        int status = Singleton<TrophyTournamentManager>.Instance.GetTrophyStatus();

        if (count > 0 && status > 0)
        {
            if (status > count && Singleton<TrophyTournamentManager>.Instance.isTrophyChange())
            {
                Transform movingObj = transform.Find("MovingTrophy");
                movingObj.DOScale(new Vector3(0f, 0f, 0f), 0.15f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    // The child named by GetCurrentTrophyNO(false) is hidden and the one named by
                    // GetCurrentTrophyNO() is shown while the trophy is invisible.
                    movingObj.Find(Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO(false).ToString()).gameObject.SetActive(false);
                    movingObj.Find(Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO().ToString()).gameObject.SetActive(true);
                    movingObj.DOScale(new Vector3(0.8f, 0.8f, .8f), 0.2f).SetEase(Ease.OutBack).OnStart(() =>
                    {
                        // A pooled "crown_unlock" particle is parented to the trophy when the grow
                        // starts, 30 units right of its anchored position at z -5.
                        Transform t2 = ParticleSpawner.ParticlePool.Spawn("crown_unlock");
                        t2.SetParent(movingObj);
                        var uiPosition = movingObj.GetComponent<RectTransform>().anchoredPosition3D;
                        t2.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(uiPosition.x + 30, uiPosition.y, -5f);
                    });
                });
            }
        }
        else
        {
            if (status > 0)
            {
                if (transform.Find("MovingTrophy") == null)
                {
                    GameObject Trophy = (GameObject)Instantiate(Resources.Load("Prefabs/MovingTrophy"));
                    Trophy.transform.name = "MovingTrophy";
                    Trophy.transform.parent = transform;
                    Trophy.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, 0f);
                    // Created at zero scale so the DOScale below can pop it in.
                    Trophy.transform.localScale = new Vector3(0f, 0f, .0f);
                    Trophy.transform.Find(Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO().ToString()).gameObject.SetActive(true);
                    Trophy.SetActive(true);
                    Trophy.transform.DOScale(new Vector3(0.8f, 0.8f, .8f), 0.2f).SetEase(Ease.OutBack).OnStart(() =>
                    {
                        Transform t2 = ParticleSpawner.ParticlePool.Spawn("crown_unlock");
                        t2.SetParent(Trophy.transform);
                        var uiPosition = Trophy.GetComponent<RectTransform>().anchoredPosition3D;
                        t2.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(uiPosition.x + 30, uiPosition.y, -5f);
                    });
                }
            }
            else if (status == 0)
            {
                Transform movingObj = transform.Find("MovingTrophy");
                if (movingObj != null)
                {
                    Destroy(movingObj.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// True when a special theme is running and the current episode is not special; the marker then
    /// uses the "Content" child and the larger orientation scales.
    /// </summary>
    bool isLevelTournamentRunning()
    {
        return (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
    }
	/// <summary>
	/// status true shows the placeholder image and hides the Facebook image; false does the
	/// reverse.
	/// </summary>
	void OnLogoutCompleted(bool status){
        Transform trans = null;
        if (isLevelTournamentRunning())
        {
            trans = transform.Find("Content");
        }
        else {
            trans = transform;
        }
		trans.Find ("user_Image").gameObject.SetActive (status);
        trans.Find ("user_fb_Image").gameObject.SetActive (!status);
	}

	/// <summary>
	/// Ignored when no special theme is running. The 0.5 s Invoke is by method name, so renaming
	/// OnOrientationCHanged silently stops it.
	/// </summary>
	void HandleOnOrientationChanged(ScreenOrientation obj)
    {
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty) {
            Invoke("OnOrientationCHanged", 0.5f);
        }
	}
    /// <summary>
    /// Repositions the marker only when a special theme other than CurrentTheme is running: scale 2
    /// in LandscapeLeft and 1.3 otherwise, placed exactly on the Theme_LastUnlokedLevel node with
    /// no offset.
    /// </summary>
    void OnOrientationCHanged()
    {
        ScreenOrientation newRotation = OrientationDetector.instance.currentOrientation;

        if (newRotation == ScreenOrientation.LandscapeLeft)
        {
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty && UserProfile.instance.GetCurrentRunningSpecialTheme() != UserProfile.CurrentTheme)
            {
                Transform startPoint = transform.parent.Find("Level-" + UserProfile.Theme_LastUnlokedLevel);
                transform.localScale = Vector3.one * 2;
                if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                {
                    transform.localScale = Vector3.one * 2;
                }
                else
                {
                    transform.localScale = Vector3.one * 1.3f;
                }
                transform.position = startPoint.position;
            }
        }
        else if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty && UserProfile.instance.GetCurrentRunningSpecialTheme() != UserProfile.CurrentTheme)
        {
            Transform startPoint = transform.parent.Find("Level-" + UserProfile.Theme_LastUnlokedLevel);
            transform.localScale = Vector3.one * 1.3f;
            transform.position = startPoint.position;
        }  
    }
	/// <summary>
	/// Plays the end-of-event move: the star and particle replay on level CurrentUnlockedLevel,
	/// then a move to the "treasurePos" sibling.
	/// </summary>
	public IEnumerator OnEventComplete(int CurrentUnlockedLevel){
		Transform LevelObject = transform.parent.Find ("Level-" + CurrentUnlockedLevel);
		transform.localPosition = LevelObject.localPosition;
		Transform NextLevelObject = transform.parent.Find ("treasurePos");

		LevelObject.Find("enable").Find("star").gameObject.SetActive(false);
		yield return new WaitForSeconds(1.5f);
		EpisodeScreenManager.instance._container_episodeLevel.GetComponent<EpisodeStarAnim>().StartCoroutine ("StartStarAnimation", LevelObject.Find("enable/star"));
		yield return StartCoroutine(SetLevelUnlockParticle(LevelObject, false));
		PlayerPrefs.SetInt ("IntroAnimation", 2);
		transform.localPosition = LevelObject.transform.localPosition;
        // Uses the same +0.35 x / +0.9 x and +0.1 y offsets as the level moves, applied to
        // treasurePos.
        Vector3 endPoint = new Vector3(NextLevelObject.position.x + 0.35f, (NextLevelObject.position.y + 0.1f), NextLevelObject.position.z);
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            endPoint = new Vector3(NextLevelObject.position.x + 0.9f, (NextLevelObject.position.y + 0.1f), NextLevelObject.position.z);
        }
        iTween.MoveTo(this.gameObject, iTween.Hash("position", endPoint, "time", 0.6f, "easeType",iTween.EaseType.easeOutSine, "ignoretimescale", true));
		// The two waits total 0.4 + 0.5 = 0.9 s, so the coroutine ends after the 0.6 s move has
		// finished.
		yield return new WaitForSeconds(duration - 0.8f);
		yield return new WaitForSeconds(0.5f);
	}
	/// <summary>
	/// Removes exactly the handlers added in OnEnable, so the static events stop calling into this
	/// object while it is disabled.
	/// </summary>
	void OnDisable(){
		OrientationDetector.OnOrientationChanged -= HandleOnOrientationChanged;
		FacebookManager.OnImageDownloadCompleted -= OnImageDownloadCompleted;
		FacebookManager.OnLogoutCompleted -= OnLogoutCompleted;
	}
	/// <summary>
	/// Only the local user's id is handled. FindIndex returns -1 when that user is not in
	/// lstPlayingFriendsData, and the sprite is swapped in only once isImageDownloaded is true.
	/// </summary>
	void OnImageDownloadCompleted(string uid){
		if (FacebookManager.instance.MeId == uid) {
			int index = FacebookManager.instance.lstPlayingFriendsData.FindIndex (f=>f.id == FacebookManager.instance.MeId);
			if (index > -1 && FacebookManager.instance.lstPlayingFriendsData [index].isImageDownloaded) {
                Transform trans = null;
                if (isLevelTournamentRunning())
                {
                    trans = transform.Find("Content");
                }
                else {
                    trans = transform;
                }
				trans.Find ("user_Image").gameObject.SetActive (false);
				trans.Find ("user_fb_Image").GetComponent<UnityEngine.UI.Image> ().sprite = FacebookManager.instance.lstPlayingFriendsData [index].sprite;
				trans.Find ("user_fb_Image").gameObject.SetActive (true);
			}
		}
	}



}
