/*
 * A tap pops the current screen and marks the level-complete sequence as skipped in GamePlay.
 */
using LannoLin.Controllers;
using UnityEngine;
using LannoLin;

public class tapToSkip : MonoBehaviour {
 
    public void tapProcess()
    {
        StackManager.instance.OnBackButtonPressed(true);
        GamePlay.instance.skipedLevelCompleteProcess = true;
    }
}
