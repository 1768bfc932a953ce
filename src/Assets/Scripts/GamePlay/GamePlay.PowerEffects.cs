/*
 * Turns a candy into a power candy, removes matched candies, and counts collected candies by
 * colour, including the candies that fly into honeycomb jars. AddPowerEffectToCandy first adjusts
 * the colour counters when a downgrade is asked for, then retags the candy and attaches an idle
 * overlay for the chosen power. UpdateMatchBlocks walks the shared matchedBlock list, starts
 * DestroyThisCandy for each entry and records the columns it touched. UpdateCandyCounter changes
 * the per-colour candy and boss tallies and feeds honeycomb jars. UpdateNewCandyCounter then
 * copies those tallies into the display fields, so it must run after UpdateCandyCounter for the
 * same block.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using LannoLin;
using LannoLin.Controllers;
using Firebase;
using Firebase.Analytics;

#region GamePlay
public partial class GamePlay : MonoBehaviour 
{
	#region AddPowerEffectToCandy
	/// <summary>
	/// Coroutine: PowerType 1, 2, 37 and 38 give stripe-style overlays, 3 gives the "soda idle_"
	/// overlay and bomb registration, and 4 gives the rainbow sprite. Any other PowerType changes
	/// only the scale and, on downgrade, the counters and energy. generatedByMove controls score,
	/// sound, particles and quest credit. isFromRainbow alone adds only the generation particle.
	/// </summary>
	public IEnumerator AddPowerEffectToCandy (BlockManager Block, int PowerType, bool downgrade = false, bool generatedByMove = true, bool onFireEffect = true, bool instantBlast = false, int candyNo = 0, string wrapperShape = "R",bool isFromSugercrush=false,bool isFromAnim =false, bool isFromRainbow=false)
	{
		// The counters read the candy's tag and name, so they run here, before the switch below
		// changes both.
		if (downgrade == true) {

			UpdateCandyCounter (Block, true);
			UpdateNewCandyCounter (Block, true);
		}

		// A null block or an empty cell ends the coroutine with no effect.
		if (Block != null && Block._Candy != null) {
			if (candyNo != 0) {
				//turn this candy in the given candy color
				changeCandyColor (Block._Candy, candyNo);
			}


			// Resets any scale left over from an earlier animation before the overlay is attached.
			Block._Candy.transform.localScale = Vector3.one;
			// Candies tagged 12 to 15 or 36 are left alone. Example: tag 13 clamps to 13, which is
			// equal, so the candy is skipped; tag 5 clamps to 12, which differs, so it goes on. A
			// tag that is not an integer makes int.Parse throw.
			if (int.Parse (Block._Candy.tag) != Mathf.Clamp (int.Parse (Block._Candy.tag), 12, 15) && int.Parse (Block._Candy.tag) != 36) {
				
				GameObject Candy = Block._Candy;
				tk2dSprite CandySprite = Candy.GetComponent<tk2dSprite> ();

				if (downgrade == true) {
					// The energy downgrade below works from this shared list, so it is cleared
					// first.
					GetEntireLineBlockList.Clear ();
					if (generatedByMove == true) {
						DowngradeBlockEnergy (Block, true);
						// A tournament collection particle, with its own sound, is spawned only
						// for move-made powers of types 1, 2, 3, 37 and 38, and only while the
						// level is unfinished and ShowTournamentParticle is set.
						if (gameComplete == false && Singleton<TournamentController>.Instance.isTournamentStarted == true) {
							if (PowerType == 1 || PowerType == 2 || PowerType == 3 || PowerType == 37 || PowerType == 38) {
								if (ShowTournamentParticle == true) {
									instance.TournamentBlastCounter =instance.TournamentBlastCounter + 1;
									Transform ChocolateTournamentBlastfx = ParticleSpawner.ParticlePool.Spawn ("tournament_collection");
									ChocolateTournamentBlastfx.position = new Vector3 (Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 7);
									if (AudioManager.isSoundEnabled == true)
				{
					ChocolateTournamentBlastfx.GetComponent<AudioSource> ().Play ();
				}
								}
							}
						}
					} else {
						// Powers not made by a move still downgrade the block's energy, but with
						// different flags.
						DowngradeBlockEnergy (Block, true, true, false);
					}
				}

				if (generatedByMove == true) {
					if (PowerType == 1 || PowerType == 2 || PowerType == 3 || PowerType == 37 || PowerType == 38) {
						// Quest progress is counted only while the player is on their last
						// unlocked level.
						if (UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel) {
							UserProfile.instance.questDetails_completed_count (6);
						}
					}
				}
				// Gives an earlier animation time to play before the candy changes; the wait
				// scales with TimeDecreaseFactor.
				if(isFromAnim==true){
					
					yield return new WaitForSeconds(TimeDecreaseFactor * 0.2f);

				}

				Transform StripeGeneration = null;

				if (generatedByMove == true && onFireEffect == true) {
					GamePlayUI.instance.PowersCreated++;
				}

				// Each case removes any existing "soda idle" child before adding a new one, so a
				// candy carries at most one overlay at a time.
				switch (PowerType) {
				case 1:
					if (generatedByMove == true || isFromRainbow==true){
						// Substring(6, 1) is the seventh character of the name, the colour digit
						// after "Candy_", and it picks the colour's generation particle.
						StripeGeneration = ParticleSpawner.ParticlePool.Spawn ("power_genrat_" + Candy.name.Substring (6, 1));
						StripeGeneration.position = new Vector3 (Candy.transform.position.x, Candy.transform.position.y, Candy.transform.position.z - 0.7f);
					}

					if (generatedByMove == true) {
						AddScore (150, new Vector3 (), "-1", 0);
						gengerateByDragPower= true;
						// Once powerGenerated is true, later powers skip the generation sound;
						// this method never clears the flag. Powers coming from isFromSugercrush
						// never play it.
						if (powerGenerated == false&&isFromSugercrush == false) {
							powerGenerated = true;
							if (onFireEffect == true) {
								StartCoroutine (PlayClip (GamePlaySounds.instance.StripePowerGenerateClip));
							} else {
								StartCoroutine (PlayClip (GamePlaySounds.instance.StripePowerGenerateClipRainbow));
							}
						}
					}

					if (Candy.transform.Find ("soda idle") != null) {
						Destroy (Candy.transform.Find ("soda idle").gameObject);
					}

					// For tag "31" the sprite comes from the seven-character name prefix, not from
					// the sprite object's own name.
					if (Candy.tag == "31") {
						CandySprite.spriteId = CandySprite.GetSpriteIdByName (Candy.name.Substring (0, 7));
					} else {
						CandySprite.spriteId = CandySprite.GetSpriteIdByName (CandySprite.name);
					}

					Candy.GetComponent<Renderer> ().enabled = true;
					Candy.tag = "1";
					// Cuts the name back to "Candy_N", dropping any suffix such as the
					// ",Chocolate" that case 4 adds.
					Candy.name = Candy.name.Substring (0, 7);

					// The overlay prefab is loaded by the new tag, so this line must come after
					// the tag is set.
					GameObject stripe_idle = (GameObject)Instantiate (Resources.Load ("GamePlay/stripe_idle_" + Candy.tag));
					stripe_idle.name = "soda idle";
					stripe_idle.transform.SetParent (Candy.transform);
					stripe_idle.transform.localPosition = new Vector3 (0, 0, -0.01f);
					stripe_idle.transform.localScale = Vector3.one;
					stripe_idle.SetActive (true);

					// On block types 39 to 41 the overlay is created but kept hidden.
					if (Block._BlockType >= 39 && Block._BlockType <= 41) {
						stripe_idle.SetActive (false);
					}

					break;
				case 2:
					if (generatedByMove == true || isFromRainbow==true){
						StripeGeneration = ParticleSpawner.ParticlePool.Spawn ("power_genrat_" + Candy.name.Substring (6, 1));
						StripeGeneration.position = new Vector3 (Candy.transform.position.x, Candy.transform.position.y, Candy.transform.position.z - 0.7f);
					}

					if (generatedByMove == true) {
						AddScore (150, new Vector3 (), "-1", 0);
						gengerateByDragPower = true;
						if (powerGenerated == false&&isFromSugercrush == false) {
							powerGenerated = true;
							if (onFireEffect == true) {
								StartCoroutine (PlayClip (GamePlaySounds.instance.StripePowerGenerateClip));
							} else {
								StartCoroutine (PlayClip (GamePlaySounds.instance.StripePowerGenerateClipRainbow));
							}
						}
					}

					if (Candy.transform.Find ("soda idle") != null) {
						Destroy (Candy.transform.Find ("soda idle").gameObject);
					}

					if (Candy.tag == "31") {
						CandySprite.spriteId = CandySprite.GetSpriteIdByName (Candy.name.Substring (0, 7));
					} else {
						CandySprite.spriteId = CandySprite.GetSpriteIdByName (CandySprite.name);
					}

					Candy.GetComponent<Renderer> ().enabled = true;
					Candy.tag = "2";
					Candy.name = Candy.name.Substring (0, 7);

					GameObject Stripe_Side = (GameObject)Instantiate (Resources.Load ("GamePlay/stripe_idle_" + Candy.tag));
					Stripe_Side.name = "soda idle";
					Stripe_Side.transform.SetParent (Candy.transform);
					Stripe_Side.transform.localPosition = new Vector3 (0, 0, -0.01f);
					Stripe_Side.transform.localScale = Vector3.one;
					Stripe_Side.SetActive (true);

					if (Block._BlockType >= 39 && Block._BlockType <= 41) {
						Stripe_Side.SetActive (false);
					}

					break;
				case 3:
					// With instantBlast the coroutine waits one frame before converting.
					if (instantBlast == true) {
						yield return 0;
					}

					if (generatedByMove == true || isFromRainbow==true){
						StripeGeneration = ParticleSpawner.ParticlePool.Spawn ("power_genrat_" + Candy.name.Substring (6, 1));
						StripeGeneration.position = new Vector3 (Candy.transform.position.x, Candy.transform.position.y, Candy.transform.position.z - 0.7f);
					}

					if (generatedByMove == true) {
						// A move-made type 3 earns quest 0 here as well as quest 6 above, and
						// scores 350 instead of 150.
						if (UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel) {
							UserProfile.instance.questDetails_completed_count (0);
						}
						AddScore (350, new Vector3 (), "-1", 0);
						gengerateByDragPower = true;
						if (powerGenerated == false&&isFromSugercrush == false) {
							powerGenerated = true;
							StartCoroutine (PlayClip (GamePlaySounds.instance.WrapperPowerGenerateClip));
						}
					}

					if (Candy.transform.Find ("soda idle") != null) {
						Destroy (Candy.transform.Find ("soda idle").gameObject);
					}

					if (Candy.tag == "31") {
						CandySprite.spriteId = CandySprite.GetSpriteIdByName (Candy.name.Substring (0, 7));
					} else {
						CandySprite.spriteId = CandySprite.GetSpriteIdByName (CandySprite.name);
					}


					// The base renderer is hidden because the "soda idle" overlay takes its place.
					Candy.tag = "3";
					Candy.GetComponent<Renderer> ().enabled = false;

					// The overlay prefab is chosen by colour digit here, not by tag.
					string type = Candy.name.Substring (6, 1);
					GameObject soda = (GameObject)Instantiate (Resources.Load ("GamePlay/soda idle_" + type));
					soda.name = "soda idle";
					soda.transform.SetParent (Candy.transform);
					soda.transform.localPosition = new Vector3 (0, 0, -0.01f);
					soda.transform.localScale = Vector3.one;
					soda.SetActive (true);

					// On block types 39 to 41 the overlay's first nested child is hidden and its
					// Animator is stopped.
					if (Block._BlockType >= 39 && Block._BlockType <= 41) {
						soda.transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
						soda.transform.GetChild (0).GetComponent<Animator> ().enabled = false;
					}

					// The Contains check keeps the candy from being added to bombContainer twice.
					if (!bombContainer.Contains (Candy)) {
						bombContainer.Add (Candy);
					}

					break;
				// Scores 750. Unlike the other cases, the generation particle appears only for
				// move-made powers.
				case 4:
					if (generatedByMove == true) {
						gengerateByDragPower = true;
						AddScore (750, new Vector3 (), "-1", 0);
						StripeGeneration = ParticleSpawner.ParticlePool.Spawn ("rainbow_power_genrate");
						StripeGeneration.position = new Vector3 (Candy.transform.position.x, Candy.transform.position.y, Candy.transform.position.z - 0.7f);

						if (powerGenerated == false&&isFromSugercrush == false) {
							powerGenerated = true;
							StartCoroutine (PlayClip (GamePlaySounds.instance.RainbowMakePower , 0.7f));
							StartCoroutine (PlayClip (GamePlaySounds.instance.ChocolatePowerGenerateClip));

							// Each wait is 0.6 × TimeDecreaseFactor. If both characters are
							// present, the candy change below is delayed by twice that.
							if (FairyAnimationController.instance != null && generatedByMove == true) {
								yield return new WaitForSeconds (TimeDecreaseFactor * 0.6f);
								FairyAnimationController.instance.FairyHappyJump ();
							}

							if (RabbitAnimationController.instance != null && generatedByMove == true) {
								yield return new WaitForSeconds (TimeDecreaseFactor * 0.6f);
								RabbitAnimationController.instance.RabbitHappyJump ();
							}
						}
					}

					if (Candy.transform.Find ("soda idle") != null) {
						Destroy (Candy.transform.Find ("soda idle").gameObject);
					}

					CandySprite.spriteId = CandySprite.GetSpriteIdByName ("butterflyMain");
					// The name keeps its colour prefix and gains ",Chocolate", so later
					// Substring(0, 7) and Substring(6, 1) calls still find the colour.
					Candy.name = Candy.name + ",Chocolate";
					rainbowList.Add (Candy);
					Candy.GetComponent<Renderer> ().enabled = true;
					Candy.tag = "4";

					GameObject rainbow_power = (GameObject)Instantiate (Resources.Load ("GamePlay/rainbow_power"));
					rainbow_power.name = "soda idle";
					rainbow_power.transform.SetParent (Candy.transform);
					rainbow_power.transform.localPosition = new Vector3 (0, 0, -0.01f);
					rainbow_power.transform.localScale = Vector3.one;
					rainbow_power.SetActive (true);

					if (Block._BlockType >= 39 && Block._BlockType <= 41) {
						rainbow_power.SetActive (false);
					}

					break;
				case 37:
					if (generatedByMove == true || isFromRainbow==true) {
						StripeGeneration = ParticleSpawner.ParticlePool.Spawn ("power_genrat_" + Candy.name.Substring (6, 1));
						StripeGeneration.position = new Vector3 (Candy.transform.position.x, Candy.transform.position.y, Candy.transform.position.z - 0.7f);
					}

					if (generatedByMove == true) {
						AddScore (150, new Vector3 (), "-1", 0);
						gengerateByDragPower = true;
						if (powerGenerated == false&&isFromSugercrush == false) {
							powerGenerated = true;
							if (onFireEffect == true) {
								StartCoroutine (PlayClip (GamePlaySounds.instance.StripePowerGenerateClip));
							} else {
								StartCoroutine (PlayClip (GamePlaySounds.instance.StripePowerGenerateClipRainbow));
							}
						}
					}

					// Only diagonal types 37 and 38 add to this UI count, and only when made by a
					// move with onFireEffect.
					if (generatedByMove == true && onFireEffect == true) {
						GamePlayUI.instance.DiagonalStripesCreated += 1;
					}

					if (Candy.transform.Find ("soda idle") != null) {
						Destroy (Candy.transform.Find ("soda idle").gameObject);
					}

					if (Candy.tag == "31") {
						CandySprite.spriteId = CandySprite.GetSpriteIdByName (Candy.name.Substring (0, 7));
					} else {
						CandySprite.spriteId = CandySprite.GetSpriteIdByName (CandySprite.name);
					}

					Candy.GetComponent<Renderer> ().enabled = true;
					Candy.tag = "37";
					Candy.name = Candy.name.Substring (0, 7);

					GameObject Stripe_Left = (GameObject)Instantiate (Resources.Load ("GamePlay/stripe_idle_" + Candy.tag));
					Stripe_Left.name = "soda idle";
					Stripe_Left.transform.SetParent (Candy.transform);
					Stripe_Left.transform.localPosition = new Vector3 (0, 0, -0.01f);
					Stripe_Left.transform.localScale = Vector3.one;
					Stripe_Left.SetActive (true);

					if (Block._BlockType >= 39 && Block._BlockType <= 41) {
						Stripe_Left.SetActive (false);
					}

					break;
				case 38:
					if (generatedByMove == true || isFromRainbow==true) {
						StripeGeneration = ParticleSpawner.ParticlePool.Spawn ("power_genrat_" + Candy.name.Substring (6, 1));
						StripeGeneration.position = new Vector3 (Candy.transform.position.x, Candy.transform.position.y, Candy.transform.position.z - 0.7f);
					}

					if (generatedByMove == true) {
						AddScore (150, new Vector3 (), "-1", 0);
						gengerateByDragPower = true;
						if (powerGenerated == false&&isFromSugercrush == false) {
							powerGenerated = true;
							if (onFireEffect == true) {
								StartCoroutine (PlayClip (GamePlaySounds.instance.StripePowerGenerateClip));
							} else {
								StartCoroutine (PlayClip (GamePlaySounds.instance.StripePowerGenerateClipRainbow));
							}
						}
					}

					if (generatedByMove == true && onFireEffect == true) {
						GamePlayUI.instance.DiagonalStripesCreated += 1;
					}

					if (Candy.transform.Find ("soda idle") != null) {
						Destroy (Candy.transform.Find ("soda idle").gameObject);
					}

					if (Candy.tag == "31") {
						CandySprite.spriteId = CandySprite.GetSpriteIdByName (Candy.name.Substring (0, 7));
					} else {
						CandySprite.spriteId = CandySprite.GetSpriteIdByName (CandySprite.name);
					}

					Candy.GetComponent<Renderer> ().enabled = true;
					Candy.tag = "38";
					Candy.name = Candy.name.Substring (0, 7);

					GameObject Stripe_Right = (GameObject)Instantiate (Resources.Load ("GamePlay/stripe_idle_" + Candy.tag));
					Stripe_Right.name = "soda idle";
					Stripe_Right.transform.SetParent (Candy.transform);
					Stripe_Right.transform.localPosition = new Vector3 (0, 0, -0.01f);
					Stripe_Right.transform.localScale = Vector3.one;
					Stripe_Right.SetActive (true);

					if (Block._BlockType >= 39 && Block._BlockType <= 41) {
						Stripe_Right.SetActive (false);
					}

					break;
				}
			}
		}
	}
	#endregion



	#region UpdateMatchBlock
	/// <summary>
	/// Coroutine that clears every entry of matchedBlock. With delayForDestroy each
	/// DestroyThisCandy finishes before the next starts; without it they run side by side. The
	/// caller's flag variables are not changed.
	/// </summary>
	public IEnumerator UpdateMatchBlocks (int specialCase = 0, bool delay = false, int mode = 0, int isCandyPowerCase = 0,bool SpreadJamchangedSprite = false, bool delayForDestroy = true,bool RainbowAnim = false)
	{
		// haveMatch is only ever set to true here, never cleared.
		if (matchedBlock.Count > 0) {
			haveMatch = true;

			bool CheckIfAllCandyMatch = false;
			// Becomes true when at least one matched candy is outside orderNo (compared as a
			// zero-based colour), is not tagged "29", and is not a boss display colour.
			for (int i = 0; i < matchedBlock.Count; i++) {
				BlockManager BlockScript = matchedBlock [i];
				if (BlockScript._Candy != null && CheckIfAllCandyMatch == false) {
					// The name is read as "Candy_N"; a non-digit seventh character makes int.Parse
					// throw.
					int candyNo = int.Parse (BlockScript._Candy.name.Substring (6, 1));
					if (!orderNo.Contains (candyNo - 1)) {
						if (BlockScript._Candy.tag != "29") {
							if (!ColorToDisplayForBoss.Contains (candyNo)) {
								CheckIfAllCandyMatch = true;
							}
						}
					}
				}
			}

			// ping lets the match clip play at most once until something else clears it.
			if (ping == false) {
				ping = true;
				if (CheckIfAllCandyMatch == true) {
					StartCoroutine (PlayClip (GamePlaySounds.instance.MatchClip));
				}
			}
		}

		for (int i = 0; i < matchedBlock.Count; i++) {
			BlockManager BlockScript = matchedBlock [i];

			if (BlockScript._Candy != null) {
				// In mode 1 a delayed pass starts SpreadJam only when SpreadJamchangedSprite is
				// set. Other modes wait one frame per candy instead.
				if (delay == true) {
					if (mode == 1) {
						if (SpreadJamchangedSprite) {
							StartCoroutine (SpreadJam (null, BlockScript, false));
						}
					} else {
						yield return 0;
					}
				}

				if (delayForDestroy == true) {
					yield return StartCoroutine (DestroyThisCandy (BlockScript, specialCase, false, isCandyPowerCase, delayForDestroy,RainbowAnim));
				} else {
					// countflag is a field, so its count runs across calls. Example: the 4th, 8th
					// and 12th launches since it was zeroed each wait one frame.
					countflag++;
					if (countflag % 4 == 0) {
						yield return 0;
					}
					StartCoroutine (DestroyThisCandy (BlockScript, specialCase, false, isCandyPowerCase, delayForDestroy,RainbowAnim));
				}

				// affectedColumns collects each touched column ID once.
				if (!affectedColumns.Contains (BlockScript._ColumnID)) {
					affectedColumns.Add (BlockScript._ColumnID);
				}
			}
		}
		SpreadJamchangedSprite = false;
	}
	#endregion

	#region UpdateCandyCounter
	/// <summary>
	/// Changes the per-colour tally for plain candies (tag "0"). Increasing adds 1 to both the
	/// candy and boss counters; decreasing takes 1 from the candy counter only. Any other name
	/// prefix changes nothing.
	/// </summary>
	void UpdateCandyCounter (BlockManager b, bool increase = true)
	{
		if (b != null && b._Candy != null) {
			if (b._Candy.tag == "0") {
				if (increase) {
					int t = default(int);
					t++;
					if (b._Candy.name.Substring (0, 7).Equals ("Candy_1")) {
						candy1Counter += t;
						boss1Counter += t;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_2")) {
						candy2Counter += t;
						boss2Counter += t;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_3")) {
						candy3Counter += t;
						boss3Counter += t;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_4")) {
						candy4Counter += t;
						boss4Counter += t;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_5")) {
						candy5Counter += t;
						boss5Counter += t;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_6")) {
						candy6Counter += t;
						boss6Counter += t;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_7")) {
						candy7Counter += t;
						boss7Counter += t;
					}
				} else {
					// Decreasing leaves the boss counters alone.
					int t = default(int);
					t++;
					if (b._Candy.name.Substring (0, 7).Equals ("Candy_1")) {
						candy1Counter -= t;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_2")) {
						candy2Counter -= t;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_3")) {
						candy3Counter -= t;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_4")) {
						candy4Counter -= t;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_5")) {
						candy5Counter -= t;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_6")) {
						candy6Counter -= t;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_7")) {
						candy7Counter -= t;
					}
				}

				//this for honeyComb
				if (colorBlastContainer.Count > 0 && !completedHoneyComb.Contains (b._Candy)) {
					List<GameObject> temp = new List <GameObject> ();
					GameObject target = null;
					int minima = 9999;

					// Candidate jars are those whose name prefix has the same colour as the
					// collected candy.
					foreach (GameObject honeyCombObj in colorBlastContainer) {
						if (b._Candy.name.Substring (0, 7).Equals (honeyCombObj.name.Substring (0, 7))) {
							temp.Add (honeyCombObj);
						}
					}

					List<GameObject> temp2 = new List <GameObject> ();

					// Each pass adds the in-view jar with the smallest positive "hide" count to
					// temp2 and removes it from temp. The bound reads the shrinking temp.Count, so
					// with 4 candidates only passes i=0 and i=1 run. When no jar qualifies, temp2
					// gets null.
					for (int i = 0; i < temp.Count; i++) {
						foreach (GameObject honeyCombObj in temp) {
							TextMesh hideObj = honeyCombObj.transform.Find ("hide").GetComponent<TextMesh> ();
							// In quest mode the jar's row must lie between
							// TakeBoundry.HigherBoundry and LowerBoundry. Otherwise it must sit on
							// the current board of 9-row steps; for board 2 that is rows 9 up to 9
							// + TotalRowCount − 1.
							if (LevelReader.instance.CheckQuestMode && hideObj != null && GetBlockFromCandy (honeyCombObj)._RowID <= TakeBoundry.LowerBoundry && GetBlockFromCandy (honeyCombObj)._RowID >= TakeBoundry.HigherBoundry) {
								if (int.Parse (hideObj.text) > 0) {
									int val = int.Parse (hideObj.text);
									if (val < minima) {
										minima = val;
										target = honeyCombObj;
									}
								}
							} else if (!LevelReader.instance.CheckQuestMode && hideObj != null && GetBlockFromCandy (honeyCombObj)._RowID >= (GamePlayUI.instance.CurrentBoard - 1) * 9 && GetBlockFromCandy (honeyCombObj)._RowID < TotalRowCount + ((GamePlayUI.instance.CurrentBoard - 1) * 9)) {
								if (int.Parse (hideObj.text) > 0) {
									int val = int.Parse (hideObj.text);
									if (val < minima) {
										minima = val;
										target = honeyCombObj;
									}
								}
							}
						}

						temp2.Add (target);
						temp.Remove (target);
						target = null;
						minima = 9999;
					}

					// One collected candy is worth one unit; it goes to the first chosen jar that
					// can take it, and any remainder moves on through carry.
					int blastSizeForBlast = 1;
					bool giveBreak = false;

					foreach (GameObject honeyCombObj in temp2) {
						int carry = 0;

						if (honeyCombObj != null) {
							GameObject blastObj = honeyCombObj.transform.Find ("Candy_" + honeyCombObj.name.Substring (6, 1) + "_Blast/main").gameObject;

							// The flying candy comes from the "Candy_1" pool entry and is given
							// the collected colour's sprite. It starts at the candy's position at
							// z −7.5.
							GameObject oo = ParticleSpawner.ParticlePool.Spawn ("Candy_1").gameObject;
							tk2dSprite tkk = oo.GetComponent<tk2dSprite> ();

							tkk.spriteId = tkk.GetSpriteIdByName (b._Candy.name.Substring (0, 7));
							oo.transform.position = new Vector3 (b._Candy.transform.position.x, b._Candy.transform.position.y, -7.5f);

							// The lid animation and sound play only when the jar has a child for
							// this candy's colour.
							if (honeyCombObj.transform.Find ("Candy_" + b._Candy.name.Substring (6, 1) + "_Blast") != null) {
								Transform clo = honeyCombObj.transform.Find ("Candy_" + b._Candy.name.Substring (6, 1) + "_Blast");
								clo.transform.Find ("honey_comb_jarTop_anim_f").GetComponent<Animator> ().SetBool ("Honey_Jar_Up", true);
								StartCoroutine (PlayClip (GamePlaySounds.instance.LidOpenSound));
							}

							// Colours in orderNo fly with no delay. Others step the delay 0.035 at
							// a time: 0, 0.035, …, 0.21, and then back to 0 once it passes 0.2.
							if (orderNo.Contains (ExtentionMenthods.TryParseInt (b._Candy.name.Substring (6, 1), 1) - 1)) {
								//red or no order
								HoneyCombDelay = 0;
							} else {
								//other
								HoneyCombDelay = HoneyCombDelay > 0.2f ? 0f : HoneyCombDelay + 0.035f;
							}


							// The candy flies to a point 0.15 above the jar.
							Vector3 t = honeyCombObj.transform.position;
							t.y += 0.15f;


							oo.gameObject.AddComponent<SlerpTest9> ();
							oo.gameObject.GetComponent<SlerpTest9> ().delay = HoneyCombDelay;
							oo.gameObject.GetComponent<SlerpTest9> ().startAnimation (oo.transform.position, t, new collectCandyComplete (oo, blastObj.transform, null, blastSizeForBlast, null, honeyCombObj));

							// delayForMixer grows by 0.2 for every jar that receives a flying
							// candy.
							delayForMixer = delayForMixer + 0.2f;

							TextMesh hideObj = honeyCombObj.transform.Find ("hide").GetComponent<TextMesh> ();
							if (hideObj != null) {
								int val = int.Parse (hideObj.text);
								// If the jar can absorb the unit, its count drops and the loop
								// stops. Otherwise carry = 1 − val and the text becomes 0.
								// Example: val 0 gives carry 1, so the next jar gets the unit.
								if (blastSizeForBlast <= val) {
									hideObj.text = (val - blastSizeForBlast).ToString ();
									giveBreak = true;
								} else {
									carry = blastSizeForBlast - val;
									hideObj.text = (val - (blastSizeForBlast - carry)).ToString ();
								}
								// A jar at zero or below loses its blast object and is queued once
								// in generateColorBlast.
								if (int.Parse (hideObj.text) <= 0) {
									Destroy (blastObj);

									if (!generateColorBlast.Contains (honeyCombObj)) {
										generateColorBlast.Add (honeyCombObj);
									}
								}
							}
						}

						if (giveBreak) {
							break;
						}
						// Only the unabsorbed remainder goes to the next jar; if it is 0, later
						// jars drop nothing from their counts.
						blastSizeForBlast = carry;
					}
				}
			}
		}
	}

	/// <summary>
	/// Copies the current tallies into the display fields for the candy's colour. It is called
	/// after UpdateCandyCounter on the same block, and only for tag "0" candies.
	/// </summary>
	void UpdateNewCandyCounter (BlockManager b, bool increase = true)
	{
		if (b != null && b._Candy != null) {
			if (b._Candy.tag == "0") {
				if (increase) {
					if (b._Candy.name.Substring (0, 7).Equals ("Candy_1")) {
						candy1Display = candy1Counter;
						boss1Display = boss1Counter;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_2")) {
						candy2Display = candy2Counter;
						boss2Display = boss2Counter;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_3")) {
						candy3Display = candy3Counter;
						boss3Display = boss3Counter;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_4")) {
						candy4Display = candy4Counter;
						boss4Display = boss4Counter;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_5")) {
						candy5Display = candy5Counter;
						boss5Display = boss5Counter;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_6")) {
						candy6Display = candy6Counter;
						boss6Display = boss6Counter;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_7")) {
						candy7Display = candy7Counter;
						boss7Display = boss7Counter;
					}
				} else {
					if (b._Candy.name.Substring (0, 7).Equals ("Candy_1")) {
						candy1Display = candy1Counter;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_2")) {
						candy2Display = candy2Counter;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_3")) {
						candy3Display = candy3Counter;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_4")) {
						candy4Display = candy4Counter;
						boss4Display = boss4Counter;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_5")) {
						candy5Display = candy5Counter;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_6")) {
						candy6Display = candy6Counter;
					} else if (b._Candy.name.Substring (0, 7).Equals ("Candy_7")) {
						candy7Display = candy7Counter;
					}
				}
			}
		}
	}
	#endregion
}
#endregion
