/*
 * Coroutines that run one boss attack turn on the board, plus helpers that hide or recycle a candy
 * after a delay. selectRandomBlock first gathers candidate blocks from totalBlockList and asks
 * MatchIndicator to suggest a target. It orders the candidates into validBlockList and plays the
 * throw on whichever boss animation controller exists. It then checks BossThrowCrystlePowerFlag
 * before applying effects through bossAttacksAsPerPro. The Boss2 objective and boss 3 spread a
 * plain attack from the main target along trail particles; boss 1 picks a weighted attack case and
 * applies it to a 2x2 or 3x3 patch.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class GamePlay : MonoBehaviour
{
		/// <summary>
		/// Waits the scaled delay, if any, then deactivates the candy; a candy destroyed during the
		/// wait is passed over by the null check.
		/// </summary>
		IEnumerator candyViewFalse (GameObject _Candy, float delay = 0f){
				if (delay > 0f) {

						yield return new WaitForSeconds (TimeDecreaseFactor * delay);
				}
				if (_Candy != null) {
						_Candy.gameObject.SetActive (false);
				}
		}
		/// <summary>
		/// Detaches the candy from block b after the optional delay and recycles the given object.
		/// Recycling happens only when b still held a candy at that moment, so a later call for an
		/// already cleared block does nothing.
		/// </summary>
		IEnumerator candyViewFalse (BlockManager b, GameObject _Candy, float delay = 0f)
		{
				if (delay > 0f) {

						yield return new WaitForSeconds (TimeDecreaseFactor * delay);
				}
				if (b._Candy != null) {
						b._Candy = null;
						if (_Candy != null) {
								StartCoroutine (RecycleThisCandy (_Candy, false));
						}
				}
		}
					/// <summary>
					/// Plans and plays one boss attack. The throw runs only when at least one
					/// candidate exists and the game is neither over nor complete, and every later
					/// step treats validBlockList[0] as the main target.
					/// </summary>
					IEnumerator selectRandomBlock ()
		{
				bossAttacked = true;
				bossThrowCrystlePowerTimeSet = false;
				validBlockList.Clear ();
				validBlockList = new List<BlockManager> ();
				List<BlockManager> powerBlockList = new List<BlockManager> ();
				List<BlockManager> BombpowerBlockList = new List<BlockManager> ();
				List<BlockManager> StripepowerBlockList = new List<BlockManager> ();
				BlockManager bm = null;
				List<BlockManager> bmList = new List<BlockManager> ();
				// The MatchIndicator search time is measured so the throw can still start about
				// one second after this coroutine begins.
				float beforTime = Time.time;
				if (bossNo == 2) {

						// Boss 2 receives a list of suggested blocks and boss 1 a single block;
						// other bosses get no suggestion.
						yield return StartCoroutine (MatchIndicator.instance.getProperInlineObjectForAttack (delegate(List<BlockManager> b1) {
			
								bmList = b1;
						}));
				} else if (bossNo == 1) {

						yield return StartCoroutine (MatchIndicator.instance.getProperInlineObjectForAttack (delegate(BlockManager b1) {

								bm = b1;
						}));
				}
				float TackTime = Time.time - beforTime;

		
				// Candidates are blocks of type 42 to 46 that hold a candy. Tag "0" candies go to
				// validBlockList; for boss 2, candies tagged 1 to 4, 37 or 38 are sorted into the
				// power lists instead.
				foreach (BlockManager a in totalBlockList) {

						if (bossNo == 2) {
								if (a != null && a._BlockType > 41 && a._BlockType < 47 && a._Candy != null) {
										// The clamp equality holds only for tags 1 to 4; tag 5,
										// for example, clamps to 4 and fails. Tags 37 and 38 are
										// accepted separately and land in the stripe list together
										// with tags 1 and 2.
										if (int.Parse (a._Candy.tag) == Mathf.Clamp (int.Parse (a._Candy.tag), 1, 4) || a._Candy.tag == "37" || a._Candy.tag == "38") {
												if (a._Candy.tag == "4") {
							
														powerBlockList.Add (a);
												} else if (a._Candy.tag == "3") {
							
														BombpowerBlockList.Add (a);
												} else {
							
														StripepowerBlockList.Add (a);
												}
												continue;
										}
								}
				
								if (a != null && a._BlockType > 41 && a._BlockType < 47 && a._Candy != null && a._Candy.tag == "0") {

										validBlockList.Add (a);
								}
						} else {
								if (a != null && a._BlockType > 41 && a._BlockType < 47 && a._Candy != null && a._Candy.tag == "0") {
					
										validBlockList.Add (a);
								}
						}
				}
						// Merging puts tag 4 blocks first, then tag 3, then the rest, which is the
						// order in which they later overwrite validBlockList.
						foreach (BlockManager a in BombpowerBlockList) {
		
								powerBlockList.Add (a);
						}
						foreach (BlockManager a in StripepowerBlockList) {
		
								powerBlockList.Add (a);
						}
						// A suggested boss 1 block whose candy carries one of these tags does not
						// take slot 0, and such candies are spared as neighbours in the boss 1
						// patch attack.
						List<string> tagsToCheck = new List<string> () {"12","13","16","21","31","32","34","35","36","40","45"};
				
				if (validBlockList.Count > 0 && !gameOver && !gameComplete) {
						// Shuffling randomises the main target before any suggestion overrides
						// slot 0.
						ShuffleGenericList (validBlockList);
						if (bm != null) {
								
								if (bm._Candy == null || (bm._Candy != null && !tagsToCheck.Contains (bm._Candy.tag))) {
									
										if (validBlockList.Count > 0) {
												validBlockList [0] = bm;
										} else {
												validBlockList.Add (bm);
										}
								}
						}
						// Suggested blocks are appended after the power blocks, and the combined
						// list then overwrites validBlockList from the front. With 3 valid and 5
						// power blocks, slots 0 to 2 are replaced and two entries are appended.
						// Power blocks are promoted only when the suggestion list is non-empty.
						if (bmList.Count > 0) {
								bmList.ForEach (delegate(BlockManager o) {
										powerBlockList.Add (o);
								});
								for (int i = 0; i < powerBlockList.Count; i++) {
										if (validBlockList.Count > i) {
												validBlockList [i] = powerBlockList [i];
										} else {
												validBlockList.Add (powerBlockList [i]);
										}
								}
						}
						
						if (bossNo == 3) {
								yield return new WaitForSeconds (TimeDecreaseFactor * 1f);
						}
						if (!gameComplete) {
								if (Boss1AnimationController.instance != null) {
										// Pads the wait to one second from the start. If the
										// search took 0.3 s, this waits 0.7 s scaled; a search
										// longer than one second adds no wait.
										TackTime = 1f - TackTime;
										if(TackTime >0f){
					

												yield return new WaitForSeconds (TimeDecreaseFactor * TackTime);
										}
										// During help stage 2 the target is forced to grid cell
										// [5][4].
										if (Constants.showHelp && helpMatchBossStage == 2) {
												validBlockList [0] = _BlockList [5] [4];
										}
										Boss1AnimationController.instance.onBossThrowCrystlePower (validBlockList [0]);
					
								} else if(Boss2AnimationController.instance != null) {
										TackTime = 1f - TackTime;
										if (TackTime > 0f) {
					

												yield return new WaitForSeconds (TimeDecreaseFactor * TackTime);
										}
										
										Boss2AnimationController.instance.onBossThrowCrystlePower (validBlockList [0]);
										
								} else if(Boss3AnimationController.instance != null) {

										// During help stage 2 the first three targets are
										// overwritten with fixed grid cells.
										if (Constants.showHelp && helpMatchBoss3Stage == 2) {
												validBlockList [0] = _BlockList [4] [7];
												validBlockList [1] = _BlockList [1] [4];
												validBlockList [2] = _BlockList [2] [7];
										}



										Boss3AnimationController.instance.onBossThrowCrystlePower (validBlockList [0]);


										yield return new WaitForSeconds (TimeDecreaseFactor * 1f);
								}
								// Post-throw pause: boss 3 waits 0.2 s in either orientation;
								// other bosses wait 0.4 s in LandscapeLeft and 0.7 s otherwise,
								// all scaled.
								if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
					
										if (bossNo == 3) {
												yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
										} else {
												yield return new WaitForSeconds (TimeDecreaseFactor * 0.4f);
										}
					
								} else {
										if (bossNo == 3) {
												yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
										} else {
												yield return new WaitForSeconds (TimeDecreaseFactor * 0.7f);
										}
										
								}

								// Effects are applied only when this flag is set at this point. It
								// is cleared here, so the next attack needs it set again.
								if (BossThrowCrystlePowerFlag) {
										BossThrowCrystlePowerFlag = false;
										if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Boss2) {	
												// The first entry of bossAttacksListProb is read as
												// the number of targets. Counting down starts the
												// secondary targets without waiting, then awaits the
												// main target at i 0 last with the true flag. With a
												// value of 3 and five candidates, targets 2 and 1
												// get trails, then target 0 runs.
												for (int i=int.Parse(bossAttacksListProb[0].ToString()) - 1 ; i >= 0; i--) {
													
														if (i == 0) {
																yield return StartCoroutine (bossAttacksAsPerPro (validBlockList [0], 0,true));
																		
														} else if (i <= validBlockList.Count - 1) {
																// The trail starts slightly in front of the main
																// target's candy and flies to target i's candy at
																// the same depth.
																Vector3 fromPos = new Vector3 (validBlockList [0]._Candy.transform.position.x, validBlockList [0]._Candy.transform.position.y, validBlockList [0]._Candy.transform.position.z - 0.9f);
																Transform _Thunder = ParticleSpawner.ParticlePool.Spawn ("crystal_ball_trail_small");
									
																_Thunder.transform.position = new Vector3 (fromPos.x, fromPos.y, fromPos.z - 0.011f);
																_Thunder.gameObject.AddComponent<SlerpTest8> ().startAnimation (_Thunder.transform.position, new Vector3 (validBlockList [i]._Candy.transform.position.x, validBlockList [i]._Candy.transform.position.y, _Thunder.transform.position.z));
																
																iTween.PunchScale (_Thunder.gameObject, iTween.Hash ("x", 1.5f, "y", 1.5f, "delay", 0.07 * TimeDecreaseFactor, "time", 1.5f * TimeDecreaseFactor));
																StartCoroutine (bossAttacksAsPerPro (validBlockList [i], 0, false));
																		
														}
										
												}
										
												// Holds the coroutine a further 1.5 s scaled after
												// the main attack completes.
												yield return new WaitForSeconds (TimeDecreaseFactor * 1.5f);
								
										}
								
										else if (bossNo == 1) {
												// The patch list starts with the main target, so
												// index 0 is the centre of the 3x3 patch or the
												// top-left cell of the 2x2 patch.
												List<BlockManager> bossAttacks33List = new List<BlockManager> ();
												bossAttacks33List.Add (validBlockList [0]);
												// Integer division sets the threshold. With 40
												// usable blocks, more than 8 attacked blocks shrinks
												// the patch to the 2x2 square to the right of and
												// below the target; otherwise the full 3x3 ring is
												// used. Missing neighbours are added as null and
												// skipped below.
												if (totalbossAttackBlock > totalUsebleBlockList.Count / 5) {
														bossAttacks33List.Add (validBlockList [0]._RightAdjacentBlock);
														bossAttacks33List.Add (validBlockList [0]._DownAdjacentBlock);
														bossAttacks33List.Add (validBlockList [0]._RightDownAdjacentBlock);
												} else {
														bossAttacks33List.Add (validBlockList [0]._LeftAdjacentBlock);
														bossAttacks33List.Add (validBlockList [0]._RightAdjacentBlock);
														bossAttacks33List.Add (validBlockList [0]._UpAdjacentBlock);
														bossAttacks33List.Add (validBlockList [0]._DownAdjacentBlock);
														bossAttacks33List.Add (validBlockList [0]._LeftDownAdjacentBlock);
														bossAttacks33List.Add (validBlockList [0]._LeftUpperAdjacentBlock);
														bossAttacks33List.Add (validBlockList [0]._RightDownAdjacentBlock);
														bossAttacks33List.Add (validBlockList [0]._RightUpperAdjacentBlock);
												}
									
									
									
									
												int caseId = 0;
												int objIndex = 0;
									
												// Weighted pick: a whole number from 0 to 99 is
												// compared against running sums of the weights. With
												// weights 30, 50, 20 and a roll of 45, the sum 30
												// fails and 80 passes, so index 1 is chosen. If the
												// weights sum to no more than the roll, index 0
												// stays.
												if (bossAttacksListProb.Count > 0) {
														float value = UnityEngine.Random.Range (0, 100);
									
														for (int i = 0; i < bossAttacksListProb.Count; i++) {
																float tmpProb = 0;
																for (int j = i; j >= 0; j--) {
																		tmpProb += bossAttacksListProb [j];
																}
										
																if (value < tmpProb) {
																		objIndex = i;
																		break;
																}
										
														}
										
														caseId = bossAttacksList [objIndex];
										
												} else {
														// Without weights, a case from 0 to 29 is drawn; the
														// integer overload excludes 30.
														caseId = UnityEngine.Random.Range (0, 30);
												}



												// Iterating backwards starts every neighbour attack
												// without waiting, then awaits the main target at
												// index 0 last.
												for (int i=bossAttacks33List.Count - 1; i >= 0; i--) {
										
														// Null cells, cells with no block and block types 0,
														// 1 and 39 to 41 are never attacked; cases 20 and 21
														// also require a candy.
														if (bossAttacks33List [i] != null && bossAttacks33List [i]._Block != null && bossAttacks33List [i]._BlockType!=0 && bossAttacks33List [i]._BlockType!=1 && bossAttacks33List [i]._BlockType!=39 && bossAttacks33List [i]._BlockType!=40 && bossAttacks33List [i]._BlockType!=41
												    ) {
																if ((caseId != 20) || (caseId == 20 && bossAttacks33List [i]._Candy != null)) {
														if ((caseId != 21) || (caseId == 21 && bossAttacks33List [i]._Candy != null)) {
												// The main target always gets the big blast and the
												// attack, whatever its candy tag.
												if(i==0){
														Transform jelly_bean_blast = ParticleSpawner.ParticlePool.Spawn("crystal_ball_blast_big");
														jelly_bean_blast.position = new Vector3(bossAttacks33List [i]._Block.position.x,bossAttacks33List [i]._Block.position.y,-2.9f);
														yield return StartCoroutine(bossAttacksAsPerPro(bossAttacks33List [i],caseId, false));
														
												}else if ((bossAttacks33List [i]._Candy == null) || (bossAttacks33List [i]._Candy != null && !tagsToCheck.Contains(bossAttacks33List [i]._Candy.tag))) {

																		// A neighbour is attacked only if the case suits its
																		// block type. Cases 1-3, 7-9 and 32 accept types
																		// 12-15, 30-32, 55 and 42-51; cases 4-6, 10-12, 27
																		// and 31 need types 42-51; cases 20 and 21 accept
																		// any type. Case 24 excludes type 33, 25 also
																		// excludes 17, and 26 also excludes 16. Any other
																		// case hits only the main target.
																		if ((
																caseId == 1 || caseId == 2 || caseId == 3 ||
																caseId == 7 || caseId == 8 || caseId == 9 ||
																caseId == 32) && (
																	(bossAttacks33List [i]._BlockType == 12 || bossAttacks33List [i]._BlockType == 13 || bossAttacks33List [i]._BlockType == 14 || bossAttacks33List [i]._BlockType == 15 || bossAttacks33List [i]._BlockType == 30 || bossAttacks33List [i]._BlockType == 31 || bossAttacks33List [i]._BlockType == 32 || bossAttacks33List [i]._BlockType == 55 || (bossAttacks33List [i]._BlockType > 41 && bossAttacks33List [i]._BlockType < 52)))
																	|| ((caseId == 4 || caseId == 5 || caseId == 6 || caseId == 10 || caseId == 11 || caseId == 12 || caseId == 27 || caseId == 31)
																	&& ((bossAttacks33List [i]._BlockType > 41 && bossAttacks33List [i]._BlockType < 52))) || (caseId == 20  
																	|| caseId == 21  ||
																	(caseId == 24 && bossAttacks33List [i]._BlockType != 33) ||
																	(caseId == 25 && bossAttacks33List [i]._BlockType != 33 && bossAttacks33List [i]._BlockType != 17) ||
																	(caseId == 26 && bossAttacks33List [i]._BlockType != 33 && bossAttacks33List [i]._BlockType != 17 && bossAttacks33List [i]._BlockType != 16))) {
																		
																	
																		StartCoroutine (bossAttacksAsPerPro (bossAttacks33List [i], caseId, false));
																		
																}
														}
												}
											}
										}
										
												}
										
										} else if (bossNo == 3) {

												// Follows the Boss2 objective branch, but with a
												// different trail, a shorter punch, a null check on
												// each secondary target and a 1.3 s closing wait.
												for (int i=int.Parse(bossAttacksListProb[0].ToString()) - 1 ; i >= 0; i--) {

														
														if (i == 0) {

																yield return StartCoroutine (bossAttacksAsPerPro (validBlockList [0], 0,true));

														} else if (i <= validBlockList.Count - 1 && validBlockList [i] != null) {

																Vector3 fromPos = new Vector3 (validBlockList [0]._Candy.transform.position.x, validBlockList [0]._Candy.transform.position.y, validBlockList [0]._Candy.transform.position.z - 0.9f);
																Transform _Thunder = ParticleSpawner.ParticlePool.Spawn ("licorise_trail");
																		
																_Thunder.transform.position = new Vector3 (fromPos.x, fromPos.y, fromPos.z - 0.011f);
																_Thunder.gameObject.AddComponent<SlerpTest8> ().startAnimation (_Thunder.transform.position, new Vector3 (validBlockList [i]._Candy.transform.position.x, validBlockList [i]._Candy.transform.position.y, _Thunder.transform.position.z));
																		
																iTween.PunchScale (_Thunder.gameObject, iTween.Hash ("x", 1.5f, "y", 1.5f, "delay", 0.07 * TimeDecreaseFactor, "time", 0.9f * TimeDecreaseFactor));
																StartCoroutine (bossAttacksAsPerPro (validBlockList [i], 0, false));

														}
												}
												yield return new WaitForSeconds (TimeDecreaseFactor * 1.3f);
										}
						}
				}
		}
		}
}
