/*
 * Drives the cat character's Spine animations, sounds and hint effects as a singleton that other
 * gameplay code calls into. Public entry points (power, hint, drop onto the board, eating,
 * walking, fail and afraid poses) mostly clear track 0 and set a new animation. The Complete
 * callback registered in Start then chains follow-ups once an animation finishes, such as idle
 * variations and the headphone, sad and afraid sequences. The flags CatEntry, CatHint,
 * IsPowerClicked, CatOneObjectiveLeftFlag and CatRescueFlag are shared between the entry points
 * and the callback and decide which chain runs. Waits are scaled by GamePlay.TimeDecreaseFactor,
 * and every sound goes through one AudioSource, so a new clip stops the one playing.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;
using System.Collections.Generic;

public class CatAnimationController : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake; any later copy destroys its own game object, so callers reach the
	/// cat through this field.
	/// </summary>
	public static CatAnimationController instance=null;   
    public SkeletonAnimation skeletonAnimation;

    /// <summary>
    /// Becomes true in DropCat; until then the Complete callback chains nothing and CatWalk does
    /// nothing.
    /// </summary>
    [HideInInspector]
    public bool CatEntry = false;
	/// <summary>
	/// Set from outside to request one extra idle animation; the callback clears it after playing
	/// the next entry of the randomNo cycle.
	/// </summary>
	[HideInInspector]
    public bool CatIdleRandomAnimation=false; 


	    public AnimationCurve Scalecurve;
    public AnimationCurve Rotationcurve;
	/// <summary>
	/// Sprite that pops up during a hint to show the block or stick to break; hint particles are
	/// also placed at its position.
	/// </summary>
	public tk2dSprite BlockbreakBox;
	/// <summary>
	/// Counts completed Cat_Idle_Breathing_Eye_Blink loops; every third completion switches to
	/// another idle animation.
	/// </summary>
	int CatIdleCount=0;
	/// <summary>
	/// Position in the four-step idle cycle 0 to 3 used when CatIdleRandomAnimation is set; it
	/// wraps from 3 back to 0.
	/// </summary>
	int randomNo=0;
	AudioSource CurrentAudioSource;
	/// <summary>
	/// True from BlockBreakhintOver until PlayHintSound runs; while set, the callback skips its
	/// chains and only schedules PlayHintSound.
	/// </summary>
	bool CatHint=false;
	/// <summary>
	/// Makes CatOneObjectiveLeft act once; CatEatingFish clears it again. While set, every third
	/// idle completion becomes an excited jump.
	/// </summary>
	bool CatOneObjectiveLeftFlag=false;
	/// <summary>
	/// While true, the callback replays Cat_Idle_Pointing_Mouth_For_Feeding instead of returning to
	/// idle, so the pointing pose repeats until CatLevelFail is called with 1 or 2.
	/// </summary>
	bool CatRescueFlag=false;
	/// <summary>
	/// Direction code of the previous CatWalk call (-1 before any walk); it decides whether a flip
	/// animation is played before walking.
	/// </summary>
	int PriCatWalk=-1;
	/// <summary>
	/// True between OnPowerClick and OnPowerComplete; it blocks hints and the callback chains so
	/// the dance keeps looping.
	/// </summary>
	public bool  IsPowerClicked=false;
	/// <summary>
	/// Length of the flip animation wait in CatWalk before walking starts, in units of
	/// GamePlay.TimeDecreaseFactor.
	/// </summary>
	float dealyCount = 0.5f;
	/// <summary>
	/// Counts completed Cat_Excited_Jump loops; the cat returns to idle on even counts.
	/// </summary>
	int CatExitedJumpCount=0;

	public void Awake ()
	{
		// Only the first instance is kept, so the static field always refers to a live controller.
		if (instance == null)
		{//if instance(Singleton) is not assigned
			instance = this;//assign it
		}
		else
		{//if already assigned
			Destroy(gameObject);//destory it
			// The return stops any code after this point from running on the copy being destroyed.
			return;
		}
	}

   public  void OnPowerClick() {
        // Set before the animation change so the Complete callback and hint routines already see
        // the power state.
        IsPowerClicked = true;
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Cat_Dance", true);
	}

    public void OnPowerComplete()
    {
        IsPowerClicked = false;
        // The cat is left alone while it eats the fish; the eating animation's own completion then
        // moves it to the dance.
        if (!skeletonAnimation.state.ToString().Equals("Cat_Eating_Fish"))
        {
            skeletonAnimation.state.ClearTracks();
            // Played without looping, so its completion reaches the callback and counts towards
            // CatIdleCount.
            skeletonAnimation.state.SetAnimation(0, "Cat_Idle_Breathing_Eye_Blink", false);
        }

    }

        void Start () {
		CurrentAudioSource=this.GetComponent<AudioSource>();
		skeletonAnimation=this.GetComponent<SkeletonAnimation>();
		// Playback speed follows the global time scale times the game's speed factor; for example,
		// a time scale of 1 and a factor of 1.5 play the cat at 1.5 times normal speed.
		skeletonAnimation.timeScale = Time.timeScale*GamePlay.SpeedIncreaseFactor;
		skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0,"Cat_Idle_Breathing_Eye_Blink",true);
		// All animation chaining depends on this handler, which OnDestroy removes again.
		skeletonAnimation.state.Complete+=CatAnimationsCompleteCallbacks;
       
        
    }

	public void EnableHintAnimationForGoalPath(BlockManager block,int stickBreakCount=-1){
		if (!IsPowerClicked) {
			// The hint is not started at all during a power, so the dance is not interrupted.
			StartCoroutine (ShowBlockBreakHint (block, stickBreakCount));
		}
	}

	IEnumerator ShowBlockBreakHint(BlockManager block,int stickBreakCount=-1){
		if (!IsPowerClicked) {
            PlayClip(GamePlaySounds.instance.CatHintSound);
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0,"Cat_Hint",false);
        
			// -1 means the hint is about a board block; any other value is a stick break count and
			// picks a stick sprite instead.
			if (stickBreakCount ==-1) {
				if (block._BlockType == BlockType.BUSCUIT_SIX_LAYER || block._BlockType ==BlockType.CANDY_SIX_LAYER||block._BlockType ==BlockType.MARISHMALLOW_SIX_LAYER||block._BlockType ==BlockType.BUSCUIT_SIX_LAYER_TOP) {
					// For six-layer blocks, the first active child of sixLayerObj that has a
					// SpriteRenderer decides the shown layer.
					Transform child = block._BlockOuterSprite.transform.Find ("sixLayerObj");
					foreach(Transform block1 in child){
						if ( block1.gameObject.activeSelf&&block1.GetComponent<SpriteRenderer>()!=null){
							
							string Temp1=block1.GetComponent<SpriteRenderer>().sprite.name;

							// Names such as 1-layer become oneLayer for the hint sprite; any other
							// name is passed on unchanged.
							if(Temp1=="1-layer")
								Temp1="oneLayer";
							else if(Temp1=="2-layer")
								Temp1="twoLayer";
							else if(Temp1=="3-layer")
								Temp1="threeLayer";
							else if(Temp1=="4-layer")
								Temp1="fourLayer";
							
							BlockbreakBox.SetSprite(Temp1);
							break;

						}
					}
				}
				else if((block._Candy!=null)&&block._Candy.tag=="8"){
				    BlockbreakBox.SetSprite (block._Candy.GetComponent<tk2dSprite>().CurrentSprite.name);		
				 
				}else
					{
					BlockbreakBox.SetSprite (block._BlockOuterSprite.CurrentSprite.name);		
				}
			} 
			else 
			{
				// For example, 1 shows stickBreakable1 and 2 shows stickBreakable2, while 3 and
				// any other count fall through to stickBreakable.
				switch (stickBreakCount) {
				case 1:
					BlockbreakBox.SetSprite ("stickBreakable1");
					break;
				case 2:
					BlockbreakBox.SetSprite ("stickBreakable2");
					break;
				case 3:
				default:
					BlockbreakBox.SetSprite ("stickBreakable");
					break;
				}
			}
     

     
           
         
			BlockbreakBox.gameObject.SetActive (true);
        
			// Starting from zero scale lets iTween grow the box to 3.5 over 0.2 time units.
			BlockbreakBox.transform.localScale = Vector3.zero;
			iTween.ScaleTo (BlockbreakBox.gameObject, iTween.Hash ("x", 3.5f, "y", 3.5f, "z", 1, "time", GamePlay.TimeDecreaseFactor * 0.2f));
			// The whole hint takes 1.0 + 0.15 + 0.25 = 1.4 time units; with a TimeDecreaseFactor
			// of 0.5 that is 0.7 seconds.
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 1.0f);
        
			// The particle is only spawned if nothing has replaced the hint animation during the
			// wait, for example a power click.
			if (skeletonAnimation.state.ToString () == "Cat_Hint" || skeletonAnimation.state.ToString () == "Cat_Hint_2") {
				SpawnParticleForBoardHint (block, stickBreakCount);
			}
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.15f);
			// The box is hidden only after the particle has been placed at its position.
			BlockbreakBox.gameObject.SetActive (false);
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.25f);
			BlockBreakhintOver ();
		}
	}

public	void BlockBreakhintOver(){
        // Setting CatHint makes the next animation completion schedule PlayHintSound, which later
        // returns the cat to idle.
        CatHint = true;
        skeletonAnimation.state.ClearTracks();
        if (!IsPowerClicked)
        {
            skeletonAnimation.state.SetAnimation(0, "Cat_Hint_2", false);
        }
        else
        {
            skeletonAnimation.state.SetAnimation(0, "Cat_Dance", true);
        }
      


        // Hiding and zeroing the box here also resets it when this is called directly rather than
        // from the hint coroutine.
        BlockbreakBox.gameObject.SetActive (false);	
		BlockbreakBox.transform.localScale = Vector3.zero;
	}
	public void SpawnParticleForBoardHint(BlockManager b,int stickBreakCount = -1){
		Transform BlockParticle=null;
		// The stick particles are chosen by count: 1 spawns breakable stick2, 2 spawns breakable
		// stick3, and 3 or any other count spawns breakable stick1.
		if (stickBreakCount != -1) {
			switch (stickBreakCount) {
			case 1:
				BlockParticle = ParticleSpawner.ParticlePool.Spawn ("breakable stick2");
				break;
			case 2:
				BlockParticle = ParticleSpawner.ParticlePool.Spawn ("breakable stick3");
				break;
			case 3:
			default:
				BlockParticle = ParticleSpawner.ParticlePool.Spawn ("breakable stick1");
				break;
			}
		} else {
			if ((b._Candy != null) && b._Candy.tag == "8") {
				// For tag-8 candy, the text of its type child picks the particle: 2 spawns the
				// chocolate drops, any other text the popcorn effect.
				if (b._Candy.transform.Find ("type").GetComponent<TextMesh> ().text == "2") {
					BlockParticle = ParticleSpawner.ParticlePool.Spawn ("popcon_&_donut_choco_drops");
				} else {
					BlockParticle = ParticleSpawner.ParticlePool.Spawn ("popcorn_scal_sprite");
				}
			} else {
				// Block types not listed leave BlockParticle null, and then no particle is shown.
				switch (b._BlockType) {
				case BlockType.BUSCUIT_DOWN:
				case BlockType.BUSCUIT_LEFT:
				case BlockType.BUSCUIT_RIGHT:
				case BlockType.BUSCUIT_DROP_DOWN:
				case BlockType.BUSCUIT_DROP_LEFT:
				case BlockType.BUSCUIT_DROP_RIGHT:
					BlockParticle = ParticleSpawner.ParticlePool.Spawn ("jelly_buscuit_splash");
					break;
				case BlockType.CANDY_HORIZONTAL_DOWN:
				case BlockType.CANDY_HORIZONTAL_LEFT:
				case BlockType.CANDY_HORIZONTAL_RIGHT:
				case BlockType.CANDY_VERTICALLY_DOWN:
				case BlockType.CANDY_VERTICALLY_LEFT:
				case BlockType.CANDY_VERTICALLY_RIGHT:
					BlockParticle = ParticleSpawner.ParticlePool.Spawn ("donute_dots");
					break;
				case BlockType.BOX_LEFT:
					BlockParticle = ParticleSpawner.ParticlePool.Spawn ("box");
					break;
				case BlockType.BOX_TOP:
					BlockParticle = ParticleSpawner.ParticlePool.Spawn ("box_top");
					break;
				case BlockType.WRAPPER_DOWN:
				case BlockType.WRAPPER_LEFT:
				case BlockType.WRAPPER_RIGHT:
					BlockParticle = ParticleSpawner.ParticlePool.Spawn ("wrapper_2_blast");
					break;
				case BlockType.BUSCUIT_SIX_LAYER:
					BlockParticle = ParticleSpawner.ParticlePool.Spawn ("sixLayer_down_biscuit_sprite");
					break;
				case BlockType.CANDY_SIX_LAYER:
					BlockParticle = ParticleSpawner.ParticlePool.Spawn ("sixLayer_kitkat_sprite");
					break;
				case BlockType.MARISHMALLOW_SIX_LAYER:
					BlockParticle = ParticleSpawner.ParticlePool.Spawn ("sixLayer_marsh_mallow_ sprite");
					break;
				case BlockType.BUSCUIT_SIX_LAYER_TOP:
					BlockParticle = ParticleSpawner.ParticlePool.Spawn ("sixLayer_top_biscuit_sprite");
					break;
				}
			}
		} 
		if (BlockParticle != null) {
			Component[] particles = BlockParticle.GetComponentsInChildren (typeof(ParticleSystem));
			// Each particle renderer gets sorting order 3 so the burst draws at that sorting
			// order.
			foreach (ParticleSystem pc in particles) {
				ParticleSystemRenderer renderer = pc.GetComponent<ParticleSystemRenderer>();
				if (renderer != null)
				{
					renderer.sortingOrder = 3;
				}
			}
			// The particle appears where the hint box is, not at the block itself.
			BlockParticle.transform.position = BlockbreakBox.transform.position;

		}


	}

    public void DropCatOnBoard(BlockManager bm,Vector3 bmposition, float delay = 0f) {
        StartCoroutine(DropCatOnBoard1(bm, bmposition, delay));
    }
	/// <summary>
	/// The wait is scaled by zero, so the drop does not wait on the delay argument.
	/// </summary>
	IEnumerator DropCatOnBoard1(BlockManager bm,Vector3 bmposition, float delay = 0f) {
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.0f);
        DropCat(bm);
        // The candy is activated before the cat is parented to it, so the cat becomes visible with
        // it.
        bm._Candy.gameObject.SetActive(true);
        GamePlayUI.instance.CatCharacter.transform.SetParent(bm._Candy.transform);

        // Local offset under the candy: slightly below and in front of its centre.
        GamePlayUI.instance.CatCharacter.transform.localPosition = new Vector3 (0, -0.35f, -0.5f);

        // The sign of the x scale sets the facing: positive 0.23 when CatPathLeftRight is true,
        // mirrored -0.23 otherwise.
        if (GamePlay.instance.CatPathLeftRight)
        {
            GamePlayUI.instance.CatCharacter.transform.localScale = new Vector3(0.23f, 0.23f, 0.23f);
        }
        else
        {
            GamePlayUI.instance.CatCharacter.transform.localScale = new Vector3(-0.23f, 0.23f, 0.23f);
        }
       
        DropCat(bm);

    }

    void DropCat(BlockManager bm) {
        // Enables the walk and the Complete callback chains from now on.
        CatEntry = true;
        // Fetched here when the field is still empty, since this can run before Start has assigned
        // it.
        if(skeletonAnimation==null)
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, "Cat_Idle_Breathing_Eye_Blink", true);
        RabbitAway();
    }

    void RabbitAway() {
        // Applies the same facing rule as DropCatOnBoard1: 0.23 or mirrored -0.23 on x.
        if (GamePlay.instance.CatPathLeftRight)
        {
            GamePlayUI.instance.CatCharacter.transform.localScale = new Vector3(0.23f, 0.23f, 0.23f);
        }
        else
        {
            GamePlayUI.instance.CatCharacter.transform.localScale = new Vector3(-0.23f, 0.23f, 0.23f);
        }
    }
	/// <summary>
	/// This is an iterator, so its body only runs when started with StartCoroutine.
	/// </summary>
	public IEnumerator CatEatingFish(){
        
        // Clearing the flag lets CatOneObjectiveLeft play its jump again later.
        CatOneObjectiveLeftFlag = false;
        // Sound delays are seconds not multiplied by TimeDecreaseFactor; each clip stops whatever
        // the shared AudioSource is playing when its delay ends.
        StartCoroutine(DelayedPlayClip(GamePlaySounds.instance.CatMouthOpenBeforeEat,1.0f));
        StartCoroutine(DelayedPlayClip(GamePlaySounds.instance.FishThrowUpSide, 1.5f));
        StartCoroutine(DelayedPlayClip(GamePlaySounds.instance.FishUp, 1.5f));
        StartCoroutine(DelayedPlayClip(GamePlaySounds.instance.CatEatingSound, 3.0f));
        StartCoroutine(DelayedPlayClip(GamePlaySounds.instance.CatSwellowSound, 4.7f));
        skeletonAnimation.state.ClearTracks();
		skeletonAnimation.state.SetAnimation (0, "Cat_Eating_Fish",false);
        // Sorting order 1 draws the cat at a higher order while it eats; it is set back to 0 three
        // time units later.
        GamePlayUI.instance.CatCharacter.GetComponent<MeshRenderer>().sortingOrder =1;
        yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);
        // With a single fish it is always index 0; otherwise the fish of the current board is
        // used, for example CurrentBoard 2 destroys index 1.
        if (GamePlayUI.instance.FishCharacter.Count == 1) {
			Destroy (GamePlayUI.instance.FishCharacter [0]);
		} else if (GamePlayUI.instance.FishCharacter [GamePlayUI.instance.CurrentBoard-1] != null) {
			Destroy (GamePlayUI.instance.FishCharacter [GamePlayUI.instance.CurrentBoard-1]);
		}
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 3f);
		GamePlayUI.instance.CatCharacter.GetComponent<MeshRenderer> ().sortingOrder = 0;
		Transform cat_music= ParticleSpawner.ParticlePool.Spawn ("cat_eat_drops");
		// The drops are offset by the facing: 0.16 to the right when the x scale is positive, 0.23
		// to the left when mirrored, 0.26 up and at z -5.
		if (GamePlayUI.instance.CatCharacter.transform.localScale.x>0)
		cat_music.transform.position=new Vector3 (this.transform.position.x+0.16f, this.transform.position.y+0.26f, -5f);
		else
		cat_music.transform.position=new Vector3 (this.transform.position.x-0.23f, this.transform.position.y+0.26f, -5f);
      
	}
    public void CatOneObjectiveLeft() {
        // Only the first call after the flag is cleared plays the jump; later calls do nothing.
        if (!CatOneObjectiveLeftFlag)
        {
            CatOneObjectiveLeftFlag = true;
            PlayClip(GamePlaySounds.instance.CatHappyVoice);
            skeletonAnimation.state.ClearTracks();
            // The jump loops; the Complete callback counts its completions and returns the cat to
            // idle on every second one.
            skeletonAnimation.state.SetAnimation(0, "Cat_Excited_Jump", true);
        }
    }

    public void CatLevelFail(int reverseAnimation = 0) {

        // 0 starts the repeating feed pose, 1 the sad sequence, 2 the excited jump; any other
        // value changes nothing.
        if (reverseAnimation == 0)
        {
            CatRescueFlag = true;
            PlayClip(GamePlaySounds.instance.CatPointingMouthForFeed);
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Cat_Idle_Pointing_Mouth_For_Feeding", false);
        }
        else if (reverseAnimation == 1)
        {
            // Clearing the rescue flag stops the feed pose from repeating in the callback.
            CatRescueFlag = false;
            skeletonAnimation.state.ClearTracks();
            // The callback follows this with Cat_Sad_Loop and then Cat_Sad_Reverse.
            skeletonAnimation.state.SetAnimation(0, "Cat_Sad_Pose", false);
        }
        else if (reverseAnimation == 2)
        {
            CatRescueFlag = false;
            PlayClip(GamePlaySounds.instance.CatHappyVoice);
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Cat_Excited_Jump", true);
        }
       
    }

    public void CatAfraidPose(bool  flag=true) {
        // During the dance the afraid poses are ignored.
        if (!skeletonAnimation.state.ToString().Equals("Cat_Dance"))
        {
            if (flag)
            {
                skeletonAnimation.state.ClearTracks();
                // When this finishes, the callback switches to the looping Cat_Afraid_Loop.
                skeletonAnimation.state.SetAnimation(0, "Cat_Afraid_Pose", false);
            }
            else {
                skeletonAnimation.state.ClearTracks();
                // When this finishes, the callback returns the cat to the feed pose or idle
                // depending on CatRescueFlag.
                skeletonAnimation.state.SetAnimation(0, "Cat_Afraid_Reverse", false);
            }
        }
    }
	/// <summary>
	/// An iterator: i is the walk direction (0 side with positive scale, 2 up, 4 front, 6 side
	/// mirrored); any other value stops walking and uses side to set the facing.
	/// </summary>
	public IEnumerator CatWalk(int i=-1,int side=-1,int Count=0){
		if (CatEntry) {
            // More than three steps shorten the flip wait; for example, Count 5 gives 0.25 and
            // Count 2 gives 0.5 time units.
            dealyCount = Count > 3 ? 0.25f : 0.5f;
				if (i == 0) {
					// Coming from the up walk, the cat first flips back to its side before
					// walking.
					if (PriCatWalk == 2) {
						GamePlayUI.instance.CatCharacter.transform.localScale = new Vector3 (0.23f, 0.23f, 0.23f);
						skeletonAnimation.state.ClearTracks ();
						skeletonAnimation.state.SetAnimation (0, "Cat_Flip_Back_Side_Reverse", false);
						yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * dealyCount);
                        PlayClip(GamePlaySounds.instance.CatWalkOnPath);
                    skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation (0, "walk_Side_Fast", true);
					} else {
                     PlayClip(GamePlaySounds.instance.CatWalkOnPath);
                    // The walk is only restarted when a different animation is playing, so
                    // repeated steps keep the loop running.
                    if (!skeletonAnimation.state.ToString().Equals("walk_Side_Fast")) {
                            skeletonAnimation.state.ClearTracks();
                            skeletonAnimation.state.SetAnimation(0, "walk_Side_Fast", true);
                        }
                        GamePlayUI.instance.CatCharacter.transform.localScale = new Vector3 (0.23f, 0.23f, 0.23f);
					}					
				} else if (i == 2) {

					// Continuing upward keeps the up walk; turning upward from another direction
					// plays Cat_Flip_Back_Side first.
					if (PriCatWalk == i) {
                      PlayClip(GamePlaySounds.instance.CatWalkOnPath);
                    if (!skeletonAnimation.state.ToString().Equals("walk_Up_Side_Fast")) {
                            skeletonAnimation.state.ClearTracks();
                            skeletonAnimation.state.SetAnimation(0, "walk_Up_Side_Fast", true);
                        }
					}
					 else 
					{
						skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation (0, "Cat_Flip_Back_Side", false);
						yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * dealyCount);
                    		PlayClip(GamePlaySounds.instance.CatWalkOnPath);
                    skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation (0, "walk_Up_Side_Fast", true);
						
					}

				} else if (i == 4) {

                     PlayClip(GamePlaySounds.instance.CatWalkOnPath);
                    if (!skeletonAnimation.state.ToString().Equals("walk_Front_Fast")) {
                        skeletonAnimation.state.ClearTracks();
                        skeletonAnimation.state.SetAnimation(0, "walk_Front_Fast", true);
                    }
                } else if (i == 6) {

					// Same as direction 0 but with a mirrored x scale.
					if (PriCatWalk == 2) {
						GamePlayUI.instance.CatCharacter.transform.localScale = new Vector3 (-0.23f, 0.23f, 0.23f);
						skeletonAnimation.state.ClearTracks ();
						skeletonAnimation.state.SetAnimation (0, "Cat_Flip_Back_Side_Reverse", false);
						yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * dealyCount);
                        PlayClip(GamePlaySounds.instance.CatWalkOnPath);
						skeletonAnimation.state.ClearTracks ();
						skeletonAnimation.state.SetAnimation (0, "walk_Side_Fast", true);
					} else {
                     PlayClip(GamePlaySounds.instance.CatWalkOnPath);
                    if (!skeletonAnimation.state.ToString().Equals("walk_Side_Fast")) {
                            skeletonAnimation.state.ClearTracks();
                            skeletonAnimation.state.SetAnimation(0, "walk_Side_Fast", true);
                        }
                        GamePlayUI.instance.CatCharacter.transform.localScale = new Vector3 (-0.23f, 0.23f, 0.23f);
					}

            } else {

                    // 1 faces the cat with a positive x scale, 2 with a mirrored one; other values
                    // keep the current facing.
                    if (side == 1)
                    {
                        GamePlayUI.instance.CatCharacter.transform.localScale = new Vector3(0.23f, 0.23f, 0.23f);
                        yield return null;

                    }
                    else if (side == 2)
                    {
                        GamePlayUI.instance.CatCharacter.transform.localScale = new Vector3(-0.23f, 0.23f, 0.23f);
                        yield return null;

                    }
                    {
                        // This block runs for every side value, after the facing step.
                        if (PriCatWalk == 2)
                    { 
                        skeletonAnimation.state.ClearTracks();
                        skeletonAnimation.state.SetAnimation(0, "Cat_Flip_Back_Side_Reverse", false);

                    }
                    else {
                        // Idle is only set when neither idle nor eating is playing, so it does not
                        // restart the idle count or interrupt the meal.
                        if (!skeletonAnimation.state.ToString().Equals("Cat_Idle_Breathing_Eye_Blink")
                            && !skeletonAnimation.state.ToString().Equals("Cat_Eating_Fish"))
                        {
                            skeletonAnimation.state.ClearTracks();
                            skeletonAnimation.state.SetAnimation(0, "Cat_Idle_Breathing_Eye_Blink", true);
                        }
                        yield return null;

                    }
                }

            }
            // Stored for the next call, including values that stopped the walk.
            PriCatWalk = i;
		}
	}
	
	void OnDestroy()
	{

		// Removes the handler added in Start so the Spine state no longer calls this object.
		skeletonAnimation.state.Complete -= CatAnimationsCompleteCallbacks;
	}

    /// <summary>
    /// Runs whenever an animation on the cat's state completes, including each loop of a looping
    /// animation; the state's ToString is compared with single animation names.
    /// </summary>
    void CatAnimationsCompleteCallbacks(Spine.AnimationState state, int trackIndex, int loopCount ) {

        // Chains are skipped before the drop, during a hint and during a power.
        if (CatEntry && !CatHint && !IsPowerClicked) {
            if (state.ToString().Equals("Cat_Idle_Breathing_Eye_Blink")) {
                CatIdleCount += 1;
                // For example, completions 1 and 2 keep the idle loop, and the 3rd switches to an
                // excited jump if one objective is left or to eye movement otherwise.
                if (CatIdleCount % 3 == 0 && CatOneObjectiveLeftFlag)
                {
                    PlayClip(GamePlaySounds.instance.CatHappyVoice);
                    skeletonAnimation.state.ClearTracks();
                    skeletonAnimation.state.SetAnimation(0, "Cat_Excited_Jump", true);

                }
                else if(CatIdleCount % 3==0)
                {
                    skeletonAnimation.state.ClearTracks();
                    skeletonAnimation.state.SetAnimation(0, "Cat_Idle_Breathing_Eye_Movement", false);

                }	

            } else if (state.ToString().Equals("Cat_Idle_Wear_Headphone_Pose")) {
                // The music particle is placed 0.26 above the cat at z -5 when the headphone pose
                // finishes.
                Transform BlockParticle3 = ParticleSpawner.ParticlePool.Spawn("cat_music");
                BlockParticle3.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 0.26f, -5f);
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Cat_Idle_Wear_Headphone_Loop", false);
            } else if (state.ToString().Equals("Cat_Idle_Wear_Headphone_Loop")) {
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Cat_Idle_Wear_Headphone_Reverse", false);
            } else if (state.ToString().Equals("Cat_Idle_Breathing_Eye_Movement") || state.ToString().Equals("Cat_Idle_Pointing_Mouth_For_Feeding")
                     || state.ToString().Equals("Cat_Idle_Yawning") || state.ToString().Equals("Cat_Idle_Wear_Headphone_Reverse") || state.ToString().Equals("Cat_Idle_Blowing_Air_Up_Side")
                     || state.ToString().Equals("Cat_Afraid_Reverse")) {
				if (CatRescueFlag) {
					skeletonAnimation.state.ClearTracks ();
					skeletonAnimation.state.SetAnimation (0, "Cat_Idle_Pointing_Mouth_For_Feeding", false);
				} else {
					skeletonAnimation.state.ClearTracks ();
					skeletonAnimation.state.SetAnimation (0, "Cat_Idle_Breathing_Eye_Blink", true);
				}
            }
            else if (state.ToString().Equals("Cat_Excited_Jump"))
            {
                // With the modulus of 2 used here, the cat returns to idle after the 2nd, 4th and
                // later even completions of the jump.
                int CatExitedJumpCountMod = 2;
                if (!state.ToString().Equals("Cat_Excited_Jump"))
                {
                    CatExitedJumpCountMod = 1;
                }
                CatExitedJumpCount += 1;
                if (CatExitedJumpCount % CatExitedJumpCountMod == 0)
                {
                    skeletonAnimation.state.ClearTracks();
                    skeletonAnimation.state.SetAnimation(0, "Cat_Idle_Breathing_Eye_Blink", true);
                }

            }
            else if (state.ToString().Equals("Cat_Flip_Right_Side")) {
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "walk_Side_Fast", true);
            } else if (state.ToString().Equals("Landing_On_Board_Step_2")) {
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Cat_Idle_Breathing_Eye_Blink", true);
            } else if (state.ToString().Equals("Cat_Sad_Pose")) {
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Cat_Sad_Loop", true);
            } else if (state.ToString().Equals("Cat_Sad_Loop")) {
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Cat_Sad_Reverse", false);
            } else if (state.ToString().Equals("Cat_Afraid_Pose")) {
                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.SetAnimation(0, "Cat_Afraid_Loop", true);
            } else if (state.ToString().Equals("Cat_Eating_Fish")) {
                // The dance is set without clearing tracks first, unlike the other transitions.
                skeletonAnimation.state.SetAnimation(0, "Cat_Dance", true);
            }

			// Checked after the chain above, so on an idle or eye movement completion the random
			// animation replaces whatever was just set.
			if (CatIdleRandomAnimation) {
				if (state.ToString().Equals("Cat_Idle_Breathing_Eye_Blink") || state.ToString().Equals("Cat_Idle_Breathing_Eye_Movement")) {
                    CatIdleRandomAnimation  =false;
					// The cycle runs feed pose, yawn, headphones, blowing air, then starts again;
					// each request plays one step.
					if (randomNo == 0) {
                         PlayClip(GamePlaySounds.instance.CatPointingMouthForFeed);
                        skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation (0, "Cat_Idle_Pointing_Mouth_For_Feeding", false);
						randomNo = 1;

					} else if (randomNo == 1) {
                         PlayClip(GamePlaySounds.instance.CatYawing);
                        skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation (0,"Cat_Idle_Yawning" , false);
						randomNo = 2;
					} else if (randomNo == 2) {
					
						skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation (0, "Cat_Idle_Wear_Headphone_Pose", false);
						randomNo = 3;
					} else if (randomNo == 3) {
                        PlayClip(GamePlaySounds.instance.BlowingAirUp);
                        skeletonAnimation.state.ClearTracks();
						skeletonAnimation.state.SetAnimation (0, "Cat_Idle_Blowing_Air_Up_Side", false);
						randomNo = 0;	
					
					}
				}
			}

		}

		// Runs even when the chains above were skipped; each completion while CatHint is set
		// schedules another PlayHintSound call.
		if (CatHint) {
			
			Invoke ("PlayHintSound",0.2f*GamePlay.TimeDecreaseFactor);
		}

	}

    void PlayHintSound()
    {
        // Clearing CatHint lets later completions run the normal chains again.
        CatHint = false;
        if (!IsPowerClicked && !skeletonAnimation.state.ToString().Equals("Cat_Eating_Fish"))
        {
            skeletonAnimation.state.ClearTracks();
            // Idle is set without looping, so its completion counts towards CatIdleCount.
            skeletonAnimation.state.SetAnimation(0, "Cat_Idle_Breathing_Eye_Blink", false);
        }
    }

    void PlayClip(AudioClip CurrentClip)
    {

        // With sound disabled, the call does nothing.
        if (LannoLin.Controllers.AudioManager.isSoundEnabled)
        {
            
            // Only one clip plays at a time on this source; the previous one is cut off.
            if (CurrentAudioSource.isPlaying)
                CurrentAudioSource.Stop();

            CurrentAudioSource.clip = CurrentClip;
            CurrentAudioSource.Play();
        }
    }

    IEnumerator DelayedPlayClip(AudioClip CurrentClip,float Delay)
    {
        // Sound being enabled is checked before the delay, not after it.
        if (LannoLin.Controllers.AudioManager.isSoundEnabled)
        {
            // The delay is in seconds and is not multiplied by GamePlay.TimeDecreaseFactor.
            yield return new WaitForSeconds(Delay);

            if (CurrentAudioSource.isPlaying)
                CurrentAudioSource.Stop();

            CurrentAudioSource.clip = CurrentClip;
            CurrentAudioSource.Play();
        }
    }


}
