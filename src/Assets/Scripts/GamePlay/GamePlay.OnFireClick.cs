using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DigitalRuby.ThunderAndLightning;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using Random=UnityEngine.Random;

public partial class GamePlay : MonoBehaviour
{
	public IEnumerator onFireClick(bool onFireBoostScreen = false)
	{
		onfirechangesboardFlag = false;

		if (onFireCounter >= barFillValue || onFireBoostScreen)
		{
			if (!gameOver && !gameComplete && !onFireClickFlag)
			{
				onFireClickFlag = true;
				//time for the onfire button to get full
				yield return new WaitForSeconds(1.1f * GamePlay.TimeDecreaseFactor);
				MoldJellySoundFlag = true;

				StartCoroutine(PlayClip(GamePlaySounds.instance.BarButtonFullVoice, 0.0f));
				//I= make the onfire instance count to zero when we are clicking on the onfire button
				onFireCounter = 0;


				if (onFireBoostScreen)
				{
					onFireBoostScreenFlag = true;
				}

				//we dont have to do the heavt lifting in this stage
				onFireBoostScreen = false;

				//for the level 18 where there are some moles creation
				if (UserProfile.CurrentLevel == 17 && BossOnfireHelpflag && totalBoss > 0)
				{
					BossOnfireHelpflag = false;

					//if we dont wont the help no more for the chocolte helmet
					helpMatchPowerCombFlag = false;

					//the help section is open now
					GamePlayUI.instance.isHelpOnScreen = true;

					//the magic swapping is stopped here as well
					InputController.Instance.DisableInputForDelay(0.5f);

					helpMatchBossStage = 1; //making it start so that we can read further stages on
					helpLevel = true;

					//the error handler in the if condition for the help level true
					this.gameObject.transform.gameObject.AddComponent<HelpMatchBossOnfire>();
					yield return this.gameObject.transform.GetComponent<HelpMatchBossOnfire>().StartCoroutine("Start3");

				}

				//blast effect upon clicking on the onfire before the main effect orr the string makrr gfprthe output
				var boss_onfire_blast = ParticleSpawner.ParticlePool.Spawn("boss_onfire_blast");
				boss_onfire_blast.localPosition = new Vector3(GamePlayUI.instance.onFireContainer.Find("img-score-back/boss_onfire" + totalBoss).position.x, GamePlayUI.instance.onFireContainer.Find("img-score-back/boss_onfire" + totalBoss).position.y, -6.0f);

				//make the onfire scenario zero as we are clicking on the onfire , hence consuming the match making facility of the onfire magic
				var pBar = GamePlayUI.instance.onFireContainer.Find("img-score-back/Onfire-Bar").Find("barfill").GetComponent<Image>();
				var lastFillamount = pBar.fillAmount;
				iTween.ValueTo(this.gameObject, iTween.Hash("from", lastFillamount, "to", (float)0, "time", 0.7f * GamePlay.TimeDecreaseFactor, "easetype", "linear", "onupdate", "updateOnfireBar", "onupdatetarget", this.gameObject));





				//for the zero magic scenario that is for boss
				if (totalBoss > 0)
				{

					if (Boss1AnimationController.instance != null)
						Boss1AnimationController.instance.BossThunderShock();

					if (Boss2AnimationController.instance != null)
						Boss2AnimationController.instance.BossThunderShock();

					if (Boss3AnimationController.instance != null)
						Boss3AnimationController.instance.BossThunderShock();



					GameObject shockWave = null;
					shockWave = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/ShockWave"));
					shockWave.GetComponent<ParticleRenderer>().sortingOrder = 3;

					shockWave.transform.SetParent(GamePlayUI.instance.onFireContainer.Find("img-score-back/boss_onfire" + totalBoss).parent);

					//for the both in case
					if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
					{ shockWave.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0f); }
					else
					{ shockWave.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -300f); }

					var lb = shockWave.GetComponent<LightningBolt>();
					lb.target = GamePlayUI.instance.BossCharacter.transform;
					lb.targetPosition = new Vector3(GamePlayUI.instance.BossCharacter.transform.position.x, (GamePlayUI.instance.BossCharacter.transform.position.y + 1), GamePlayUI.instance.BossCharacter.transform.position.z);
					lb.enabled = true;


					AddScore(2000, new Vector3(), "-1");

					StartCoroutine(PlayClip(GamePlaySounds.instance.OnFireSparkBoss, 0.0f));
					StartCoroutine(PlayClip(GamePlaySounds.instance.BossShockedSound, 0.0f));
					var boss_onfire_shock = ParticleSpawner.ParticlePool.Spawn("boss_onfire_shock");
					boss_onfire_shock.localPosition = new Vector3(GamePlayUI.instance.BossCharacter.transform.position.x, (GamePlayUI.instance.BossCharacter.transform.position.y + 1), -6.0f);
					boss_onfire_shock.localScale = Vector3.one;

					StartCoroutine(reduceMoleHealth(Random.Range(5, 8), 0.0f));
					yield return new WaitForSeconds(1.1f * GamePlay.TimeDecreaseFactor);
				}
				//this is a candy matching program where in lvel 21 , like onfire magic can be merged twioce and so on
				else if (EdgeBlocks.Count > 0)
				{

					//cant ues the pause button here
					GamePlayUI.instance.HidePauseButton();


					//for storing the value for the emthing process via the list
					List<int> r_No = new List<int>();

					//the overall point to point magic formation flow where zero blocks are selected
					//using the random system
					for (int yagoo = 0; yagoo < 2; yagoo++)
					{
						//so that we can revert the changes , when we done the mathicn
						//making the empty edge block zero for the new taping of the onfire
						emtyEdgeBlock.Clear();

						//mutate all the blocls where power cants candies attributes have already been mutateed
						UpgradeSelectedBlocks(true);
						TotalEdgeBlocks.Clear();

						//the id of the previous match block
						int PreEdgeBlockID = -1;

						//find the location of the previous match block
						PreEdgeBlockID = EdgeBlocks.FindIndex(o => o == PreEdgeBlock);
						PreEdgeBlockID = (PreEdgeBlockID == -1) ? PreEdgeBlockID : PreEdgeBlockID + 1;

						//expectation is to get two edge blocks
						int TotalEdgeBlocksCount = 1;


						//disbursing the edge matching list from the caseID via the string splitting program
						if (MultiBoardMatchProbForEdgeBlocks != string.Empty && MultiBoardMatchProbForEdgeBlocks.Length > 0)
						{
							MatchProbForEdgeBlocks = MultiBoardMatchProbForEdgeBlocks.Split('|').ToList();
						}



						//after leveliua 21 we come here
						//because for special cased we are showing the predefined point to point magic onfire matching code
						if (!MatchProbForEdgeBlocksRandom)
						{
							if (PreEdgeBlockList.Count == 0)
							//I mean for each operation copy the string once
							{
								PreEdgeBlockList = MatchProbForEdgeBlocks[GamePlayUI.instance.CurrentBoard - 1].Split(',').ToList();
							}

							var VALUE = PreEdgeBlockList[0].Split('_');

							//there is no edge blocs in the list now
							if (EdgeMatchBlocks.Count == 0)
							{
								TotalEdgeBlocks.Add(EdgeBlocks[int.Parse(VALUE[0]) - 1]);
							}

							//the adge blocs are being
							else if (EdgeMatchBlocks.Count == 1)
							{
								TotalEdgeBlocks.Add(EdgeBlocks[int.Parse(VALUE[1]) - 1]);

								//making the program progressiive on&
								PreEdgeBlockList.RemoveAt(0);
							}

							//end program for the edge blocls matching hurerisice
							TotalEdgeBlocksCount = 0;

						}//check proiriya candy program again on its two combinations
						//considering the previous match blocks comination
						else if (PreEdgeBlockID != -1 && MatchProbForEdgeBlocks.Count > 0 && MatchProbForEdgeBlocks[GamePlayUI.instance.CurrentBoard - 1] != string.Empty && MatchProbForEdgeBlocks[GamePlayUI.instance.CurrentBoard - 1].Length > 0)
						{


							MatchProbForEdgeBlocks[GamePlayUI.instance.CurrentBoard - 1].Split(',').ToList().ForEach((delegate (string o)
							{
							//disbursing the edge candy pattern
							var VALUE = o.Split('_');

								if (VALUE[0] == PreEdgeBlockID + string.Empty)
								{
									TotalEdgeBlocks.Add(EdgeBlocks[int.Parse(VALUE[1]) - 1]);
								}

								else if (VALUE[1] == PreEdgeBlockID + string.Empty)
								{
									TotalEdgeBlocks.Add(EdgeBlocks[int.Parse(VALUE[0]) - 1]);
								}

								//end the edge matching order thing
								TotalEdgeBlocksCount = 0;
							}));

						}//cross check the random functionality of the edge blockcandy matching system 
						else
						{
							TotalEdgeBlocks = EdgeBlocks.FindAll(o => o._RowID >= (GamePlayUI.instance.CurrentBoard - 1) * 9 && o._RowID <= TotalRowCount - 1 + ((GamePlayUI.instance.CurrentBoard - 1) * 9)).ToList();
						}//ends herererere











						//for all the possibilities we must have a total of 2 blocks in the egde and on the previous blocka as well
						if (TotalEdgeBlocks.Count > TotalEdgeBlocksCount)
						{
							//as of this time the count of the list is subjected to zero and is processed further
							r_No.Add(-1);


							//shuffle and take two blocks from the egde blocks list
							ShuffleGenericList(TotalEdgeBlocks);
							for (int p = 0; p < TotalEdgeBlocks.Count; p++)
							{
								r_No[r_No.Count - 1] = p;
								BlockManager random = TotalEdgeBlocks[p];



								//making and empty rescue package
								if (!EdgeMatchBlocks.Contains(random))
								{
									if (random._RowID != ((GamePlayUI.instance.CurrentBoard - 1) * 9) && random._ColumnID != 0 && random._RowID != TotalRowCount - 1 + ((GamePlayUI.instance.CurrentBoard - 1) * 9) - CurrentAddedSpaceRow && random._ColumnID != TotalColumnCount - 1 - CurrentAddedSpaceColumn)
									{
										List<BlockManager> friendsBlocks = new List<BlockManager>();

										random = checkEmtyBlock(random, ref friendsBlocks);
										if (random == null) random = TotalEdgeBlocks[p];
									}

									//until we are getting zero value dont pass the candy
									int previousEdgeCandyBlocks = EdgeMatchBlockPutted.Count;

									if (random._RowID == ((GamePlayUI.instance.CurrentBoard - 1) * 9))
									{
										if (random._ColumnID == 0 && (p < TotalEdgeBlocks.Count - 1))
										{
											if (!EdgeMatchBlockPutted.Contains(2))
											{
												EdgeMatchBlockPutted.Add(1);
											}
										}
										else
										{
											if (!EdgeMatchBlockPutted.Contains(1))
											{
												EdgeMatchBlockPutted.Add(1);
											}
										}
									}

									if (random._ColumnID == 0)
									{
										if (!EdgeMatchBlockPutted.Contains(2))
										{
											EdgeMatchBlockPutted.Add(2);
										}
									}

									if (random._RowID == TotalRowCount - 1 + ((GamePlayUI.instance.CurrentBoard - 1) * 9) - CurrentAddedSpaceRow)
									{
										if (!EdgeMatchBlockPutted.Contains(3))
										{
											EdgeMatchBlockPutted.Add(3);
										}
									}

									if (random._ColumnID == TotalColumnCount - 1 - CurrentAddedSpaceColumn)
									{
										if (!EdgeMatchBlockPutted.Contains(4))
										{
											EdgeMatchBlockPutted.Add(4);
										}
									}

									//if its done we make the zero becoming count and move forward
									if (previousEdgeCandyBlocks < EdgeMatchBlockPutted.Count)
									{
										r_No[r_No.Count - 1] = p;
										break;
									}

								}

								if ((TotalEdgeBlocks.Count == 2) && !EdgeMatchBlocks.Contains(random))
								{
									break;
								}

							}

							//now we do the move on the candy making process
							EdgeMatchBlocks.Add(TotalEdgeBlocks[r_No[r_No.Count - 1]]);
							TotalEdgeBlocks.Remove(TotalEdgeBlocks[r_No[r_No.Count - 1]]);

							//acquire the previous match block value for the previous add first time condition
							if (EdgeMatchBlocks.Count == 1)
							{
								PreEdgeBlock = EdgeMatchBlocks[0];
								continue;
							}
						}

						//now if we are available with two candies then move further and fo all the operations we did for the point to point operation
						if (EdgeMatchBlocks.Count == 2)
						{
							onfireStartForScore = true;

							//same procedure for the candy sparkle making
							GameObject shockWave = null;
							StartCoroutine(PlayClip(GamePlaySounds.instance.OnFireSparkFairy, 0.0f));
							shockWave = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/ShockWave"));
							shockWave.transform.SetParent(GamePlayUI.instance.onFireContainer.Find("img-score-back/boss_onfire" + totalBoss).parent);
							//in both case
							if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
							{ shockWave.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0f); }
							else
							{ shockWave.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -300f); }
							var lb = shockWave.GetComponent<LightningBolt>();

							//now the candy 1 sweet replacement magic program

							//reinstantuiated
							onfirecombined = null;
							onfirecombined = ParticleSpawner.ParticlePool.Spawn("onfirecombined");

							//setting to the parent
							onfirecombined.SetParent(EdgeMatchBlocks[0]._Block);
							onfirecombined.localPosition = new Vector3(0f, 0f, -6f);
							onfirecombined.localScale = new Vector3(1.2f, 1.2f, 1.2f);

							lb.target = EdgeMatchBlocks[0]._Block;
							lb.targetPosition = new Vector3(EdgeMatchBlocks[0]._Block.position.x, EdgeMatchBlocks[0]._Block.position.y, EdgeMatchBlocks[0]._Block.position.z);

							lb.enabled = true;

							//now the candy 2 sweet replacement magic program
							GameObject shockWave1 = null;
							StartCoroutine(PlayClip(GamePlaySounds.instance.OnFireSparkFairy, 0.0f));
							shockWave1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/ShockWave"));
							shockWave1.transform.SetParent(GamePlayUI.instance.onFireContainer.Find("img-score-back/boss_onfire" + totalBoss).parent);
							if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
							{ shockWave1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0f); }
							else
							{ shockWave1.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -300f); }
							var lb1 = shockWave1.GetComponent<LightningBolt>();


