/*
 * Runs the ghost's progress on the board: a stick bar that fills by rows gained and ends the game
 * when full, arrow markers above the departure row, clearing of the rows the ghost has passed, and
 * popcorn candies rising into empty cells. CageModeAfterMove sets the order after a move: settle
 * the ghost on its end block, animate it there, push popcorn straight up, pause, then push it
 * diagonally up. The columns whose candies are removed or moved collect in affectedColumns. Only
 * when that list is non-empty does the side-fill pass run the match, column and after-move
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LannoLin.Controllers;
using System;
using System.Xml.Linq;
using UnityEngine.UI;


public partial class GamePlay : MonoBehaviour {

	/// <summary>
	/// Adds Difference/(TotalRowCount-1) to the bar's current fill; with 11 rows and Difference 2,
	/// a fill of 0.3 becomes 0.5 and the label shows "50 %". A zero Difference does nothing.
	/// </summary>
	IEnumerator OnStickIndicatorFill(int Difference){

		float PreviousValue=0;
		if (Difference!=0) {
			PreviousValue = GamePlayUI.instance.StickBarContainer.Find ("Stick-Bar")
				.Find ("barfill").GetComponent<Image> ().fillAmount + (float)((float)Difference / (float)(TotalRowCount - 1));

			// Snaps to a full bar when it is nearly full or the ghost has reached row 0, so the
			// exact check for 1 below can pass.
			if (PreviousValue > 0.99f||GetGhost.ghost._RowID==0) {
				PreviousValue = 1;
			
			}

			GamePlayUI.instance.StickBarContainer.Find ("Stick-Bar")
				.Find ("Text").GetComponent<Text> ().text = ((int)(PreviousValue * 100)) + " %";

			// Tweens the fill from its current value to the target. Each step also moves the
			// indicator up 160 units per full bar.
			iTween.ValueTo (this.gameObject, iTween.Hash("from",GamePlayUI.instance.StickBarContainer.Find("Stick-Bar")
				.Find("barfill").GetComponent<Image>().fillAmount,"to",PreviousValue,"time",TimeDecreaseFactor*0.1f,
				"easetype","linear","onupdate",(Action<object>)(newVal=>{

					GamePlayUI.instance.StickBarContainer.Find("Stick-Bar")
						.Find("barfill").GetComponent<Image>().fillAmount=(float)newVal;

					GamePlayUI.instance.StickBarContainer.Find("Stick-Bar")
						.Find("StickIndicator").GetComponent<RectTransform>().anchoredPosition=new Vector2(0,((float)newVal*160));

					// The comparison is exact, so completion relies on the target having been
					// snapped to 1.
					if(GamePlayUI.instance.StickBarContainer.Find("Stick-Bar")
						.Find("barfill").GetComponent<Image>().fillAmount==1){
						gameComplete=true;
						powercombinationFlagGameComplete=true;
						objectives [10] = false;
					}
				})));

			// Waits slightly longer than the tween's 0.1 factor so the bar has finished before the
			// caller continues.
			yield return new WaitForSeconds (TimeDecreaseFactor*0.11f);
		}
	
	}

	/// <summary>
	/// Puts one arrow above each column of the Departure row and schedules the ghost trail to
	/// appear.
	/// </summary>
	public void setBottomBoarder(){
		
		fairymodeStartAnimComp=true;
		Invoke("GhostTrail",1.5f*TimeDecreaseFactor);
		for (int i = 0; i < TotalColumnCount; i++) {

			GameObject temp=Instantiate(GamePlayUI.instance.PrefabBorderLine);
			temp.name="Top-Arrow";

			tk2dSprite temp2=temp.GetComponent<tk2dSprite>();
			temp2.spriteId=temp2.GetSpriteIdByName("top-arrow");
			// Parenting to the block first makes the local offset relative to that block.
			// Reparenting to Border keeps the world position by default.
			temp.transform.SetParent(_BlockList [Departure][i]._Block.transform);
			temp.transform.localPosition=new Vector3(0,0.46f,-5);
			temp.transform.SetParent(this.transform.Find("Border"));
		
		}

		// Pushes arrows to z -0.1 and every other Border child to z 0, so arrows sit apart from
		// the border lines in depth.
		for (int i = 0; i < this.transform.Find("Border").childCount; i++) {
			
			if (this.transform.Find("Border").GetChild (i).name == "Top-Arrow") {
				this.transform.Find("Border").GetChild(i).localPosition =new Vector3(this.transform.Find("Border").GetChild(i).localPosition.x,this.transform.Find("Border").GetChild(i).localPosition.y,-0.1f);
			} else {
				this.transform.Find("Border").GetChild(i).localPosition =new Vector3(this.transform.Find("Border").GetChild(i).localPosition.x,this.transform.Find("Border").GetChild(i).localPosition.y,0);
			}
		}
	}

	/// <summary>
	/// Hides the arrows rather than destroying them.
	/// </summary>
	void onArrowRemove(){
		for (int i = 0; i < this.transform.Find("Border").childCount; i++) {
			
			if (this.transform.Find("Border").GetChild (i).name=="Top-Arrow") {
				this.transform.Find("Border").GetChild(i).gameObject.SetActive(false);
			}
		}
	}



	void removeBlockAnim(){
		
		Invoke("GhostTrail",1.5f*TimeDecreaseFactor);

		// Runs once, when the upper boundary reaches row 0; BoardNotMove stops it from repeating.
		if (TakeBoundry.HigherBoundry == 0 && !BoardNotMove) {
			BoardNotMove=true;
			onArrowRemove();
		}

		// Starts a fixed offset below the ghost's row, but only rows past HowManyRowShowOfGhost-1
		// are cleared.
		for (int i = GetGhost.ghost._RowID+Constants.RowDiffrenceOfGhost; i < TotalRowCount-rowmoveValue; i++) {
			if (i>Constants.HowManyRowShowOfGhost-1 && i<TotalRowCount) {
				for (int j = 0; j < TotalColumnCount; j++) {
					if (_BlockList[i][j]!=null && _BlockList[i][j]._Candy != null&&i>Constants.HowManyRowShowOfGhost-1) {

						GameObject tempCandy = _BlockList [i][j]._Candy;

						// Candies tagged 12 or 13 are also tracked in their own lists, so they are
						// dropped from those lists before being recycled.
						if (tempCandy.tag == "12") {
							surprisePowerCandyContainer.Remove (tempCandy);
						}
						if (tempCandy.tag == "13") {
							colorBlastContainer.Remove (tempCandy);
						}

						// The block gives up its candy before recycling starts. Its column is
						// recorded for the later column checks.
						_BlockList [i][j]._Candy = null;
							if (tempCandy != null) {
								
								StartCoroutine (RecycleThisCandy (tempCandy, false));
							}
							if (!affectedColumns.Contains (_BlockList [i][j]._ColumnID)) {
								affectedColumns.Add (_BlockList [i][j]._ColumnID);
							}




					}

					// Cleared cells become type 1, which the popcorn movers treat as blocked.
					if (_BlockList[i][j]!=null) {
						_BlockList[i][j]._BlockType=1;
					}
					_BlockList[i][j]._Block.gameObject.SetActive(false);
				}
			}
		}
		// rowmoveValue narrows this loop's end, so it is reset after the pass.
		rowmoveValue = LastStatus;
	}

	void GhostTrail(){
		Ghost.transform.Find ("fairy_diamondStick/trail").gameObject.SetActive(true);
	}

	IEnumerator CageModeAfterMove(){


		BlockManager EndBlock=GetEndBlockOfGhost(GetGhost.ghost);
		if (EndBlock != GetGhost.ghost) {
			GetGhost.ghost=EndBlock;
		}

		// The ghost is animated only when its end block differs from where the last move left it.
		if (EndBlock != StartBlockGhost) {
			yield return StartCoroutine (MoveGhost (EndBlock,HardSoftSpaceBlock));
			StartBlockGhost = GetGhost.ghost;
		}
		// Cleared so the next move starts with no blocks from this one.
		HardSoftSpaceBlock.Clear ();
		yield return StartCoroutine ("FindPopcorn");
		if (Popcorndelay) {

			yield return new WaitForSeconds(TimeDecreaseFactor*BlockMoveTime/3);

		}

		yield return StartCoroutine ("FindPopCornForSideFill");
	}

	IEnumerator FindPopcorn(){
		// Sets the flag that makes CageModeAfterMove pause after this pass.
		Popcorndelay=true;
		for (int i = TakeBoundry.HigherBoundry; i < TakeBoundry.LowerBoundry; i++) {
			for (int j = 0; j < TotalColumnCount; j++) {
				// Popcorn is a candy tagged 8 on a block whose type is from 42 to 51.
				if ( _BlockList [i][j]._Candy != null&&_BlockList [i][j]._Candy.tag == "8" && _BlockList [i][j]._BlockType>41 && _BlockList [i][j]._BlockType<52) {
						MovePopcorn (_BlockList [i][j]);

				}
			}
		}
		yield return null;

	}

	IEnumerator FindPopCornForSideFill(){
		for (int i = TakeBoundry.HigherBoundry; i < TakeBoundry.LowerBoundry; i++) {
			for (int j = 0; j < TotalColumnCount; j++) {
				if ( _BlockList [i][j]._Candy != null&&_BlockList [i][j]._Candy.tag == "8" && _BlockList [i][j]._BlockType>41 && _BlockList [i][j]._BlockType<52) {
					MovePopCornSideFill (_BlockList [i][j]);

				}
			}
		}
		if (affectedColumns.Count!=0) {
			yield return StartCoroutine (UpdateMatchBlocks(0,false,0,0,false,true,false));
			yield return StartCoroutine (CheckAllAffectedColumns(false));
			yield return StartCoroutine (afterMove(false,true));
		}
	}

	/// <summary>
	/// Recursive: moves the candy into the cell above if it is playable (type not 0 or 1), empty
	/// and not the ghost. It then continues from that cell, so the candy rises until it is stopped.
	/// </summary>
	void MovePopcorn(BlockManager b){

		if (b._UpAdjacentBlock != null && b._UpAdjacentBlock._BlockType!=0 && b._UpAdjacentBlock._BlockType!=1
			 && b._UpAdjacentBlock._Candy==null&&b._UpAdjacentBlock!=GetGhost.ghost) {
			AddCandyToPosition (b._Candy, b._UpAdjacentBlock._RowID, b._UpAdjacentBlock._ColumnID,false,BlockMoveTime/3);
			b._Candy = null;
			if (!affectedColumns.Contains (b._ColumnID)) {
				affectedColumns.Add (b._ColumnID);
			}

			MovePopcorn(b._UpAdjacentBlock);
		}
	}

	/// <summary>
	/// Same climb, but diagonal, preferring the upper-left cell over the upper-right. It uses a
	/// longer move time (half rather than a third of BlockMoveTime).
	/// </summary>
	void MovePopCornSideFill(BlockManager b){

		if (b._LeftUpperAdjacentBlock != null && b._LeftUpperAdjacentBlock._BlockType!=0 && b._LeftUpperAdjacentBlock._BlockType!=1
			 && b._LeftUpperAdjacentBlock._Candy==null&&b._LeftUpperAdjacentBlock!=GetGhost.ghost) {
			AddCandyToPosition (b._Candy, b._LeftUpperAdjacentBlock._RowID, b._LeftUpperAdjacentBlock._ColumnID,false,BlockMoveTime/2);
			b._Candy = null;
			if (!affectedColumns.Contains (b._ColumnID)) {
				affectedColumns.Add (b._ColumnID);
			}

			MovePopCornSideFill(b._LeftUpperAdjacentBlock);
		}else if (b._RightUpperAdjacentBlock != null && b._RightUpperAdjacentBlock._BlockType!=0 && 
			b._RightUpperAdjacentBlock._BlockType!=1 && b._RightUpperAdjacentBlock._Candy==null
			 &&b._RightUpperAdjacentBlock!=GetGhost.ghost) {
			AddCandyToPosition (b._Candy, b._RightUpperAdjacentBlock._RowID, b._RightUpperAdjacentBlock._ColumnID,false,BlockMoveTime/2);
			b._Candy = null;
			if (!affectedColumns.Contains (b._ColumnID)) {
				affectedColumns.Add (b._ColumnID);
			}

			MovePopCornSideFill(b._RightUpperAdjacentBlock);
		}
	}

	/// <summary>
	/// Plays the highlight only while input is enabled, and only on objective entries that are
	/// active.
	/// </summary>
	void onObjHigh(){
		if (InputController.canInput) {
			for (int i = 0; i < ObjectiveRootContainer.childCount; i++) {
				GameObject temp = ObjectiveRootContainer.GetChild (i).gameObject;
				if (temp.activeSelf) {

					temp.transform.Find("img-objective").GetComponent<Animator>().SetTrigger("ObjHigh");
				
				}
			}

		}
	}


}
