/*
 * Runs goal-path and strawberry swipe sequences as coroutines on the partial GamePlay class.
 * DestroyGoalPath walks the cat and tweens its parent to the first goal-path block of the current
 * board, which makes iTween call OnGoalPathCatBoardChange to set isBoardChanged. It then hides the
 * finished board and destroys the block's candy. SwipeGoalPath and SwipeStrawberry move candy
 * between two blocks and record the touched blocks and columns in affectedBlockTemp and
 * affectedColumns. SwipeStrawberry waits on CoinTrailAnim while a DOTween path runs, and its
 * completion hands off to destroyStrawberryTrail. showSatisfaction shows a punch-line text with
 * sounds chosen by id.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LannoLin.Controllers;
using DG.Tweening;

public partial class GamePlay : MonoBehaviour {


	IEnumerator DestroyGoalPath(BlockManager bm,bool ExecuteThis)
	{
		// Base tween length, scaled by TimeDecreaseFactor; with a factor of 1 the tween takes 2s
		// and the wait below takes 2.1s.
		float AnimationTime = 2f;
		if (ExecuteThis) {
			CatAnimationController.instance.skeletonAnimation.timeScale = 1.3f;
			// The cat's walk finishes before the move tween starts.
			yield return StartCoroutine (CatAnimationController.instance.CatWalk (catmovesideFlag, -1, 0));
			// Both points share z = -1.2, so only the x and y difference feeds the relative
			// MoveBy.
			Vector3 Startpoint = new Vector3(bm._Block.position.x, bm._Block.position.y, -1.2f);
			Vector3 target = new Vector3(NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard][0]._Block.position.x, NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard][0]._Block.position.y, -1.2f);
			Vector2 difference = new Vector2(target.x - Startpoint.x, target.y - Startpoint.y);
			// On completion iTween calls OnGoalPathCatBoardChange on this object with bm as its
			// parameter.
			iTween.MoveBy(GamePlayUI.instance.CatCharacter.transform.parent.gameObject, iTween.Hash("isLocal", true, "x", difference.x, "y", difference.y, "time", TimeDecreaseFactor * AnimationTime, "easeType", iTween.EaseType.linear, "oncomplete", "OnGoalPathCatBoardChange", "oncompletetarget", gameObject, "oncompleteparams", bm));

			// Starts the next board's animation only if one exists; with TotalBoard 3 and
			// CurrentBoard 2 the check is 3 >= 3, so it runs.
			if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Cat && MultiGoalEnable && ReachGoalEnabled && GamePlayUI.instance.TotalBoard >= GamePlayUI.instance.CurrentBoard +1) {
				onfirechangesboardFlag = true;
				GamePlayUI.instance.CallBoardAnimationAnimation (GamePlayUI.instance.CurrentBoard + 1, AnimationTime);	
			}
		}
		// This wait runs even when ExecuteThis is false, so the caller always pays the full delay.
		yield return new WaitForSeconds (TimeDecreaseFactor * (AnimationTime + 0.1f));
		CatAnimationController.instance.skeletonAnimation.timeScale = 1f;

		// On any board but the last, the cat walks again before the board is torn down.
		if (GamePlayUI.instance.TotalBoard != GamePlayUI.instance.CurrentBoard && MultiGoalEnable)
		{
			yield return StartCoroutine (CatAnimationController.instance.CatWalk (-1, -1, 0));
		}

		// Board 1 is the child named "Board"; later boards use "Board_" plus the number, such as
		// "Board_2".
		GameObject BordObj=null;
		if (GamePlayUI.instance.CurrentBoard == 1) {
			BordObj =	GameProcess.instance.transform.Find ("Board").gameObject;
		} else {
			BordObj =	GameProcess.instance.transform.Find ("Board_"+GamePlayUI.instance.CurrentBoard).gameObject;
		}

		if (GamePlayUI.instance.CatCharacter != null)
		{
			// The cat is moved back under the root panel, so hiding the board below cannot hide
			// the cat if it was a child of the board.
			GamePlayUI.instance.CatCharacter.transform.parent = GamePlayUI.instance.GamePlayRootPanel.transform;
		}
		if(ExecuteThis)
		{
			BordObj.gameObject.SetActive(false);
			BordObj.transform.localPosition = new Vector3(0, -1.2f, 0);
		}
		yield return new WaitForSeconds (TimeDecreaseFactor * 0.1f);
		yield return StartCoroutine (DestroyThisCandy (bm, 0,false,0,true,false));
		yield return new WaitForSeconds (TimeDecreaseFactor * 0.5f);
	}

	/// <summary>
	/// Called by name from the iTween oncomplete callback; only raises the board-changed flag.
	/// </summary>
	IEnumerator OnGoalPathCatBoardChange(BlockManager bm)
	{
		isBoardChanged = true;
		yield return new WaitForSeconds (TimeDecreaseFactor * 0.1f);
	}

	IEnumerator SwipeGoalPath(BlockManager startBlock, BlockManager endBlock, string dir){
		// Input is disabled here and is not re-enabled in this method.
		InputController.Instance.DisableInput();
		if (startBlock._Candy) {
			
			// A small negative z draws the moving candy in front of its neighbours.
			startBlock._Candy.transform.localPosition = new Vector3(startBlock._Candy.transform.localPosition.x, startBlock._Candy.transform.localPosition.y, -0.0002f);
			GameObject _Candy = endBlock._Candy;
			// If the end block holds candy A and the start holds B, A is recycled and the end
			// column is marked. After the swap the end holds B and the start is empty.
			if( endBlock._Candy != null )
			{
				endBlock._Candy = null;
				if( _Candy != null )
				{
					StartCoroutine (RecycleThisCandy(_Candy, false));
				}
				if( !affectedColumns.Contains(endBlock._ColumnID ))
				{
					affectedColumns.Add(endBlock._ColumnID);
				}
			}

			GameObject _TempCandy = startBlock._Candy;
			startBlock._Candy = endBlock._Candy;

			endBlock._Candy = _TempCandy;
			yield return new WaitForSeconds (TimeDecreaseFactor * 0.01f);

			// Both blocks are recorded once each, even across repeated swipes.
			if( !affectedBlockTemp.Contains(startBlock))
			{
				affectedBlockTemp.Add(startBlock);
			}

			if( !affectedBlockTemp.Contains(endBlock))
			{
				affectedBlockTemp.Add(endBlock);
			}

		}
	}
		
	IEnumerator SwipeStrawberry(BlockManager startBlock, BlockManager endBlock, string dir){
		InputController.Instance.DisableInput();
		if (startBlock._Candy) {

			CoinTrailAnim = true;
			startBlock._Candy.transform.localPosition = new Vector3(startBlock._Candy.transform.localPosition.x, startBlock._Candy.transform.localPosition.y, -0.0002f);
			// One path point for each dragged block. Blocks whose candy is tagged "36" are offset
			// 0.4 lower at z -0.2, and the rest sit at z -1.2.
			Vector3[] pos = new Vector3[DragMatchBlocksList.Count];
			for (int i = 0; i < DragMatchBlocksList.Count; i++) {
				if (DragMatchBlocksList[i]._Candy != null && DragMatchBlocksList[i]._Candy.tag == "36") {
					pos[i] = new Vector3(DragMatchBlocksList[i]._Block.transform.position.x,DragMatchBlocksList[i]._Block.transform.position.y - 0.4f,-0.2f);
				} else {
					pos[i] = new Vector3(DragMatchBlocksList[i]._Block.transform.position.x,DragMatchBlocksList[i]._Block.transform.position.y,-1.2f);
				}
			}

			// The trail is shown, and Animator and CandyEffect stay off for the whole path; both
			// are turned back on in OnComplete.
			startBlock._Candy.transform.Find ("soda idle/coin_trail_sprite").gameObject.SetActive (true);
			startBlock._Candy.GetComponent <Animator> ().enabled = false;
			startBlock._Candy.GetComponent <CandyEffect>().enabled = false;
			// SetSpeedBased(true) makes 5f a speed in units per second, not a duration, so longer
			// drags take longer.
			startBlock._Candy.GetComponent <Transform> ().DOPath (pos, 5f, PathType.Linear, PathMode.TopDown2D, 10).SetEase(Ease.Linear).OnComplete(()=>{
				startBlock._Candy.GetComponent <CandyEffect>().enabled = true;
				startBlock._Candy.GetComponent <Animator> ().enabled = true;
				destroyStrawberryTrail(new collectCandyComplete(startBlock._Candy, startBlock._Candy.transform, endBlock,0,startBlock,null));
			}).SetSpeedBased(true);

			// Yields on every second pass and leaves once destroyStrawberryTrail or later code
			// clears CoinTrailAnim.
			while(CoinTrailAnim){
				StrawberrycountFlag++;
				if(StrawberrycountFlag % 2 == 0){
					yield return new WaitForSeconds(TimeDecreaseFactor * 0f);
				}
			}
		}
	}

	/// <summary>
	/// Ends the trail; ccc carries the moving candy's transform and the two swipe blocks.
	/// </summary>
	void destroyStrawberryTrail(collectCandyComplete ccc){
		if (ccc.targetObj != null) {
			ccc.targetObj.transform.Find ("soda idle/coin_trail_sprite").gameObject.SetActive (false);
			bool animateCandy = true;
			if (ccc.blk._Candy != null) {
				GameObject _Candy = ccc.blk._Candy;
				if (_Candy != null) {
					// A "36"-tagged target spawns a Strawberry prefab and adds 5000 points. It
					// destroys blk2's candy, then tweens the prefab onto the target and calls
					// destroyStrawberry.
					if (_Candy.tag == "36") {
						animateCandy = false;
						ccc.targetObj.gameObject.SetActive (false);
						GameObject _TempCandy = (GameObject)Instantiate (Resources.Load ("GamePlay/Strawberry"));
						_TempCandy.transform.SetParent (_TempCandy.transform);
						_TempCandy.name = "Strawberry";
						_TempCandy.transform.Find ("coin_trail_sprite").gameObject.SetActive (false);
						_TempCandy.transform.localScale = Vector3.one;
						_TempCandy.transform.position = new Vector3 (ccc.targetObj.position.x, ccc.targetObj.position.y, -0.9f);
						_TempCandy.transform.Find ("coin_anim_f").GetComponent<Animator> ().SetTrigger ("CoinScaleAnim");

						int num = 5000;
						AddScore (num, new Vector3 (), "-1", 0);

						StartCoroutine (DestroyThisCandy (ccc.blk2, 0,false,0,true,false));

						iTween.MoveTo (_TempCandy, iTween.Hash ("x", _Candy.transform.position.x, "y", _Candy.transform.position.y-0.2f, "time", TimeDecreaseFactor * 0.1f, "easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "destroyStrawberry", "oncompleteparams", new collectCandyComplete (ccc.blk._Candy, _TempCandy.transform, ccc.blk, 0, null, null), "ignoretimescale", false));
					} else {
						// Any other candy is recycled, which also releases the wait loop in
						// SwipeStrawberry.
						CoinTrailAnim = false;
						ccc.blk._Candy = null;
						StartCoroutine (RecycleThisCandy (_Candy, false));
					}
				} else {
					CoinTrailAnim = false;
				}
				if (!affectedColumns.Contains (ccc.blk._ColumnID)) {
					affectedColumns.Add (ccc.blk._ColumnID);
				}
			} else {
				CoinTrailAnim = false;
			}
			// Swaps the two blocks' candy; since blk was just emptied, blk takes blk2's candy,
			// which then bounces to full scale.
			if (animateCandy) {
				GameObject _Temp = ccc.blk2._Candy;
				ccc.blk2._Candy = ccc.blk._Candy;
				ccc.blk._Candy = _Temp;
				iTween.ScaleTo (ccc.blk._Candy, iTween.Hash ("x", 1f, "y", 1f, "time", TimeDecreaseFactor * 0.9f, "easeType", iTween.EaseType.easeOutBounce));

				if (!affectedBlockTemp.Contains (ccc.blk2)) {
					affectedBlockTemp.Add (ccc.blk2);
				}

				if (!affectedColumns.Contains (ccc.blk2._ColumnID)) {
					affectedColumns.Add (ccc.blk2._ColumnID);
				}
			}
		}
	}

	/// <summary>
	/// Ids 1 to 3 pick "sweet", "yummy" or "delicious". Any other id activates no child and leaves
	/// satSound null.
	/// </summary>
	IEnumerator showSatisfaction(int id){
		GameObject satText=null;
		AudioClip satSound=null;
		satText = StackManager.Instance.GetUIScreen ("punch_line");
		if(id==1){
				satText.transform.Find ("sweet").gameObject.SetActive (true);
				satSound = GamePlaySounds.instance.sweetSound;
			}
			else if(id == 2){
				satText.transform.Find ("yummy").gameObject.SetActive (true);
				satSound = GamePlaySounds.instance.yummySound;
			}
			else if(id == 3){
				satText.transform.Find ("delicious").gameObject.SetActive (true);
				satSound = GamePlaySounds.instance.deliciousSound;
			}
		if (satText != null) {
				satText.transform.SetParent (this.transform);
				// Placed over the "Board" child's local x and y at z -2.5, in front of the board.
				satText.transform.localPosition = new Vector3 (this.transform.Find ("Board").localPosition.x, this.transform.Find ("Board").localPosition.y, -2.5f);	
				satText.SetActive (true);
			StartCoroutine (PlayClip (GamePlaySounds.instance.textSplashSound, 0f));
			yield return new WaitForSeconds(TimeDecreaseFactor * 0.5f);
			StartCoroutine(PlayClip(satSound, 0f));
			yield return new WaitForSeconds (TimeDecreaseFactor * 1.6f);
			// The text is destroyed after 2.1 × TimeDecreaseFactor seconds in total.
			Destroy (satText);
		}
	}
}
