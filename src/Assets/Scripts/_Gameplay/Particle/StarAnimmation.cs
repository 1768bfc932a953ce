/*
 * On entering its animator state, sets Star2 for objects named Star_Animation_Root1 or
 * Star_Animation1, and Star3 for Star_Animation_Root2 or Star_Animation2; other names set nothing.
 */
using UnityEngine;

public class StarAnimmation:StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.gameObject.name == "Star_Animation_Root1")
        {
            animator.SetBool("Star2", true);
        }
        else if(animator.gameObject.name == "Star_Animation_Root2")
        {
            animator.SetBool("Star3", true);
        }

        if (animator.gameObject.name == "Star_Animation1")
        {
            animator.SetBool("Star2", true);
        }
        else if (animator.gameObject.name == "Star_Animation2")
        {
            animator.SetBool("Star3", true);
        }
    }
}
