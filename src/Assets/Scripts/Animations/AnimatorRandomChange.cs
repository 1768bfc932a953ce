/*
 * Drives an Animator and two sets of particle objects on one object. CallRandomAnimation usually
 * plays the first state name and sometimes a random one. Activateparticles switches the leaf
 * particles on at once, while ActiveGlow schedules the glow particles after a delay scaled by
 * GamePlay.TimeDecreaseFactor.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AnimatorRandomChange : MonoBehaviour {

    [SerializeField]
    List<GameObject> LeafParticles = new List<GameObject>();

    [SerializeField]
    List<GameObject> LeafGlowParticles = new List<GameObject>();

    [SerializeField]
    List<string> AnimationStateName = new List<string>();

    /// <summary>
    /// One entry in ten is 1, so nine calls in ten play AnimationStateName[0]; the tenth picks
    /// uniformly from all names, which can again be index 0.
    /// </summary>
    List<int> RandomAnimation = new List<int>() { 0,0,0,0,0,0,0,1,0,0 };


    Animator CurrentAnimator;
	// Use this for initialization
	void Awake () {

        CurrentAnimator = GetComponent<Animator>();
       
	}



    public void CallRandomAnimation()
    {

        string StateName = RandomAnimation[Random.Range(0, RandomAnimation.Count)] == 0 ? AnimationStateName[0] : AnimationStateName[UnityEngine.Random.Range(0, AnimationStateName.Count)];
        CurrentAnimator.Play(StateName);
    }





    public void Activateparticles()
    {
        if ( LeafParticles.Count >0){
            foreach (var item in LeafParticles)
            {
                if (item != null)
                {
                    item.SetActive(true);
                }
                
            }

        }
    }

    public void ActiveGlow()
    {
        // Cancelling first makes repeated calls restart the delay, so the glow turns on once, 0.5
        // × TimeDecreaseFactor seconds after the last call.
        CancelInvoke("GlowParticles");
        Invoke("GlowParticles",0.5f* GamePlay.TimeDecreaseFactor);
    }


    void GlowParticles()
    {
        if (LeafGlowParticles.Count > 0)
        {
            foreach (var item in LeafGlowParticles)
            {
                if (item != null)
                {
                    item.SetActive(true);
                }
                
            }
        }
    }



}
