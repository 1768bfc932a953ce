/*
 * Drives the sale cat's Spine animation sequence and, when the walk-out finishes, hands control to
 * the episode screen's offer button and popup. Completion events feed
 * CatAnimationCompleteCallbacks, which is subscribed in OnEnable and removed in OnDisable.
 * CatWalkInAnimation and CatWalkOutAnimation start the sequence from outside. OnEnable also sets
 * the sale text to OfferController's offer title.
 */
using UnityEngine;
using Spine.Unity;
using Spine;


public class CatSpineAnimationForSale : MonoBehaviour {
	
	/// <summary>
	/// Only the first instance is stored; later ones do not replace it.
	/// </summary>
	public static CatSpineAnimationForSale instance;
	public SkeletonAnimation CatSpine;
	int CatIdleCount = 0;
    public Transform catSaleText;

    void Awake () {
		if(instance == null){
			instance=this;
		}
	}
	
	void OnEnable () {
		CatSpine.state.Complete += CatAnimationCompleteCallbacks;

        catSaleText.Find("Text").GetComponent<SetLocaleByEvent>().SetDefaultEnglishText(Singleton<OfferController>.Instance.GetOfferTitle());

    }

    void OnDisable ()
	{
		CatSpine.state.Complete -= CatAnimationCompleteCallbacks;
	}
	
	void CatAnimationCompleteCallbacks (Spine.AnimationState state, int trackIndex, int loopCount)
	{

        // Branches on the text of state.ToString(). After walk-in, each idle completion raises
        // CatIdleCount by one until it reaches 3; the next idle completion plays pointing and
        // resets the count to 0. Pointing then returns to idle at count 1.
        if (state.ToString ().Equals ("Cat_Sale_walk_In") && CatIdleCount < 3) {
			CatSpine.state.ClearTracks ();
			CatSpine.state.SetAnimation (0, "Cat_Sale_Idle", false);		
			CatIdleCount ++;
		} else if (state.ToString ().Equals ("Cat_Sale_Idle") && CatIdleCount < 3) {
			CatSpine.state.ClearTracks ();
			CatSpine.state.SetAnimation (0, "Cat_Sale_Idle", false);
			CatIdleCount ++;
		} else if (state.ToString ().Equals ("Cat_Sale_Idle") && CatIdleCount == 3) {
			CatSpine.state.ClearTracks ();
			CatSpine.state.SetAnimation (0, "Cat_Sale_Pointing", false);
			CatIdleCount = 0;
		} else if (state.ToString ().Equals ("Cat_Sale_Pointing")) {
			CatSpine.state.ClearTracks ();
			CatSpine.state.SetAnimation (0, "Cat_Sale_Idle", false);
			CatIdleCount ++;
		} else if (state.ToString ().Equals ("Cat_Sale_walk_Out") && !Singleton<OfferController>.Instance.OfferCountdownCompleted) {

            if (!Singleton<OfferController>.Instance.OfferCountdownCompleted && EpisodeScreen.instance.catForOffer != null)
            {
                Destroy(EpisodeScreen.instance.catForOffer);
                EpisodeScreen.instance.catForOffer = null;
            }

            EpisodeScreen.instance.SetAndEnableOfferButton ();
			Singleton<OfferController>.Instance.OfferCountdownCompleted = false;
			EpisodeScreenManager.instance.DisplayOfferPopup ("EpisodeScreen");
		}
	}
	
	public void CatWalkInAnimation ()
	{
		CatSpine.state.ClearTracks ();
		CatSpine.state.SetAnimation (0, "Cat_Sale_walk_In", false);
	}
	
	public void CatWalkOutAnimation ()
	{
		CatSpine.state.ClearTracks ();
		CatSpine.state.SetAnimation (0, "Cat_Sale_walk_Out", false);
	}

	public void onOfferCountDownPressed (Transform clickedButton)
	{
		EpisodeScreen.instance.OnOfferButtonPressed (clickedButton);
    }
}
