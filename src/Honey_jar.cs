using UnityEngine;

public class Honey_jar : StateMachineBehaviour
{

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Honey_Jar_Up is cleared whenever this state is left, so it must be set again to
        // re-enter.
        animator.SetBool("Honey_Jar_Up",false);
    }
}