							//reinstantuiated
							onfirecombined1 = null;
							onfirecombined1 = ParticleSpawner.ParticlePool.Spawn("onfirecombined");

							//setting to the parent
							onfirecombined1.SetParent(EdgeMatchBlocks[1]._Block);
							onfirecombined1.localPosition = new Vector3(0f, 0f, -6f);
							onfirecombined1.localScale = new Vector3(1.2f, 1.2f, 1.2f);

							lb1.target = EdgeMatchBlocks[1]._Block;
							lb1.targetPosition = new Vector3(EdgeMatchBlocks[1]._Block.position.x, EdgeMatchBlocks[1]._Block.position.y, EdgeMatchBlocks[1]._Block.position.z);

							lb1.enabled = true;

							//no sound reqiored for the spark here and remaining things are scoring

							//this is how actiall fairy behaves on the onfire magic generalisation via two candies stage
							yield return new WaitForSeconds(0.35f * GamePlay.TimeDecreaseFactor);

							//if we are willing to show the magic then we should show before the edge programing or matching system for boss

							//had they should be parent to the uppper id blocks

							StartCoroutine(PlayClip(GamePlaySounds.instance.OnBoardMakePower, 0.0f));
							var boss_onfire_blast1 = ParticleSpawner.ParticlePool.Spawn("boss_onfire_blast_Candy");
							boss_onfire_blast1.localPosition = new Vector3(EdgeMatchBlocks[0]._Block.position.x, EdgeMatchBlocks[0]._Block.position.y, -6.0f);
							var boss_onfire_blast2 = ParticleSpawner.ParticlePool.Spawn("boss_onfire_blast_Candy");
							boss_onfire_blast2.localPosition = new Vector3(EdgeMatchBlocks[1]._Block.position.x, EdgeMatchBlocks[1]._Block.position.y, -6.0f);

