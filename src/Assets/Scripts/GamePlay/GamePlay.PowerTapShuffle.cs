/*
 * Handles the power-up presentation for the board: moving candies during a shuffle, entering and
 * leaving the "tap to generate power" state, choosing shuffle candies that avoid ready-made lines,
 * and turning a candy into a surprise-power candy with a counter label.
 * startTapToGeneratePowerAnim and endTapToGeneratePowerAnim work as a pair. The first sets
 * isPowerInUse, disables candy Animators, starts looping iTween rotations and schedules
 * PlayPowerLoopMusic with Invoke. The second cancels that Invoke, re-enables the Animators, stops
 * the tweens and resets every panel slot. GetCandyForBlock records the candies it hands out in the
 * caller's matchedCandy list, so repeated calls with the same list never return the same index
 * twice.
 */
using System.Linq;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;

public partial class GamePlay : MonoBehaviour
{
	//To Move the gameobject shuffle animation

	private void MoveShuffleCandies(GameObject _Object, BlockManager targetBlock, float moveTime, float Delay, bool keepZzero = true)
	{
		// A null candy does nothing. The moveTime argument is replaced with 0.4, so every shuffle
		// move lasts (0.4 - 0.1) × TimeDecreaseFactor = 0.3 × TimeDecreaseFactor seconds, whatever
		// the caller passes.
		if (_Object != null) 
		{
			moveTime = 0.4f;
			Vector3 _Pos1 = _Object.transform.localPosition;
			Vector3 _Pos2 = targetBlock._Block.localPosition;
			
			// With keepZzero, start and target are both flattened to z = 0. The flattened start is
			// written back before the tween, so the candy snaps to that plane first and then moves
			// only in x and y.
			if (keepZzero) 
			{
				_Pos1 = new Vector3(_Pos1.x, _Pos1.y, 0);
				_Pos2 = new Vector3(_Pos2.x, _Pos2.y, 0);
			}
			
			_Object.transform.localPosition = _Pos1;
			if (Mathf.Abs(_Object.transform.position.x - _Pos2.x) < 0.3f) 
			{
				if (_Object.tag == "11")
				{
					// A linear tween in local space. The delay is scaled by TimeDecreaseFactor,
					// and candyLand is called on this GameObject when the tween completes.
					iTween.MoveTo(_Object, iTween.Hash("position", _Pos2, "easeType", iTween.EaseType.linear, "delay", TimeDecreaseFactor * Delay, "time", TimeDecreaseFactor * (moveTime - 0.1f), "isLocal", true, "oncompletetarget", gameObject, "oncomplete", "candyLand"));
				}
				else 
				{
					iTween.MoveTo(_Object, iTween.Hash("position", _Pos2, "easeType", iTween.EaseType.linear, "delay", TimeDecreaseFactor * Delay, "time", TimeDecreaseFactor * (moveTime - 0.1f), "isLocal", true, "oncompletetarget", gameObject, "oncomplete", "candyLand"));
				}
			}
			else 
			{
				if (_Object.tag == "11") 
				{
					iTween.MoveTo(_Object, iTween.Hash("position", _Pos2, "easeType", iTween.EaseType.linear, "delay", TimeDecreaseFactor * Delay, "time", TimeDecreaseFactor * (moveTime - 0.1f), "isLocal", true, "oncompletetarget", gameObject, "oncomplete", "candyLand"));
				}
				else 
				{
					iTween.MoveTo(_Object, iTween.Hash("position", _Pos2, "easeType", iTween.EaseType.linear, "delay", TimeDecreaseFactor * Delay, "time", TimeDecreaseFactor * (moveTime - 0.1f), "isLocal", true, "oncompletetarget", gameObject, "oncomplete", "candyLand"));
				}
			}
			
			// After the move is queued, the target block's type is remapped: 44 becomes 42, 45
			// becomes 43 and 47 becomes 46. Every other type is left unchanged.
			if(targetBlock._BlockType==44)
			{
				targetBlock._BlockType=42;
			}
			else if(targetBlock._BlockType==45)
			{
				targetBlock._BlockType=43;
			}
			else if(targetBlock._BlockType==47)
			{
				targetBlock._BlockType=46;
			}
		}
	}
	
