/*
 * Turns one board cell into a new obstacle as the result of a boss attack. The attack case is
 * picked by weighted random from bossAttacksListProb and bossAttacksList, or uniformly, unless the
 * caller passes one in. Before the switch, the cell's candy may be hidden and its old jelly is
 * taken off jellyCounter. Each case then sets the block's sprites and block type and adjusts
 * jellyCounter and stoneCounter, refreshing their texts. Some cases also spawn prefabs or pooled
 * particles, update the object-break order, or add the cell to InfectedBlocks, usually after a
 * short delay and with a scale-in tween. The method is an IEnumerator, so it only does anything
 * when run through StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// caseId 0 means "pick an attack", so a caller cannot ask for case 0 directly: case 0 runs
	/// only when the weighted table or the uniform roll yields it. jelly_bean_blastFlag changes
	/// cases 15, 29 and 33 to their particle variants, and for case 29 it also removes the
	/// candy-hide delay.
	/// </summary>
	public IEnumerator bossAttacksAsPerPro(BlockManager b, int caseId = 0, bool jelly_bean_blastFlag = false)
	{
		// Yielding a plain value makes Unity resume the coroutine on the next frame, so every
		// attack starts at least one frame after it was launched.
		yield return 0;
		int objIndex = 0;
		// Base delay before the blocks that wait appear. Every wait multiplies it by
		// TimeDecreaseFactor, so 0.3 becomes 0.15 seconds when the factor is 0.5.
		float Blastdelay = 0.3f;

		if (caseId == 0)
		{
			// With no weight table, the uniform roll below is used. bossAttacksList must have at
			// least as many entries as bossAttacksListProb, because the chosen index reads it
			// directly.
			if (bossAttacksListProb.Count > 0)
			{
				// Both arguments are int literals, so the int overload runs and returns a whole
				// number from 0 to 99, which is then stored as a float.
				float ans = UnityEngine.Random.Range(0, 100);
				// Picks the first index whose running total of weights is above the roll. With
				// weights [50, 30, 20] and a roll of 65, i=0 gives 50 (not above) and i=1 gives 80
				// (above), so objIndex is 1.
				for (int i = 0; i < bossAttacksListProb.Count; i++)
				{
					float status = 0;
					// The total for index i is rebuilt from scratch by summing weights 0..i, not
					// carried over from the previous pass.
					for (int k = i; k >= 0; k--)
					{
						status += bossAttacksListProb[k];
					}
					// If the weights add up to less than the roll, no index matches and objIndex
					// keeps its starting value 0, so the first attack in bossAttacksList is used.
					if (ans < status)
					{
						objIndex = i;
						break;
					}
				}
				// The weight table chooses an index, and bossAttacksList maps that index to the
				// actual case number.
				caseId = bossAttacksList[objIndex];
			}
			else
			{
				// The int overload excludes the upper bound, giving 0 to 29. Numbers with no case
				// label below, such as 28, fall through the switch without changing the block.
				caseId = UnityEngine.Random.Range(0, 30);
			}
		}
		// During the help flow, boss stage 2 always forces the boss-box case 31, even when the
		// caller passed an explicit caseId.
		if (Constants.showHelp)
		{
			if (helpMatchBossStage == 2)
			{
				caseId = 31;
			}
		}
		// Cases whose new block has no visible candy. For these, the candy is hidden here, before
		// the switch runs, which is why cases 7 to 12 do not hide it themselves.
		List<int> dontGenerateCandy = new List<int> { 7, 8, 9, 10, 11, 12, 29 };

		if (dontGenerateCandy.Contains(caseId))
		{

			// The candy reference is captured now, before any case changes the block.
			GameObject g = b._Candy;
			// Licorice delays hiding the candy by 1.5 seconds, matching the delayed scale-in of
			// its non-blast variant. With the blast flag, the candy is hidden at once.
			if (caseId == 29)
			{

				if (jelly_bean_blastFlag)
				{
					StartCoroutine(candyViewFalse(b, g, 0));
				}
				else
				{
					StartCoroutine(candyViewFalse(b, g, 1.5f));
				}
			}
			else
			{
				StartCoroutine(candyViewFalse(b, g, 0));
			}

		}
		// Short local references to the block's two sprite layers. The inner sprite holds jelly
		// and the outer sprite holds stone, wire, layer and boss art.
		tk2dSprite BlockInnerSprite = b._BlockInnerSprite;
		tk2dSprite BlockOuterSprite = b._BlockOuterSprite;

		// Filled only by the layered-block cases 22 to 27.
		GameObject sixLayerObj = null;

		// These cases replace whatever jelly the cell had. The inner sprite is hidden and the old
		// jelly is taken off jellyCounter before each case adds its own. For example, a
		// JellyAndNormalCandyType cell hit by case 17 loses 2 here and gains 1 below, a net change
		// of -1. Cases 20 to 23 and 29 do not enter this branch, so their cell keeps its jelly
		// sprite and count.
		if (caseId < 20 || (caseId >= 24 && caseId <= 27) || (caseId >= 31 && caseId <= 33))
		{
			BlockInnerSprite.gameObject.SetActive(false);
			if (b._BlockType == (int)BlockType.JellyAndNormalCandyType || b._BlockType == (int)BlockType.JellyAndSpecialCandyType)
			{
				// Double-jelly block types count as two jelly layers.
				jellyCounter -= 2;
				updateJellyTxt();
			}
			else if (b._BlockType == (int)BlockType.NormalJellyAndNormalCandyType || b._BlockType == (int)BlockType.NormalJellyAndSpecialCandyType)
			{
				// Single (normal) jelly block types count as one layer.
				jellyCounter--;
				updateJellyTxt();
			}

		}

		// Set only by the wired cases 13 to 15, and it holds the spawned wire effect.
		GameObject webDestroy1 = null;
		Transform jelly_bean_blast = null;
		// Clears any rotation left on the block so the new sprites appear upright.
		b._Block.localEulerAngles = Vector3.zero;
		switch (caseId)
		{
			case 0://No Gradient
				b._BlockType = (int)BlockType.Normal;
				break;
			case 1://Gradient Blocks						
				// Cases 1 to 12 and several later ones wait for the scaled blast delay first, so
				// the change lands after the attack's impact rather than on the same frame.
				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);



				// Clears effects attached to the outer sprite by a previous block state. Destroy
				// is deferred to the end of the frame, so childCount does not shrink inside the
				// loop and every index stays valid.
				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}

				// Resets colour and visibility, which earlier hits or fades may have changed,
				// before new sprite ids are assigned.
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockInnerSprite.color = new Color(1, 1, 1, 1);
				BlockInnerSprite.gameObject.SetActive(true);
				// The layered cases 22 to 27 turn this renderer off, so stone cases switch it back
				// on explicitly.
				BlockOuterSprite.GetComponent<Renderer>().enabled = true;
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
				BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
				// Double stone plus double jelly adds two to each counter, matching the hits
				// needed to clear each layer.
				jellyCounter += 2;
				stoneCounter += 2;
				updateJellyTxt();
				updateStoneTxt();
				// The new block type decides how later matches damage this cell, so it must match
				// the sprites set above.
				b._BlockType = (int)BlockType.DoubleStoneDoubleJelly;
				// Cases 1 to 6 hide the candy here. Cases 7 to 12 rely on the earlier hide because
				// their candy is kept for the special-candy variants.
				if (b._Candy != null)
				{
					b._Candy.gameObject.SetActive(false);
				}
				// Shrinks the outer sprite's parent to zero and lets iTween grow it back to full
				// size over half the scaled time. This is the pop-in shared by most cases.
				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));


				break;

			case 2://Gradient Blocks						
				// Same as case 1, except the inner layer is a single jelly, so jellyCounter rises
				// by 1 instead of 2.
				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);



				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}

				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockInnerSprite.color = new Color(1, 1, 1, 1);
				BlockInnerSprite.gameObject.SetActive(true);
				BlockOuterSprite.GetComponent<Renderer>().enabled = true;
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
				BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
				jellyCounter++;
				stoneCounter += 2;
				updateJellyTxt();
				updateStoneTxt();
				b._BlockType = (int)BlockType.DoubleStoneSingleJelly;
				if (b._Candy != null)
				{
					b._Candy.gameObject.SetActive(false);
				}
				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));


				break;

			case 3:
				//1 Layer Double Stone

				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);


				// Stone-only variant: any remaining inner jelly sprite is hidden, and only
				// stoneCounter changes.
				if (BlockInnerSprite.gameObject.activeInHierarchy)
				{
					BlockInnerSprite.gameObject.SetActive(false);
				}

				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);

				BlockOuterSprite.GetComponent<Renderer>().enabled = true;
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
				stoneCounter += 2;
				updateStoneTxt();
				b._BlockType = (int)BlockType.DoubleStone;

				if (b._Candy != null)
				{
					b._Candy.gameObject.SetActive(false);
				}
				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));

				break;

			case 4:
				//2 Layers SingleStone and DoubleJelly

				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockInnerSprite.color = new Color(1, 1, 1, 1);
				BlockInnerSprite.gameObject.SetActive(true);

				BlockOuterSprite.GetComponent<Renderer>().enabled = true;

				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
				BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
				jellyCounter += 2;
				stoneCounter++;
				updateJellyTxt();
				updateStoneTxt();
				b._BlockType = (int)BlockType.SingleStoneDoubleJelly;

				if (b._Candy != null)
				{
					b._Candy.gameObject.SetActive(false);
				}
				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));

				break;

			case 5:
				//2 Layers SingleStone and Jelly

				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockInnerSprite.color = new Color(1, 1, 1, 1);
				BlockInnerSprite.gameObject.SetActive(true);
				BlockOuterSprite.GetComponent<Renderer>().enabled = true;
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
				BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
				jellyCounter++;
				stoneCounter++;
				updateJellyTxt();
				updateStoneTxt();
				b._BlockType = (int)BlockType.SingleStoneSingleJelly;

				if (b._Candy != null)
				{
					b._Candy.gameObject.SetActive(false);
				}
				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));

				break;

			case 6:
				//2 Layers Single Stone and No Candy

				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockInnerSprite.gameObject.activeInHierarchy)
				{
					BlockInnerSprite.gameObject.SetActive(false);
				}


				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);

				BlockOuterSprite.GetComponent<Renderer>().enabled = true;

				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
				stoneCounter++;
				updateStoneTxt();
				b._BlockType = (int)BlockType.SingleStone;


				if (b._Candy != null)
				{
					b._Candy.gameObject.SetActive(false);
				}
				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));

				break;

			case 7:

				// Cases 7 to 12 mirror cases 1 to 6 in sprites and counters, but set the
				// SpecialCandy block types and leave the candy alone here, since it was already
				// handled before the switch.
				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockInnerSprite.color = new Color(1, 1, 1, 1);
				BlockInnerSprite.gameObject.SetActive(true);
				BlockOuterSprite.GetComponent<Renderer>().enabled = true;
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
				BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
				jellyCounter += 2;
				stoneCounter += 2;
				updateJellyTxt();
				updateStoneTxt();
				b._BlockType = (int)BlockType.DoubleStoneDoubleJellySpecialCandy;

				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));

				break;

			case 8:

				// Special-candy variant of case 2: double stone, single jelly.
				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockInnerSprite.color = new Color(1, 1, 1, 1);
				BlockInnerSprite.gameObject.SetActive(true);
				BlockOuterSprite.GetComponent<Renderer>().enabled = true;
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
				BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
				jellyCounter++;
				stoneCounter += 2;
				updateJellyTxt();
				updateStoneTxt();
				b._BlockType = (int)BlockType.DoubleStoneSingleJellySpecialCandy;

				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));

				break;

			case 9:
				//2 Layers Double Stone No Candy

				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockInnerSprite.gameObject.activeInHierarchy)
				{
					BlockInnerSprite.gameObject.SetActive(false);
				}

				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockOuterSprite.GetComponent<Renderer>().enabled = true;
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
				stoneCounter += 2;
				updateStoneTxt();
				b._BlockType = (int)BlockType.DoubleStoneSpecialCandy;

				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));

				break;

			case 10:
				//2 Layers SingleStone and DoubleJelly

				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockInnerSprite.color = new Color(1, 1, 1, 1);
				BlockInnerSprite.gameObject.SetActive(true);

				BlockOuterSprite.GetComponent<Renderer>().enabled = true;

				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
				BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
				jellyCounter += 2;
				stoneCounter++;
				updateJellyTxt();
				updateStoneTxt();
				b._BlockType = (int)BlockType.SingleStoneDoubleJellySpecialCandy;

				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));

				break;

			case 11:
				//2 Layers SingleStone and Jelly

				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockInnerSprite.color = new Color(1, 1, 1, 1);
				BlockInnerSprite.gameObject.SetActive(true);
				BlockOuterSprite.GetComponent<Renderer>().enabled = true;
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
				BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
				jellyCounter++;
				stoneCounter++;
				updateJellyTxt();
				updateStoneTxt();
				b._BlockType = (int)BlockType.SingleStoneSingleJellySpecialCandy;

				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));

				break;

			case 12:
				//2 Layers Single Stone and No Candy

				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockInnerSprite.gameObject.activeInHierarchy)
				{
					BlockInnerSprite.gameObject.SetActive(false);
				}

				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);

				BlockOuterSprite.GetComponent<Renderer>().enabled = true;

				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
				stoneCounter++;
				updateStoneTxt();
				b._BlockType = (int)BlockType.SingleStoneSpecialCandy;

				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));
				break;

			case 13:
				// Wired cases 13 to 15 apply at once, with no blast delay. The wire sprite covers
				// the cell while the candy stays in place underneath.
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("WiredBlock");
				BlockOuterSprite.gameObject.SetActive(true);
				BlockInnerSprite.color = new Color(1, 1, 1, 1);
				BlockInnerSprite.gameObject.SetActive(true);
				// Case 13 restores the double jelly that the earlier step removed, so a jelly
				// count of 2 comes back under the wire.
				BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
				jellyCounter += 2;
				updateJellyTxt();
				b._BlockType = (int)BlockType.JellyAndWiredCandyType;
				// Loads the wire effect from Resources and parents it to the block, one unit
				// toward the camera on z. The name WireCandyParticle lets it be found by that name
				// elsewhere.
				webDestroy1 = (GameObject)Instantiate(Resources.Load("GamePlay/wire candy-white"));
				webDestroy1.transform.SetParent(b._Block.transform);
				webDestroy1.transform.localPosition = new Vector3(0, 0, -1);
				webDestroy1.transform.localScale = Vector3.one;
				webDestroy1.transform.name = "WireCandyParticle";

				// Candies tagged "3" keep their idle object but lose its inner child and its
				// Animator. Tags 1, 2, 4, 37 and 38 have the whole idle object turned off. Any
				// other tag is left as it is.
				if (b._Candy != null)
				{
					if (b._Candy.tag == "3")
					{

						b._Candy.transform.Find("soda idle").GetChild(0).GetChild(0).gameObject.SetActive(false);
						b._Candy.transform.Find("soda idle").GetChild(0).GetComponent<Animator>().enabled = false;

					}
					else if (b._Candy.tag == "4" || b._Candy.tag == "1" || b._Candy.tag == "2" || b._Candy.tag == "37" || b._Candy.tag == "38")
					{
						b._Candy.transform.Find("soda idle").gameObject.SetActive(false);
					}
				}

				break;

			case 14:
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("WiredBlock");
				BlockOuterSprite.gameObject.SetActive(true);
				BlockInnerSprite.color = new Color(1, 1, 1, 1);
				BlockInnerSprite.gameObject.SetActive(true);
				// Case 14 is case 13 with a single jelly, adding 1 to jellyCounter.
				BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
				jellyCounter++;
				updateJellyTxt();
				b._BlockType = (int)BlockType.NormalJellyAndWiredCandyType;
				webDestroy1 = (GameObject)Instantiate(Resources.Load("GamePlay/wire candy-white"));
				webDestroy1.transform.SetParent(b._Block.transform);
				webDestroy1.transform.localPosition = new Vector3(0, 0, -1);
				webDestroy1.transform.localScale = Vector3.one;
				webDestroy1.transform.name = "WireCandyParticle";

				if (b._Candy != null)
				{
					if (b._Candy.tag == "3")
					{

						b._Candy.transform.Find("soda idle").GetChild(0).GetChild(0).gameObject.SetActive(false);
						b._Candy.transform.Find("soda idle").GetChild(0).GetComponent<Animator>().enabled = false;

					}
					else if (b._Candy.tag == "4" || b._Candy.tag == "1" || b._Candy.tag == "2" || b._Candy.tag == "37" || b._Candy.tag == "38")
					{
						b._Candy.transform.Find("soda idle").gameObject.SetActive(false);
					}
				}

				break;

			case 15:
				// Case 15 is a wire with no jelly. With the blast flag, a pooled blast particle is
				// placed just in front of the block. Otherwise, the block scales in after a delay
				// of one scaled second.
				if (jelly_bean_blastFlag)
				{
					jelly_bean_blast = ParticleSpawner.ParticlePool.Spawn("crystal_ball_blast (2)");
					jelly_bean_blast.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Block.position.z - 0.9f);
				}
				else
				{
					BlockOuterSprite.transform.parent.localScale = Vector3.zero;
					iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f, "delay", TimeDecreaseFactor * 1));

				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("WiredBlock");
				BlockOuterSprite.gameObject.SetActive(true);
				b._BlockType = (int)BlockType.WiredCandyType;
				webDestroy1 = (GameObject)Instantiate(Resources.Load("GamePlay/wire candy-white"));
				webDestroy1.transform.SetParent(b._Block.transform);

				webDestroy1.transform.localPosition = new Vector3(0, 0, -1);
				webDestroy1.transform.localScale = Vector3.one;
				webDestroy1.transform.name = "WireCandyParticle";

				if (b._Candy != null)
				{
					if (b._Candy.tag == "3")
					{

						b._Candy.transform.Find("soda idle").GetChild(0).GetChild(0).gameObject.SetActive(false);
						b._Candy.transform.Find("soda idle").GetChild(0).GetComponent<Animator>().enabled = false;

					}
					else if (b._Candy.tag == "4" || b._Candy.tag == "1" || b._Candy.tag == "2" || b._Candy.tag == "37" || b._Candy.tag == "38")
					{
						b._Candy.transform.Find("soda idle").gameObject.SetActive(false);
					}
				}

				break;

			case 16:
				// Cases 16 to 19 only put jelly under the existing candy. The outer sprite and the
				// candy are untouched, and there is no delay.
				BlockInnerSprite.color = new Color(1, 1, 1, 1);
				BlockInnerSprite.gameObject.SetActive(true);
				BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
				jellyCounter += 2;
				updateJellyTxt();
				// JellyAndNormalCandyType is one of the types that the earlier step counts as 2
				// jelly, so a later attack on this cell removes these 2 again.
				b._BlockType = (int)BlockType.JellyAndNormalCandyType;

				break;

			case 17:
				BlockInnerSprite.color = new Color(1, 1, 1, 1);
				BlockInnerSprite.gameObject.SetActive(true);
				// Case 17 is case 16 with a single jelly.
				BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
				jellyCounter++;
				updateJellyTxt();
				b._BlockType = (int)BlockType.NormalJellyAndNormalCandyType;

				break;

			case 18:
				BlockInnerSprite.color = new Color(1, 1, 1, 1);
				BlockInnerSprite.gameObject.SetActive(true);
				// Cases 18 and 19 mirror cases 16 and 17 but set the special-candy jelly types.
				BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
				jellyCounter += 2;
				updateJellyTxt();
				b._BlockType = (int)BlockType.JellyAndSpecialCandyType;
				break;

			case 19:
				BlockInnerSprite.color = new Color(1, 1, 1, 1);
				BlockInnerSprite.gameObject.SetActive(true);
				BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
				jellyCounter++;
				updateJellyTxt();
				b._BlockType = (int)BlockType.NormalJellyAndSpecialCandyType;
				break;

			case 20:
				// Case 20 expects the cell to have a candy, because b._Candy is used without a
				// check. Its child effects are destroyed before the candy is turned into a break
				// object.
				if (b._Candy.transform.childCount > 0)
				{
					for (int i = 0; i < b._Candy.transform.childCount; i++)
					{
						Destroy(b._Candy.transform.GetChild(i).gameObject);
					}
				}
				b._Candy.GetComponent<MeshRenderer>().enabled = true;
				// The second argument is the only difference between cases 20 and 21.
				GenerateObjectBreak(b._Candy, false);
				// Both cases bump the order entry for code 21, if the level has one, and show what
				// is left. For example, if orderCounts is 5 and ObjectBreakCounter is 2, the count
				// becomes 6 and the text shows 4.
				if (orderNo.Contains(21))
				{
					int index1 = orderNo.IndexOf(21);
					orderCounts[index1]++;
					int temp1 = orderCounts[index1];
					objBreakTxt.text = (temp1 - ObjectBreakCounter).ToString();
				}
				break;

			case 21:
				// Here the renderer is enabled before the children are cleared, the reverse of
				// case 20. Neither step depends on the other.
				b._Candy.GetComponent<MeshRenderer>().enabled = true;
				if (b._Candy.transform.childCount > 0)
				{
					for (int i = 0; i < b._Candy.transform.childCount; i++)
					{
						Destroy(b._Candy.transform.GetChild(i).gameObject);
					}
				}
				GenerateObjectBreak(b._Candy, true);
				if (orderNo.Contains(21))
				{
					int index1 = orderNo.IndexOf(21);
					orderCounts[index1]++;
					int temp1 = orderCounts[index1];
					objBreakTxt.text = (temp1 - ObjectBreakCounter).ToString();
				}
				break;

			case 22:
				// The tag on the outer sprite records how many layers the cell starts with: "0"
				// for the six-layer prefab, up to "5" for the single layer.
				BlockOuterSprite.tag = "0";
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
				// The base sprite's renderer is turned off, so only the layer prefab below is
				// seen.
				BlockOuterSprite.GetComponent<Renderer>().enabled = false;
				// Loaded from Resources and placed slightly in front of the outer sprite. Every
				// layer prefab gets the same object name, sixLayerObj.
				sixLayerObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/sixLayer"));
				sixLayerObj.name = "sixLayerObj";
				sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
				sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
				sixLayerObj.transform.localScale = new Vector3(1f, 1f, 1f);
				b._BlockType = (int)BlockType.SixLayers;

				break;

			case 23:
				// Five layers, tag "1". Like case 22, it has no delay and no scale-in, and it does
				// not clear the outer sprite's existing children.
				BlockOuterSprite.tag = "1";
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
				BlockOuterSprite.GetComponent<Renderer>().enabled = false;
				sixLayerObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/fiveLayer"));
				sixLayerObj.name = "sixLayerObj";
				sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
				sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
				sixLayerObj.transform.localScale = new Vector3(1f, 1f, 1f);
				b._BlockType = (int)BlockType.FiveLayers;
				break;

			case 24:


				// Cases 24 to 27 build the four-, three-, two- and one-layer blocks. Unlike cases
				// 22 and 23, they wait first, hide the jelly, clear old child effects and scale
				// in.
				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockInnerSprite.gameObject.activeInHierarchy)
				{
					BlockInnerSprite.gameObject.SetActive(false);
				}
				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				// Tag "2" pairs with the fourLayer prefab.
				BlockOuterSprite.tag = "2";
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
				BlockOuterSprite.GetComponent<Renderer>().enabled = false;
				sixLayerObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/fourLayer"));
				sixLayerObj.name = "sixLayerObj";
				sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
				sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
				sixLayerObj.transform.localScale = new Vector3(1f, 1f, 1f);
				b._BlockType = (int)BlockType.FourLayers;
				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));



				break;

			case 25:

				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockInnerSprite.gameObject.activeInHierarchy)
				{
					BlockInnerSprite.gameObject.SetActive(false);
				}
				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				// Tag "3" pairs with threeLayer.
				BlockOuterSprite.tag = "3";
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
				BlockOuterSprite.GetComponent<Renderer>().enabled = false;
				sixLayerObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/threeLayer"));
				sixLayerObj.name = "sixLayerObj";
				sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
				sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
				sixLayerObj.transform.localScale = new Vector3(1f, 1f, 1f);
				b._BlockType = (int)BlockType.ThreeLayers;
				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));

				break;

			case 26:

				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockInnerSprite.gameObject.activeInHierarchy)
				{
					BlockInnerSprite.gameObject.SetActive(false);
				}
				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				// Tag "4" pairs with twoLayer.
				BlockOuterSprite.tag = "4";
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
				BlockOuterSprite.GetComponent<Renderer>().enabled = false;
				sixLayerObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/twoLayer"));
				sixLayerObj.name = "sixLayerObj";
				sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
				sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
				sixLayerObj.transform.localScale = new Vector3(1f, 1f, 1f);
				b._BlockType = (int)BlockType.TwoLayers;
				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));

				break;


			case 27:

				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockInnerSprite.gameObject.activeInHierarchy)
				{
					BlockInnerSprite.gameObject.SetActive(false);
				}
				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				// Tag "5" pairs with oneLayer.
				BlockOuterSprite.tag = "5";

				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
				BlockOuterSprite.GetComponent<Renderer>().enabled = false;
				sixLayerObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/oneLayer"));
				sixLayerObj.name = "sixLayerObj";
				sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
				sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
				sixLayerObj.transform.localScale = new Vector3(1f, 1f, 1f);
				b._BlockType = (int)BlockType.SingleLayer;
				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));


				break;


			//Licorice
			case 29:

				// Licorice (case 29). With the blast flag, the sound and two pooled particles play
				// in front of the block, and the coroutine waits 0.3 scaled seconds before the
				// chocolate appears. Without the flag, the block instead scales in after one
				// scaled second.
				if (jelly_bean_blastFlag)
				{
					StartCoroutine(PlayClip(GamePlaySounds.instance.LicoriceFallDown, 0));


					Transform licorise_bird = ParticleSpawner.ParticlePool.Spawn("licorise-bird");
					licorise_bird.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Block.position.z - 2.9f);

					Transform licorise_Spread = ParticleSpawner.ParticlePool.Spawn("licorise_Spread");
					licorise_Spread.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Block.position.z - 2.9f);
					yield return new WaitForSeconds(TimeDecreaseFactor * 0.3f);
				}
				else
				{
					BlockOuterSprite.transform.parent.localScale = Vector3.zero;
					iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f, "delay", TimeDecreaseFactor * 1));
				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("chocolate");
				// Adding the cell to InfectedBlocks enrols it in the shared list of chocolate
				// cells. Jelly under it is kept, because case 29 skipped the jelly removal step.
				InfectedBlocks.Add(b);
				b._BlockType = (int)BlockType.Chocolates;

				break;

			case 31:
				// Boss box, first layer. This is the case forced during help boss stage 2.
				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockInnerSprite.gameObject.activeInHierarchy)
				{
					BlockInnerSprite.gameObject.SetActive(false);
				}
				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockOuterSprite.GetComponent<Renderer>().enabled = true;
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("boss_box_1");
				b._BlockType = (int)BlockType.BossLayer1;

				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));

				if (b._Candy != null)
				{

					// This two-argument overload hides the candy after 0.5 seconds, so it
					// disappears while the box is still scaling in.
					StartCoroutine(candyViewFalse(b._Candy, 0.5f));

				}

				break;

			case 32:

				// Boss box, second layer. Same steps as case 31 with the boss_box_2 sprite and the
				// BossLayer2 type.
				yield return new WaitForSeconds(TimeDecreaseFactor * Blastdelay);

				if (BlockInnerSprite.gameObject.activeInHierarchy)
				{
					BlockInnerSprite.gameObject.SetActive(false);
				}
				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockOuterSprite.GetComponent<Renderer>().enabled = true;
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("boss_box_2");
				b._BlockType = (int)BlockType.BossLayer2;

				BlockOuterSprite.transform.parent.localScale = Vector3.zero;
				iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));

				if (b._Candy != null)
				{

					StartCoroutine(candyViewFalse(b._Candy, 0.5f));

				}

				break;


			case 33:
				// Rock candy starts at once, with no blast delay, and plays its growth sound.
				if (BlockInnerSprite.gameObject.activeInHierarchy)
				{
					BlockInnerSprite.gameObject.SetActive(false);
				}

				StartCoroutine(PlayClip(GamePlaySounds.instance.LicoriceGrothSound, 1));
				if (BlockOuterSprite.gameObject.transform.childCount > 0)
				{
					for (int i = 0; i < BlockOuterSprite.gameObject.transform.childCount; i++)
					{
						Destroy(BlockOuterSprite.gameObject.transform.GetChild(i).gameObject);
					}
				}

				// With the blast flag, the block scales in at once and the candy is hidden
				// immediately. Without it, the scale-in waits one scaled second and the candy is
				// hidden after 1.3 seconds, so the candy stays visible until the rock has nearly
				// grown.
				if (jelly_bean_blastFlag)
				{
					jelly_bean_blast = ParticleSpawner.ParticlePool.Spawn("crystal_ball_blast (2)");
					jelly_bean_blast.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Block.position.z - 0.9f);

					BlockOuterSprite.transform.parent.localScale = Vector3.zero;
					iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f));

					if (b._Candy != null)
					{
						b._Candy.gameObject.SetActive(false);
					}
				}
				else
				{
					BlockOuterSprite.transform.parent.localScale = Vector3.zero;
					iTween.ScaleTo(BlockOuterSprite.transform.parent.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", TimeDecreaseFactor * 0.5f, "delay", TimeDecreaseFactor * 1));

					if (b._Candy != null)
					{
						StartCoroutine(candyViewFalse(b._Candy, 1.3f));
					}
				}
				BlockOuterSprite.color = new Color(1, 1, 1, 1);
				BlockOuterSprite.gameObject.SetActive(true);
				BlockOuterSprite.GetComponent<Renderer>().enabled = true;
				// Rock candy starts at its top layer: the layer_5 sprite and tag "5".
				BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("layer_5");
				BlockOuterSprite.tag = "5";
				b._BlockType = (int)BlockType.RockCandy;

				// The shine is added after the child-clearing loop. Destroy only affects the
				// objects it was called on, so this new child survives.
				GameObject layer_shine = (GameObject)Instantiate(Resources.Load("GamePlay/rock_candy_5layer_shine"));
				layer_shine.name = "layer_shine";
				layer_shine.transform.SetParent(BlockOuterSprite.gameObject.transform);
				layer_shine.transform.localPosition = new Vector3(0f, 0f, -1f);
				layer_shine.transform.localScale = Vector3.one;
				break;


		}


	}

}
