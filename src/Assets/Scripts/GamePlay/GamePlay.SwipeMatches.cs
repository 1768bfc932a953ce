/*
 * Resolves the outcome of a player move. The list passed in holds the two moved blocks first,
 * followed by any further blocks in the match. The coroutine parses the numeric tags of the first
 * two candies and runs at most one combination branch: stripe with stripe, wrap with wrap, rainbow
 * with rainbow, rainbow with a plain candy, or one of the mixed pairs. Each branch scores, marks
 * blocks through addToMatchedBlock and waits on UpdateMatchBlocks. While doCheckForNormalCase is
 * still true, a normal-match pass may then place a new power candy, open a gift or run wobble
 * toys. The tail refills affected columns, calls SwipeThisCandys, or starts afterMove, and several
 * steps edit the caller's list in place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using DG.Tweening;


public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// The caller must pass at least two blocks whose candies carry tags that parse as integers,
	/// because indexes 0 and 1 and int.Parse are used before any check. doReSwipe is a local copy.
	/// Every combination branch sets it false, so it can only trigger SwipeThisCandys when no
	/// combination fired and no columns were affected.
	/// </summary>
	public IEnumerator CheckMatchingForSwipedBlocks(List<BlockManager> UpdatedBlocks, bool doReSwipe)
	{
		// These shared fields are set at the start of every call, so the health deduction and
		// splash flag begin from 0 and false for this move.
		isDoneAfterMoveCalled = true;

		// Stays true unless a branch clears it. The stripe+stripe and stripe+wrap branches clear
		// it only when exactly two blocks were passed, so a combination made during a longer match
		// still goes through the normal-match pass below.
		bool doCheckForNormalCase = true;

		hitbyuserhealthToDeduct = 0;

		splashDone = false;
		

		// A tag that is not a numeric string makes int.Parse throw FormatException here, before
		// any branch runs.
		int FirstBlockTag = int.Parse(UpdatedBlocks[0]._Candy.tag);

		int SecondBlockTag = int.Parse(UpdatedBlocks[1]._Candy.tag);

		// Only this local value changes, not the real tag. With a block type above 90, the second
		// candy counts as plain. For example, first tag 1 with second tag 3 becomes 1 and 0: no
		// combination branch matches, and the normal-match test passes on SecondBlockTag == 0.
		if (UpdatedBlocks[1]._BlockType > 90) {
			SecondBlockTag = 0;
		}


		// Tags 1, 2, 37 and 38 are all handled as stripes in this branch, so any pairing of them,
		// including a straight stripe with a diagonal one, lands here.
		if ((FirstBlockTag == 1 || FirstBlockTag == 2 || FirstBlockTag == 37 || FirstBlockTag == 38) && (SecondBlockTag == 1 || SecondBlockTag == 2 || SecondBlockTag == 37 || SecondBlockTag == 38)) {
				// Quest 12 progress is counted only while the player is on the newest unlocked
				// level. Most combination branches below repeat this guard.
				if (UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel) {
					UserProfile.instance.questDetails_completed_count (12);
				}
				AddScore (1000, UpdatedBlocks [0]._Block.position, "-1", 0);

				doReSwipe = false;

				// With three or more blocks, doCheckForNormalCase stays true, so the rest of the
				// line is still matched by the normal pass after the stripe blast.
				if (UpdatedBlocks.Count < 3) {
					doCheckForNormalCase = false;
				}
				stripeStripe++;
				stripeCounter +=2;

				// Each special's tag is reported to onFireBarFill with its block, then a final
				// call with 0 and null follows. The wrap+wrap and stripe+wrap branches use the
				// same three-call pattern.
				onFireBarFill(FirstBlockTag, UpdatedBlocks[0]);
				onFireBarFill(SecondBlockTag, UpdatedBlocks[1]);
				onFireBarFill (0, null);

				// Both tags become "0" before the lines are gathered, so any later code that reads
				// these candies' tags sees them as plain.
				UpdatedBlocks [0]._Candy.tag = "0";

				UpdatedBlocks [1]._Candy.tag = "0";

                GamePlayUI.instance.PowerCombinationsWithoutRainbow++;

                // The "soda idle" child is looked up by name on each candy and destroyed only when
                // it exists.
                if (UpdatedBlocks [0]._Candy.transform.Find ("soda idle") != null) {
					Destroy(UpdatedBlocks [0]._Candy.transform.Find ("soda idle").gameObject);
				}
				if (UpdatedBlocks [1]._Candy.transform.Find ("soda idle") != null) {
					Destroy(UpdatedBlocks [1]._Candy.transform.Find ("soda idle").gameObject);
				}

				// Jam spreads from the first block onto the second only when the first block is
				// type 46 and its inner sprite's parent has a child named "JamObj". Later branches
				// repeat this test.
				if (UpdatedBlocks [0]._BlockType == 46 && UpdatedBlocks [0]._BlockInnerSprite.gameObject.transform.parent.Find("JamObj")) {
					StartCoroutine (SpreadJam (null, UpdatedBlocks [1]));
				}

				// The line shape follows only the first tag: 1 or 2 passes mode 3 and 37 or 38
				// passes mode 6. The line is always centred on the second block, and both tags are
				// passed through to GetEntireLineByBlock.
				List<BlockManager> BlockList = new List<BlockManager> ();
				if (FirstBlockTag == 1) {
					BlockList.AddRange (GetEntireLineByBlock(UpdatedBlocks[1], 3, FirstBlockTag, SecondBlockTag));
					addToMatchedBlock(BlockList, false, 2);
					StartCoroutine (PlayClip (GamePlaySounds.instance.StripeBlastClip5, 0));
				}

				if (FirstBlockTag == 2) {
					BlockList.AddRange (GetEntireLineByBlock(UpdatedBlocks[1], 3, FirstBlockTag, SecondBlockTag));
					addToMatchedBlock(BlockList, false, 2);
					StartCoroutine (PlayClip (GamePlaySounds.instance.StripeBlastClip5, 0));
				}
				if (FirstBlockTag == 37) {
					BlockList.AddRange (GetEntireLineByBlock(UpdatedBlocks[1], 6, FirstBlockTag, SecondBlockTag));
					// The diagonal cases reset each candy's tk2d sprite to the one named by the
					// first seven characters of its name. A name beginning "Candy_4" selects the
					// sprite "Candy_4".
					UpdatedBlocks [0]._Candy.GetComponent<tk2dSprite>().spriteId=UpdatedBlocks [0]._Candy.GetComponent<tk2dSprite>().GetSpriteIdByName(UpdatedBlocks [0]._Candy.name.Substring(0,7));

					UpdatedBlocks [1]._Candy.GetComponent<tk2dSprite>().spriteId=UpdatedBlocks [1]._Candy.GetComponent<tk2dSprite>().GetSpriteIdByName(UpdatedBlocks [1]._Candy.name.Substring(0,7));
					
					addToMatchedBlock (BlockList, false, 2);
					StartCoroutine (PlayClip (GamePlaySounds.instance.StripeBlastClip5, 0));
				}
				if (FirstBlockTag == 38) {
					BlockList.AddRange (GetEntireLineByBlock(UpdatedBlocks[1], 6, FirstBlockTag, SecondBlockTag));
					UpdatedBlocks [0]._Candy.GetComponent<tk2dSprite>().spriteId=UpdatedBlocks [0]._Candy.GetComponent<tk2dSprite>().GetSpriteIdByName(UpdatedBlocks [0]._Candy.name.Substring(0,7));

					UpdatedBlocks [1]._Candy.GetComponent<tk2dSprite>().spriteId=UpdatedBlocks [1]._Candy.GetComponent<tk2dSprite>().GetSpriteIdByName(UpdatedBlocks [1]._Candy.name.Substring(0,7));
					
					addToMatchedBlock (BlockList, false, 2);
					StartCoroutine (PlayClip (GamePlaySounds.instance.StripeBlastClip5, 0));
				}
				// The match update is awaited first, then a further 0.1 × TimeDecreaseFactor
				// pause, before control reaches the normal pass or the tail.
				yield return  StartCoroutine (UpdateMatchBlocks (0, false, 0, 0, false, true, false));
				yield return new WaitForSeconds (TimeDecreaseFactor*0.1f);
		}  else if (FirstBlockTag == 3 && SecondBlockTag == 3) {
			if (UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel) {
				UserProfile.instance.questDetails_completed_count (12);
			}

			wrapWrap++;
			AddScore (2500, UpdatedBlocks [0]._Block.position, "-1", 0);

			doReSwipe = false;

			doCheckForNormalCase = false;

			GamePlayUI.instance.PowerCombinationsWithoutRainbow++;

			wrapCounter+=2;
			onFireBarFill(FirstBlockTag, UpdatedBlocks[0]);
			onFireBarFill(SecondBlockTag, UpdatedBlocks[1]);
			onFireBarFill (0, null);
			List<BlockManager> block = new List<BlockManager> ();
			UpdatedBlocks [0]._Candy.tag = "0";
			// The first block always joins the blast. With more than two blocks, any block in the
			// list whose candy is tagged "12" is added as well.
			block.Add (UpdatedBlocks [0]);

			if (UpdatedBlocks.Count > 2) {
				foreach (BlockManager obj in UpdatedBlocks) {
					if (obj._Candy.tag == "12") {
						block.Add (obj);
					}
				}
			}


			GamePlayUI.instance.updateMovesCountText(true);

			// The second candy grows to twice its size over 0.8 × TimeDecreaseFactor while the
			// effect prefabs appear on its block.
			iTween.ScaleTo (UpdatedBlocks [1]._Candy, iTween.Hash ("x", 2f, "y",  2f, "time", TimeDecreaseFactor*0.8f, "easeType", iTween.EaseType.easeOutCirc));


			// The second candy is taken out of bombContainer, which then no longer lists it.
			if (bombContainer.Contains (UpdatedBlocks [1]._Candy)) {
				bombContainer.Remove (UpdatedBlocks [1]._Candy);
			}

			if (UpdatedBlocks [0]._BlockType == 46 && UpdatedBlocks [0]._BlockInnerSprite.gameObject.transform.parent.Find("JamObj")) {
				StartCoroutine (SpreadJam (null, UpdatedBlocks [1])); 
			}

			// The character at index 6 of the candy name selects the resource set. A name
			// "Candy_2…" loads "GamePlay/soda_static_2" here and spawns "soda_blast_2" after the
			// wait.
			string no = UpdatedBlocks [1]._Candy.name.Substring(6,1);

			// Both effect objects are parented to the second block's transform, so they sit at its
			// position until they are destroyed after the second stage.
			GameObject bombplusbomb = (GameObject)Instantiate(Resources.Load("GamePlay/bomb+bomb"));
			bombplusbomb.transform.SetParent(UpdatedBlocks[1]._Block);
			bombplusbomb.transform.localPosition = new Vector3(0,0,-2.5f);
			bombplusbomb.transform.localScale = Vector3.one;
			bombplusbomb.gameObject.SetActive (true);

			GameObject sodaStaticBlast1 = (GameObject)Instantiate(Resources.Load("GamePlay/soda_static_"+no));
			sodaStaticBlast1.transform.SetParent(UpdatedBlocks[1]._Block);
			sodaStaticBlast1.transform.localPosition = new Vector3(0,0,-3.01f);
			sodaStaticBlast1.transform.localScale = new Vector3(2,2,2);
			sodaStaticBlast1.gameObject.SetActive (true);

			if(WrapBlastSoundCheck)
			{
				StartCoroutine (PlayClip (GamePlaySounds.instance.bombplusbomb3Clip, 0));
			}

			yield return new WaitForSeconds (TimeDecreaseFactor*0.7f);

			Transform sodaBlast1= ParticleSpawner.ParticlePool.Spawn("soda_blast_"+no);
			// Particle positions take the block's world x and y multiplied by aspectDiff with a
			// fixed z. Block transforms are not scaled this way.
			sodaBlast1.position = new Vector3 (UpdatedBlocks [1]._Block.transform.position.x * aspectDiff, UpdatedBlocks [1]._Block.transform.position.y  * aspectDiff, -8.55f);

			// Stage one matches the 3-wide square, updates the board and awaits
			// CheckAllAffectedColumns(false) before stage two reads the board again.
			block.AddRange(GetSquareMatrix(UpdatedBlocks[1], 3, true, true));
			addToMatchedBlock (block, false, 2);
			yield return  StartCoroutine (UpdateMatchBlocks (0, false, 0, 0, false, true, false));
			yield return StartCoroutine (CheckAllAffectedColumns (false));
			block.Clear ();

			// A zero-length WaitForSeconds still yields, so the method resumes on a later frame.
			yield return new WaitForSeconds (TimeDecreaseFactor * 0f);

			string soda_blast_Name = "soda_blast_";

			// When Bombcount is above 5, the "soda_blast_low_" particle names are used instead of
			// "soda_blast_".
			if (Bombcount > 5) {
				soda_blast_Name = "soda_blast_low_";
			}

			// Stage two runs only while the second block is still in totalUsebleBlockList and
			// onfirechangesboardFlag is false. When isBoardChanged is true, the particle is
			// skipped but the square is still matched.
			if (totalUsebleBlockList.Contains (UpdatedBlocks [1]) && !onfirechangesboardFlag) {
				if (!isBoardChanged) {
					Transform sodaBlast = ParticleSpawner.ParticlePool.Spawn (soda_blast_Name+"" + no);
					sodaBlast.position = new Vector3 (UpdatedBlocks [1]._Block.transform.position.x  * aspectDiff, UpdatedBlocks [1]._Block.transform.position.y  * aspectDiff, -8.55f);
				}

				// Stage two gathers a 5-wide square. For example, on an open board centred away
				// from the edges, this covers 25 positions.
				block.AddRange(GetSquareMatrix(UpdatedBlocks[1], 5, true, false));

				// With more than two blocks, the second block is removed from the square list when
				// its candy is still tagged "12", so it is not matched in this stage.
				if (UpdatedBlocks.Count > 2) {
					foreach (BlockManager obj in block.ToList()) {
						if (UpdatedBlocks [1]._Candy != null && UpdatedBlocks [1]._Candy.tag == "12") {
							block.Remove (UpdatedBlocks [1]);
						}
					}
				}



				addToMatchedBlock (block, false, 2);
				// Playing the clip clears WrapBlastSoundCheck, so later checks of the flag skip
				// the clip until something sets it again. EnableWrapBlastSound is started by its
				// string name.
				if (WrapBlastSoundCheck) {
					StartCoroutine (PlayClip (GamePlaySounds.instance.bombplusbomb5Clip, 0f));
					WrapBlastSoundCheck = false;
					StartCoroutine ("EnableWrapBlastSound");
				}
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.1f);

				// The bomb+bomb and soda_static objects created before stage one are destroyed
				// here, once the larger square has been marked.
				Destroy(bombplusbomb); 
				Destroy(sodaStaticBlast1); 

				yield return  StartCoroutine (UpdateMatchBlocks (0, false, 0, 0, false, true, false));
				yield return StartCoroutine (CheckAllAffectedColumns (true));
			}
		}  else if (FirstBlockTag == 4 && SecondBlockTag == 4) {
			if (GamePlayUI.instance.FairyCharacter)
            FairyAnimationController.instance.CallFairyEntryToUnlockObjects();

			if (UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel) {
				UserProfile.instance.questDetails_completed_count (12);
			}

			chocChoc++;
			AddScore (5000, UpdatedBlocks [0]._Block.position, "-1", 0);

			doReSwipe = false;

			doCheckForNormalCase = false;
			chocolateCounter+=2;
			onFireBarFill(FirstBlockTag, UpdatedBlocks[0]);
			onFireBarFill(SecondBlockTag, UpdatedBlocks[1]);
			onFireBarFill (0, null);

			bool SpreadJamchangedSprite=false;
			GamePlayUI.instance.TwoRainbowCombined++;

			// Every block in the list, not just the first two, gets tag "0", a shortened name and
			// a small z offset.
			foreach (BlockManager obj in UpdatedBlocks) {
				if (obj._BlockType == 46 || obj._BlockType ==47) {
					if(obj._BlockInnerSprite.gameObject.transform.parent.Find("JamObj")){
						SpreadJamchangedSprite = true;
					} 
				}
				obj._Candy.tag = "0";

				// Remove(IndexOf(',')) keeps the text before the first comma. A name without a
				// comma gives IndexOf −1, and Remove then throws.
				obj._Candy.name = obj._Candy.name.Remove (obj._Candy.name.IndexOf(','));

				obj._Candy.transform.localPosition = new Vector3 (obj._Candy.transform.localPosition.x, obj._Candy.transform.localPosition.y, obj._Candy.transform.localPosition.z - 0.1f);

			}


			StartCoroutine (PlayClip (GamePlaySounds.instance.TwoStarDrag, 1f));

			// Both candies are placed at z −2.5 and tweened linearly to (1.2, −0.9) and (−1.2,
			// −0.9). The 0.5 × TimeDecreaseFactor wait that follows equals the tween time.
			UpdatedBlocks [1]._Candy.transform.localPosition = new Vector3 (UpdatedBlocks [1]._Candy.transform.localPosition.x, UpdatedBlocks [1]._Candy.transform.localPosition.y, -2.5f);
			UpdatedBlocks [0]._Candy.transform.localPosition = new Vector3 (UpdatedBlocks [0]._Candy.transform.localPosition.x, UpdatedBlocks [0]._Candy.transform.localPosition.y, -2.5f);

			iTween.MoveTo (UpdatedBlocks [1]._Candy.gameObject, iTween.Hash ("x", 1.2f, "y",  -0.9f, "time", TimeDecreaseFactor*.5f, "easeType", iTween.EaseType.linear));
			iTween.MoveTo (UpdatedBlocks [0]._Candy.gameObject, iTween.Hash ("x", -1.2f, "y",  -0.9f, "time", TimeDecreaseFactor*.5f, "easeType", iTween.EaseType.linear));
			StartCoroutine (BlackBgAnimForButterfly (3,"0","0"));

			yield return new WaitForSeconds (TimeDecreaseFactor*0.5f);
	
			Transform RainbowPlusRainbow = ParticleSpawner.ParticlePool.Spawn ("Rainbow+Rainbow");

			yield return new WaitForSeconds (TimeDecreaseFactor*1f);

			// In quest mode the centre is the row below LowerBoundry at the middle column.
			// Otherwise boards are offset by 9 in the first index. For example, CurrentBoard 2
			// with TotalColumnCount 9 and TotalRowCount 9 gives _BlockList[13][4].
			BlockManager fBM=null;

			if (LevelReader.instance.CheckQuestMode) {
				fBM = _BlockList [TakeBoundry.LowerBoundry - 1] [TotalColumnCount / 2];
			} else {
				fBM = _BlockList [TotalColumnCount / 2 + (GamePlayUI.instance.CurrentBoard-1)*9] [TotalRowCount / 2];
			}

			// Seven column and row wave coroutines are started without waiting. Their second
			// argument steps from 1 to 7 and their third from 1.0 to 1.3 in steps of 0.05.
			StartCoroutine (columnWaveEffect (fBM, 1, 1f, true));
			StartCoroutine (rowWaveEffect (fBM, 1, 1f, true));

			StartCoroutine (columnWaveEffect (fBM, 2, 1.05f, true));
			StartCoroutine (rowWaveEffect (fBM, 2, 1.05f, true));

			StartCoroutine (columnWaveEffect (fBM, 3, 1.1f, true));
			StartCoroutine (rowWaveEffect (fBM, 3, 1.1f, true));

			StartCoroutine (columnWaveEffect (fBM, 4, 1.15f, true));
			StartCoroutine (rowWaveEffect (fBM, 4, 1.15f, true));

			StartCoroutine (columnWaveEffect (fBM, 5, 1.2f, true));
			StartCoroutine (rowWaveEffect (fBM, 5, 1.2f, true));

			StartCoroutine (columnWaveEffect (fBM, 6, 1.25f, true));
			StartCoroutine (rowWaveEffect (fBM, 6, 1.25f, true));

			StartCoroutine (columnWaveEffect (fBM, 7, 1.3f, true));
			StartCoroutine (rowWaveEffect (fBM, 7, 1.3f, true));

			yield return new WaitForSeconds (TimeDecreaseFactor*1);

			List<BlockManager> listToRemove = new List<BlockManager>();
			// The centre block is matched only if its type is 42 to 51, it is not in
			// downgradedBlocks, and its candy is null or tagged below 9 or 14, 17, 20 or 21. A tag
			// of 21 qualifies; a tag of 9 does not.
			if (fBM._BlockType > 41 && fBM._BlockType < 52) {
				if ((fBM._Candy != null ? int.Parse (fBM._Candy.tag) < 9 || int.Parse (fBM._Candy.tag) == 14 || int.Parse (fBM._Candy.tag) == 17 || int.Parse (fBM._Candy.tag) == 20 || int.Parse (fBM._Candy.tag) == 21 : true) && !downgradedBlocks.Contains (fBM)) {
					listToRemove.Add (fBM);
				}
			}

			// In quest mode the middle-column block on the HigherBoundry row is matched as well.
			if (LevelReader.instance.CheckQuestMode) {
				listToRemove.Add(_BlockList[TakeBoundry.HigherBoundry][TotalColumnCount / 2]);
			}

            // DowngradeBlockEnergy runs on the centre block whether or not it was added to
            // listToRemove.
            DowngradeBlockEnergy(fBM, false);

			addToMatchedBlock (listToRemove, false, 2);



			yield return new WaitForSeconds (TimeDecreaseFactor*1f);


			// Only outside quest mode, and only when a moved block carried jam, jam spreads to
			// every block of type 42 to 51 on the current board whose candy qualifies. Here tags
			// 37 and 38 also qualify.
			if (!LevelReader.instance.CheckQuestMode) {
				for (int i = (GamePlayUI.instance.CurrentBoard-1)*9; i < TotalRowCount + (GamePlayUI.instance.CurrentBoard-1)*9; i++) {
					for (int j = 0; j < TotalColumnCount; j++) {
						BlockManager b = _BlockList [i] [j];
						if (b._BlockType > 41 && b._BlockType < 52) {
							if ((b._Candy != null ? int.Parse (b._Candy.tag) < 9 || int.Parse (b._Candy.tag) == 14 || int.Parse (b._Candy.tag) == 17 || int.Parse (b._Candy.tag) == 20 || int.Parse (b._Candy.tag) == 21 || int.Parse (b._Candy.tag) == 37 || int.Parse (b._Candy.tag) == 38 : true) && SpreadJamchangedSprite) {
								StartCoroutine (SpreadJam (null, b)); 
							}
						}
					}
				}
			}
			// The flag is cleared before the call, so UpdateMatchBlocks always receives false as
			// its fifth argument in this branch.
			SpreadJamchangedSprite = false;
			yield return StartCoroutine (UpdateMatchBlocks (0, true, 1, 0, SpreadJamchangedSprite, false, false));
		} else if ((FirstBlockTag == 4 && (SecondBlockTag == 0 || SecondBlockTag == 27 || SecondBlockTag == Mathf.Clamp (SecondBlockTag, 5, 7))) || ((FirstBlockTag == 0 || FirstBlockTag == 27 || FirstBlockTag == Mathf.Clamp (FirstBlockTag, 5, 7)) && SecondBlockTag == 4)) {
			if (GamePlayUI.instance.FairyCharacter)
				FairyAnimationController.instance.CallFairyEntryToUnlockObjects();			

			doReSwipe = false;

			doCheckForNormalCase = false;
			chocolateCounter++;
			onFireBarFill(4, UpdatedBlocks[0]);
			string candyNo = "1";
			string candyName = string.Empty;

			List<BlockManager> block1 = new List<BlockManager> ();
			List<BlockManager> block2 = new List<BlockManager>();
			Vector3 butterfliesGenerarion = Vector3.zero;
			BlockManager butterfly = null;
			bool changedSprite = false;

			bool SpreadJamchangedSprite=false;
			// The rainbow candy (tag "4") has its position recorded, its renderer hidden and its
			// name shortened. It goes to block2 when its sprite is not "butterflyMain" and to
			// block1 otherwise. Each other candy overwrites candyName, so the last non-rainbow
			// entry wins.
			foreach (BlockManager obj in UpdatedBlocks) {
				if (obj._BlockType == 46 && obj._BlockInnerSprite.gameObject.transform.parent.Find("JamObj")) {
					SpreadJamchangedSprite = true;
				}

				if (obj._Candy.tag == "4") {
					butterfliesGenerarion = new Vector3(obj._Candy.transform.position.x, obj._Candy.transform.position.y, obj._Candy.transform.position.z - 0.1f);
					butterfly = obj;
					obj._Candy.tag = "0";
					obj._Candy.GetComponent<MeshRenderer> ().enabled = false;
					obj._Candy.name = obj._Candy.name.Remove (obj._Candy.name.IndexOf(','));
					if(!obj._Candy.transform.GetComponent<tk2dSprite>().CurrentSprite.name.Equals("butterflyMain")){
						changedSprite = true;

						GamePlayUI.instance.RainbowTapCounts++;

					
						block2.Add (obj);
					}
					else{
					block1.Add (obj);

					}
					candyNo = obj._Candy.name.Substring (6, 1);
				} else {
					candyName = obj._Candy.name.Substring (0, 7);

				}
			}
			// If the rainbow's number matches the partner's, for example candyNo "3" and candyName
			// "Candy_3", the single-colour path is used even though the sprite changed.
			if (candyName.Equals ("Candy_" + candyNo)) {
				changedSprite = false;
			}
			if (changedSprite) {
				StartCoroutine (BlackBgAnimForButterfly (2,candyName.Substring(6,1) ,candyNo));
			} else {
				StartCoroutine (BlackBgAnimForButterfly (1,candyName.Substring(6,1), "0"));
			}
			if (changedSprite) {
				// In the two-colour path, block1 collects every candy of the rainbow's number and
				// block2 every candy of the partner's. Sprite indexes are the number minus one, so
				// candyNo "3" selects "stars_all_clr_2".
				block1.AddRange (GetAllSameTypedObject ("Candy_" + candyNo));
				block2.AddRange (GetAllSameTypedObject (candyName));
				Transform butterBlast = ParticleSpawner.ParticlePool.Spawn ("rainbow_double_blast");
				butterBlast.position = new Vector3 (butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z);
				butterBlast.localPosition = new Vector3 (butterBlast.localPosition.x, butterBlast.localPosition.y, -2.3f);
				butterBlast.Find ("Candy_1_Fish_Wrapper").GetComponent<SpriteRenderer> ().sprite=SpriteLoader.GetSpriteFromSheet ("stars_all_clr", "stars_all_clr_"+(int.Parse (candyName.Substring(6,1))-1));
				butterBlast.Find ("Candy_3_Fish_Wrapper").GetComponent<SpriteRenderer> ().sprite=SpriteLoader.GetSpriteFromSheet ("stars_all_clr", "stars_all_clr_"+( int.Parse(candyNo)-1));
				butterBlast.Find ("Candy_1_Fish_Wrapper-break").GetComponent<SpriteRenderer> ().sprite=SpriteLoader.GetSpriteFromSheet ("stars_break_all_clr", "stars_break_all_clr_"+(int.Parse (candyName.Substring(6,1))-1));
				butterBlast.Find ("Candy_1_Fish_Wrapper-p-break").GetComponent<SpriteRenderer> ().sprite=SpriteLoader.GetSpriteFromSheet ("stars_break_all_clr", "stars_break_all_clr_"+( int.Parse(candyNo)-1));

				StartCoroutine (PlayClip (GamePlaySounds.instance.WhooshTwoStarDrag, 0));
				StartCoroutine (PlayClip (GamePlaySounds.instance.DoubleBlast, 1.5f));
				StartCoroutine (PlayClip (GamePlaySounds.instance.RainbowTrailEffect, 1.5f));
				StartCoroutine (PlayClip (GamePlaySounds.instance.DoubleBlast, 3f));
				StartCoroutine (PlayClip (GamePlaySounds.instance.RainbowTrailEffect, 3f));
				yield return new WaitForSeconds (TimeDecreaseFactor * 1);
				Transform butterBlast1 = ParticleSpawner.ParticlePool.Spawn ("rainbow_blast_"+ candyNo);
				butterBlast1.position = new Vector3 (butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z-5.21f);
			} else {
				block1.AddRange (GetAllSameTypedObject (candyName));

				Transform butterBlast = ParticleSpawner.ParticlePool.Spawn ("rainbow_single_blast");
				butterBlast.position = new Vector3 (butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z);
				butterBlast.localPosition = new Vector3 (butterBlast.localPosition.x, butterBlast.localPosition.y, -2.3f);
				butterBlast.Find ("rainbow_ani_testing/rainbow star-ani").GetComponent<SpriteRenderer> ().sprite=SpriteLoader.GetSpriteFromSheet ("stars_all_clr", "stars_all_clr_"+( int.Parse(candyName.Substring(6,1))-1));
				butterBlast.Find ("rainbow_ani_testing/blue rainbow star").GetComponent<SpriteRenderer> ().sprite=SpriteLoader.GetSpriteFromSheet ("stars_all_clr", "stars_all_clr_"+( int.Parse(candyName.Substring(6,1))-1));
				StartCoroutine (PlayClip (GamePlaySounds.instance.StarNormalDrag, 0));
				StartCoroutine (PlayClip (GamePlaySounds.instance.RainbowTrailEffect, 1f));
				yield return new WaitForSeconds (TimeDecreaseFactor * 1);

				Transform butterBlast1 = ParticleSpawner.ParticlePool.Spawn ("rainbow_blast_"+ candyName.Substring(6,1));
				butterBlast1.position = new Vector3 (butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z-5.21f);

			}


			// Distinct drops repeats, such as the rainbow block added directly and again by
			// GetAllSameTypedObject, so the score below counts each block once.
			block1 = block1.Distinct ().ToList<BlockManager> ();
			block2 = block2.Distinct ().ToList<BlockManager> ();
			// Every block's "root" child is hidden, and every candy outside both lists and
			// colorBlastContainer is deactivated. Only the targets stay visible until the loop at
			// the end of this branch restores them. Type-46 blocks that are kept spread jam when a
			// moved block carried jam.
			foreach (List<BlockManager> obj in _BlockList) {
				foreach (BlockManager obj1 in obj) {
					obj1._Block.Find ("root").gameObject.SetActive (false);
					if (!block1.Contains (obj1) && ! block2.Contains(obj1) && !colorBlastContainer.Contains(obj1._Candy) ) {
						if (obj1._Candy != null) {
							obj1._Candy.SetActive (false);
						}
					}else if(SpreadJamchangedSprite && obj1._BlockType==46){
						StartCoroutine (SpreadJam (null, obj1)); 
					}
				}
			}
			SpreadJamchangedSprite = false;
			string id = "1";
			bool foundId = false;
			// One dot particle per target flies from the rainbow's position to the target candy
			// through an added SlerpTest1 component. The rainbow's own block is skipped.
			foreach (BlockManager o in block1) {
				if (o._Candy != null && o != butterfly) {
					Transform diamondBlast = ParticleSpawner.ParticlePool.Spawn ("rainbow_blast_dots_" + o._Candy.name.Substring (6, 1));

					diamondBlast.position = new Vector3 (butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z - 0.011f);

					diamondBlast.gameObject.AddComponent<SlerpTest1>().startAnimation(diamondBlast.position,new Vector3(o._Candy.transform.position.x, o._Candy.transform.position.y,diamondBlast.position.z));
				}
			}

			yield return new WaitForSeconds (TimeDecreaseFactor * 1);
			// Each target scores 100, so 12 targets give 1200. The first wave always passes id
			// "1".
			AddScore (block1.Count * 100, UpdatedBlocks [0]._Block.position, id, 0);
			addToMatchedBlock (block1, false, 20);
			yield return  StartCoroutine (UpdateMatchBlocks (0, false, 0, 0, false, true, true));

			// The second wave runs only in the two-colour path. It scores block2 with the id taken
			// from the first candy reached in that list.
			if (changedSprite) {
				Transform butterBlast2 = ParticleSpawner.ParticlePool.Spawn ("rainbow_blast_"+ candyName.Substring(6,1));
				butterBlast2.position = new Vector3 (butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z-5.21f);
				foundId = false;
				foreach (BlockManager o in block2) {
					if (o._Candy != null && o != butterfly) {
						if (!foundId) {
							foundId = true;
							id = o._Candy.name.Substring (6, 1);
						}
						Transform bb = ParticleSpawner.ParticlePool.Spawn ("rainbow_blast_dots_" + o._Candy.name.Substring (6, 1));

						bb.position = new Vector3 (butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z - 0.011f);

						bb.gameObject.AddComponent<SlerpTest1> ().startAnimation (bb.position, new Vector3 (o._Candy.transform.position.x, o._Candy.transform.position.y, bb.position.z));
					}
				}


				yield return new WaitForSeconds (TimeDecreaseFactor*0.7f);

				AddScore (block2.Count * 100, UpdatedBlocks [0]._Block.position, id, 0);
				addToMatchedBlock (block2, false, 0);
				yield return  StartCoroutine (UpdateMatchBlocks (0, false, 0, 0, false, true, true));
			}
			// Blocks in totalUsebleBlockList get their "root" shown again with zero rotation.
			// Their candies are re-enabled unless they were matched or their block type is in
			// BlockCandyNoDisplay.
			foreach (BlockManager obj in totalUsebleBlockList) {
				obj._Block.Find ("root").gameObject.SetActive (true);
				obj._Block.Find ("root").eulerAngles = new Vector3(0, 0, 0);
				if (!block1.Contains (obj) && !block2.Contains(obj) && obj._Candy != null && !BlockCandyNoDisplay.Contains(obj._BlockType)) {
					obj._Candy.SetActive (true);
				}
			}
		} else if (FirstBlockTag == 3 && (SecondBlockTag == 4 ) || (FirstBlockTag == 4 && SecondBlockTag == 3)) {
			if (GamePlayUI.instance.FairyCharacter)
				FairyAnimationController.instance.CallFairyEntryToUnlockObjects();
			if (UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel) {
				UserProfile.instance.questDetails_completed_count (12);
			}

			GamePlayUI.instance.PowerCombinationsWithRainbow++;

			wrapChoc++;

			AddScore (2500, UpdatedBlocks [0]._Block.position, "-1", 0);

			doReSwipe = false;
			doCheckForNormalCase = false;
			wrapCounter++;
			chocolateCounter++;
			onFireBarFill(4, UpdatedBlocks[0]);
			onFireBarFill(0, null);

			if(UpdatedBlocks.Count==2 && UpdatedBlocks[0]._BlockType==46 && UpdatedBlocks[0]._BlockInnerSprite.gameObject.transform.parent.Find("JamObj")){
				StartCoroutine (SpreadJam (null, UpdatedBlocks [1])); 
			}

			bool changedSprite = false;
			bool SpreadJamchangedSprite = false;

			foreach (BlockManager obj in UpdatedBlocks) {
				if (obj._BlockType == 46 && obj._BlockInnerSprite.gameObject.transform.parent.Find("JamObj")) {
					SpreadJamchangedSprite = true;
				}
			}

			BlockManager Rainbow, wrap;


			// The index of the tag-4 block picks which entry is the rainbow. The other entry is
			// the wrap whose candy name is searched for.
			Rainbow = UpdatedBlocks[FirstBlockTag == 4 ? 0 : 1];
			wrap = UpdatedBlocks[FirstBlockTag == 4 ? 1 : 0];

			Rainbow._Candy.tag = "0";

			Rainbow._Candy.name = Rainbow._Candy.name.Remove (Rainbow._Candy.name.IndexOf (','));
			// Both blocks go into affectedBlock, and the wrap is dropped from the caller's list.
			// The list then ends up as the rainbow, any extra moved blocks, and each candy
			// converted below.
			affectedBlock.Add (wrap);
			affectedBlock.Add (Rainbow);
			UpdatedBlocks.Remove (wrap);
			if (!Rainbow._Candy.transform.GetComponent<tk2dSprite> ().CurrentSprite.name.Equals ("butterflyMain")) {
				changedSprite = true;
				GamePlayUI.instance.RainbowTapCounts +=1;
			}

			StartCoroutine (PlayClip (GamePlaySounds.instance.RainbowPowerCombSound, 0.1f));

			string candyName = wrap._Candy.name;
			string rainbowName = Rainbow._Candy.name;
			string candyNo = rainbowName.Substring (6, 1);

			Rainbow._Candy.GetComponent<MeshRenderer> ().enabled = false;
			List<BlockManager> block1 = new List<BlockManager> ();
			List<BlockManager> block2 = new List<BlockManager> ();
			// Rows Departure to Boarding − 1 are scanned across every column. A target must pass
			// AddToListIfValidAndMatch against the wrap's full name, have a candy, and carry tag
			// "0", so candies that are already special are skipped.
			for (int i = Departure; i < Boarding; i++) {
				for (int j = 0; j < TotalColumnCount; j++) {
					if (!_BlockList [i] [j].Equals (Rainbow) && AddToListIfValidAndMatch (_BlockList [i] [j], candyName, 0) &&
						_BlockList [i] [j]._Candy != null && _BlockList [i] [j]._Candy.tag == "0") {
							block1.Add (_BlockList [i] [j]);
						
							UpdatedBlocks.Add (_BlockList [i] [j]);
					}
				}
			}

			Vector3 butterfliesGenerarion = Vector3.zero;
			butterfliesGenerarion = new Vector3(Rainbow._Candy.transform.position.x, Rainbow._Candy.transform.position.y, Rainbow._Candy.transform.position.z - 0.1f);
			StartCoroutine (BlackBgAnimForButterfly (1,candyName.Substring(6,1) ,"0"));
			Transform butterBlast = null;
			Transform butterBlast1 = null;

			butterBlast = ParticleSpawner.ParticlePool.Spawn ("rainbow_single_blast");
			butterBlast.position = new Vector3 (butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z);
			butterBlast.localPosition = new Vector3 (butterBlast.localPosition.x, butterBlast.localPosition.y, -2.3f);
			butterBlast.Find ("rainbow_ani_testing/rainbow star-ani").GetComponent<SpriteRenderer> ().sprite=SpriteLoader.GetSpriteFromSheet ("stars_all_clr", "stars_all_clr_"+( int.Parse(wrap._Candy.name.Substring(6,1))-1));
			butterBlast.Find ("rainbow_ani_testing/blue rainbow star").GetComponent<SpriteRenderer> ().sprite=SpriteLoader.GetSpriteFromSheet ("stars_all_clr", "stars_all_clr_"+( int.Parse(wrap._Candy.name.Substring(6,1))-1));
			StartCoroutine (PlayClip (GamePlaySounds.instance.StarNormalDrag, 0));
			StartCoroutine (PlayClip (GamePlaySounds.instance.RainbowTrailEffect, 1f));
			yield return new WaitForSeconds (TimeDecreaseFactor * 1f);

			butterBlast1 = ParticleSpawner.ParticlePool.Spawn ("rainbow_blast_"+ wrap._Candy.name.Substring(6,1));
			butterBlast1.position = new Vector3 (butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z-5.21f);
			foreach (BlockManager obj in block1) {
				if (obj._Candy != null) {
					Transform diamondBlast = ParticleSpawner.ParticlePool.Spawn ("rainbow_blast_dots_" + obj._Candy.name.Substring (6, 1));

					diamondBlast.position = new Vector3 (Rainbow._Block.position.x, Rainbow._Block.position.y, Rainbow._Block.position.z - 0.9f);

				diamondBlast.gameObject.AddComponent<SlerpTest1>().startAnimation(diamondBlast.position,new Vector3(obj._Candy.transform.position.x, obj._Candy.transform.position.y,diamondBlast.position.z));
				}
			}
			yield return new WaitForSeconds (TimeDecreaseFactor * 0.7f);
			// Targets are converted one at a time. powerGenerated is reset before each conversion,
			// and each AddPowerEffectToCandy call with power 3 is awaited. Each conversion scores
			// 200 with the rainbow's number as id, so 6 targets give 1200.
			foreach (BlockManager obj in block1) {
				if (obj._Candy != null) {
					powerGenerated = false;
					if (SpreadJamchangedSprite && obj._BlockType == 46) {
						StartCoroutine (SpreadJam (null, obj)); 
					}
					yield return StartCoroutine (AddPowerEffectToCandy (obj, 3, false, false, false, false, 0, "R", false, false, true));
					AddScore (200, obj._Block.position, rainbowName.Substring (6, 1), 0);
				}
			}



			yield return new WaitForSeconds (TimeDecreaseFactor * 0.5f);

			SpreadJamchangedSprite = false;
			// The whole edited list, rainbow and converted candies together, is marked at once and
			// then resolved by a single UpdateMatchBlocks.
			addToMatchedBlock (UpdatedBlocks, false, 2);

			yield return  StartCoroutine (UpdateMatchBlocks (0, false, 0, 0, false, true, true));


		} else if ((FirstBlockTag == 3 && (SecondBlockTag == 1 || SecondBlockTag == 2 || SecondBlockTag == 37 || SecondBlockTag == 38)) || ((FirstBlockTag == 1 || FirstBlockTag == 2 || FirstBlockTag == 37 || FirstBlockTag == 38) && SecondBlockTag == 3)) {

			if (UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel) {
				UserProfile.instance.questDetails_completed_count (3);
				UserProfile.instance.questDetails_completed_count (12);
			}
			stripeWrap++;
			wrapCounter++;
			stripeStripe++;

			GamePlayUI.instance.PowerCombinationsWithoutRainbow++;

			onFireBarFill(FirstBlockTag, UpdatedBlocks[0]);
			onFireBarFill(SecondBlockTag, UpdatedBlocks[1]);
			onFireBarFill (0, null);


			AddScore (2000, UpdatedBlocks [0]._Block.position, "-1", 0);

			doReSwipe = false;

			if (UpdatedBlocks.Count < 3) {
				doCheckForNormalCase = false;
			}

			UpdatedBlocks [0]._Candy.tag = "0";

			UpdatedBlocks [1]._Candy.tag = "0";

			if(UpdatedBlocks.Count==2 && UpdatedBlocks[0]._BlockType==46 && UpdatedBlocks[0]._BlockInnerSprite.gameObject.transform.parent.Find("JamObj")){
				StartCoroutine (SpreadJam (null, UpdatedBlocks [1]));
			}
			List<BlockManager> BlockList = new List<BlockManager> ();
			// The second block's candy is the blast centre. A 5-wide square is taken around the
			// block that GetBlockFromCandy returns for it.
			GameObject bomb = UpdatedBlocks [1]._Candy;
			if(WrapBlastSoundCheck)
			{
				StartCoroutine (PlayClip (GamePlaySounds.instance.WrapBlastClip, 0f));
				WrapBlastSoundCheck = false;
				StartCoroutine ("EnableWrapBlastSound");
			}

			if (bombContainer.Contains (bomb)) {
				bombContainer.Remove (bomb);
			}
			string no = UpdatedBlocks [1]._Candy.name.Substring(6,1);

			string soda_blast_Name = "soda_blast_";

			if (Bombcount > 5) {
				soda_blast_Name = "soda_blast_low_";
			}
			Transform sodaBlast= ParticleSpawner.ParticlePool.Spawn(soda_blast_Name+""+no );
			sodaBlast.position = new Vector3 (UpdatedBlocks [1]._Block.position.x  * aspectDiff, UpdatedBlocks [1]._Block.position.y  * aspectDiff, -1.55f);

			// The square is marked first. The line is then appended to the same list and the whole
			// list is marked again, so square blocks are passed to addToMatchedBlock twice.
			BlockList.AddRange(GetSquareMatrix(GetBlockFromCandy(bomb), 5, true, false));
			addToMatchedBlock (BlockList, false, 2);

			if(WrapBlastSoundCheck)
			{
				StartCoroutine (PlayClip (GamePlaySounds.instance.WrapBlastClip, 0f));
				WrapBlastSoundCheck = false;
				StartCoroutine ("EnableWrapBlastSound");
			}

			// Mode 3 is used when either tag is 1 or 2; otherwise, with only 37 or 38 left, mode 6
			// is used. The line passes tags 0 and 0 instead of the real ones.
			if(FirstBlockTag == 1 || FirstBlockTag==2 || SecondBlockTag==1 || SecondBlockTag==2)
			{
				BlockList.AddRange (GetEntireLineByBlock(UpdatedBlocks[1], 3, 0, 0));
			}
			else
			{
				BlockList.AddRange (GetEntireLineByBlock(UpdatedBlocks[1], 6, 0, 0));
			}
			addToMatchedBlock (BlockList, false, 2);
			StartCoroutine (PlayClip (GamePlaySounds.instance.StripeBlastClip5, 0));
			yield return  StartCoroutine (UpdateMatchBlocks (0, false, 0, 0, false, true, false));
		} else if ((FirstBlockTag == 4 && (SecondBlockTag == 1 || SecondBlockTag == 2 || SecondBlockTag == 37 || SecondBlockTag == 38)) || ((FirstBlockTag == 1 || FirstBlockTag == 2 || FirstBlockTag == 37 || FirstBlockTag == 38) && SecondBlockTag == 4)) {
			
			if (GamePlayUI.instance.FairyCharacter)
				FairyAnimationController.instance.CallFairyEntryToUnlockObjects();

			if (UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel) {
				UserProfile.instance.questDetails_completed_count (9);
				UserProfile.instance.questDetails_completed_count (12);
			}
			stripeChoc++;
			AddScore (2000, UpdatedBlocks [0]._Block.position, "-1", 0);

			doReSwipe = false;
			doCheckForNormalCase = false;
			stripeCounter++;
			chocolateCounter++;
			GamePlayUI.instance.PowerCombinationsWithRainbow++;
			onFireBarFill(4, UpdatedBlocks[0]);
			onFireBarFill(0, null);

			if(UpdatedBlocks.Count==2 && UpdatedBlocks[0]._BlockType==46 && UpdatedBlocks[0]._BlockInnerSprite.gameObject.transform.parent.Find("JamObj")){
				StartCoroutine (SpreadJam (null, UpdatedBlocks [1])); 
			}

			bool changedSprite = false;
			bool SpreadJamchangedSprite = false;
			foreach (BlockManager obj in UpdatedBlocks) {
				if (obj._BlockType == 46 && obj._BlockInnerSprite.gameObject.transform.parent.Find("JamObj")) {
					SpreadJamchangedSprite = true;
				}
			}

			BlockManager Rainbow, stripe;
			Rainbow = UpdatedBlocks[FirstBlockTag == 4 ? 0 : 1];
			stripe = UpdatedBlocks[FirstBlockTag == 4 ? 1 : 0];

			Rainbow._Candy.tag = "0";

			Rainbow._Candy.name = Rainbow._Candy.name.Remove (Rainbow._Candy.name.IndexOf(','));
			affectedBlock.Add (stripe);
			affectedBlock.Add (Rainbow);
			UpdatedBlocks.Remove (stripe);
			if (!Rainbow._Candy.transform.GetComponent<tk2dSprite> ().CurrentSprite.name.Equals ("butterflyMain")) {
				changedSprite = true;
				GamePlayUI.instance.RainbowTapCounts +=1;
			}
			StartCoroutine (PlayClip (GamePlaySounds.instance.RainbowPowerCombSound, 0.1f));
			string candyName = stripe._Candy.name;
			string rainbowName = Rainbow._Candy.name;
			string candyNo = rainbowName.Substring (6, 1);
			// Random.Range(0, 4) with ints excludes 4 and gives indexes 0 to 3, so each target
			// independently becomes 1, 2, 37 or 38.
			List<int> Randomvalue = new List<int>(){1, 2, 37, 38};

			Rainbow._Candy.GetComponent<MeshRenderer> ().enabled = false;
			List<BlockManager> block1 = new List<BlockManager> ();
			List<BlockManager> block2 = new List<BlockManager> ();
			for (int i = Departure; i < Boarding; i++) {
				for (int j = 0; j < TotalColumnCount; j++) {
					if (!_BlockList [i] [j].Equals (Rainbow) && AddToListIfValidAndMatch (_BlockList [i] [j], candyName, 0) &&
						_BlockList [i] [j]._Candy != null && _BlockList [i] [j]._Candy.tag == "0") {
							block1.Add (_BlockList [i] [j]);
					
							UpdatedBlocks.Add (_BlockList [i] [j]);
					}
				}
			}
			StartCoroutine (BlackBgAnimForButterfly (1,candyName.Substring(6,1), "0"));
			Vector3 butterfliesGenerarion = Vector3.zero;
			butterfliesGenerarion = new Vector3(Rainbow._Candy.transform.position.x, Rainbow._Candy.transform.position.y, Rainbow._Candy.transform.position.z - 0.1f);

			Transform butterBlast = null;
			Transform butterBlast1 = null;
			butterBlast = ParticleSpawner.ParticlePool.Spawn ("rainbow_single_blast");
			butterBlast.position = new Vector3 (butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z);
			butterBlast.localPosition = new Vector3 (butterBlast.localPosition.x, butterBlast.localPosition.y, -2.3f);
			butterBlast.Find ("rainbow_ani_testing/rainbow star-ani").GetComponent<SpriteRenderer> ().sprite=SpriteLoader.GetSpriteFromSheet ("stars_all_clr", "stars_all_clr_"+( int.Parse(stripe._Candy.name.Substring(6,1))-1));
			butterBlast.Find ("rainbow_ani_testing/blue rainbow star").GetComponent<SpriteRenderer> ().sprite=SpriteLoader.GetSpriteFromSheet ("stars_all_clr", "stars_all_clr_"+( int.Parse(stripe._Candy.name.Substring(6,1))-1));
			StartCoroutine (PlayClip (GamePlaySounds.instance.StarNormalDrag, 0));
			StartCoroutine (PlayClip (GamePlaySounds.instance.RainbowTrailEffect, 1f));
			yield return new WaitForSeconds (TimeDecreaseFactor * 1f);
			butterBlast1 = ParticleSpawner.ParticlePool.Spawn ("rainbow_blast_"+ stripe._Candy.name.Substring(6,1));
			butterBlast1.position = new Vector3 (butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z-5.21f );
			foreach (BlockManager b2 in block1) {
				if (b2._Candy != null) {
					Transform diamondBlast = ParticleSpawner.ParticlePool.Spawn ("rainbow_blast_dots_" + b2._Candy.name.Substring (6, 1));

					diamondBlast.position = new Vector3 (Rainbow._Block.position.x, Rainbow._Block.position.y, Rainbow._Block.position.z - 0.9f);

				diamondBlast.gameObject.AddComponent<SlerpTest1>().startAnimation(diamondBlast.position,new Vector3(b2._Candy.transform.position.x, b2._Candy.transform.position.y,diamondBlast.position.z));
					
				}
			}

			yield return new WaitForSeconds (TimeDecreaseFactor * 0.7f);
			foreach (BlockManager obj in block1) {
				if (obj._Candy != null) {
					powerGenerated = false;
					if (SpreadJamchangedSprite && obj._BlockType == 46) {
						StartCoroutine (SpreadJam (null, obj)); 
					}
					yield return StartCoroutine (AddPowerEffectToCandy (obj, Randomvalue[UnityEngine.Random.Range (0, 4)], false, false, false, false, 0, "R", false, false, true));
					AddScore (200, obj._Block.position, rainbowName.Substring (6, 1), 0);
				}
			}
			SpreadJamchangedSprite = false;
			addToMatchedBlock (UpdatedBlocks, false, 2);

			yield return  StartCoroutine (UpdateMatchBlocks (0, false, 0, 0, false, true, false));
		}
		if (doCheckForNormalCase) {

			// Any list of three or more blocks passes, as does a pair of 35 then 36 or a pair
			// containing one of the listed tags. A pair tagged 1 and 10 fails everything, reaches
			// the tail with doReSwipe unchanged, and can call SwipeThisCandys.
			if ((UpdatedBlocks.Count == 2 && FirstBlockTag == 35 && SecondBlockTag == 36) || (UpdatedBlocks.Count > 2 || FirstBlockTag == 33 || FirstBlockTag == 31 || FirstBlockTag == 21 || FirstBlockTag==22 || FirstBlockTag==16 || FirstBlockTag == 24 || FirstBlockTag == 28 || FirstBlockTag == 29 || FirstBlockTag == 17 || FirstBlockTag == 19 || FirstBlockTag == 27 || FirstBlockTag == 12 || FirstBlockTag == 14 || FirstBlockTag == 0 || FirstBlockTag == Mathf.Clamp (FirstBlockTag, 5, 7) || SecondBlockTag == 33 || SecondBlockTag == 31 || SecondBlockTag == 21 || SecondBlockTag == 22 || SecondBlockTag == 16 || SecondBlockTag == 17 || SecondBlockTag == 24 || SecondBlockTag == 28 || SecondBlockTag == 29 || SecondBlockTag == 19 || SecondBlockTag == 12 || SecondBlockTag == 14 || SecondBlockTag == 27 || SecondBlockTag == 0 || SecondBlockTag == Mathf.Clamp (SecondBlockTag, 5, 7))) {
				int isCandyPowerCase = 0;
				isCandyPowerCaseBlock.Clear ();
				// A flat 70 points is added for matches of three or fewer blocks.
				if (UpdatedBlocks.Count <= 3) {
					AddScore (70, new Vector3 (), "-1", 0);
				}
				if (UpdatedBlocks [0]._Candy != null && UpdatedBlocks [0]._Candy.tag == "35") {
					StrawberryFlag = true;
				}
				// CandyPowerBlocks keeps the full original order while UpdatedBlocks loses
				// entries, so PowerBlockflag still points at the right block later.
				List<BlockManager> CandyPowerBlocks = new List<BlockManager> ();
				CandyPowerBlocks.AddRange (UpdatedBlocks);

				selectedBlocks = new List<BlockManager> (UpdatedBlocks);
				DragMatchBlocksList = new List<BlockManager> (UpdatedBlocks);
				LastCandyBlocks.Clear ();
				bool jamTest = false;
				// jamTest turns on at a type-46 block with jam and stays on through later type 46
				// or 47 blocks. Any other type turns it off. For types [46 with jam, 47, 10, 46
				// without jam], jam spreads to indexes 0 and 1 only.
				for (int i = 0; i < UpdatedBlocks.Count; i++) {
					BlockManager manager = UpdatedBlocks [i];
					if (manager._BlockType == 46 && manager._BlockInnerSprite.gameObject.transform.parent.Find("JamObj")) {
						jamTest = true;
					}
					if (manager._BlockType != 46 && manager._BlockType != 47) {
						jamTest = false;
					}
					if (jamTest) {
						StartCoroutine (SpreadJam (null, manager)); 
					}
				}
				int WobbleToycount = UpdatedBlocks.Count;

				bool WobbleToy = false;
				List<BlockManager> WobbleToyBlk = new List<BlockManager>();

				// With help shown outside quest mode, levels below 2 clear convert for every flag
				// value (1, 3 or 4), so no power candy appears. At level 2, only rainbow-sized
				// matches are blocked.
				bool convert = true;
				if (Constants.showHelp && !LevelReader.instance.CheckQuestMode) {
					int flag = 1;
					if (UpdatedBlocks.Count > Constants.NoOfMatchRainbow - 1) {
						flag = 4;
					} else if (UpdatedBlocks.Count > Constants.NoOfMatchBomb - 1) {
						flag = 3;
					}
					if (UserProfile.CurrentLevel < 2) {
						switch (flag) {
						case 3:
						case 4:
						case 1:
							convert = false;
							break;
						}
					}
					if (UserProfile.CurrentLevel < 3 && flag == 4) {
						convert = false;
					}
				}
                int PowerBlockflag = 0;
                // A power candy is made only for matches of NoOfMatchStripe or more blocks that
                // end on a block of type 39 to 51 or above 90. The end candy must not be tagged
                // 33, 31, 34, 21 or 39, the first candy must not be 35, and the last block must
                // not be type 91 to 93 holding a power from PowerCandyWithRainbowList.
                if (convert && UpdatedBlocks.Count > Constants.NoOfMatchStripe - 1 && CandyPowerBlocks [CandyPowerBlocks.Count - 1]._Block != null && (CandyPowerBlocks [CandyPowerBlocks.Count - 1]._BlockType == Mathf.Clamp (CandyPowerBlocks [CandyPowerBlocks.Count - 1]._BlockType, 39, 51) || CandyPowerBlocks [CandyPowerBlocks.Count - 1]._BlockType > 90) && UpdatedBlocks [UpdatedBlocks.Count - 1]._Candy != null && CandyPowerBlocks [CandyPowerBlocks.Count - 1]._Candy != null && UpdatedBlocks [UpdatedBlocks.Count - 1]._Candy.tag != "33" && CandyPowerBlocks [CandyPowerBlocks.Count - 1]._Candy.tag != "31" && CandyPowerBlocks [CandyPowerBlocks.Count - 1]._Candy.tag != "34" && CandyPowerBlocks [CandyPowerBlocks.Count - 1]._Candy.tag != "21" && CandyPowerBlocks [CandyPowerBlocks.Count - 1]._Candy.tag != "39"
                    && (DragMatchBlocksList[0]._Candy == null || DragMatchBlocksList[0]._Candy.tag != "35")
                    && (DragMatchBlocksList[DragMatchBlocksList.Count-1]._BlockType != Mathf.Clamp(DragMatchBlocksList[DragMatchBlocksList.Count - 1]._BlockType, 91, 93)
                    || DragMatchBlocksList[DragMatchBlocksList.Count - 1]._Candy == null || !PowerCandyWithRainbowList.Contains(int.Parse(DragMatchBlocksList[DragMatchBlocksList.Count - 1]._Candy.tag)))) {
					// The thresholds compare with N − 1, meaning "at least N". Each branch runs
					// the same backward scan and only picks the largest size reached.
					if (UpdatedBlocks.Count > Constants.NoOfMatchRainbow - 1) {
						for (int c = UpdatedBlocks.Count - 1; c >= 0; c--) {
							BlockManager b = UpdatedBlocks [c];
							if (b._Candy != null) {
								// The scan skips blocks of type 39 to 41 whose candy tag is not
								// "0" and stops at the first other block that has a candy.
								if (b._Candy.tag == "0" ? false : b._BlockType == 39 || b._BlockType == 40 || b._BlockType == 41) {
								} else {
									PowerBlockflag = c;
									if (int.Parse (b._Candy.tag) == Mathf.Clamp (int.Parse (b._Candy.tag), 1, 4) || int.Parse (b._Candy.tag) == 37 || int.Parse (b._Candy.tag) == 38) {
										isCandyPowerCase = int.Parse (b._Candy.tag);
										isCandyPowerCaseBlock.Add (b);
									}
									// A plain end candy not tagged "12" or "45" is removed from
									// the list to be matched and kept in LastCandyBlocks. For
									// example, a 5-block match ending on a plain candy gives
									// PowerBlockflag 4, and that block is not cleared.
									if (isCandyPowerCase == 0 && UpdatedBlocks [c]._Candy.tag != "12" && UpdatedBlocks [c]._Candy.tag != "45") {
										UpdatedBlocks.RemoveAt (c);
										LastCandyBlocks.Add (CandyPowerBlocks [c]);
									}
									break;
								}
							}
						}
					} else if (UpdatedBlocks.Count > Constants.NoOfMatchBomb - 1) {
						for (int c = UpdatedBlocks.Count - 1; c >= 0; c--) {
							BlockManager b = UpdatedBlocks [c];
							if (b._Candy != null) {
								if (b._Candy.tag == "0" ? false : b._BlockType == 39 || b._BlockType == 40 || b._BlockType == 41) {
								} else {
									PowerBlockflag = c;
									if (int.Parse (b._Candy.tag) == Mathf.Clamp (int.Parse (b._Candy.tag), 1, 4) || int.Parse (b._Candy.tag) == 37 || int.Parse (b._Candy.tag) == 38) {
										isCandyPowerCase = int.Parse (b._Candy.tag);
										isCandyPowerCaseBlock.Add (b);
									}
									if (isCandyPowerCase == 0 && UpdatedBlocks [c]._Candy.tag != "12" && UpdatedBlocks [c]._Candy.tag != "45") {
										UpdatedBlocks.RemoveAt (c);
										LastCandyBlocks.Add (CandyPowerBlocks [c]);
									}
									break;
								}
							}
						}
					} else if (UpdatedBlocks.Count > Constants.NoOfMatchStripe - 1) {
						for (int c = UpdatedBlocks.Count - 1; c >= 0; c--) {
							BlockManager b = UpdatedBlocks [c];
							if (b._Candy != null) {
								if (b._Candy.tag == "0" ? false : b._BlockType == 39 || b._BlockType == 40 || b._BlockType == 41) {
								} else {
									PowerBlockflag = c;
									if (int.Parse (b._Candy.tag) == Mathf.Clamp (int.Parse (b._Candy.tag), 1, 4) || int.Parse (b._Candy.tag) == 37 || int.Parse (b._Candy.tag) == 38) {
										isCandyPowerCase = int.Parse (b._Candy.tag);
										isCandyPowerCaseBlock.Add (b);
									}
									if (isCandyPowerCase == 0 && UpdatedBlocks [c]._Candy.tag != "12" && UpdatedBlocks [c]._Candy.tag != "45") {
										UpdatedBlocks.RemoveAt (c);
										LastCandyBlocks.Add (CandyPowerBlocks [c]);
									}
									break;
								}
							}
						}
					}
				}

				// A strawberry (tag 35) opens the gift when the list ends on a candy tagged "12":
				// the gift is scored, its effects play, and a random power is placed on its block.
				// The strawberry's own entry is then removed.
				for (int c = 0; c < UpdatedBlocks.Count; c++) {
					BlockManager b = UpdatedBlocks [c];
					if (b._Candy != null && b._Candy.tag == "35") {
						if (UpdatedBlocks [UpdatedBlocks.Count - 1]._Candy != null && UpdatedBlocks [UpdatedBlocks.Count - 1]._Candy.tag == "12") {
							GameObject u = UpdatedBlocks [UpdatedBlocks.Count - 1]._Candy;
							surprisePowerCandyContainer.Remove (u);
							u.tag = "0";
							surprisePowerCandyCounter++;

							BlockManager blk = GetBlockFromCandy (u);

							string no = (u.name.Substring (6, 1));
							if (u.transform.Find ("hide") != null) {
								Destroy (u.transform.Find ("hide").gameObject);
							}

							AddScore (2500, u.transform.position, no, 0);
							Destroy (u.transform.Find ("Candy_" + no + "_Selected").gameObject);

							StartCoroutine (PlayClip (GamePlaySounds.instance.SurprisePowerBoxOpen, 0));
							Transform SurprisePowerBlast = ParticleSpawner.ParticlePool.Spawn ("gift_box_open_" + no);

							iTween.Stop (u);
							u.transform.localScale = Vector3.one;
							StartCoroutine (BlackBgAnimForSurprise ());
							SurprisePowerBlast.position = new Vector3 (u.transform.position.x, u.transform.position.y, u.transform.position.z-0.9f);

							int powerIndex = -1;
							if (surprisePowersProb.Count > 0) {
								// rand is a whole number from 0 to 99, compared against running
								// sums. With probabilities [20, 30, 50] and rand 35, the sums are
								// 20 and then 50, so index 1 is picked.
								float rand = UnityEngine.Random.Range (0, 100);
								for (int i = 0; i < surprisePowersProb.Count; i++) {
									
									float r = 0;
									for (int j = i; j >= 0; j--) {
										
										r += surprisePowersProb [j];
									}

									if (rand < r) {
										powerIndex = i;
										break;
									}
								}
							}

							// If the probabilities sum to no more than rand, or the list is empty,
							// a power is drawn uniformly from surprisePowersList. If that list is
							// also empty, the power comes from the first six entries of
							// PowerCandyWithRainbowList.
							int powerType;
							if (powerIndex != -1) {
								powerType = surprisePowersList [powerIndex];
							} else if (surprisePowersList.Count > 0) {
								powerType = surprisePowersList [UnityEngine.Random.Range (0, surprisePowersList.Count)];
							} else {
								powerType = PowerCandyWithRainbowList [UnityEngine.Random.Range (0, 6)];
							}

							if (u.transform.Find ("extraMove(Clone)") != null) {

								Destroy (u.transform.Find ("extraMove(Clone)").gameObject);

							}
							// An empty child named "fromGiftTear" is attached to the gift candy
							// before its power effect is applied and awaited.
							GameObject fromGiftTear= new GameObject();
							fromGiftTear.name="fromGiftTear";
							fromGiftTear.transform.SetParent(u.transform);
							yield return StartCoroutine (AddPowerEffectToCandy (blk, powerType, false, false, true, false, 0, "R", true, false, false));

						}
						UpdatedBlocks.RemoveAt (c);

					}
					// Wobble toys (tag 21) are collected only when the move held more than six
					// blocks, then removed from the match list by comparing _Block.
					if (b._Candy != null && b._Candy.tag == "21" && WobbleToycount>6) {
						WobbleToy = true;
						WobbleToyBlk.Add (b);
					}
				
				}
				foreach(BlockManager list in WobbleToyBlk)
				{
				UpdatedBlocks.RemoveAll(n => n._Block == list._Block);
				}

				selectedBlocks.Clear();
				selectedBlocks = new List<BlockManager> (UpdatedBlocks);

				// With wobble toys present, the first match is postponed until after the
				// power-candy step below.
				if (WobbleToy && WobbleToycount>6) {

				} else {
					addToMatchedBlock (UpdatedBlocks, true, 1);
					yield return StartCoroutine (UpdateMatchBlocks (0, false, 0, isCandyPowerCase, false, true, false));
				}
				// PowerBlockflag > 0 means the scan stopped at index 1 or higher, so
				// CandyPowerBlocks[i - 1] exists. A scan ending at index 0 creates no power.
				if (PowerBlockflag > 0) {
					int i = PowerBlockflag;

					if (CandyPowerBlocks.Count > Constants.NoOfMatchStripe - 1 && CandyPowerBlocks [i] != null) {
						if (CandyPowerBlocks [i]._Candy != null && CandyPowerBlocks [i]._Candy.tag != "33" && CandyPowerBlocks [i]._Candy.tag != "31" && CandyPowerBlocks [i]._Candy.tag != "21") {
							// The power type follows the original match length: rainbow (4) at
							// NoOfMatchRainbow, wrap (3) at NoOfMatchBomb, and otherwise a stripe.
							if (CandyPowerBlocks.Count > Constants.NoOfMatchRainbow - 1) {
								StartCoroutine (AddPowerEffectToCandy (CandyPowerBlocks [i], 4, true, true, true, false, 0, "R", false, false, false));
							} else if (CandyPowerBlocks.Count > Constants.NoOfMatchBomb - 1) {
								StartCoroutine (AddPowerEffectToCandy (CandyPowerBlocks [i], 3, true, true, true, false, 0, "R", false, false, false));
							} else if (CandyPowerBlocks.Count > Constants.NoOfMatchStripe - 1) {
								// The stripe follows the direction of the previous block in the
								// path. A vertical neighbour gives 1 and a horizontal one gives 2.
								// An up-left or down-right neighbour gives 37, and a down-left or
								// up-right neighbour gives 38. Otherwise Random.Range(1, 3) picks
								// 1 or 2.
								if (CandyPowerBlocks [i]._UpAdjacentBlock == CandyPowerBlocks [i - 1] || CandyPowerBlocks [i]._DownAdjacentBlock == CandyPowerBlocks [i - 1]) {
									StartCoroutine (AddPowerEffectToCandy (CandyPowerBlocks [i], 1, true, true, true, false, 0, "R", false, false, false));
								} else if (CandyPowerBlocks [i]._LeftAdjacentBlock == CandyPowerBlocks [i - 1] || CandyPowerBlocks [i]._RightAdjacentBlock == CandyPowerBlocks [i - 1]) {
									StartCoroutine (AddPowerEffectToCandy (CandyPowerBlocks [i], 2, true, true, true, false, 0, "R", false, false, false));
								}else if (CandyPowerBlocks [i]._LeftUpperAdjacentBlock == CandyPowerBlocks [i - 1] || CandyPowerBlocks [i]._RightDownAdjacentBlock == CandyPowerBlocks [i - 1]) {
									StartCoroutine (AddPowerEffectToCandy (CandyPowerBlocks [i], 37, true, true, true, false, 0, "R", false, false, false));
								} else if (CandyPowerBlocks [i]._LeftDownAdjacentBlock == CandyPowerBlocks [i - 1] || CandyPowerBlocks [i]._RightUpperAdjacentBlock == CandyPowerBlocks [i - 1]) {
									StartCoroutine (AddPowerEffectToCandy (CandyPowerBlocks [i], 38, true, true, true, false, 0, "R", false, false, false));
								}else {
									StartCoroutine (AddPowerEffectToCandy (CandyPowerBlocks [i], UnityEngine.Random.Range (1, 3), true, true, true, false, 0, "R", false, false, false));
								}
							}
						}
					}
				}
				// The remaining blocks are matched and columns refilled before each toy's blast
				// particle spawns at its candy and WobbleToyanimation runs on the collected toys.
				if (WobbleToy && WobbleToycount>6) {
					addToMatchedBlock (UpdatedBlocks, false, 2);
					yield return  StartCoroutine (UpdateMatchBlocks (0, false, 0, 0, false, true, false));
					yield return StartCoroutine (CheckAllAffectedColumns (false));
					foreach (BlockManager b in WobbleToyBlk) {
					
					Transform transformData = ParticleSpawner.ParticlePool.Spawn ("wobble_bear_blast_" + b._Candy.name.Substring(6,1));
					
					transformData.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, b._Candy.transform.position.z - 0.9f);
					}
					yield return new WaitForSeconds (TimeDecreaseFactor * 0f);
					yield return StartCoroutine (WobbleToyanimation (WobbleToyBlk));
				}
			}
		}
		// If columns were affected, the moves text is updated and the refill is awaited, with an
		// extra clip when fewer than 5 moves remain. Otherwise the move is handed to
		// SwipeThisCandys or, outside quest mode, to afterMove.
		if (affectedColumns.Count > 0) {
			if (GamePlayUI.instance.moveCount < 5) {
				StartCoroutine (PlayClip (GamePlaySounds.instance.MatchClipFiveRemain, 0f));
			}

			GamePlayUI.instance.updateMovesCountText(true);
			yield return StartCoroutine (CheckAllAffectedColumns (true));
		} else if (doReSwipe) {

			yield return new WaitForSeconds (TimeDecreaseFactor*0.1f);
			SwipeThisCandys ();
		} else {
			if (!LevelReader.instance.CheckQuestMode) {
				StartCoroutine (afterMove (false,true));
			}
		}

	}




}