							if (onfireElectricB == null)
							{


								onfireElectricB = (GameObject)Instantiate(Resources.Load("onfire electric B"));
								onfireElectricB.transform.localScale = transform.localScale;

								//糖果上面动画设置,同onFireClick
								onfireElectricB.transform.SetParent(EdgeMatchBlocks[0]._Block);
								onfireElectricB.transform.localPosition = new Vector3(0, 0, -2.0f);

								//糖果上面光线effect
								onfirePowerBlue = (GameObject)Instantiate(Resources.Load("onfire power-blue"));
								onfirePowerBlue.transform.localScale = transform.localScale;
								onfirePowerBlue.transform.SetParent(EdgeMatchBlocks[0]._Block);
								onfirePowerBlue.transform.localPosition = new Vector3(0, 0, 0.3f);

							}

							if (onfireElectricB1 == null)
							{
								onfireElectricB1 = (GameObject)Instantiate(Resources.Load("onfire electric B"));
								onfireElectricB1.transform.localScale = transform.localScale;

								//糖果上面动画设置,同onFireClick
								onfireElectricB1.transform.SetParent(EdgeMatchBlocks[1]._Block);
								onfireElectricB1.transform.localPosition = new Vector3(EdgeMatchBlocks[1]._Block.transform.position.x, EdgeMatchBlocks[1]._Block.transform.position.y, -2.0f);
								onfireElectricB1.transform.localPosition = new Vector3(0, 0, -2.0f);

								//糖果上面光线effect
								onfirePowerBlue1 = (GameObject)Instantiate(Resources.Load("onfire power-blue"));
								onfirePowerBlue1.transform.localScale = transform.localScale;
								onfirePowerBlue1.transform.SetParent(EdgeMatchBlocks[1]._Block);
								onfirePowerBlue1.transform.localPosition = new Vector3(0, 0, 0.3f);
							}



