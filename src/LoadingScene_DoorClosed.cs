/*
 * Sends DoorsClosed to receivers up the hierarchy whenever the animator enters this state.
 */
using UnityEngine;

public class LoadingScene_DoorClosed : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SendMessageUpwards("DoorsClosed");
    }
}
