/*
 * Applies the effects of clearing special board pieces: it spreads jam onto blocks, breaks popcorn
 * candies, fills mold slots and flies jelly to the rabbit, and returns cleared candies to a reuse
 * pool. DestroyAdjecent is the entry point for an adjacent hit. It records the candy in
 * destroyedObject, then dispatches on the candy's numeric tag to case8 or case40. Those update the
 * score, the counters, the block's type and affectedColumns. Cleared candies go through
 * RecycleThisCandy, which resets them and parks them in _GarbageList. Most steps are coroutines
 * whose delays are multiples of TimeDecreaseFactor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// Records one snapshot per call into three parallel lists (type, candy tag, block), so the
	/// same index refers to the same block in all three. A block already in downgradedBlocksList
	/// whose type is neither 0 nor 1 is recorded as type 43 instead of its current type. The candy
	/// tag is stored as 0 when there is no candy, and int.Parse throws if the tag is not numeric.
	/// </summary>
	void SpreadJamBlock(BlockManager bm){
		int index = downgradedBlocksList.FindIndex (o => o == bm && bm._BlockType != 0 && bm._BlockType != 1);
		if (index > -1) {
			SpreadJamBlockTypeList.Add (43);
		} else {
			SpreadJamBlockTypeList.Add (bm._BlockType);
		}

		if (bm._Candy != null ) {
			SpreadJamCandyTagList.Add (int.Parse (bm._Candy.tag));
		} else {
			SpreadJamCandyTagList.Add (0);
		}

		SpreadJamBlockList.Add (bm);
	}


	/// <summary>
	/// Has two modes: with a list of matched blocks it handles all of them, otherwise it handles
	/// the single bm, and the list wins if both are given. Jam is added only to type 46 or 47
	/// blocks that are not in downgradedBlocksList. Each jam adds 750 points when usedPower is set
	/// and 500 otherwise.
	/// </summary>
	IEnumerator SpreadJam (List<BlockManager> MatchFoundBlocks = null, BlockManager bm = null,bool usedPower = false ){
		if (MatchFoundBlocks != null) {
			List<BlockManager> MatchFoundBlocksJam = new List<BlockManager> ();
			MatchFoundBlocksJam.AddRange (MatchFoundBlocks);
			List<GameObject>JamObjBlkList = new List<GameObject> ();
			foreach (BlockManager bm2 in MatchFoundBlocksJam) {
				if (bm2._BlockType == 46 || bm2._BlockType == 47) {
					if (!downgradedBlocksList.Exists (o => o == bm2)) {

						Transform rootObj = bm2._Block.gameObject.transform.Find ("root");

						// An existing JamObj child marks a block as already jammed, which keeps
						// totalJam and the score from being counted twice.
						if (rootObj.Find ("JamObj") == null) {
							StartCoroutine (PlayClip(GamePlaySounds.instance.threeLayerSound,0f));
						
							Transform Candypart_3_force = ParticleSpawner.ParticlePool.Spawn("Caramel_small_dots");
							// Shifting z by -0.51 places the particle in front of the block.
							Candypart_3_force.position = new Vector3(bm2._Block.transform.position.x, bm2._Block.transform.position.y, bm2._Block.transform.position.z - 0.51f);
						
							totalJam++;
						
							if (usedPower) {
								AddScore (750, new Vector3 (), "-1");
							} else {
								AddScore (500, new Vector3 (), "-1");
							}
						
							GameObject JamTemp = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/jam"));
							JamTemp.name = "JamObj";
							JamTemp.transform.SetParent (rootObj);
							JamTemp.transform.localPosition = new Vector3 (0, 0, -0.003f);
							JamTemp.transform.localScale = new Vector3 (1, 1, 1);
							JamObjBlkList.Add (JamTemp);
							// Jam is created hidden and is shown only after the shared delay
							// below.
							JamTemp.SetActive (false);
						}
					}
				}
			}
			// One delay serves the whole batch, so every new jam in list mode appears together
			// after TimeDecreaseFactor * 0.3 seconds.
			yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
			foreach (GameObject g in JamObjBlkList) {
				g.SetActive (true);
			}
		} else if (bm != null) {
			if (bm._BlockType == 46 || bm._BlockType == 47) {
				if (!downgradedBlocksList.Exists (o => o == bm)) {
					Transform rootObj = bm._Block.gameObject.transform.Find ("root");

					if (rootObj.Find ("JamObj") == null) {
                       
						totalJam++;
					
						if (usedPower) {
							AddScore (750, new Vector3 (), "-1");
						} else {
							AddScore (500, new Vector3 (), "-1");
						}
						StartCoroutine (PlayClip(GamePlaySounds.instance.threeLayerSound,0f));
						Transform Caramel_splash = ParticleSpawner.ParticlePool.Spawn("Caramel_splash_sprite");
						Caramel_splash.position = new Vector3(bm._Block.transform.position.x, bm._Block.transform.position.y, bm._Block.transform.position.z - 0.51f);
						GameObject JamObj = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/jam"));
						JamObj.name = "JamObj";
						JamObj.transform.SetParent (rootObj);
						JamObj.transform.localPosition = new Vector3 (0, 0, -0.003f);
						JamObj.transform.localScale = new Vector3 (1, 1, 1);
						JamObj.SetActive (false);
						// In single-block mode the wait happens only when jam was created, so the
						// coroutine otherwise ends at once.
						yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
						JamObj.SetActive (true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Awards 2000 points at the block and takes the candy out of movingDownObjectList if it is
	/// there, otherwise out of movingUpObjectList. The zero-second wait resumes on the next frame.
	/// </summary>
	IEnumerator case45(BlockManager b, GameObject _Candy) {
        
		AddScore(2000, b._Block.position,"-1");
        movingObjectCounter++;
        if (movingDownObjectList.Contains(b._Candy))
        {
            movingDownObjectList.Remove(b._Candy);
        }
        else
        {
            movingUpObjectList.Remove(b._Candy);
        }
        b._Candy = null;
		// Block types step 42→44, 43→45 and 46→47, and any other type stays unchanged. case8 and
		// MoldCollect use the same mapping.
		if (b._BlockType == 42)
		{
			b._BlockType = 44;
		}
		else if (b._BlockType == 43)
		{
			b._BlockType = 45;
		}
		else if (b._BlockType == 46)
		{
			b._BlockType = 47;
		}

		if (_Candy != null)
		{
			StartCoroutine(RecycleThisCandy(_Candy,false));
		}
		if (!affectedColumns.Contains(b._ColumnID))
		{
			affectedColumns.Add(b._ColumnID);
		}
		yield return new WaitForSeconds(TimeDecreaseFactor * 0f);
    }

	/// <summary>
	/// The candy's "type" TextMesh decides the outcome. With "2", the hit only downgrades it to "1"
	/// and the Licorice sprite, and the candy stays on the block. Any other value breaks the candy,
	/// clears it from the block and recycles it.
	/// </summary>
	void case8(BlockManager b, GameObject _Candy) {
		if (b._Candy.transform.Find("type").GetComponent<TextMesh>().text == "2") {
			PopCornChocolateCount++;
			AddScore (750, b._Block.position, "-1");
			// The counter is raised before the check, so the sound plays only on the first two
			// hits. For example, on the third hit the count becomes 3 and no sound plays.
			// PopCornCount works the same way.
			if (PopCornChocolateCount < 3) {
				StartCoroutine (PlayClip (GamePlaySounds.instance.PopcornChocolatedrops, 0));
			} 
			
			Transform popcornChocolatedrops = ParticleSpawner.ParticlePool.Spawn("popcon_&_donut_choco_drops");
			popcornChocolatedrops.position = new Vector3(b._Block.transform.position.x, b._Block.transform.position.y, b._Block.transform.position.z - 0.51f);
			
			b._Candy.transform.Find ("type").GetComponent<TextMesh> ().text = "1";
			tk2dSprite CandySprite = b._Candy.gameObject.GetComponent<tk2dSprite>();
			CandySprite.spriteId = CandySprite.GetSpriteIdByName ("Licorice");
		} else {
			PopCornCount++;
			if (PopCornCount < 3)
			{
				StartCoroutine (PlayClip(GamePlaySounds.instance.PopcornBlast,0));
			} 
			
			
			Transform popcornBlast = ParticleSpawner.ParticlePool.Spawn("popcorn_scal_sprite");
			popcornBlast.position = new Vector3(b._Block.transform.position.x, b._Block.transform.position.y, b._Block.transform.position.z - 0.51f);
			
			
			
			ObjectBreakCounter++;
			AddScore (500, b._Block.position, "-1");
			
        
			UpdateCandyCounter (b, false);
			UpdateNewCandyCounter (b, false);
			// The candy's name must contain a comma here, because IndexOf returns -1 otherwise and
			// Remove(-1) throws.
			b._Candy.name = b._Candy.name.Remove (b._Candy.name.IndexOf (','));
			b._Candy = null;


			if (b._BlockType == 42) {
				b._BlockType = 44;
			} else if (b._BlockType == 43) {
				b._BlockType = 45;
			} else if (b._BlockType == 46) {
				b._BlockType = 47;
			}

			if (_Candy != null) {
				StartCoroutine (RecycleThisCandy (_Candy, false));
			}
			if (!affectedColumns.Contains (b._ColumnID)) {
				affectedColumns.Add (b._ColumnID);
			}
		}
	}

	/// <summary>
	/// After 0.2 of the delay unit, spawns the pooled "mold-jelly-N" object at the slot position
	/// scaled by aspectDiff, with z at -5. It then flies the object along a three-point path ending
	/// 0.5 above the rabbit, taking TimeDecreaseFactor seconds. When the flight ends, iTween calls
	/// destroyCollectMoldPie with the jelly and the objective image transform.
	/// </summary>
	IEnumerator feedRabit (Transform colorPie, string adjecentMatchNo)
	{
		yield return new WaitForSeconds(TimeDecreaseFactor * 0.2f);

		
		Transform ordObj = ObjectiveRootContainer.Find ("img-gameobjective-55").Find ("img-objective");
		GameObject candySmall = ParticleSpawner.ParticlePool.Spawn ("mold-jelly-" + adjecentMatchNo).gameObject;
		candySmall.name = "mold-jelly-" + adjecentMatchNo;


		candySmall.transform.SetParent (this.transform);
		candySmall.transform.position = new Vector3 (colorPie.position.x * aspectDiff, colorPie.position.y * aspectDiff, -5);
		candySmall.SetLayerRecursively (9);
		candySmall.transform.GetComponent<TrailRenderer>().sortingOrder=3;
		// The release and rising sounds play once, and then the flag stays false until other code
		// sets it back to true.
		if (MoldJellySoundFlag)
		{
			MoldJellySoundFlag = false;
			StartCoroutine(PlayClip(GamePlaySounds.instance.MoldJellyRelease,0f));
			StartCoroutine(PlayClip(GamePlaySounds.instance.MoldjellyGoingToupside,0.3f));
		}
		yield return new WaitForSeconds(TimeDecreaseFactor * 0.25f);


		Vector3 Startpoint = new Vector3 (candySmall.transform.position.x, candySmall.transform.position.y, candySmall.transform.position.z);
		// The middle point sits 0.2 right of and 0.3 below the start, which bends the path before
		// it rises to the rabbit.
		Vector3 point = new Vector3 (candySmall.transform.position.x + 0.2f, candySmall.transform.position.y - 0.3f, candySmall.transform.position.z);
		Vector3 target = new Vector3 (GamePlayUI.instance.RabbitCharacter.transform.position.x, GamePlayUI.instance.RabbitCharacter.transform.position.y + 0.5f, -7);


		iTween.MoveTo(candySmall, iTween.Hash("path", new Vector3[] { Startpoint, point, target }, "time", TimeDecreaseFactor * 1f, "easeType", iTween.EaseType.easeOutSine,
			"oncompletetarget", this.gameObject, "oncomplete", "destroyCollectMoldPie",
			"oncompleteparams", new collectCandyComplete(candySmall,ordObj), "ignoretimescale", false));

		StartCoroutine(RabbitEatPieAnim (candySmall));

		yield return new WaitForSeconds(TimeDecreaseFactor * 1.1f);
	}
	
	/// <summary>
	/// Fires at 0.7 of the delay unit, before the flight's 1.0 ends, so the rabbit's animation
	/// starts as the jelly arrives. It is skipped when no RabbitAnimationController instance
	/// exists.
	/// </summary>
	IEnumerator RabbitEatPieAnim(GameObject candySmall)
	{
			yield return new WaitForSeconds(TimeDecreaseFactor * 0.6f);
			yield return new WaitForSeconds(TimeDecreaseFactor * 0.1f);

			if (RabbitAnimationController.instance != null) {
				RabbitAnimationController.instance.RabbitObjectiveComplete ();
			}
	}

	IEnumerator destroyCollectMoldPie (collectCandyComplete ccc)
	{
		// "mold-jelly-" is 11 characters long, so Substring(11,1) takes the first character of the
		// color. For example, "mold-jelly-3" spawns "rabbit_eat_mold_3".
		Transform rabbit_eat_drops = ParticleSpawner.ParticlePool.Spawn ("rabbit_eat_mold_"+ccc.candySmall.name.Substring(11,1));
		rabbit_eat_drops.position = new Vector3(ccc.candySmall.transform.position.x, ccc.candySmall.transform.position.y, - 8.5f);
		
		yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
					
		Destroy (ccc.candySmall.gameObject);
		StartCoroutine (PlayClip (GetObjHitSound(), 0));
		yield return 0;
		
	}

	
	/// <summary>
	/// colors and colorsStatus are parallel lists, one entry per mold slot. When adjecentMatchNo is
	/// "0", the color of the first unfilled slot is used. Only the first unfilled slot with that
	/// color is filled, so each call fills at most one slot.
	/// </summary>
	void case40(BlockManager b, GameObject _Candy, string adjecentMatchNo = "0") {
		Transform mold = _Candy.transform.Find("mold");
		MoldData moldData =  mold.GetComponent<MoldData >(); 
		if (adjecentMatchNo == "0")
		{
			int index = moldData.colorsStatus.FindIndex (o => o == false);
			if (index != -1)
			{
				adjecentMatchNo =moldData.colors[index];
			}
		}
		// For example, with colors ["2","5"], statuses [true,false] and "0", index 1 gives "5".
		// Slot 2 is filled, all statuses become true, and MoldCollect runs with shape 2.
		if (moldData.colors.Contains (adjecentMatchNo)) {
			
			for (int i = 0; i < moldData.colors.Count; i++) {
				if (moldData.colors [i] == adjecentMatchNo) {
					if (!moldData.colorsStatus [i]) {
        				              
						AddScore (500, new Vector3 (), "-1");
						
						
						moldData.colorsStatus [i] = true;
						
						// Sprite children are numbered from 1, so slot i uses "sprite" + (i + 1).
						Transform sprite = mold.Find ("sprite" + (i + 1));
						sprite.gameObject.SetActive (false);
						// Overwriting the color with "-1" keeps a filled slot from matching any
						// later lookup.
						moldData.colors [i] = "-1";
                        
                        
						Transform topMoldObjHit = ParticleSpawner.ParticlePool.Spawn("mold_splash_"+adjecentMatchNo);
						topMoldObjHit.position = new Vector3(sprite.position.x, sprite.position.y, sprite.position.z - 0.01f);
						
						StartCoroutine (feedRabit (sprite,adjecentMatchNo));
						
						break;
					}

				}
			}


		}
		if (!moldData.colorsStatus.Contains (false)) {
			StartCoroutine (PlayClip(GamePlaySounds.instance.MoldLastJellyCollect,0));
			StartCoroutine (MoldCollect (b, _Candy, moldData.colors.Count));
		}
	}
	
	/// <summary>
	/// MoldCollectFlag stays true for the whole animation, which lasts 2.7 of the delay unit. The
	/// bucket prefab is chosen by the mold's slot count, placed one unit in front of the block, and
	/// shrunk to zero over 0.7 of the delay unit. It is destroyed at the end.
	/// </summary>
	IEnumerator MoldCollect (BlockManager b, GameObject _Candy,int moldShapeId)
	{
		MoldCollectFlag = true;
		AddScore (5000, new Vector3 (), "-1");
		
		
		GameObject mold = (GameObject)Instantiate (Resources.Load ("GamePlay/bucket"+moldShapeId));
		mold.transform.SetParent (transform);
		mold.transform.localScale = Vector3.one;
		mold.transform.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Block.position.z - 1);
		mold.name = "mold";		
		
		b._Candy.name = b._Candy.name.Remove (b._Candy.name.IndexOf (','));
		b._Candy = null;
		if (b._BlockType == 42) {
			b._BlockType = 44;
		} else if (b._BlockType == 43) {
			b._BlockType = 45;
		} else if (b._BlockType == 46) {
			b._BlockType = 47;
		}
		
		if (_Candy != null) {
			StartCoroutine (RecycleThisCandy (_Candy, false));
		}
		if (!affectedColumns.Contains (b._ColumnID)) {
			affectedColumns.Add (b._ColumnID);
		}
		
		iTween.ScaleTo (mold, iTween.Hash ("x", 0, "y", 0, "time", TimeDecreaseFactor * 0.7f, "easeType", iTween.EaseType.linear));
		moldCounter++;
		yield return new WaitForSeconds (TimeDecreaseFactor * 0.7f);
		yield return new WaitForSeconds (TimeDecreaseFactor * 2f);
		MoldCollectFlag = false;
		Destroy (mold);
		
	}
	
	
	/// <summary>
	/// destroyedObject keeps the same candy from being handled twice while it stays in that list.
	/// The tag is parsed as an int, and only 8 and 40 get extra handling. Every other candy gets
	/// only the counter update.
	/// </summary>
	void DestroyAdjecent (BlockManager b,int dir =0, string adjecentMatchNo ="0")
	{
		
		if (b!=null && b._Candy != null && !destroyedObject.Contains (b._Candy)) {
			destroyedObject.Add (b._Candy);
			GameObject _Candy = b._Candy;
            
			if (b._Candy != null) {
				UpdateCandyCounter (b, true);
				switch (int.Parse (b._Candy.tag)) {
				case 8:
					{
						case8 (b, _Candy);	break;
					}
							
				case 40:
					{
						case40 (b, _Candy, adjecentMatchNo); break;
					}
				} 
			}       
		}
	}
	
	/// <summary>
	/// Cuts the name at the first ',' and then at the first ';' to recover the base name, which is
	/// later used as the sprite name. The tag is set to "0" straight away.
	/// </summary>
	IEnumerator RecycleThisCandy (GameObject _Candy, bool doAnim = false)
	{
		if (_Candy.name.Contains (",")) {
			_Candy.name = _Candy.name.Remove (_Candy.name.IndexOf (','));
		}
		if (_Candy.name.Contains (";")) {
			_Candy.name = _Candy.name.Remove (_Candy.name.IndexOf (';'));
		}
		_Candy.tag = "0";
		iTween.Stop (_Candy);
		if (doAnim) {
			iTween.ScaleTo (_Candy, iTween.Hash ("x", .01f, "y", .01f, "time", TimeDecreaseFactor * 0.1f, "easeType", iTween.EaseType.linear));
		}
		yield return new WaitForSeconds (TimeDecreaseFactor * 0.2f);
		if (_Candy.transform.childCount > 0) {
			// Destroy takes effect at the end of the frame, so childCount does not shrink while
			// this loop runs, and every child is removed.
			for (int i = 0; i < _Candy.transform.childCount; i++) {
				Destroy (_Candy.transform.GetChild (i).gameObject);
			}
		}
		yield return new WaitForSeconds (TimeDecreaseFactor * 0.05f);
		
		tk2dSprite CandySprite = _Candy.GetComponent<tk2dSprite> ();
		// The base name must match a sprite name in the candy's collection.
		CandySprite.spriteId = CandySprite.GetSpriteIdByName (_Candy.name);
		CandySprite.color = new Color (1f, 1f, 1f, 1f);
		_Candy.GetComponent<tk2dSprite> ().SortingOrder = 0;
		
		_Candy.SetActive (false);
		_Candy.GetComponent<Renderer> ().enabled = true;
		// The tag reset and the tween stop are repeated after the waits, so anything set on the
		// candy in the meantime is cleared before it is pooled.
		_Candy.tag = "0";
		iTween.Stop (_Candy);	
		_Candy.transform.localScale = Vector3.one;
		_GarbageList.Add (_Candy);
		
		_Candy.transform.SetParent (GameProcess.instance._GarbaseRoot);
		
		// Pooled candies are parked at this fixed position under the garbage root, inactive and at
		// unit scale.
		_Candy.transform.position = new Vector3 (-3.8f, -5.4f, 0f);
		_Candy.transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
		_Candy.transform.localScale = new Vector3 (1, 1, 1);
		
	}
}
