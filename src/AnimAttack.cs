/*
 * Animator state behaviour that starts a hit when an attack state is entered. It reads the
 * animator's AnimState integer as the attack index and passes it with Delay to the object's
 * NetworkObj.aniAttack. It then resets AnimState to 0 on entry and on exit, so the attack does not
 * re-trigger.
 */
using System;
using UnityEngine;

/// <summary>
/// 애니메이션 대미지 처리.
/// </summary>
public class AnimAttack : StateMachineBehaviour {
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	public float Delay;
    override public void  OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        NetworkObj networkobj = animator.transform.GetComponent<NetworkObj>();

        if (networkobj != null)
        {
            // The index must be read before the reset below clears it. A value of 2 selects the
            // skill hit in aniAttack.
            byte Index = (byte)animator.GetInteger("AnimState") ; 
            networkobj.aniAttack(Delay,Index);
        }
        animator.SetInteger("AnimState", 0);
	}

	// OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
	}

	// OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger("AnimState", 0); 
	}
}