							PreEdgeBlock = null;
							AddScore(2500, new Vector3(), "-1");

							//the help system has arrived where we need to explain th candy sweetshop construction system
							//for onfire weened quick firarh
							if (helpMatchOnfireStage == 3 && GamePlayUI.instance.isHelpOnScreen)
							{
								GameObject lightningThunder = (GameObject)Instantiate(Resources.Load("LightningBoltSplinePrefab"));
								lightningThunder.name = "LightningBoltSplinePrefab";

								lstScriptForLightning = lightningThunder.GetComponent<LightningSplineScript>();
								//the list must be at zero value
								lstScriptForLightning.LightningPath.List.Clear();

								//add all the candies where have to create a vrighning
								lstScriptForLightning.LightningPath.List.Add(_BlockList[5][0]._Block.gameObject);
								lstScriptForLightning.LightningPath.List.Add(_BlockList[5][8]._Block.gameObject);

								//making the thunder make the effect
								lightningThunder.gameObject.SetActive(true);

								lstScriptForLightning.LightningPath.List.Add(_BlockList[8][8]._Block.gameObject);
								yield return new WaitForSeconds(0.01f * GamePlay.TimeDecreaseFactor);

								lstScriptForLightning.LightningPath.List.Add(_BlockList[8][0]._Block.gameObject);
								yield return new WaitForSeconds(0.01f * GamePlay.TimeDecreaseFactor);

								lstScriptForLightning.LightningPath.List.Add(_BlockList[5][0]._Block.gameObject);
								yield return new WaitForSeconds(0.1f * GamePlay.TimeDecreaseFactor);

								//now the help and the onfire explosion for the below created onfire combination
								yield return this.gameObject.transform.GetComponent<HelpMatchOnfire>().StartCoroutine("Start3");
								Destroy(lightningThunder);
							}

