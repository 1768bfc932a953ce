/*
 * Plays a Spine bee leader sequence on a map together with an Animator. The bee calls, idles and
 * triggers "MoveForDrop". An outside call to CallPressButtonAnim plays the button press, shows a
 * drop particle and triggers "MoveAfterDrop". afterFinalMoveComplete then restarts the call after
 * one second. The Spine completion handler chains each clip into the next.
 */
using System.Collections;
using UnityEngine;

public class HoneyBee_Map2 : MonoBehaviour
{

    public GameObject bee;
    public GameObject Drop_Particle;
    [SerializeField]
    private Animator animator;

    private Spine.Unity.SkeletonAnimation beeController;
    
    /// <summary>
    /// Is true only from Awake until the first Start. It stops OnEnable from scheduling the call on
    /// the first activation, when beeController is not yet assigned.
    /// </summary>
    bool calledFromStart;
  
    void Awake()
    {
        calledFromStart = true;
    }
    void Start()
    {
        beeController = bee.GetComponent<Spine.Unity.SkeletonAnimation>();
        // The handlers are attached in Start, so they exist only after the first activation.
        beeController.state.Event += new Spine.AnimationState.EventDelegate(BeeEvents);
        beeController.state.Complete += new Spine.AnimationState.CompleteDelegate(BeeCompleteEvents);

        // On first activation OnEnable runs before Start while the flag is still true, so only
        // this branch schedules CallBeeAnim. Later enables schedule it from OnEnable.
        if (calledFromStart)
        {
            calledFromStart = false;
            Invoke("CallBeeAnim", 1);
        }
    }
    void OnEnable()
    {
        if (!calledFromStart)
        {
            Invoke("CallBeeAnim", 1);
        }
    }
    #region PUBLIC_METHODS
    void CallBeeAnim()
    {
        beeController.state.SetAnimation(0,  "Bee_Leader_Calling" , false);   
    }

    public void CallPressButtonAnim()
    {
        beeController.state.SetAnimation(0,  "Bee_Leader_Button_Pressing" , false);      
        StartCoroutine("CallDropAnimation");
    }

    /// <summary>
    /// Runs in order: the drop particle appears 0.8 seconds after the press starts, and the
    /// Animator moves on 2 seconds after that.
    /// </summary>
    IEnumerator CallDropAnimation()
    {
        yield return new WaitForSeconds(0.8f);
        Drop_Particle.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        animator.SetTrigger("MoveAfterDrop");
    }

    public void afterFinalMoveComplete()
    {
        Invoke("CallBeeAnim", 1);
    }
    #endregion

    #region INTERNAL_METHODS
    /// <summary>
    /// Chains clips by the string form of the state. The two idle clips alternate without end, and
    /// both Calling and Button_Pressing return to Bee_Leader_Idle. Calling also starts the Animator
    /// "MoveForDrop" move.
    /// </summary>
    void BeeCompleteEvents(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (state.ToString() == "Bee_Leader_Idle")
        {
            // Clearing the tracks before SetAnimation leaves only the next clip on track 0.
            beeController.state.ClearTracks();
            beeController.state.SetAnimation(0,  "Bee_Leader_Idle_EB" , false);

        }
        else if (state.ToString() == "Bee_Leader_Idle_EB")
        {
            beeController.state.ClearTracks();
            beeController.state.SetAnimation(0,  "Bee_Leader_Idle" , false);
             
        }
        else if (state.ToString() == "Bee_Leader_Calling")
        {
            beeController.state.ClearTracks();
            beeController.state.SetAnimation(0,  "Bee_Leader_Idle" , false);
            animator.SetTrigger("MoveForDrop");
          
        }
        else if (state.ToString() == "Bee_Leader_Button_Pressing")
        {
            beeController.state.ClearTracks();
            beeController.state.SetAnimation(0,  "Bee_Leader_Idle" , false);
          
        }

    }

    void BeeEvents(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        // The "Button_Press" Spine event turns on the bee's first child object.
        if(e.Data.name=="Button_Press")
        {
            bee.transform.GetChild(0).gameObject.SetActive(true);

        }
    }

    #endregion

    void OnDestroy()
    {
        // Detaches the event handler that was added in Start.
        beeController.state.Event -= new Spine.AnimationState.EventDelegate(BeeEvents);

    }
}
