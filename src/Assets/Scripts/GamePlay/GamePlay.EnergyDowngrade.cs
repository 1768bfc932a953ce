/*
 * Applies one hit to a board block and spreads that hit to breakable sticks and neighbouring
 * blocks. DowngradeBlockEnergy first records the block in the downgradedBlocks set, so a block is
 * processed at most once per pass; a type 57 block hit outside a swap is the one exception. It
 * then damages sticks in groupOfStick that touch the block and, when asked, recurses into
 * neighbouring blocks. Next it fires DestroyAdjecent for queued candy blocks. Last, a switch moves
 * _BlockType one step along its chain, changing sprites, counters, sounds and score. Results are
 * left in class-level lists such as downgradedBlocksList, preDowngradedBlocks,
 * afterRemoveGroupOfStick, affectedBlockTemp and affectedColumns.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;
using System.Linq;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// checkForAdjacent turns on spreading to neighbours. fromSwap changes scores and how types 35,
	/// 57, 91, 92 and 93 break, and it also decides whether sticks are processed. fromSwipe gates
	/// DestroyAdjecent for candy tags "30" and "40". StickDowngraded names sticks that must take a
	/// hit even when the block is not one of their ends.
	/// </summary>
	public void DowngradeBlockEnergy(BlockManager Block, bool checkForAdjacent = false, bool fromSwap = true, bool fromSwipe =false, List<StickManager> StickDowngraded = null, List<StickManager> StickDowngradedRemov = null)
	{
		// A type 57 block hit outside a swap is taken out of the visited set, so the guard below
		// lets it be hit again; in that case the type 57 branch of the switch always clears every
		// remaining layer at once.
		if(downgradedBlocks.Contains(Block) && Block._BlockType == 57 && !fromSwap)
		{
			downgradedBlocks.Remove(Block);
		}

		// When AllElementList is non-empty it acts as a whitelist. A block not in it sets this
		// flag, and the guard below then skips the whole method body. An empty AllElementList puts
		// no limit on which blocks are handled.
		bool isRabbitOrDangerBoxBlock = false;
		if(AllElementList.Count >0 && !AllElementList.Contains(Block))
			isRabbitOrDangerBoxBlock =true;

		// downgradedBlocks is the visited set shared by this call and its recursive calls. Marking
		// the block here, before any neighbour recursion, stops two neighbours from hitting each
		// other back and forth.
		if(!downgradedBlocks.Contains(Block) && !isRabbitOrDangerBoxBlock)
		{
			// Types 46 and 47 are marked as visited but are kept out of downgradedBlocksList, the
			// list of blocks that actually changed.
			if(Block._BlockType != 46 && Block._BlockType != 47)
			{
				downgradedBlocksList.Add(Block);
			}
			
			downgradedBlocks.Add(Block);
			
			
			// These two lists run in parallel: DirectionCandyBlocks[i] holds the direction of
			// AdjacentCandyBlocks[i]. Direction 0 means the block itself, and 1 to 4 mean its up,
			// right, down and left neighbours.
			List<BlockManager> AdjacentCandyBlocks = new List<BlockManager>();
			List<int> DirectionCandyBlocks = new List<int>();
			// Only types 42 to 51 that carry a candy are checked. Candy tags "8", "18" and "19"
			// queue the block itself, with direction 0, for DestroyAdjecent further down.
			if(!isRabbitOrDangerBoxBlock && Block._Candy != null && Block._BlockType > 41 && Block._BlockType < 52)
			{
				if(Block._Candy.tag == "8")
				{
					AdjacentCandyBlocks.Add(Block);
					DirectionCandyBlocks.Add(0);
				}
				else if(Block._Candy.tag == "18")
				{
					AdjacentCandyBlocks.Add(Block);
					DirectionCandyBlocks.Add(0);
				}
				else if(Block._Candy.tag == "19")
				{
					AdjacentCandyBlocks.Add(Block);
					DirectionCandyBlocks.Add(0);
				}
					
				// For these candy tags the flag is set after the guard has already passed. The
				// stick and neighbour steps still run, but the type switch at the end is skipped,
				// so the block keeps its type.
				if(Block._Candy.tag == "8" || Block._Candy.tag == "15" || Block._Candy.tag == "36" || Block._Candy.tag == "40" || Block._Candy.tag == "26" || Block._Candy.tag == "30"
				   || Block._Candy.tag == "10" || Block._Candy.tag == "21" || Block._Candy.tag == "32")
				{
					isRabbitOrDangerBoxBlock = true;
				}
				
				// A tag "40" candy on the block itself goes through case40 at once with "0". A tag
				// "40" candy on a neighbour instead goes through DestroyAdjecent, and only on a
				// swipe.
				if(Block._Candy != null && Block._Candy.tag == "40")
				{
					case40(Block, Block._Candy , "0");
				}
					
			}

			// Sticks are processed for every call outside a swap, but for a swap only when
			// spreading to neighbours is on. A non-empty AllElementList then overrides this
			// choice. For example, fromSwap true with checkForAdjacent false and an empty
			// AllElementList skips sticks; the same call with the block listed in AllElementList
			// processes them.
			bool StickCodeAllow = false;
			if(fromSwap)
			{
				if(checkForAdjacent)
				{
                    StickCodeAllow = true;
				}
			}
			else
			{
                StickCodeAllow = true;
			}
			if(AllElementList.Count > 0 && !AllElementList.Contains(Block))
				StickCodeAllow = false;
			else if(AllElementList.Count > 0)
				StickCodeAllow = true;

			if(StickCodeAllow)
			{
				// The counter goes up on every call that processes sticks. The break sound below
				// plays only while it is under 4, so at most the first three increments make a
				// sound.
				MultiColorStickBreak ++;
				if(isStickUsed)
				{
					// Sticks that break are collected here and handed to afterRemoveGroupOfStick
					// after the loop. Removing them from groupOfStick inside the foreach would
					// make the enumerator throw InvalidOperationException.
					List<StickManager> allStickToRemove = new List<StickManager>();
					
					foreach(StickManager sticks in groupOfStick)
					{
						if(sticks._Breakable)
						{
							// downgradedSticks works like downgradedBlocks: a stick loses at most
							// one break count per pass, even when both of its end blocks are hit.
							if(!downgradedSticks.Contains(sticks))
							{
								// A stick qualifies if it is in StickDowngraded; or if
								// GetEntireLineBlockList is non-empty, holds neither end, and this
								// block is one end; or if that list holds both ends, whether or
								// not this block is an end; or if the list is empty and this block
								// is an end. For example, with an empty line list a stick whose
								// _FirstBlock is Block qualifies.
								if(StickDowngraded != null && StickDowngraded.Contains(sticks) || (GetEntireLineBlockList.Count >0 && !GetEntireLineBlockList.Contains(sticks._FirstBlock)&&!GetEntireLineBlockList.Contains(sticks._SecondBlock) && (Block == sticks._FirstBlock || Block == sticks._SecondBlock) ) ||
								   ((GetEntireLineBlockList.Count >0 && GetEntireLineBlockList.Contains(sticks._FirstBlock)&&GetEntireLineBlockList.Contains(sticks._SecondBlock) )||(GetEntireLineBlockList.Count <= 0 && (Block == sticks._FirstBlock || Block == sticks._SecondBlock))))
								{
									downgradedSticks.Add(sticks);
									
									
									
									// Both ends are recorded. The princess handling in types 29,
									// 32 and 35 skips any block found in this list.
									downgradedSticksList.Add(sticks._FirstBlock);
									downgradedSticksList.Add(sticks._SecondBlock);
									
									
									// The count is lowered before the checks. It picks the look: 0
									// or below destroys the stick (score 500), 1 shows
									// "stickBreakable1" (300), 2 shows "stickBreakable2" (200).
									// For example, 3 drops to 2, giving "stickBreakable2" and 200
									// points. A count still at 3 or above after the drop changes
									// with no visual at all.
									sticks._BreakCount --;
									if(sticks._BreakCount < 1)
									{
										if(MultiColorStickBreak < 4)
											StartCoroutine(PlayClip(GamePlaySounds.instance.MultiColorStickBreak , 0));
										
										Transform particle = ParticleSpawner.ParticlePool.Spawn("breakable stick2");
										// The particle is pulled 0.52 toward the camera on z so it
										// draws in front of the stick sprite.
										particle.transform.position = new Vector3(sticks._Stick.transform.position.x , sticks._Stick.transform.position.y , sticks._Stick.transform.position.z - 0.52f);
										// A stick with direction 0 turns its particle 90 degrees
										// about z. Any other direction keeps the particle
										// unrotated.
										if(sticks._Direction == 0) // vertical
											particle.transform.rotation = Quaternion.Euler(new Vector3(0,0,90));
										else // horizantal
											particle.transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
										
										// Only the stick's GameObject is destroyed here. The
										// StickManager entry stays in groupOfStick and is reported
										// through afterRemoveGroupOfStick.
										Destroy(sticks._Stick);
										// The score popup appears at the stick's first end block.
										AddScore(500 ,sticks._FirstBlock._Block.position , "-1" ,0);
										allStickToRemove.Add(sticks);
									}
									else if(sticks._BreakCount == 1)
									{
										if(MultiColorStickBreak < 4)
											StartCoroutine(PlayClip(GamePlaySounds.instance.MultiColorStickBreak , 0));
										
										Transform particle = ParticleSpawner.ParticlePool.Spawn("breakable stick3");
										particle.transform.position = new Vector3(sticks._Stick.transform.position.x , sticks._Stick.transform.position.y , sticks._Stick.transform.position.z - 0.52f);
										if(sticks._Direction == 0) // vertical
											particle.transform.rotation = Quaternion.Euler(new Vector3(0,0,90));
										else // horizantal
											particle.transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
										
										sticks._Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
										AddScore(300 ,sticks._FirstBlock._Block.position , "-1" ,0);
									}
									else if(sticks._BreakCount == 2)
									{
										if(MultiColorStickBreak < 4)
											StartCoroutine(PlayClip(GamePlaySounds.instance.MultiColorStickBreak , 0));
										
										Transform particle = ParticleSpawner.ParticlePool.Spawn("breakable stick1");
										particle.transform.position = new Vector3(sticks._Stick.transform.position.x , sticks._Stick.transform.position.y , sticks._Stick.transform.position.z - 0.52f);
										if(sticks._Direction == 0) // vertical
											particle.transform.rotation = Quaternion.Euler(new Vector3(0,0,90));
										else // horizantal
											particle.transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
										
										sticks._Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
										AddScore(200 ,sticks._FirstBlock._Block.position , "-1" ,0);
									}
								}
							}
						}
						else if(Block == sticks._FirstBlock || Block == sticks._SecondBlock)
						{
							// A stick that cannot break but touches the block only sparkles and
							// shakes along its axis for half of TimeDecreaseFactor, losing no
							// count.
							Transform particle = ParticleSpawner.ParticlePool.Spawn("sparkel");
							particle.transform.position = new Vector3(sticks._Stick.transform.position.x , sticks._Stick.transform.position.y , sticks._Stick.transform.position.z - 0.52f);
							if(sticks._Direction == 0)
							{
								iTween.ShakePosition(sticks._Stick,iTween.Hash("y", -0.05f, "easeType", iTween.EaseType.linear, "time", TimeDecreaseFactor * 0.5f));
							}
							else
							{
								iTween.ShakePosition(sticks._Stick,iTween.Hash("x", -0.05f, "easeType", iTween.EaseType.linear, "time", TimeDecreaseFactor * 0.5f));
							}
						}
					}
					// Breaks are appended rather than replacing the list, so sticks broken by
					// several calls in one pass all build up in afterRemoveGroupOfStick.
					if(allStickToRemove.Count > 0)
					{
						afterRemoveGroupOfStick.AddRange(allStickToRemove);
						allStickToRemove.Clear();
					}
				}
			}

			// Neighbours are gathered first and hit in a second loop. Each recursive call adds to
			// downgradedBlocks, and that set is checked again in the second loop.
			if(checkForAdjacent)
			{
				List<BlockManager> AdjacentBlockList = new List<BlockManager>();

				foreach(BlockManager nearbyBlock in Block._AdjacentBlocks)
				{
					// In quest mode only neighbours whose _RowID lies in the inclusive range from
					// TakeBoundry.HigherBoundry up to TakeBoundry.LowerBoundry are taken. Outside
					// quest mode there is no row limit.
					if(nearbyBlock != null && !downgradedBlocks.Contains(nearbyBlock) && LevelReader.instance.CheckQuestMode && nearbyBlock._RowID <= TakeBoundry.LowerBoundry && nearbyBlock._RowID >= TakeBoundry.HigherBoundry)
					{
						// The test x == Mathf.Clamp(x, a, b) means a <= x <= b. Types 52 to 54 are
						// taken only if no stick lies between the two blocks. Types 91 to 93 are
						// never taken, and every other type is taken.
						if(nearbyBlock._BlockType == Mathf.Clamp(nearbyBlock._BlockType , 52 , 54) && !MatchIndicator.instance.StickInbetween(Block,nearbyBlock))
						{
							AdjacentBlockList.Add(nearbyBlock);
						}
						else if(nearbyBlock._BlockType != Mathf.Clamp(nearbyBlock._BlockType , 52 , 54) && nearbyBlock._BlockType != Mathf.Clamp(nearbyBlock._BlockType , 91 , 93))
						{
							AdjacentBlockList.Add(nearbyBlock);
						}
					}
					else if(nearbyBlock != null && !downgradedBlocks.Contains(nearbyBlock) && !LevelReader.instance.CheckQuestMode)
					{
						// Same type filter as the quest branch, without the row range.
						if(nearbyBlock._BlockType == Mathf.Clamp(nearbyBlock._BlockType , 52 , 54)&& !MatchIndicator.instance.StickInbetween(Block,nearbyBlock))
						{
							AdjacentBlockList.Add(nearbyBlock);
						}
						else if(nearbyBlock._BlockType != Mathf.Clamp(nearbyBlock._BlockType , 52 , 54) && nearbyBlock._BlockType != Mathf.Clamp(nearbyBlock._BlockType , 91 , 93))
						{
							AdjacentBlockList.Add(nearbyBlock);
						}

					}
				}

				foreach(BlockManager AdjacentBlock in  AdjacentBlockList)
				{
					// A neighbour's candy is queued only for types 42 to 51, only while
					// selectedBlocks is non-empty, and only if the neighbour is not itself
					// selected.
					if(AdjacentBlock._Candy != null && AdjacentBlock._BlockType > 41 && AdjacentBlock._BlockType < 52 && selectedBlocks.Count > 0 && !selectedBlocks.Contains(AdjacentBlock))
					{

						// The direction comes from which side slot holds the neighbour. If none of
						// the four matches, it stays 0.
						int direction = 0;
						if(AdjacentBlock == Block._UpAdjacentBlock)
							direction = 1; // 1-> top
						else if(AdjacentBlock == Block._RightAdjacentBlock)
							direction = 2; // 2-> right
						else if(AdjacentBlock == Block._DownAdjacentBlock)
							direction = 3; // 3-> down
						else if(AdjacentBlock == Block._LeftAdjacentBlock)
							direction = 4; // 4 -> left

						// Neighbours queue five candy tags: the three the block itself queues,
						// plus "30" and "40", which only run later on a swipe.
						if(AdjacentBlock._Candy.tag == "8")
						{
							AdjacentCandyBlocks.Add(AdjacentBlock);
							DirectionCandyBlocks.Add(direction);
						}
						else if(AdjacentBlock._Candy.tag == "18")
						{
							AdjacentCandyBlocks.Add(AdjacentBlock);
							DirectionCandyBlocks.Add(direction);
						}
						else if(AdjacentBlock._Candy.tag == "19")
						{
							AdjacentCandyBlocks.Add(AdjacentBlock);
							DirectionCandyBlocks.Add(direction);
						}
						else if(AdjacentBlock._Candy.tag == "30")
						{
							AdjacentCandyBlocks.Add(AdjacentBlock);
							DirectionCandyBlocks.Add(direction);
						}
						else if(AdjacentBlock._Candy.tag == "40")
						{
							AdjacentCandyBlocks.Add(AdjacentBlock);
							DirectionCandyBlocks.Add(direction);
						}
					}

				
					
					// Neighbours of types 3 to 38 or 52 to 90 are hit, as long as selectedBlocks
					// is non-empty and the neighbour is not selected. The recursive call passes
					// checkForAdjacent false and fromSwap true, so it does not spread further and
					// skips sticks unless AllElementList lists it. Types 39 to 51 are never hit
					// this way.
					if(!downgradedBlocks.Contains(AdjacentBlock))
					{
						if(AdjacentBlock._BlockType == Mathf.Clamp(AdjacentBlock._BlockType , 3 , 38))
						{
							if(selectedBlocks.Count > 0 && !selectedBlocks.Contains(AdjacentBlock))
								DowngradeBlockEnergy(AdjacentBlock , false , true);
						}
						else if(AdjacentBlock._BlockType >= 52 && AdjacentBlock._BlockType < 91 && selectedBlocks.Count > 0 && !selectedBlocks.Contains(AdjacentBlock))
						{
							DowngradeBlockEnergy(AdjacentBlock , false , true);
						}
					}
				}
			}

			// Queued candy blocks fire only after the neighbour recursion, so DestroyAdjecent sees
			// the types the recursion left behind.
			if(AdjacentCandyBlocks.Count > 0)
			{
				foreach(BlockManager BlockWithCandy in AdjacentCandyBlocks)
				{ 
					// IndexOf finds the direction stored at the same position as the block. Tags
					// "30" and "40" fire only on a swipe; tags "8", "18" and "19" always fire.
					if(BlockWithCandy._Candy != null && BlockWithCandy._Candy.tag == "30")
					{
						if(fromSwipe)
							DestroyAdjecent(BlockWithCandy,DirectionCandyBlocks[AdjacentCandyBlocks.IndexOf(BlockWithCandy)],"0");
					}
					else if(BlockWithCandy._Candy != null && BlockWithCandy._Candy.tag == "40")
					{
						if(fromSwipe)
						{
							// A tag "40" neighbour gets the seventh character of the name of the
							// hit block's own candy, rather than "0".
							DestroyAdjecent(BlockWithCandy,DirectionCandyBlocks[AdjacentCandyBlocks.IndexOf(BlockWithCandy)],Block._Candy.name.Substring(6,1));
						}
					}
					else
					{
						DestroyAdjecent(BlockWithCandy,DirectionCandyBlocks[AdjacentCandyBlocks.IndexOf(BlockWithCandy)],"0");
					}
				}
				
				AdjacentCandyBlocks.Clear();
			}

			// LayerCount is filled only by the layered types 15 to 17 and 33 to 35, from the outer
			// sprite's tag.
			int LayerCount = 0;
			if(!isRabbitOrDangerBoxBlock)
			{
				// Each case moves the type one step along a chain, as the cases show: 3→6→9→12→42,
				// 4→7→10→13→43, 5→8→11→14→46. Likewise 21→24→27→30→42, 22→25→28→31→43,
				// 23→26→29→32→46, and 34→33→17→16→15→46. Also 18/36/39/93→42 and 19/37/40/92→43;
				// 20/38/41/91→46; 42 or 44→43; 43/45/47→46; 54→53→52; 56→55→46. Types 0 to 2 and
				// 46 stay as they are.
				switch(Block._BlockType)
				{
				case 0:
				{
					break;
				}
				case 1:
				{
					break;
				}
				case 2:
				{
					break;
				}
				case 3:
				{
					// Every stone step lowers stoneCounter and refreshes its text. The outer
					// sprite drops from "TrippleStoneBlock" to "DoubleStoneBlock" and then is left
					// as is, while the inner sprite keeps its Jelly or DoubleJelly form.
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 6;
					stoneCounter--;
					updateStoneTxt();
					break;
				}
				case 4:
				{
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 7;
					stoneCounter--;
					updateStoneTxt();
					break;
				}
				case 5:
				{
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
					Block._BlockType = 8;
					stoneCounter--;
					updateStoneTxt();
					break;
				}
				case 6:
				{
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 9;
					stoneCounter--;
					updateStoneTxt();
					break;
				}
				case 7:
				{
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 10;
					stoneCounter--;
					updateStoneTxt();
					break;
				}
				case 8:
				{
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
					Block._BlockType = 11;
					stoneCounter--;
					updateStoneTxt();
					break;
				}
				case 9:
				{
					// From this step on, stone steps start WallNutDestroyCall and add 1000 points.
					// The passed flag is false here and true on the last step (types 12 to 14),
					// which also joins preDowngradedBlocks.
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 12;
					stoneCounter--;
					updateStoneTxt();
					StartCoroutine(WallNutDestroyCall(Block , false));
					AddScore(1000 ,Block._Block.position , "-1" ,0);
					break;
				}
				case 10:
				{
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 13;
					stoneCounter--;
					updateStoneTxt();
					StartCoroutine(WallNutDestroyCall(Block , false));
					AddScore(1000 ,Block._Block.position , "-1" ,0);
					break;
				}
				case 11:
				{
					Block._BlockType = 14;
					stoneCounter--;
					updateStoneTxt();
					StartCoroutine(WallNutDestroyCall(Block , false));
					AddScore(1000 ,Block._Block.position , "-1" ,0);
					break;
				}
				case 12:
				{
					// The last stone step exposes the inner layer. An Animator running
					// jellyAnimationCloud3 and a jellyHintAnim are added to the inner sprite, and
					// types 43 and 45 remove them again when the block empties.
					preDowngradedBlocks.Add(Block);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockInnerSprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = GamePlayUI.instance.jellyAnimationCloud3;
					Block._BlockInnerSprite.gameObject.AddComponent<jellyHintAnim>();
					Block._BlockType = 42;
					stoneCounter--;
					updateStoneTxt();
					StartCoroutine(WallNutDestroyCall(Block , true));
					AddScore(750 ,Block._Block.position , "-1" ,0);
					break;
				}
				case 13:
				{
					preDowngradedBlocks.Add(Block);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockInnerSprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = GamePlayUI.instance.jellyAnimationCloud3;
					Block._BlockInnerSprite.gameObject.AddComponent<jellyHintAnim>();
					Block._BlockType = 43;
					stoneCounter--;
					updateStoneTxt();
					StartCoroutine(WallNutDestroyCall(Block , true));
					AddScore(750 ,Block._Block.position , "-1" ,0);
					break;
				}
				case 14:
				{
					preDowngradedBlocks.Add(Block);
					// No inner sprite is changed here: the block goes straight to 46.
					Block._BlockType = 46;
					stoneCounter--;
					updateStoneTxt();
					StartCoroutine(WallNutDestroyCall(Block , true));
					AddScore(750 ,Block._Block.position , "-1" ,0);
					break;
				}
				case 15:
				{
					preDowngradedBlocks.Add(Block);
					// The outer sprite's tag must hold an integer string, or int.Parse throws. The
					// tag counts hits upward. Starting from a tag of "1", type 34 passes through
					// 33 ("2"), 17 ("3") and 16 ("4") to 15 ("5"). This last step then calls
					// sixLayerHitAnim with 6 and finishes the block.
					LayerCount = int.Parse(Block._BlockOuterSprite.tag);
					LayerCount++;
					
					if(Block._Candy != null)
					{
						// The candy is re-activated because this step removes the covering layer.
						Block._Candy.SetActive(true);
					}
					
					
					sixLayerHitAnim(Block , LayerCount);
					// The tag is reset to "Untagged" so a later type 35 check, or any check of the
					// layer tag, does not see a stale count.
					Block._BlockOuterSprite.tag = "Untagged";
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
					
					Block._BlockType = 46;
					sixLayerCounter ++;
					break;
				}
				case 16:
				{
					LayerCount = int.Parse(Block._BlockOuterSprite.tag);
					LayerCount++;
					sixLayerHitAnim(Block , LayerCount);
					Block._BlockType = 15;
					Block._BlockOuterSprite.tag = LayerCount.ToString();
					break;
				}
				case 17:
				{
					LayerCount = int.Parse(Block._BlockOuterSprite.tag);
					LayerCount++;
					sixLayerHitAnim(Block , LayerCount);
					Block._BlockType = 16;
					Block._BlockOuterSprite.tag = LayerCount.ToString();
					break;
				}
				case 18:
				{
					// These types drop the outer sprite in one hit. They take the block out of
					// InfectedBlocks and clear infect, then play "licorise-break" two units toward
					// the camera.
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockInnerSprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = GamePlayUI.instance.jellyAnimationCloud3;
					Block._BlockInnerSprite.gameObject.AddComponent<jellyHintAnim>();
					Block._BlockType = 42;
					InfectedBlocks.Remove(Block);
					infect = false;
					Transform particleTrans = ParticleSpawner.ParticlePool.Spawn("licorise-break");
					particleTrans.position = new Vector3(Block._Block.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z-2);
					break;
				}
				case 19:
				{
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockInnerSprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = GamePlayUI.instance.jellyAnimationCloud3;
					Block._BlockInnerSprite.gameObject.AddComponent<jellyHintAnim>();
					Block._BlockType = 43;
					InfectedBlocks.Remove(Block);
					infect = false;
					Transform particleTrans = ParticleSpawner.ParticlePool.Spawn("licorise-break");
					particleTrans.position = new Vector3(Block._Block.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z -2);
					break;
				}
				case 20:
				{
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockInnerSprite.gameObject.SetActive(false);
					Block._BlockType = 46;
					InfectedBlocks.Remove(Block);
					infect = false;
					Transform particleTrans = ParticleSpawner.ParticlePool.Spawn("licorise-break");
					particleTrans.position = new Vector3(Block._Block.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z -2);
					break;
				}
				case 21:
				{
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 24;
					stoneCounter--;
					updateStoneTxt();
					break;
				}
				case 22:
				{
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 25;
					stoneCounter--;
					updateStoneTxt();
					break;
				}
				case 23:
				{
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
					Block._BlockType = 26;
					stoneCounter--;
					updateStoneTxt();
					break;
				}
				case 24:
				{
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 27;
					stoneCounter--;
					updateStoneTxt();
					break;
				}
				case 25:
				{
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 28;
					stoneCounter--;
					updateStoneTxt();
					break;
				}
				case 26:
				{
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
					Block._BlockType = 29;
					stoneCounter--;
					updateStoneTxt();
					break;
				}
				case 27:
				{
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 30;
					stoneCounter--;
					updateStoneTxt();
					StartCoroutine(WallNutDestroyCall(Block , false));
					AddScore(1000 ,Block._Block.position , "-1" ,0);
					break;
				}
				case 28:
				{
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 31;
					stoneCounter--;
					updateStoneTxt();
					StartCoroutine(WallNutDestroyCall(Block , false));
					AddScore(1000 ,Block._Block.position , "-1" ,0);
					break;
				}
				case 29:
				{
					Block._BlockType = 32;
					bool setAction = false;
					// In type 29 a block still in a princess group, and not at a stick end this
					// pass, only dims the glass to half alpha. It keeps stoneCounter and gives no
					// score. The type still becomes 32 either way.
					foreach(List<BlockManager> PrincessBlocks in princessBlocksList)
					{
						if(PrincessBlocks.Contains(Block) && !downgradedSticksList.Contains(Block))
						{
							Transform prin = Block._Block.transform.Find("princess");
							prin.Find("glass").GetComponent<tk2dSprite>().color = new Color(1,1,1,0.5f);
							setAction = true;
							break;
						}
					}
					if(!setAction)
					{
						stoneCounter--;
						updateStoneTxt();
						StartCoroutine(WallNutDestroyCall(Block , false));
						AddScore(1000 ,Block._Block.position , "-1" ,0);
					}
					break;
				}
				case 30:
				{
					preDowngradedBlocks.Add(Block);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockInnerSprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = GamePlayUI.instance.jellyAnimationCloud3;
					Block._BlockInnerSprite.gameObject.AddComponent<jellyHintAnim>();
					Block._BlockType = 42;
					stoneCounter--;
					updateStoneTxt();
					StartCoroutine(WallNutDestroyCall(Block , true));
					AddScore(1000 ,Block._Block.position , "-1" ,0);
					break;
				}
				case 31:
				{
					preDowngradedBlocks.Add(Block);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockInnerSprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = GamePlayUI.instance.jellyAnimationCloud3;
					Block._BlockInnerSprite.gameObject.AddComponent<jellyHintAnim>();
					Block._BlockType = 43;
					stoneCounter--;
					updateStoneTxt();
					StartCoroutine(WallNutDestroyCall(Block , true));
					AddScore(1000 ,Block._Block.position , "-1" ,0);
					break;
				}
				case 32:
				{
					preDowngradedBlocks.Add(Block);
					// setAction is false on entry, so the block always moves to 46. The princess
					// search then chooses between freeing the glass and the stone decrement with
					// 750 points.
					bool setAction = false;
					
					if(!setAction)
					{
						Block._BlockInnerSprite.gameObject.SetActive(false);
						Block._BlockType = 46;
						
						foreach(List<BlockManager> PrincessBlocks in princessBlocksList)
						{
							if(PrincessBlocks.Contains(Block) && !downgradedSticksList.Contains(Block))
							{
								PrincessBlocks.Remove(Block);
								
								Transform prin = Block._Block.transform.Find("princess");
								prin.Find("glass").GetComponent<tk2dSprite>().color = new Color(1,1,1,0);
								Destroy(prin.Find("glass").Find("glassObject").gameObject);
								setAction = true;
								break;
							}
						}
						if(!setAction)
						{
							stoneCounter--;
							updateStoneTxt();
							StartCoroutine(WallNutDestroyCall(Block , true));
							AddScore(750 ,Block._Block.position , "-1" ,0);
						}
					}
					break;
				}
				case 33:
				{
					LayerCount = int.Parse(Block._BlockOuterSprite.tag);
					LayerCount++;
					sixLayerHitAnim(Block , LayerCount);
					Block._BlockType = 17;
					Block._BlockOuterSprite.tag = LayerCount.ToString();
					break;
				}
				case 34:
				{
					LayerCount = int.Parse(Block._BlockOuterSprite.tag);
					LayerCount++;
					sixLayerHitAnim(Block , LayerCount);
					Block._BlockType = 33;
					Block._BlockOuterSprite.tag = LayerCount.ToString();
					break;
				}
				case 35:
				{
					// A princess block breaks at once to 46: 750 points outside a swap, 500 on a
					// swap. If no princess group holds it, it follows the layer chain to 34. If
					// its tag is "Untagged", its type does not change.
					bool setAction = false;
					foreach(List<BlockManager> PrincessBlocks in princessBlocksList)
					{
						if(PrincessBlocks.Contains(Block) && !downgradedSticksList.Contains(Block))
						{
							PrincessBlocks.Remove(Block);
							if(!fromSwap)
								AddScore(750 ,Block._Block.position , "-1" ,0);
							else 
								AddScore(500 ,Block._Block.position , "-1" ,0);
							
							Transform prin = Block._Block.transform.Find("princess");
							prin.Find("glass").GetComponent<tk2dSprite>().color = new Color(1,1,1,0);
							Destroy(prin.Find("glass").Find("glassObject").gameObject);
							
							
							StartCoroutine(PlayClip(GamePlaySounds.instance.BirdPlasticBoxBreak , 0));
							BirdHit(Block , true);
							Block._BlockOuterSprite.gameObject.SetActive(false);
							Block._BlockInnerSprite.gameObject.SetActive(false);
							Block._BlockType = 46;
							setAction = true;
							break;
						}
					}
					if(!setAction && Block._BlockOuterSprite != null && Block._BlockOuterSprite.tag != "Untagged")
					{
						LayerCount = int.Parse(Block._BlockOuterSprite.tag);
						LayerCount++;
						sixLayerHitAnim(Block , LayerCount);
						Block._BlockType = 34;
						Block._BlockOuterSprite.tag = LayerCount.ToString();
					}
					break;
				}
				case 36:
				{
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockInnerSprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = GamePlayUI.instance.jellyAnimationCloud3;
					Block._BlockInnerSprite.gameObject.AddComponent<jellyHintAnim>();
					Block._BlockType = 42;
					InfectedBlocks.Remove(Block);
					infect = false;
					Transform particleTrans = ParticleSpawner.ParticlePool.Spawn("licorise-break");
					particleTrans.position = new Vector3(Block._Block.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z-2);
					break;
				}
				case 37:
				{
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockInnerSprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = GamePlayUI.instance.jellyAnimationCloud3;
					Block._BlockInnerSprite.gameObject.AddComponent<jellyHintAnim>();
					Block._BlockType = 43;
					InfectedBlocks.Remove(Block);
					infect = false;
					
					Transform particleTrans = ParticleSpawner.ParticlePool.Spawn("licorise-break");
					particleTrans.position = new Vector3(Block._Block.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z-2);
					break;
				}
				case 38:
				{
					// The score popup here uses the origin, not the block's position, and is 500
					// outside a swap and 250 on a swap.
					if(!fromSwap)
						AddScore(500 ,new Vector3() , "-1" ,0);
					else 
						AddScore(250 ,new Vector3() , "-1" ,0);
					
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockInnerSprite.gameObject.SetActive(false);
					Block._BlockType = 46;
					InfectedBlocks.Remove(Block);
					infect = false;
					StartCoroutine(PlayClip(GamePlaySounds.instance.threeLayerSound , 0));
					Transform particleTrans = ParticleSpawner.ParticlePool.Spawn("licorise-break");
					particleTrans.position = new Vector3(Block._Block.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z-2);
					break;
				}
				case 39:
				{
					// WireCandyBreak lets the break sound play only while it is under 2, so at
					// most once, on its first increment.
					WireCandyBreak++;
					preDowngradedBlocks.Add(Block);
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockInnerSprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = GamePlayUI.instance.jellyAnimationCloud3;
					Block._BlockInnerSprite.gameObject.AddComponent<jellyHintAnim>();
					Block._BlockType = 42;
					
					
					if(Block._Candy != null)
					{
						// The freed candy is reset to z 0, unit scale and opaque white. Tag "3"
						// switches on a nested child and Animator under "soda idle"; tags "1",
						// "2", "4", "37" and "38" activate "soda idle" itself.
						GameObject candy = Block._Candy;
						Vector3 scl = candy.transform.localPosition;
						candy.transform.localPosition = new Vector3(scl.x , scl.y , 0);
						candy.transform.localScale = new Vector3(1,1,1);
						candy.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
						
						
						if(candy.tag == "3")
						{
							candy.transform.Find("soda idle").GetChild(0).GetChild(0).gameObject.SetActive(true);
							candy.transform.Find("soda idle").GetChild(0).GetComponent<Animator>().enabled = true;
						}
						else if(candy.tag == "4" || candy.tag == "1" || candy.tag == "2" || candy.tag == "37" || candy.tag == "38")
						{
							candy.transform.Find("soda idle").gameObject.SetActive(true);
						}
					}
					
					
					if(WireCandyBreak < 2)
						StartCoroutine(PlayClip(GamePlaySounds.instance.wireCandyBreak , 0));
					
					// The wrapper particle child is shown, and a DeleteObject with Delay 0.7 is
					// added to its parent.
					Block._Block.Find("WireCandyParticle/plastic_bag_anim_f_sprite").gameObject.SetActive(true);
					Block._Block.Find("WireCandyParticle").gameObject.AddComponent<DeleteObject>().Delay= 0.7f;
					break;
				}
				case 40:
				{
					WireCandyBreak++;
					preDowngradedBlocks.Add(Block);
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockInnerSprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = GamePlayUI.instance.jellyAnimationCloud3;
					Block._BlockInnerSprite.gameObject.AddComponent<jellyHintAnim>();
					Block._BlockType = 43;
					
					if(Block._Candy != null)
					{
						GameObject candy = Block._Candy;
						Vector3 scl = candy.transform.localPosition;
						candy.transform.localPosition = new Vector3(scl.x , scl.y , 0);
						candy.transform.localScale = new Vector3(1,1,1);
						candy.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
						
						if(candy.tag == "3")
						{
							candy.transform.Find("soda idle").GetChild(0).GetChild(0).gameObject.SetActive(true);
							candy.transform.Find("soda idle").GetChild(0).GetComponent<Animator>().enabled = true;
						}
						else if(candy.tag == "4" || candy.tag == "1" || candy.tag == "2" || candy.tag == "37" || candy.tag == "38")
						{
							candy.transform.Find("soda idle").gameObject.SetActive(true);
						}
					}
					
					if(WireCandyBreak < 2)
						StartCoroutine(PlayClip(GamePlaySounds.instance.wireCandyBreak , 0));
					
					Block._Block.Find("WireCandyParticle/plastic_bag_anim_f_sprite").gameObject.SetActive(true);
					Block._Block.Find("WireCandyParticle").gameObject.AddComponent<DeleteObject>().Delay= 0.7f;
					break;
				}
				case 41:
				{
					WireCandyBreak++;
					preDowngradedBlocks.Add(Block);
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
					Block._BlockType = 46;
					
					if(Block._Candy != null)
					{
						GameObject candy = Block._Candy;
						Vector3 scl = candy.transform.localPosition;
						candy.transform.localPosition = new Vector3(scl.x , scl.y , 0);
						candy.transform.localScale = new Vector3(1,1,1);
						candy.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
						
						if(candy.tag == "3")
						{
							candy.transform.Find("soda idle").GetChild(0).GetChild(0).gameObject.SetActive(true);
							candy.transform.Find("soda idle").GetChild(0).GetComponent<Animator>().enabled = true;
						}
						else if(candy.tag == "4" || candy.tag == "1" || candy.tag == "2" || candy.tag == "37" || candy.tag == "38")
						{
							candy.transform.Find("soda idle").gameObject.SetActive(true);
						}
					}
					
					
					if(WireCandyBreak < 2)
						StartCoroutine(PlayClip(GamePlaySounds.instance.wireCandyBreak , 0));
					
					Block._Block.Find("WireCandyParticle/plastic_bag_anim_f_sprite").gameObject.SetActive(true);
					Block._Block.Find("WireCandyParticle").gameObject.AddComponent<DeleteObject>().Delay= 0.7f;
					break;
				}
				case 42:
				{
					// Type 42 drops to 43 for 2000 points; type 44 makes the same change with no
					// score. Both call SpiderWebDestroy with 2, while the emptying steps call it
					// with 1. Each of these steps lowers jellyCounter.
					SpiderWebDestroy(Block,2);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 43;
					jellyCounter --;
					AddScore(2000 ,Block._Block.position , "-1" ,0);
					break;
				}
				case 43:
				{
					// The hint components exist only if an earlier step added them, so they are
					// checked before Destroy.
					if(Block._BlockInnerSprite.gameObject.GetComponent<jellyHintAnim>() != null)
					{
						Destroy(Block._BlockInnerSprite.gameObject.GetComponent<jellyHintAnim>());
						Destroy(Block._BlockInnerSprite.gameObject.GetComponent<Animator>());
					}
					// manage spider web animation controller
					SpiderWebDestroy(Block,1);
					Block._BlockInnerSprite.gameObject.SetActive(false);
					Block._BlockType = 46;
					jellyCounter --;
					AddScore(1000 ,Block._Block.position , "-1" ,0);
					break;
				}
				case 44:
				{
					SpiderWebDestroy(Block,2);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 43;
					jellyCounter --;
					break;
				}
				case 45:
				{
					if(Block._BlockInnerSprite.gameObject.GetComponent<jellyHintAnim>() != null)
					{
						Destroy(Block._BlockInnerSprite.gameObject.GetComponent<jellyHintAnim>());
						Destroy(Block._BlockInnerSprite.gameObject.GetComponent<Animator>());
					}
					// manage spider web animation controller
					SpiderWebDestroy(Block,1);
					Block._BlockInnerSprite.gameObject.SetActive(false);
					Block._BlockType = 46;
					jellyCounter --;
					AddScore(1000 ,Block._Block.position , "-1" ,0);
					break;
				}
				case 46:
				{
					break;
				}
				case 47:
				{
					Block._BlockType = 46;
					break;
				}
		
				case 52:
				{
					// ParachuteCollect2Sound lets this sound play only while it is under 1, so at
					// most once. Type 53 shares the same guard.
					parachuteCounter ++;
					
					if(ParachuteCollect2Sound < 1)
					{
						ParachuteCollect2Sound ++;
						//Play Parachute collect audio
						StartCoroutine(PlayClip(GamePlaySounds.instance.Cookieman2Sound, 0));
					}
					
					Destroy(Block._BlockOuterSprite.transform.Find("cloudLayer").gameObject);
					
					Block._BlockOuterSprite.gameObject.SetActive(false);
					
					Transform particle1 = ParticleSpawner.ParticlePool.Spawn("cookieman_wrapper");
					particle1.position = new Vector3(Block._Block.position.x , Block._Block.transform.position.y , Block._Block.transform.position.z - 1.1f);

					AddScore(500 ,new Vector3() , "-1" ,0);
					
					// After CollectGummyRabbit, SetBlockType decides the block's next type; this
					// case does not set it.
					CollectGummyRabbit(Block);
					
					SetBlockType(Block);
					
					break;
				}
				case 53:
				{
					// Type 53 shows the "cloud1" layer sprite and becomes 52; type 54 shows
					// "cloud2" and becomes 53. Both count a broken layer in popsicleLayersBroken.
					tk2dSprite cloudSprite1	= Block._BlockOuterSprite.transform.Find("cloudLayer").GetComponent<tk2dSprite>();
					cloudSprite1.SetSprite("cloud1");
					
					if(ParachuteCollect2Sound < 1)
					{
						ParachuteCollect2Sound ++;
						//Play Parachute collect audio
						StartCoroutine(PlayClip(GamePlaySounds.instance.Cookieman2Sound , 0));
					}
				
					
					Transform particle2 = ParticleSpawner.ParticlePool.Spawn("cookieman_wrapper_small");
					particle2.transform.position = new Vector3(Block._Block.transform.position.x , Block._Block.transform.position.y , Block._Block.transform.position.z - 1.1f);
					
					Block._BlockType = 52;
					AddScore(300 ,new Vector3() , "-1" ,0);
					popsicleLayersBroken++;
					break;
				}
				case 54:
				{
					tk2dSprite cloudSprite2	= Block._BlockOuterSprite.transform.Find("cloudLayer").GetComponent<tk2dSprite>();
					cloudSprite2.SetSprite("cloud2");
					if(ParachuteCollect1Sound < 1)
					{
						ParachuteCollect1Sound ++;
						//Play Parachute collect audio
						StartCoroutine(PlayClip(GamePlaySounds.instance.Cookieman1Sound , 0));
					}
					
					
					Transform particle3 = ParticleSpawner.ParticlePool.Spawn("cookieman_metal_wrapper");
					particle3.transform.position = new Vector3(Block._Block.transform.position.x , Block._Block.transform.position.y , Block._Block.transform.position.z - 1.1f);
					
					Block._BlockType = 53;
					AddScore(200 ,new Vector3() , "-1" ,0);
					popsicleLayersBroken++;
					break;
				}
				case 55:
				{
					// bossBoxCounter rises on both hits. BossBoxDestroyCall gets true only on the
					// final hit, from 55 to 46.
					bossBoxCounter ++;
					preDowngradedBlocks.Add(Block);
					Block._BlockType = 46;
					BossBoxDestroyCall(Block , true);
					break;
				}
				case 56:
				{
					bossBoxCounter ++;
					Block._BlockType = 55;
					BossBoxDestroyCall(Block , false);
					break;
				}
				case 57:
				{
					// The tag holds the remaining layers. The particle name is picked before the
					// decrement: 5 or 4 gives "rock_candy_5_layer_4&5", 3 or 2 gives
					// "rock_candy_5_layer_big", and anything else gives the plain name.
					int LayerFlag = int.Parse(Block._BlockOuterSprite.tag);
					string PartnerAnim = "rock_candy_5_layer";

					if(LayerFlag == 5 || LayerFlag == 4)
					{
						PartnerAnim = "rock_candy_5_layer_4&5";
					}else if(LayerFlag == 3 || LayerFlag == 2)
					{
						PartnerAnim = "rock_candy_5_layer_big";
					}

					LayerFlag--;

					
					// Score is 750 outside a swap, where the block is cleared at once, and 100 per
					// layer on a swap.
					if(!fromSwap)
						AddScore(750 ,new Vector3() , "-1" ,0);
					else 
						AddScore(100 ,new Vector3() , "-1" ,0);

					// On a swap with layers left, the block stays type 57 and shows "layer_" plus
					// the new count. For example, tag "3" becomes 2, plays RockCandyBreak2, and
					// shows "layer_2". Otherwise every remaining layer is cleared and the candy is
					// revealed.
					if(LayerFlag > 0 && fromSwap)
					{
						if(LayerFlag == 4 || LayerFlag == 3)
						{
							StartCoroutine(PlayClip(GamePlaySounds.instance.RockCandyBreak1 , 0));
						}else if(LayerFlag == 2 || LayerFlag ==1)
						{
							StartCoroutine(PlayClip(GamePlaySounds.instance.RockCandyBreak2 , 0));
						}
									

						if(Block._BlockOuterSprite.transform.Find("layer_shine") != null)
						{
							Destroy(Block._BlockOuterSprite.transform.Find("layer_shine").gameObject);
						}
						
						Block._BlockOuterSprite.tag = LayerFlag.ToString();
						Block._BlockType = 57;
						Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("layer_" + Block._BlockOuterSprite.tag);

						iTween.PunchScale(Block._BlockOuterSprite.gameObject,iTween.Hash("x", 0.35f, "y", 0.35f,"delay", TimeDecreaseFactor * 0.5f,"time", TimeDecreaseFactor * 0.5f ,"isLocal", true));
					}
					else if(LayerFlag <= 0 || !fromSwap)
					{
						StartCoroutine(PlayClip(GamePlaySounds.instance.RockCandyBreak3 , 0));

						if(Block._BlockOuterSprite.transform.Find("layer_shine") != null)
						{
							Destroy(Block._BlockOuterSprite.transform.Find("layer_shine").gameObject);
						}
						
						preDowngradedBlocks.Add(Block);
						Block._BlockOuterSprite.gameObject.SetActive(false);
						Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
						Block._BlockOuterSprite.tag = "Untagged";
						Block._BlockType = 46;

						if(Block._Candy != null)
						{
							Block._Candy.SetActive(true);
						}
					}
					


					// The particle spawns in both branches, 2.9 units toward the camera.
					Transform particle6 = ParticleSpawner.ParticlePool.Spawn(PartnerAnim);
					particle6.transform.position = new Vector3(Block._Block.position.x , Block._Block.position.y , Block._Block.position.z - 2.9f);
					
					break;
				}
				case 91:
				{
					// CageBreakSound lets the cage sound play only while it is under 2, so at most
					// once, on its first increment.
					CageBreakSound ++;
					preDowngradedBlocks.Add(Block);
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
					Block._BlockType = 46;
					
					if(!fromSwap)
						AddScore(500 ,new Vector3() , "-1" ,0);
					else 
						AddScore(300 ,new Vector3() , "-1" ,0);
					
					
					if(Block._Candy != null)
					{
						GameObject candy =  Block._Candy;
						Vector3 scl = candy.transform.localPosition;
						candy.transform.localPosition = new Vector3(scl.x , scl.y , 0);
						candy.transform.localScale = new Vector3(1,1,1);
						candy.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
						
						if(candy.tag == "3")
						{
							candy.transform.Find("soda idle").GetChild(0).GetChild(0).gameObject.SetActive(true);
							candy.transform.Find("soda idle").GetChild(0).GetComponent<Animator>().enabled = true;
						}
						else if(candy.tag == "4" || candy.tag == "1" || candy.tag == "2" || candy.tag == "37" || candy.tag == "38")
						{
							candy.transform.Find("soda idle").gameObject.SetActive(true);
						}
					}
					
					//Play Cage break sound
					if(CageBreakSound < 2)
						StartCoroutine(PlayClip(GamePlaySounds.instance.CageBreak , 0));
					
					// Types 91, 92 and 93 all remove the outer sprite, reset the candy the same
					// way as types 39 to 41, and play "wrapper_2_blast" five units toward the
					// camera.
					GameObject gb = ParticleSpawner.ParticlePool.Spawn("wrapper_2_blast").gameObject;
					gb.transform.position = new Vector3(Block._Block.position.x , Block._Block.position.y , Block._Block.position.z - 5f);
					break;
				}
				case 93:
				{
					preDowngradedBlocks.Add(Block);
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockInnerSprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = GamePlayUI.instance.jellyAnimationCloud3;
					Block._BlockInnerSprite.gameObject.AddComponent<jellyHintAnim>();
					Block._BlockType = 42;

					if(!fromSwap)
						AddScore(500 ,new Vector3() , "-1" ,0);
					else 
						AddScore(300 ,new Vector3() , "-1" ,0);


					if(Block._Candy != null)
					{
						GameObject candy =  Block._Candy;
						
						Vector3 scl = candy.transform.localPosition;
						candy.transform.localPosition = new Vector3(scl.x , scl.y , 0);
						candy.transform.localScale = new Vector3(1,1,1);
						candy.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
						
						if(candy.tag == "3")
						{
							candy.transform.Find("soda idle").GetChild(0).GetChild(0).gameObject.SetActive(true);
							candy.transform.Find("soda idle").GetChild(0).GetComponent<Animator>().enabled = true;
						}
						else if(candy.tag == "4" || candy.tag == "1" || candy.tag == "2" || candy.tag == "37" || candy.tag == "38")
						{
							candy.transform.Find("soda idle").gameObject.SetActive(true);
						}
					}

					GameObject gb = ParticleSpawner.ParticlePool.Spawn("wrapper_2_blast").gameObject;
					gb.transform.position = new Vector3(Block._Block.position.x , Block._Block.position.y , Block._Block.position.z - 5f);
					break;
				}
				case 92:
				{
					preDowngradedBlocks.Add(Block);
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockInnerSprite.gameObject.AddComponent<Animator>().runtimeAnimatorController = GamePlayUI.instance.jellyAnimationCloud3;
					Block._BlockInnerSprite.gameObject.AddComponent<jellyHintAnim>();
					Block._BlockType = 43;

					if(!fromSwap)
						AddScore(500 ,new Vector3() , "-1" ,0);
					else 
						AddScore(300 ,new Vector3() , "-1" ,0);

					if(Block._Candy != null)
					{
						GameObject candy =  Block._Candy;
						
						Vector3 scl = candy.transform.localPosition;
						candy.transform.localPosition = new Vector3(scl.x , scl.y , 0);
						candy.transform.localScale = new Vector3(1,1,1);
						candy.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
						
						if(candy.tag == "3")
						{
							candy.transform.Find("soda idle").GetChild(0).GetChild(0).gameObject.SetActive(true);
							candy.transform.Find("soda idle").GetChild(0).GetComponent<Animator>().enabled = true;
						}
						else if(candy.tag == "4" || candy.tag == "1" || candy.tag == "2" || candy.tag == "37" || candy.tag == "38")
						{
							candy.transform.Find("soda idle").gameObject.SetActive(true);
						}
					}
					

					GameObject gb = ParticleSpawner.ParticlePool.Spawn("wrapper_2_blast").gameObject;
					gb.transform.position = new Vector3(Block._Block.position.x , Block._Block.position.y , Block._Block.position.z - 5f);
					break;
				}
				}
				
				// The && binds tighter than ||, so this tests types 39 to 51 or 91 to 93 after the
				// switch. A tag "13" candy on such a block is added to colorBlastContainer once.
				if(Block._BlockType > 38 && Block._BlockType < 52 || Block._BlockType == Mathf.Clamp( Block._BlockType , 91 , 93))
					if(Block._Candy   != null && Block._Candy.tag == "13" && !colorBlastContainer.Contains(Block._Candy))
						colorBlastContainer.Add(Block._Candy);
				
				
				// A block left in types 42 to 51 is recorded once in affectedBlockTemp, and its
				// column once in affectedColumns.
				if(Block._BlockType > 41 && Block._BlockType < 52)
				{
					if(!affectedBlockTemp.Contains(Block))
						affectedBlockTemp.Add(Block);
					if(!affectedColumns.Contains(Block._ColumnID))
						affectedColumns.Add(Block._ColumnID);
				}
			}
		}
	}
}