							//the magic setting of the blast based on the direction if slash come here
							//disbursing the magic formation for the onfire magic board also once it has been generated
							var block1RowId = int.Parse(EdgeMatchBlocks[0]._Block.name.Split('_')[0]);
							var block1ColumnId = int.Parse(EdgeMatchBlocks[0]._Block.name.Split('_')[1]);

							//the previous candies rows and columns
							var block2RowId = int.Parse(EdgeMatchBlocks[1]._Block.name.Split('_')[0]);
							var block2ColumnId = int.Parse(EdgeMatchBlocks[1]._Block.name.Split('_')[1]);

							//from candy 1 to candy 2 lying in the odd place among eacch othe rin magic corner sense
							//blast the area in a manner with the int index system
							BlockManager currSelectBlock = EdgeMatchBlocks[0];


							selectedBlocks.Clear();
							selectedBlocks.Add(EdgeMatchBlocks[0]);

							//start the program with the magic
							for (int l = 0; l < 9; l++)
							{

								block1RowId = int.Parse(currSelectBlock._Block.name.Split('_')[0]);
								block1ColumnId = int.Parse(currSelectBlock._Block.name.Split('_')[1]);

								if (block1RowId < block2RowId)
								{
									if (block1ColumnId < block2ColumnId)
									{
										selectedBlocks.Add(_BlockList[block1RowId + 1][block1ColumnId + 1]);
									}

									else if (block1ColumnId > block2ColumnId)
									{
										selectedBlocks.Add(_BlockList[block1RowId + 1][block1ColumnId - 1]);
									}

									else
									{
										selectedBlocks.Add(_BlockList[block1RowId + 1][block1ColumnId]);
									}
								}

								else if (block1RowId > block2RowId)
								{
									if (block1ColumnId < block2ColumnId)
									{
										selectedBlocks.Add(_BlockList[block1RowId - 1][block1ColumnId + 1]);
									}

									else if (block1ColumnId > block2ColumnId)
									{
										selectedBlocks.Add(_BlockList[block1RowId - 1][block1ColumnId - 1]);
									}

									else
									{
										selectedBlocks.Add(_BlockList[block1RowId - 1][block1ColumnId]);

									}
								}

								else
								{
									if (block1ColumnId < block2ColumnId)
									{
										selectedBlocks.Add(_BlockList[block1RowId][block1ColumnId + 1]);
									}

									else if (block1ColumnId > block2ColumnId)
									{
										selectedBlocks.Add(_BlockList[block1RowId][block1ColumnId - 1]);
									}


									else
									{
										if (!selectedBlocks.Contains(_BlockList[block1RowId][block1ColumnId]))
										{
											selectedBlocks.Add(_BlockList[block1RowId][block1ColumnId]);
										}
										break;
									}
								}

								//the current block for the next execution flow where there is no candy power or some magic candy hidden gems if already present
								currSelectBlock = selectedBlocks[selectedBlocks.Count - 1];

							}

