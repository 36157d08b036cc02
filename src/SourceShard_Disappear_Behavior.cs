/*
 * On leaving this animator state, notifies the object's SourceShard that the disappear animation
 * finished.
 */
using CaldaNex.View.Source;
using UnityEngine;

public class SourceShard_Disappear_Behavior : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo ,int layerIndex)
    {
        animator.gameObject.GetComponent<SourceShard>().OnPlayDisappearAnimationFinished();
    }
}
