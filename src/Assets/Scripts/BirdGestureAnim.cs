/*
 * Picks which idle variant a bird plays each time it enters Idle_0 by drawing without replacement
 * from a bag, so the rarer Idle_2 comes up a fixed number of times per round.
 */
using UnityEngine;
using System.Collections.Generic;

public class BirdGestureAnim : StateMachineBehaviour
{

    List<int> random = new List<int>() { 0, 0, 0, 1, 0, 0, 0, 1, 0, 0 };


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        if (stateInfo.IsName("Idle_0"))
        {
            if (random.Count <= 0)
            {
                // An emptied bag is refilled with one 1 among ten entries, not the two of the
                // first bag.
                random = new List<int>() { 0, 0, 0, 1, 0, 0, 0, 0, 0, 0 };
            }

            int index = Random.Range(0, random.Count);

            if (random[index] == 1)
            {
                animator.Play("Idle_2");
            }
            else
            {
                animator.Play("Idle_1");
            }

            random.RemoveAt(index);
        }

    }
}