							//making arrangements for destroying the above sweets if some space are there later
							LastCandyBlocks.Clear();
							isCandyPowerCaseBlock.Clear();

							//before blasting waiy a tad bit for the above output to show
							yield return new WaitForSeconds(0.7f * GamePlay.TimeDecreaseFactor);

							//blast the magic candies blasted areas but this time the area is disbursed for two candies 
							yield return StartCoroutine("onEdgeMatchBlast");

							//adding the two edge blocks at the end of the magic flow
							TotalEdgeBlocks.Add(EdgeMatchBlocks[0]);
							TotalEdgeBlocks.Add(EdgeMatchBlocks[1]);

							//we are changing the onfire color to white because we had blasted by the magic technique
							//in openFire magic code so, its necessary tp switch back to white color for hte zero value match number
							((tk2dSprite)EdgeMatchBlocks[0]._Block.Find("BgBox(Clone)").GetComponent<tk2dSprite>()).color = Color.white;
							((tk2dSprite)EdgeMatchBlocks[1]._Block.Find("BgBox(Clone)").GetComponent<tk2dSprite>()).color = Color.white;


							//now resetting the match candy magic edge block functions for the onfire button taping
							//for the next onfire magic arrival
							EdgeMatchBlocks.Clear();
							EdgeMatchBlockPutted.Clear();

							//for starting onFire score progression
							onfireStartForScore = false;


							yield return new WaitForSeconds(0.15f * GamePlay.TimeDecreaseFactor);


						}
					}
					GamePlayUI.instance.ShowPauseButton();
				}


				//hide the onfirebutton


				GamePlayUI.instance.onFireContainer.Find("img-score-back/boss_onfire" + totalBoss).gameObject.SetActive(false);


				GamePlayUI.instance.onFireContainer.Find("img-score-back").GetComponent<Animator>().SetBool("Indication", false);


				if (onFireBoostScreenFlag && bossNo == 0)
				{
					onFireBoostScreenFlag = false;
					InputController.Instance.EnableInput();
					MatchIndicator.instance.StartHint();
				}


				//100 percent passed this flow so that it does not come in the recurscial mechanism again
				onFireClickFlag = false;
			}


		}


	}
}
