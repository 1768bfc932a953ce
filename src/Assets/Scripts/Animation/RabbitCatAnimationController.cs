/*
 * Plays a one-off scene in which the rabbit and a cat on its first child take fright and fly off,
 * then removes them. Start is a coroutine: it hooks a completion handler on each skeleton, waits,
 * starts the fly pose on both and waits again. It then moves the object along an
 * orientation-specific iTween path while scaling it up. Each fly pose completion plays that
 * character's scare sound and switches to a fly loop. The path's end destroys the object.
 */
using UnityEngine;
using System.Collections;
using Spine;
using Spine.Unity;
using LannoLin.Controllers;

	public class RabbitCatAnimationController :MonoBehaviour {
		private SkeletonAnimation RabbitSkeletonAnimation;
		private SkeletonAnimation CatSkeletonAnimation;
		/// <summary>
		/// Keeps the first instance; later ones destroy their GameObject.
		/// </summary>
		public static RabbitCatAnimationController instance = null;
		
		public void Awake()
		{
			if (instance == null) {
				instance = this;
			} else {
				Destroy (this.gameObject);
				return;
			}
		}

		IEnumerator Start()
		{
			RabbitSkeletonAnimation = GetComponent<SkeletonAnimation>();
			// Only the rabbit skeleton gets the gameplay speed factor; the cat keeps its own time
			// scale.
			RabbitSkeletonAnimation.timeScale = Time.timeScale * GamePlay.SpeedIncreaseFactor;
			CatSkeletonAnimation =  transform.GetChild(0).GetComponent<SkeletonAnimation>();
			
			RabbitSkeletonAnimation.state.Complete += RabbitAnimationsCompleteCallbacks;
			CatSkeletonAnimation.state.Complete += CatAnimationsCompleteCallbacks;
			
			// The total wait before flying is 1.6, then 0.1 and 0.5 more, all scaled by
			// TimeDecreaseFactor.
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor*1.6f);
			
			RabbitSkeletonAnimation.state.ClearTracks();
			RabbitSkeletonAnimation.state.SetAnimation(0, "Scared_From_Boss_Fly_Pose", false);
			CatSkeletonAnimation.state.ClearTracks();
			CatSkeletonAnimation.state.SetAnimation(0, "Scared_From_Boss_Fly_Pose", false);
			
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor*0.1f);
			
			
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor* 0.5f);
			
			if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			{
				Vector3[] path = iTweenPath.GetPath("LandscapeRabbitPath");
				// Every path point takes the object's current z, so the move stays in its depth
				// plane.
				Vector3 startPoint = transform.position;
				for(int i=0;i<path.Length;i++)
				{
					path[i] = new Vector3(path[i].x, path[i].y, startPoint.z);
				}
				// In landscape, the move takes 1.5 scaled seconds and the scale to 35 takes 0.9.
				// Portrait uses 2 and 1.5.
				iTween.MoveTo(gameObject,iTween.Hash("path",path,"time",GamePlay.TimeDecreaseFactor*1.5f,"easeType",iTween.EaseType.linear,"oncompletetarget", gameObject,"oncomplete","RabbitMoveComplete","ignoretimescale",false,"isLocal",false));
				
				iTween.ScaleTo(gameObject,iTween.Hash("x",35, "y",35, "time", GamePlay.TimeDecreaseFactor*0.9f,"easeType",iTween.EaseType.easeInCubic));
			}
			else 
			{
				Vector3[] path = iTweenPath.GetPath("PortraitPath");
				Vector3 startPoint = transform.position;
				for(int i=0;i<path.Length;i++)
				{
					path[i] = new Vector3(path[i].x, path[i].y, startPoint.z);
				}
				iTween.MoveTo(gameObject,iTween.Hash("path",path,"time",GamePlay.TimeDecreaseFactor*2f,"easeType",iTween.EaseType.linear,"oncompletetarget", gameObject,"oncomplete","RabbitMoveComplete","ignoretimescale",false,"isLocal",false));
				iTween.ScaleTo(gameObject,iTween.Hash("x",35, "y",35, "time", GamePlay.TimeDecreaseFactor*1.5f,"easeType",iTween.EaseType.easeInCubic));
			}
		}
		
		/// <summary>
		/// Called by iTween at the path's end. Destroying the object runs OnDestroy, which unhooks
		/// both handlers.
		/// </summary>
		void RabbitMoveComplete()
		{
			Destroy(gameObject);
		}
		
		private void OnDestroy()
		{
			RabbitSkeletonAnimation.state.Complete -= RabbitAnimationsCompleteCallbacks;
			CatSkeletonAnimation.state.Complete -= CatAnimationsCompleteCallbacks;
		}
		
		/// <summary>
		/// Completing the fly pose plays the scare sound and starts the looping fly. Completing an
		/// afraid pose leads to its loop.
		/// </summary>
		private void RabbitAnimationsCompleteCallbacks (Spine.AnimationState state, int trackIndex, int loopCount)
		{
			if (state.ToString().Equals("Scared_From_Boss_Afraid_Pose"))
			{
				RabbitSkeletonAnimation.state.ClearTracks();
				RabbitSkeletonAnimation.state.SetAnimation(0, "Scared_From_Boss_Afraid_Loop", true);
			}
			else if (state.ToString().Equals("Scared_From_Boss_Fly_Pose"))
			{
                StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.RabbitScareSound,0.0f));
				RabbitSkeletonAnimation.state.ClearTracks();
				RabbitSkeletonAnimation.state.SetAnimation(0, "Scared_From_Boss_Fly_Loop", true);
			}
		}
		
		/// <summary>
		/// Same chain as the rabbit's handler, for the cat skeleton and its scare sound.
		/// </summary>
		private void CatAnimationsCompleteCallbacks (Spine.AnimationState state, int trackIndex, int loopCount)
		{
			if (state.ToString().Equals("Scared_From_Boss_Afraid_Pose"))
			{
				CatSkeletonAnimation.state.ClearTracks();
				CatSkeletonAnimation.state.SetAnimation(0, "Scared_From_Boss_Afraid_Loop", true);
			}
			else if (state.ToString().Equals("Scared_From_Boss_Fly_Pose"))
			{
                StartCoroutine (GamePlay.instance.PlayClip (GamePlaySounds.instance.CatScareSound,0.0f));
				CatSkeletonAnimation.state.ClearTracks();
				CatSkeletonAnimation.state.SetAnimation(0, "Scared_From_Boss_Fly_Loop", true);
			}
		}
	}