	//This part handles the tap to proceed on power1etc. select panel
	public void startTapToGeneratePowerAnim(int mode)
	{
		// Fairy and Rabbit are alternatives, so only the first one found gets OnPowerClick. Cat is
		// checked on its own, and the bosses are found through their static instances rather than
		// through GamePlayUI.
		if (GamePlayUI.instance.FairyCharacter != null) 
		{
			FairyAnimationController.instance.OnPowerClick();
		}
		else if (GamePlayUI.instance.RabbitCharacter != null) 
		{
			RabbitAnimationController.instance.OnPowerClick();
		}
		if (GamePlayUI.instance.CatCharacter != null) 
		{
			CatAnimationController.instance.OnPowerClick();
		}

		if (Boss1AnimationController.instance != null) 
		{
			Boss1AnimationController.instance.OnPowerClick();
		}

		if (Boss2AnimationController.instance != null) 
		{
			Boss2AnimationController.instance.OnPowerClick();
		}

		if (Boss3AnimationController.instance != null) 
		{
			Boss3AnimationController.instance.OnPowerClick();
		}

		GamePlayUI.instance.HidePauseButton ();


		// isPowerInUse is read again in endTapToGeneratePowerAnim to decide whether the fairy
		// plays FairySelectCandyCompAnim.
		MatchIndicator.instance.StopHint ();
		GamePlayUI.instance.isPowerInUse = true;

		// Candy tags, parsed as ints, that each mode highlights: mode 1 uses powerPump, mode 2
		// uses powerLayer, and modes 3 and 4 use powerTelepop.
		List<int> powerPump = new List<int>() {0,1,2,3,4,8,20,37, 38};		
		List<int> powerLayer = new List<int>() {0,1,2,3,4,5,6,7,8,9,12,13,14,16,17,19,20,21,24,25,27,28,29,30,31,34,35,37,38,39};		
		List<int> powerTelepop = new List<int>() {0,29};
				 
		
		GamePlayUI.instance.Power_Active_Sky.SetActive(true);
		GameObject rayObject = null;
		
		// The mode decides which Power-N slot is drawn above the rest of the UI through
		// overrideSorting and gets its rays spinning. iTween RotateBy counts in full turns, so -5
		// over 10 × TimeDecreaseFactor seconds is five clockwise turns per loop. A mode outside
		// 1–4 highlights no slot.
		if (mode == 1) 
		{
			GamePlayUI.instance.PowerPanel.transform.Find("Power-1").GetComponent<Canvas>().overrideSorting = true;
			rayObject = GamePlayUI.instance.PowerPanel.transform.Find("Power-1").Find("Image-rays").gameObject;
			if (rayObject != null) 
			{
				rayObject.SetActive(true);
				
				iTween.RotateBy(rayObject, iTween.Hash("z", -5f, "time", TimeDecreaseFactor * 10f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.loop));
			}
		}
		else if (mode == 2) 
		{
			GamePlayUI.instance.PowerPanel.transform.Find("Power-2").GetComponent<Canvas>().overrideSorting = true;
			rayObject = GamePlayUI.instance.PowerPanel.transform.Find("Power-2").Find("Image-rays").gameObject;
			if (rayObject != null) 
			{
				rayObject.SetActive(true);
				
				iTween.RotateBy(rayObject, iTween.Hash("z", -5f, "time", TimeDecreaseFactor * 10f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.loop));
			}
		}
		else if (mode == 3) 
		{
			GamePlayUI.instance.PowerPanel.transform.Find("Power-3").GetComponent<Canvas>().overrideSorting = true;
			rayObject = GamePlayUI.instance.PowerPanel.transform.Find("Power-3").Find("Image-rays").gameObject;
			if (rayObject != null) 
			{
				rayObject.SetActive(true);
				
				iTween.RotateBy(rayObject, iTween.Hash("z", -5f, "time", TimeDecreaseFactor * 10f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.loop));
			}
		}
		else if (mode == 4) 
		{
			GamePlayUI.instance.PowerPanel.transform.Find("Power-4").GetComponent<Canvas>().overrideSorting = true;
			rayObject = GamePlayUI.instance.PowerPanel.transform.Find("Power-4").Find("Image-rays").gameObject;
			if (rayObject != null) 
			{
				rayObject.SetActive(true);
				iTween.RotateBy(rayObject, iTween.Hash("z", -5f, "time", TimeDecreaseFactor * 10f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.loop));
			}
		}
		
		// Only blocks with _BlockType 42 to 51 whose candy tag is in the mode's list are marked.
		// int.Parse throws a FormatException on a non-numeric tag.
		foreach(BlockManager item in totalUsebleBlockList)
		{
			if(item!=null && item._Candy != null)
			{
				if (mode == 1) 
				{
					if(item != null && item._BlockType >41 && item._BlockType < 52 && item._Candy!=null && powerPump.Contains(int.Parse(item._Candy.tag)))
					{
						// The candy is tilted to 9° and its Animator is disabled so the Animator
						// does not overwrite the rotation. It then ping-pongs by -0.05 turn (18°)
						// every 0.2 × TimeDecreaseFactor seconds, which gives a wobble.
						item._Candy.transform.localEulerAngles = new Vector3(0, 0, 9f);
						
						Animator animator = item._Candy.GetComponent<Animator>();
						animator.enabled = false;
						
						iTween.RotateBy(item._Candy, iTween.Hash("z", -0.05f, "time", TimeDecreaseFactor * 0.2f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
					}
				}
				else if (mode == 2) 
				{
					if(item != null && item._BlockType >41 && item._BlockType < 52 && item._Candy!=null && powerLayer.Contains(int.Parse(item._Candy.tag)))
					{
						if(item != null && item._BlockType >41 && item._BlockType < 52 && item._Candy!=null && powerLayer.Contains(int.Parse(item._Candy.tag)))
						{
							item._Candy.transform.localEulerAngles = new Vector3(0, 0, 9f);
							
							// In mode 2 only, the collider on the block itself is enabled as well
							// as the candy being wobbled.
							PolygonCollider2D col = item._Block.GetComponent<PolygonCollider2D>();
							col.enabled = true;
							
							Animator animator = item._Candy.GetComponent<Animator>();
							animator.enabled = false;
							
							iTween.RotateBy(item._Candy, iTween.Hash("z", -0.05f, "time", TimeDecreaseFactor * 0.2f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
						}
					}
				}
				else if (mode == 3 || mode == 4)
				{
					if(item != null && item._BlockType >41 && item._BlockType < 52 && item._Candy!=null && powerTelepop.Contains(int.Parse(item._Candy.tag)))
					{
						item._Candy.transform.localEulerAngles = new Vector3(0, 0, 9f);

						Animator animator = item._Candy.GetComponent<Animator>();
						animator.enabled = false;

						iTween.RotateBy(item._Candy, iTween.Hash("z", -0.05f, "time", TimeDecreaseFactor * 0.2f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
					}
				}
			}
		}
		
		// The dark overlay is placed at z 0.21 and faded in. endTapToGeneratePowerAnim fades it
		// back out.
		GamePlayUI.instance.BlackBG.transform.localPosition = new Vector3(0, 0, 0.21f);
		GamePlayUI.instance.BlackBG.FadeInAlpha(0.3f, 0.7f);
		
		// The power intro clip plays once while its volume ramps from 0.3 to 1 over 2.5 ×
		// TimeDecreaseFactor seconds. PlayPowerLoopMusic is scheduled for when the clip should
		// end, using the clip length scaled by TimeDecreaseFactor.
		if(AudioManager.isMusicEnabled)
		{
			GamePlayUI.instance.gameplayBG.clip = GamePlaySounds.instance.powerBgSound1;
			iTween.AudioFrom(GamePlayUI.instance.gameObject, iTween.Hash("audiosource", GamePlayUI.instance.gameplayBG, "volume", 0.3f, "time", TimeDecreaseFactor * 2.5f, "easetype", iTween.EaseType.linear));
			iTween.AudioTo(GamePlayUI.instance.gameObject, iTween.Hash("audiosource", GamePlayUI.instance.gameplayBG, "volume", 1f, "time", TimeDecreaseFactor * 2.5f, "easetype", iTween.EaseType.linear));
			
			GamePlayUI.instance.gameplayBG.Play();
			GamePlayUI.instance.gameplayBG.loop = false;
			
			Invoke("PlayPowerLoopMusic", TimeDecreaseFactor * GamePlaySounds.instance.powerBgSound1.length);
		}
	}
	/// <summary>
	/// Music is checked again here because the setting can change during the Invoke delay. The
	/// second power clip then loops until endTapToGeneratePowerAnim swaps the clip.
	/// </summary>
	void PlayPowerLoopMusic()
	{
		if(AudioManager.isMusicEnabled)
		{
			GamePlayUI.instance.gameplayBG.clip = GamePlaySounds.instance.powerBgSound2;
			GamePlayUI.instance.gameplayBG.Play();
			
			GamePlayUI.instance.gameplayBG.loop = true;
		}
	}
	//Here is a Functions to hide tap to proceed behevior
	public void endTapToGeneratePowerAnim()
	{
		// Mirrors the character calls in startTapToGeneratePowerAnim, with OnPowerComplete in
		// place of OnPowerClick.
		if (GamePlayUI.instance.FairyCharacter != null) 
		{
			FairyAnimationController.instance.OnPowerComplete();
		}else if (GamePlayUI.instance.RabbitCharacter != null) 
		{
			RabbitAnimationController.instance.OnPowerComplete();
		}
		if(GamePlayUI.instance.CatCharacter != null)
		{
			CatAnimationController.instance.OnPowerComplete();
		}

		if (Boss1AnimationController.instance != null) 
		{
			Boss1AnimationController.instance.OnPowerComplete();
		}

		if (Boss2AnimationController.instance != null) 
		{
			Boss2AnimationController.instance.OnPowerComplete();
		}

		if (Boss3AnimationController.instance != null) 
		{
			Boss3AnimationController.instance.OnPowerComplete();
		}

		// The pause button stays hidden only when help is on screen and the level is 7 or 17. In
		// every other case it is shown again.
		if (!GamePlayUI.instance.isHelpOnScreen || (UserProfile.CurrentLevel != 17 && UserProfile.CurrentLevel != 7)) 
		{
			GamePlayUI.instance.ShowPauseButton ();
		}
		if (FairyAnimationController.instance != null && !GamePlayUI.instance.isPowerInUse) 
		{
			FairyAnimationController.instance.FairySelectCandyCompAnim ();
		}
		
		if(AudioManager.isMusicEnabled)
		{
			// Cancelling first stops a pending PlayPowerLoopMusic from switching back to power
			// music after the power has ended. Boss levels get BossBgSound and all other levels
			// get GameplayBgSound, with the same 0.3-to-1 volume ramp as the start.
			CancelInvoke("PlayPowerLoopMusic");
			if(GamePlayUI.instance.BossCharacter != null)
			{
				GamePlayUI.instance.gameplayBG.clip = GamePlaySounds.instance.BossBgSound;
				GamePlayUI.instance.gameplayBG.PlayDelayed(1f);
			}
			else
			{
				GamePlayUI.instance.gameplayBG.clip = GamePlaySounds.instance.GameplayBgSound;
			}
			
			iTween.AudioFrom(GamePlayUI.instance.gameObject, iTween.Hash("audiosource", GamePlayUI.instance.gameplayBG, "volume", 0.3f, "time", TimeDecreaseFactor * 2.5f, "easetype", iTween.EaseType.linear));
			iTween.AudioTo(GamePlayUI.instance.gameObject, iTween.Hash("audiosource", GamePlayUI.instance.gameplayBG, "volume", 1f, "time", TimeDecreaseFactor * 2.5f, "easetype", iTween.EaseType.linear));
			
			GamePlayUI.instance.gameplayBG.loop = true;
			GamePlayUI.instance.gameplayBG.Play();
		}
		
		GamePlayUI.instance.Power_Active_Sky.SetActive(false);
		
		// Every candy on a block of type 42 to 51 is restored, whichever mode marked it. The
		// Animator is re-enabled, all iTweens on the candy are stopped, and rotation, scale and an
		// opaque white tint are reset.
		foreach(BlockManager item in totalUsebleBlockList)
		{
			if(item != null && item._BlockType >41 && item._BlockType < 52 && item._Candy!=null)
			{
				Animator animator = item._Candy.GetComponent<Animator>();
				animator.enabled = true;
				
				iTween.Stop(item._Candy);
				item._Candy.transform.localEulerAngles = Vector3.zero;
				
				item._Candy.transform.localScale = Vector3.one;
				item._Candy.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
			}
		}

		GamePlayUI.instance.BlackBG.FadeOutAlpha(0.3f, 0f);
		
		// All four slots are reset regardless of the mode that was used, so this method does not
		// need to know the mode.
		GamePlayUI.instance.PowerPanel.transform.Find("Power-1").GetComponent<Canvas>().overrideSorting = false;
		GameObject rayObject = GamePlayUI.instance.PowerPanel.transform.Find("Power-1").Find("Image-rays").gameObject;
		if (rayObject != null) 
		{
			rayObject.SetActive(false);
			iTween.Stop(rayObject);
		}
		
		GamePlayUI.instance.PowerPanel.transform.Find("Power-2").GetComponent<Canvas>().overrideSorting = false;
		rayObject = GamePlayUI.instance.PowerPanel.transform.Find("Power-2").Find("Image-rays").gameObject;
		if (rayObject != null) 
		{
			rayObject.SetActive(false);
			iTween.Stop(rayObject);
		}
		
		GamePlayUI.instance.PowerPanel.transform.Find("Power-3").GetComponent<Canvas>().overrideSorting = false;
		rayObject = GamePlayUI.instance.PowerPanel.transform.Find("Power-3").Find("Image-rays").gameObject;
		if (rayObject != null) 
		{
			rayObject.SetActive(false);
			iTween.Stop(rayObject);
		}
		
		GamePlayUI.instance.PowerPanel.transform.Find("Power-4").GetComponent<Canvas>().overrideSorting = false;
		rayObject = GamePlayUI.instance.PowerPanel.transform.Find("Power-4").Find("Image-rays").gameObject;
		if (rayObject != null) 
		{
			rayObject.SetActive(false);
			iTween.Stop(rayObject);
		}
	}
	
	/// <summary>
	/// Returns the button's "backLite" effect to the particle pool and re-parents it under the
	/// ParticleSpawner object. The whole button hierarchy is then moved to BackgroundLayer.
	/// </summary>
	public void endPowerBtnAnim(GameObject power)
	{
		if (power.transform.Find ("backLite") != null) 
		{
			Transform vfx = power.transform.Find ("backLite");
			
			ParticleSpawner.ParticlePool.Despawn (vfx);
			vfx.SetParent (GameObject.Find ("ParticleSpawner").transform);
		}
		
		power.SetLayerRecursively (LayerMask.NameToLayer ("BackgroundLayer"));
	}
	
	/// <summary>
	/// Returns the first candy not yet listed in matchedCandy that would not complete a straight
	/// three with same-named candies around block b. If none qualifies, it returns the first unused
	/// candy, and if every index is used it returns null. The chosen index is added to
	/// matchedCandy, so the caller's list changes.
	/// </summary>
	GameObject GetCandyForBlock(BlockManager b, List<GameObject> Candies, List<int> matchedCandy)
	{
		for(int i=0; i<Candies.Count; i++)
		{
			if(!matchedCandy.Contains(i))
			{
				bool isUni = true;
				// Rows on the current board start at (CurrentBoard - 1) × 9, so on board 2 row 9
				// is the top row and row 8 is never checked. A neighbour counts only if its type
				// is 39 to 51, tested by clamp equality (45 clamps to 45 and counts, 30 clamps to
				// 39 and does not), or above 90.
				if(b._RowID - 1 >= (GamePlayUI.instance.CurrentBoard - 1) * 9)
				{
					if(_BlockList[b._RowID - 1][b._ColumnID]._BlockType == Mathf.Clamp(_BlockList[b._RowID - 1][b._ColumnID]._BlockType,39,51) || _BlockList[b._RowID - 1][b._ColumnID]._BlockType>90)
					{
						if(_BlockList[b._RowID - 1][b._ColumnID]._Candy != null && _BlockList[b._RowID - 1][b._ColumnID]._Candy.name == Candies[i].name)
						{
							if(b._RowID - 2 >= (GamePlayUI.instance.CurrentBoard - 1) * 9)
							{
								if(_BlockList[b._RowID - 2][b._ColumnID]._BlockType == Mathf.Clamp(_BlockList[b._RowID - 2][b._ColumnID]._BlockType,39,51) || _BlockList[b._RowID - 2][b._ColumnID]._BlockType>90)
								{
									if(_BlockList[b._RowID - 2][b._ColumnID]._Candy != null && _BlockList[b._RowID - 2][b._ColumnID]._Candy.name == Candies[i].name)
									{
										isUni = false;
									}
								}
							}
						}
					}
				}
				
				// The lower bound is offset by the same board base. For example, on board 2 with
				// TotalRowCount 9, rows must be below 18.
				if(b._RowID + 1 < TotalRowCount + ((GamePlayUI.instance.CurrentBoard - 1) * 9))
				{
					if(_BlockList[b._RowID + 1][b._ColumnID]._BlockType == Mathf.Clamp(_BlockList[b._RowID + 1][b._ColumnID]._BlockType,39,51) || _BlockList[b._RowID + 1][b._ColumnID]._BlockType>90)
					{
						if(_BlockList[b._RowID + 1][b._ColumnID]._Candy != null && _BlockList[b._RowID + 1][b._ColumnID]._Candy.name == Candies[i].name)
						{
							if(b._RowID + 2 <TotalRowCount + ((GamePlayUI.instance.CurrentBoard - 1) * 9))
							{
								if(_BlockList[b._RowID + 2][b._ColumnID]._BlockType == Mathf.Clamp(_BlockList[b._RowID + 2][b._ColumnID]._BlockType,39,51) || _BlockList[b._RowID + 2][b._ColumnID]._BlockType>90)
								{
									if(_BlockList[b._RowID + 2][b._ColumnID]._Candy != null && _BlockList[b._RowID + 2][b._ColumnID]._Candy.name == Candies[i].name)
									{
										isUni = false;
									}
								}
							}
						}
					}
				}
				
				
				// Columns are not offset by board and run from 0 to TotalColumnCount - 1. This
				// block and the next reject a candy that would match the two cells to its left or
				// the two to its right.
				if(b._ColumnID - 1 >= 0)
				{
					if(_BlockList[b._RowID][b._ColumnID - 1]._BlockType == Mathf.Clamp(_BlockList[b._RowID][b._ColumnID - 1]._BlockType,39,51) || _BlockList[b._RowID][b._ColumnID - 1]._BlockType>90)
					{
						if(_BlockList[b._RowID][b._ColumnID - 1]._Candy != null && _BlockList[b._RowID][b._ColumnID - 1]._Candy.name == Candies[i].name)
						{
							if(b._ColumnID - 2 >= 0)
							{
								if(_BlockList[b._RowID][b._ColumnID - 2]._BlockType == Mathf.Clamp(_BlockList[b._RowID][b._ColumnID - 2]._BlockType,39,51)  || _BlockList[b._RowID][b._ColumnID - 2]._BlockType>90)
								{
									if(_BlockList[b._RowID][b._ColumnID - 2]._Candy != null && _BlockList[b._RowID][b._ColumnID - 2]._Candy.name == Candies[i].name)
									{
										isUni = false;
									}
								}
							}
						}
					}
				}
				
				if(b._ColumnID + 1 < TotalColumnCount)
				{
					if(_BlockList[b._RowID][b._ColumnID + 1]._BlockType == Mathf.Clamp(_BlockList[b._RowID][b._ColumnID + 1]._BlockType,39,51) || _BlockList[b._RowID][b._ColumnID + 1]._BlockType>90)
					{
						if(_BlockList[b._RowID][b._ColumnID + 1]._Candy != null && _BlockList[b._RowID][b._ColumnID + 1]._Candy.name == Candies[i].name)
						{
							if(b._ColumnID + 2 < TotalColumnCount)
							{
								if(_BlockList[b._RowID][b._ColumnID + 2]._BlockType == Mathf.Clamp(_BlockList[b._RowID][b._ColumnID + 2]._BlockType,39,51) || _BlockList[b._RowID][b._ColumnID + 2]._BlockType>90)
								{
									if(_BlockList[b._RowID][b._ColumnID + 2]._Candy != null && _BlockList[b._RowID][b._ColumnID + 2]._Candy.name == Candies[i].name)
									{
										isUni = false;
									}
								}
							}
						}
					}
				}
				
				//Middle cases
				if(b._RowID - 1 >= (GamePlayUI.instance.CurrentBoard - 1) * 9)
				{
					if(_BlockList[b._RowID - 1][b._ColumnID]._BlockType == Mathf.Clamp(_BlockList[b._RowID - 1][b._ColumnID]._BlockType,39,51) || _BlockList[b._RowID - 1][b._ColumnID]._BlockType>90)
					{
						if(_BlockList[b._RowID - 1][b._ColumnID]._Candy != null && _BlockList[b._RowID - 1][b._ColumnID]._Candy.name == Candies[i].name)
						{
							if(b._RowID + 1 < TotalRowCount + ((GamePlayUI.instance.CurrentBoard - 1) * 9))
							{
								if(_BlockList[b._RowID + 1][b._ColumnID]._BlockType == Mathf.Clamp(_BlockList[b._RowID + 1][b._ColumnID]._BlockType,39,51) || _BlockList[b._RowID + 1][b._ColumnID]._BlockType>90)
								{
									if(_BlockList[b._RowID + 1][b._ColumnID]._Candy != null && _BlockList[b._RowID + 1][b._ColumnID]._Candy.name == Candies[i].name)
									{
										isUni = false;
									}
								}
							}
						}
					}
				}
				
				if(b._ColumnID - 1 >= 0)
				{
					if(_BlockList[b._RowID][b._ColumnID - 1]._BlockType == Mathf.Clamp(_BlockList[b._RowID][b._ColumnID - 1]._BlockType,39,51) || _BlockList[b._RowID][b._ColumnID - 1]._BlockType>90)
					{
						if(_BlockList[b._RowID][b._ColumnID - 1]._Candy != null && _BlockList[b._RowID][b._ColumnID - 1]._Candy.name == Candies[i].name)
						{
							if(b._ColumnID + 1 < TotalColumnCount)
							{
								if(_BlockList[b._RowID][b._ColumnID + 1]._BlockType == Mathf.Clamp(_BlockList[b._RowID][b._ColumnID + 1]._BlockType,39,51) || _BlockList[b._RowID][b._ColumnID + 1]._BlockType>90)
								{
									if(_BlockList[b._RowID][b._ColumnID + 1]._Candy != null && _BlockList[b._RowID][b._ColumnID + 1]._Candy.name == Candies[i].name)
									{
										isUni = false;
									}
								}
							}
						}
					}
				}
				
				if(isUni)
				{
					matchedCandy.Add(i);
					return Candies[i];
				}
			}
		}
		
		// Fallback when every remaining candy would form a line: the first unused candy is taken
		// anyway.
		for(int i=0; i<Candies.Count; i++)
		{
			if(!matchedCandy.Contains(i))
			{
				matchedCandy.Add(i);
				return Candies[i];
			}
		}
		
		return null;
	}

	public void GenerateSurprisePowerCandy(GameObject Candy, int candyNo = 0, bool fromTop = false, string counter = "-1")
	{
		// A candyNo of 0 means pick a random colour from GameProcess.instance.ColorComb.
		if (candyNo == 0) 
		{
			candyNo = GameProcess.instance.ColorComb[UnityEngine.Random.Range(0, GameProcess.instance.ColorComb.Count)];
		}
		
		changeCandyColor(Candy, candyNo, false);
		
		tk2dSprite spr = Candy.GetComponent<tk2dSprite>();
		// "main" is the counter label, parented to the candy at a fixed offset and half scale.
		GameObject main = GameObject.Instantiate (GamePlayUI.instance.PrefabTextContainer) as GameObject;
		main.name = "main";
		
		main.transform.SetParent (Candy.transform);
		
		main.GetComponent <TextMesh> ().fontSize = 45;
		main.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
		
		main.transform.localPosition = new Vector3 (-0.22f, -0.2f, -0.15f);
		
		// When the candy comes from the top, its counter is looked up under the key 18 + candyNo;
		// for example, candyNo 3 looks up 21. An entry longer than two characters is read as a
		// slash list: "4/6/8" shows 4 and leaves "6/8", then shows 6 and leaves "8". After that,
		// "8" is shown each time without being consumed. A missing key shows 5.
		if(fromTop)
		{
			if(topCounterId.Contains(18+candyNo))
			{
				int index=topCounterId.IndexOf(18+candyNo);
				List<int> listI=new List<int>();
				if((topCounter[index]).ToString().Length>2)
				{
					listI = topCounter[index].Split('/').Select(int.Parse).ToArray().ToList();
					main.GetComponent <TextMesh> ().text =listI[0].ToString();
					topCounter[index]=topCounter[index].Remove(0,listI[0].ToString().Length+1);
				}
				else
				{
					main.GetComponent <TextMesh> ().text =topCounter[index].ToString();
				}
			}
			else
			{
				main.GetComponent <TextMesh> ().text = "5";
			}
		}
		else if (counter != "-1")
		{
			main.GetComponent <TextMesh> ().text = counter;
		}
		else if(surprisePowerCountList.Count > 0)
		{
			main.GetComponent <TextMesh> ().text = surprisePowerCountList[0].ToString();
			surprisePowerCountList.RemoveAt(0);
		}
		else
		{
			main.GetComponent <TextMesh> ().text = "5";
		}
		// Text colour is RGB 23, 11, 1 out of 255.
		main.GetComponent <TextMesh> ().color = new Color (23.0f / 255, 11.0f / 255, 1.0f / 255);
		
		// The sprite switches to its "_Selected" variant, and the candy is retagged "12" and
		// tracked in surprisePowerCandyContainer.
		spr.spriteId = spr.GetSpriteIdByName (spr.name + "_Selected");
		
		Candy.tag = "12";
		
		surprisePowerCandyContainer.Add(Candy);
		
		// The seventh character of the sprite name selects the "Gameplay/Candy_<char>_Selected"
		// resource. Substring throws if the name is shorter than seven characters.
		string str = (spr.name).Substring(6, 1);
		
		
		// The candy's own renderer is hidden and the spawned prefab is shown in its place. The
		// prefab is parented with worldPositionStays false and then lowered by 0.3.
		Candy.GetComponent<Renderer>().enabled = false;
		GameObject blast = Singleton<StackManager>.Instance.SpawnPrefabFromResources("Gameplay/Candy_" + str + "_Selected", true);
		blast.transform.localPosition = Vector3.zero;
		blast.transform.SetParent(Candy.transform,false);
	
		blast.transform.localPosition = new Vector3(0, -0.3f, 0);
	
		// "hide" is an inactive clone of the label, including the text it holds at this point.
		GameObject hide = GameObject.Instantiate (main) as GameObject;
		hide.name = "hide";
		hide.transform.SetParent(Candy.transform);
		
		hide.SetActive(false);
		
		// Scale and rotation are reset, which undoes any tilt left by the power-selection wobble.
		Candy.transform.localScale = new Vector3(1f,1f,1f);
		Candy.transform.localEulerAngles = new Vector3(0, 0, 0);
	}
	
	/// <summary>
	/// Converts a 0–255 colour channel to Unity's 0–1 range; for example, 255 gives 1 and 51 gives
	/// 0.2.
	/// </summary>
	private float fValue(float f)
	{
		return f / 255.0f;
	}
}
