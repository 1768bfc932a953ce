/*
 * Collection animations for a match board. A cleared candy is copied into a flying sprite, moved
 * toward an objective icon, the rabbit or the boss, and a completion callback then updates
 * counters, sounds and on-screen text. The callbacks are chained either by iTween "oncomplete"
 * messages sent to this GameObject by method name, or by coroutines started here. Every delay is
 * multiplied by TimeDecreaseFactor, so the relative timings below hold at any speed. Shared fields
 * such as strawberryCounter, the sound counters and speedCount carry state across calls, so the
 * order in which callbacks fire matters.
 */
using DG.Tweening;

public partial class GamePlay : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Handles a coin reaching the gum machine. It checks whether this coin will complete the
	/// order, then starts the coin-to-rabbit animation.
	/// </summary>
	private void destroyStrawberry(collectCandyComplete ccc)
	{
		if (ccc.targetObj != null)
		{
			StartCoroutine(PlayClip(GamePlaySounds.instance.CoinGoToGumMachine, 0f));
			if (strawberryTxt != null)
			{
				// Substring(18) removes the 18-character "img-gameobjective-" prefix that is used
				// in the Find calls, so a parent named "img-gameobjective-52" yields 52.
				int num = int.Parse(strawberryTxt.gameObject.transform.parent.name.Substring(18));
				int num2 = orderNo.IndexOf(num);
				if (num2 > -1 && num2 < orderCounts.Count)
				{
					int num3 = orderCounts[num2];
					// strawberryCounter is only incremented later, in destroyCollectGumBall, so
					// the +1 counts the coin in flight. Example: a required count of 3 with the
					// counter at 2 gives 3 >= 3, and the block is queued.
					if (strawberryCounter + 1 >= num3)
					{
						gumBallReadyToBlast.Add(ccc.blk);
					}
				}
			}
			StartCoroutine(strawberryBallAnim(ccc));
		}
	}

	/// <summary>
	/// Plays the machine blast after 1.6 units and detaches the candy after one more unit. It then
	/// swaps the block to its post-blast type and marks the column for refilling.
	/// </summary>
	private System.Collections.IEnumerator destroyGumBallAnim(BlockManager b)
	{
		yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * 1.6f));
		StartCoroutine(PlayClip(GamePlaySounds.instance.GumBallMachinBlast, 0f));
		b._Candy.transform.Find("soda idle/gumball_machine").GetComponent<UnityEngine.Animator>().SetTrigger("gumBallBlast");
		yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * 1f));
		UnityEngine.GameObject candy = b._Candy;
		// The candy is cleared from the block before it is recycled, so the block no longer points
		// at the pooled object.
		b._Candy = null;
		// Only types 42, 43 and 46 are remapped, to 44, 45 and 47 respectively. Any other type is
		// left as it is.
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
		if (candy != null)
		{
			StartCoroutine(RecycleThisCandy(candy, false));
		}
		// The Contains check keeps each column in affectedColumns at most once.
		if (!affectedColumns.Contains(b._ColumnID))
		{
			affectedColumns.Add(b._ColumnID);
		}
	}

	/// <summary>
	/// Raises the copy's sorting order to 2 at 0.4 units, after the 0.2-unit scale-up and rise in
	/// strawberryBallAnim have finished.
	/// </summary>
	private System.Collections.IEnumerator gumballsortingOrder(UnityEngine.GameObject candySmall)
	{
		yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * 0.4f));
		candySmall.GetComponent<UnityEngine.SpriteRenderer>().sortingOrder = 2;
	}

	/// <summary>
	/// Flies a copy of the gum machine's first child from the machine to the rabbit. Timeline in
	/// units of TimeDecreaseFactor: scale to 1.5 and rise 0.5 during 0–0.2, travel to the rabbit
	/// during 0.2–0.8, shrink to 0.8 during 0.4–0.7, and the rabbit reaction at 0.55.
	/// </summary>
	private System.Collections.IEnumerator strawberryBallAnim(collectCandyComplete ccc)
	{
		ccc.candySmall.transform.Find("soda idle/gumball_machine").GetComponent<UnityEngine.Animator>().SetTrigger("gumBallCoinIn");
		yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * 1f));
		UnityEngine.Transform ordObj = ObjectiveRootContainer.Find("img-gameobjective-52").Find("img-objective");
		// The child is cloned before the original is destroyed, so the copy survives the machine's
		// own cleanup.
		UnityEngine.GameObject candySmall = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(ccc.candySmall.transform.Find("soda idle/gumball_machine/").GetChild(0).gameObject);
		UnityEngine.Object.Destroy(ccc.candySmall.transform.Find("soda idle/gumball_machine/").GetChild(0).gameObject);
		candySmall.layer = 9;
		StartCoroutine(gumballsortingOrder(candySmall));
		candySmall.transform.position = new UnityEngine.Vector3(ccc.candySmall.transform.position.x, ccc.candySmall.transform.position.y + 0.3f, -5f);
		candySmall.transform.localScale = new UnityEngine.Vector3(0.5f, 0.5f, 0.5f);
		iTween.ScaleTo(candySmall, iTween.Hash(new object[]
		{
			"x",
			1.5f,
			"y",
			1.5f,
			"time",
			(float)(TimeDecreaseFactor * 0.2f),
			"easeType",
			iTween.EaseType.linear
		}));
		iTween.MoveTo(candySmall, iTween.Hash(new object[]
		{
			"y",
			candySmall.transform.position.y + 0.5f,
			"easeType",
			iTween.EaseType.linear,
			"time",
			(float)(TimeDecreaseFactor * 0.2f)
		}));
		UnityEngine.Vector3 trgt = new UnityEngine.Vector3(GamePlayUI.instance.RabbitCharacter.transform.position.x, GamePlayUI.instance.RabbitCharacter.transform.position.y + 0.5f, -5f);
		StartCoroutine(PlayClip(GamePlaySounds.instance.GumBallCollectUp, 0f));
		// When the move ends, destroyCollectGumBall is sent to this GameObject with the copy, the
		// coin objective icon and the source block. The count argument of 0 makes any count
		// reduction fall back to 1.
		iTween.MoveTo(candySmall, iTween.Hash(new object[]
		{
			"x",
			trgt.x,
			"y",
			trgt.y,
			"delay",
			(float)(TimeDecreaseFactor * 0.2f),
			"time",
			(float)(TimeDecreaseFactor * 0.6f),
			"easeType",
			iTween.EaseType.linear,
			"oncompletetarget",
			gameObject,
			"oncomplete",
			"destroyCollectGumBall",
			"oncompleteparams",
			new collectCandyComplete(candySmall, ordObj, GetBlockFromCandy(ccc.candySmall), 0),
			"ignoretimescale",
			false
		}));
		iTween.ScaleTo(candySmall, iTween.Hash(new object[]
		{
			"x",
			0.8f,
			"y",
			0.8f,
			"delay",
			(float)(TimeDecreaseFactor * 0.4f),
			"time",
			(float)(TimeDecreaseFactor * 0.3f),
			"easeType",
			iTween.EaseType.linear
		}));
		StartCoroutine(GumBallObjectiveCompleteAnim(candySmall));
		// The target's name is captured as a string before the target is destroyed on the next
		// line.
		StartCoroutine(delayCall2(ccc.targetObj.gameObject.name));
		UnityEngine.Object.Destroy(ccc.targetObj.gameObject);
		yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * 0.5f));
		// CoinTrailAnim is cleared 0.5 units after the flight starts, while the coin is still
		// moving.
		CoinTrailAnim = false;
	}

	/// <summary>
	/// Spawns the honey splash for the given candy colour on the mixer. If the mixer has a child
	/// named with the first seven characters of its own name plus "_Blast", that child plays
	/// HoneyJumpIn. The splash is removed after one unit.
	/// </summary>
	private System.Collections.IEnumerator mixerCollectAnimation(UnityEngine.Transform ccc, int candyType)
	{
		UnityEngine.GameObject spleshObj = Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnPrefabFromResources("GamePlay/honey_splash_" + candyType, true);
		spleshObj.transform.SetParent(ccc.transform);
		spleshObj.transform.localPosition = new UnityEngine.Vector3(0f, 0.1f, -1f);
		// The mixer's name must be at least seven characters long, or Substring throws.
		if (ccc.transform.Find(ccc.transform.name.Substring(0, 7) + "_Blast"))
		{
			ccc.transform.Find(ccc.transform.name.Substring(0, 7) + "_Blast").GetComponent<UnityEngine.Animator>().SetTrigger("HoneyJumpIn");
		}
		yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * 1f));
		if (spleshObj != null)
		{
			UnityEngine.Object.Destroy(spleshObj);
		}
		yield break;
	}

	/// <summary>
	/// Completion callback for candies pulled into a colour blast. It plays a rotating collect
	/// sound, starts the mixer splash once and lowers the target's count text.
	/// </summary>
	public void destroyCandiesForColorBlast(collectCandyComplete ccc)
	{
		// The counter cycles through 1 to 5. At 5 it is set to 0 and the increment below brings it
		// back to 1. If the counter holds any value outside 1–5, no sound plays for that call.
		if (colorblastSoundCounter == 1)
		{
			StartCoroutine(PlayClip(GamePlaySounds.instance.honeyCombCandyCollect1, 0f));
		}
		else if (colorblastSoundCounter == 2)
		{
			StartCoroutine(PlayClip(GamePlaySounds.instance.honeyCombCandyCollect2, 0f));
		}
		else if (colorblastSoundCounter == 3)
		{
			StartCoroutine(PlayClip(GamePlaySounds.instance.honeyCombCandyCollect3, 0f));
		}
		else if (colorblastSoundCounter == 4)
		{
			StartCoroutine(PlayClip(GamePlaySounds.instance.honeyCombCandyCollect4, 0f));
		}
		else if (colorblastSoundCounter == 5)
		{
			StartCoroutine(PlayClip(GamePlaySounds.instance.honeyCombCandyCollect5, 0f));
			colorblastSoundCounter = 0;
		}
		colorblastSoundCounter++;
		if (ccc != null && ccc.candySmall != null)
		{
			// splashDone limits the mixer splash to one per blast, however many candies arrive.
			// Nothing here clears it.
			if (!splashDone)
			{
				splashDone = true;
				// The seventh character of the sprite name is the colour digit, for example "3"
				// from "Candy_3". The Contains check then confirms the name has the "Candy_" form.
				string candyNo = ccc.candySmall.GetComponent<tk2dSprite>().CurrentSprite.name.Substring(6, 1);
				if (ccc.candySmall.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("Candy_" + candyNo) && ccc.ColorBlast != null)
				{
					UnityEngine.Transform mixer = ccc.ColorBlast.transform;
					if (mixer != null)
					{
						StartCoroutine(mixerCollectAnimation(mixer, int.Parse(candyNo)));
					}
				}
			}
			if (ccc.targetObj != null)
			{
				UnityEngine.TextMesh txt = ccc.targetObj.GetComponent<UnityEngine.TextMesh>();
				if (txt != null)
				{
					int countTOReduce = 1;
					if (ccc.countToReduce > 0)
					{
						countTOReduce = ccc.countToReduce;
					}
					// The count defaults to a reduction of 1 when countToReduce is 0 or less. The
					// text is only rewritten while the result stays positive. Example: "5" minus 2
					// gives "3", but "1" minus 1 leaves "1" unchanged.
					int counter = int.Parse(txt.text) - countTOReduce;
					if (counter > 0)
					{
						txt.text = counter.ToString();
					}
				}
			}
			// The flying candy is returned to the particle pool rather than destroyed.
			ParticleSpawner.ParticlePool.Despawn(ccc.candySmall.transform);
		}
	}

	/// <summary>
	/// Returns a trail transform to the pool after 0.1 units.
	/// </summary>
	private System.Collections.IEnumerator destroyTrails(UnityEngine.Transform trail)
	{
		yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * 0.1f));
		ParticleSpawner.ParticlePool.Despawn(trail);
		yield break;
	}

	/// <summary>
	/// iTween completion callback for a candy that reached an order objective. It updates the
	/// counters, plays a capped hit sound, animates the target and destroys the flying copy.
	/// </summary>
	public void destroyCollectCandy(collectCandyComplete ccc)
	{
		// The name is read first, because the copy is renamed to "Candy_1" further down.
		string candyName = ccc.candySmall.name;
		// When the source block still holds a candy, the order text is updated from that candy's
		// name through delayCall. Otherwise delayCall2 receives the flying copy's own name.
		if (ccc.blk != null && ccc.blk._Candy != null)
		{
			UpdateNewCandyCounter(ccc.blk, true);
			StartCoroutine(delayCall(ccc.blk._Candy.name));
		}
		else
		{
			StartCoroutine(delayCall2(candyName));
		}
		HitCandySoundCount = HitCandySoundCount + 1;
		// HitCandySoundCount is incremented before the check and is not reset here, so at most
		// seven hit sounds play until it is reset elsewhere.
		if (HitCandySoundCount < 8)
		{
			StartCoroutine(PlayClip(GetObjHitSound(), 0f));
		}
		if (ccc.targetObj.GetComponent<UnityEngine.Animator>() != null)
		{
			ccc.targetObj.GetComponent<UnityEngine.Animator>().SetTrigger("ObjAnim");
		}
		ccc.candySmall.name = "Candy_1";
		ccc.candySmall.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
		UnityEngine.Object.Destroy(ccc.candySmall);
		// Punches the objective panel's parent after a 0.25-unit delay, as a bump on arrival.
		iTween.PunchScale(ObjectiveRootContainer.parent.gameObject, iTween.Hash(new object[]
		{
			"x",
			0.05f,
			"y",
			-0.035f,
			"time",
			(float)(TimeDecreaseFactor * 1f),
			"delay",
			(float)(TimeDecreaseFactor * 0.25f)
		}));
	}

	/// <summary>
	/// Starts the flight for one collected candy. If the order objective is active and lists this
	/// colour, the candy flies to the objective icon. Otherwise, if the boss accepts the colour, it
	/// flies to the boss. If objectives[2] is set but the colour is not listed, nothing is spawned.
	/// </summary>
	private System.Collections.IEnumerator collectAnim(BlockManager b, bool RainbowAnim = false)
	{
		// Runs only when the candy's current sprite name contains its GameObject name, so the name
		// and the displayed sprite agree.
		if (b._Candy != null && b._Candy.GetComponent<tk2dSprite>().CurrentSprite.name.Contains(b._Candy.name))
		{
			int candyNo = int.Parse(b._Candy.name.Substring(6, 1));
			UnityEngine.Vector3 candyPos = b._Candy.transform.position;
			CollectCandySoundCount++;
			if (CollectCandySoundCount < 8)
			{
				StartCoroutine(PlayClip(GamePlaySounds.instance.collectableJellyObject, 0f));
			}
			if (objectives[2])
			{
				// Objective ids are one below the candy digit. Example: "Candy_3" looks for order
				// 2 and for "img-gameobjective-2".
				if (orderNo.Contains(candyNo - 1))
				{
					// The block is copied so the completion callback keeps the row, column and
					// candy even if b changes before the flight lands.
					BlockManager blk = new BlockManager(b._Block, b._Candy, b._RowID, b._ColumnID, b._BlockOuterSprite, b._BlockInnerSprite, b._BlockType);
					UnityEngine.Transform ordObj = ObjectiveRootContainer.Find("img-gameobjective-" + (candyNo - 1)).Find("img-objective");
					UnityEngine.GameObject candySmall = ParticleSpawner.ParticlePool.Spawn("Candy_1_Anim").gameObject;
					candySmall.transform.SetParent(this.transform);
					tk2dSprite sprt = candySmall.GetComponent<tk2dSprite>();
					// The sprite is chosen by the first six characters of the spawned object's
					// name followed by the colour digit.
					sprt.spriteId = sprt.GetSpriteIdByName(sprt.name.Substring(0, 6) + candyNo);
					candySmall.transform.position = new UnityEngine.Vector3(candyPos.x, candyPos.y, -1f);
					sprt.color = new UnityEngine.Color(1f, 1f, 1f, 1f);
					candySmall.SetLayerRecursively(9);
					UnityEngine.Vector3 targetPos = new UnityEngine.Vector3(ordObj.position.x, ordObj.position.y, candySmall.transform.position.z);
					speedCount = 11f;
					// Rainbow collections are staggered: each call adds 0.05 to the delay, and
					// once the delay exceeds 1 the next call resets it to 0. Non-rainbow
					// collections always start immediately.
					if (RainbowAnim)
					{
						if (CandyCollectDelay > 1f)
						{
							CandyCollectDelay = 0f;
						}
						else
						{
							CandyCollectDelay += 0.05f;
						}
					}
					else
					{
						CandyCollectDelay = 0f;
					}
					candySmall.AddComponent<SlerpTest61>();
					candySmall.GetComponent<SlerpTest61>().delay = CandyCollectDelay;
					candySmall.GetComponent<SlerpTest61>().startAnimation(candySmall.transform.position, targetPos, new collectCandyComplete(candySmall, ordObj, blk));
					// The target splash is timed at 0.5 units, which is independent of the
					// SlerpTest61 delay.
					StartCoroutine(onTrail_target_splash(ordObj, 0.5f));
				}
			}
			else if (ColorToDisplayForBoss.Contains(candyNo))
			{
				// Each boss-coloured candy removes 200 divided by bossHealthCount. Example: with a
				// bossHealthCount of 40, each candy removes 5.
				float healthToDeduct = 200f / (float)bossHealthCount;
				TotalReducedMoleHealth += healthToDeduct;
				int score = 5;
				UnityEngine.Vector3 scorePos = default(UnityEngine.Vector3);
				AddScore(score, scorePos, "-1", 0);
				BlockManager blk = new BlockManager(b._Block, b._Candy, b._RowID, b._ColumnID, b._BlockOuterSprite, b._BlockInnerSprite, b._BlockType);
				UnityEngine.Transform ordObj = GamePlayUI.instance.BossCharacter.transform;
				UnityEngine.GameObject candySmall = ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;
				candySmall.GetComponent<UnityEngine.MeshRenderer>().sortingOrder = 2;
				tk2dSprite sprt = candySmall.GetComponent<tk2dSprite>();
				sprt.spriteId = sprt.GetSpriteIdByName(sprt.name.Substring(0, 6) + candyNo);
				candySmall.layer = 9;
				// The colour digit is stored in the name so destroyCollectBossCandy can choose the
				// matching splash.
				candySmall.name = "Candy_" + candyNo;
				candySmall.transform.position = new UnityEngine.Vector3(candyPos.x, candyPos.y, ordObj.localPosition.z + 7.5f);
				candySmall.transform.localPosition = new UnityEngine.Vector3(candySmall.transform.localPosition.x, candySmall.transform.localPosition.y, -9f);
				sprt.color = new UnityEngine.Color(1f, 1f, 1f, 1f);
				SetLayerRecursively(candySmall, 9);
				speedCount = 1.2f;
				// Only the first boss controller with a live instance plays its dizziness
				// reaction.
				if (Boss1AnimationController.instance != null)
				{
					StartCoroutine(Boss1AnimationController.instance.Boss1_Hit_Dizziness());
				}
				else if (Boss2AnimationController.instance != null)
				{
					StartCoroutine(Boss2AnimationController.instance.Boss2_Hit_Dizziness());
				}
				else if (Boss3AnimationController.instance != null)
				{
					StartCoroutine(Boss3AnimationController.instance.Boss3_Hit_Dizziness());
				}
				// The scale tween uses the same duration as the DOPath flight, so
				// destroyCollectBossCandy fires as the candy arrives on that path.
				iTween.ScaleTo(candySmall, iTween.Hash(new object[]
				{
					"x",
					0.5f,
					"y",
					0.5f,
					"time",
					(float)(TimeDecreaseFactor * speedCount),
					"easeType",
					iTween.EaseType.linear,
					"oncompletetarget",
					gameObject,
					"oncomplete",
					"destroyCollectBossCandy",
					"oncompleteparams",
					new collectCandyComplete(candySmall, ordObj, blk)
				}));
				// In landscape-left the candy follows a Catmull-Rom curve: from below the boss, to
				// its left, ending just above it. Other orientations use SlerpTest6 to a point 0.3
				// left of and 1.2 above the boss.
				if (Singleton<OrientationDetector>.Instance.currentOrientation == UnityEngine.ScreenOrientation.LandscapeLeft)
				{
					UnityEngine.Vector3 startpos = new UnityEngine.Vector3(candySmall.transform.position.x, candySmall.transform.position.y, candySmall.transform.position.z);
					UnityEngine.Vector3 orbitMid = new UnityEngine.Vector3(ordObj.position.x, ordObj.position.y - 2f, candySmall.transform.position.z);
					UnityEngine.Vector3 arcMid = new UnityEngine.Vector3(ordObj.position.x - 1.5f, ordObj.position.y, candySmall.transform.position.z);
					UnityEngine.Vector3 posLast = new UnityEngine.Vector3(ordObj.position.x - 0.35f, ordObj.position.y + 1.6f, candySmall.transform.position.z);
					UnityEngine.Vector3[] path = new UnityEngine.Vector3[]
					{
						startpos,
						orbitMid,
						arcMid,
						posLast
					};
					candySmall.transform.DOPath(path, (float)(TimeDecreaseFactor * speedCount), DG.Tweening.PathType.CatmullRom, DG.Tweening.PathMode.Sidescroller2D, 10, null).SetEase(DG.Tweening.Ease.Linear);
				}
				else
				{
					candySmall.AddComponent<SlerpTest6>();
					candySmall.GetComponent<SlerpTest6>().startAnimation(candySmall.transform.position, new UnityEngine.Vector3(ordObj.position.x - 0.3f, ordObj.position.y + 1.2f, ordObj.position.z), 0);
				}
				// The coroutine does not finish until the health reduction animation over the same
				// speedCount has completed.
				yield return StartCoroutine(reduceMoleHealth(healthToDeduct, speedCount));
			}
		}
		yield break;
	}

	/// <summary>
	/// Spawns the pooled target splash at the target's x and y after delay units, placed at z -6 on
	/// layer 9.
	/// </summary>
	private System.Collections.IEnumerator onTrail_target_splash(UnityEngine.Transform target, float delay = 0f)
	{
		yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * delay));
		UnityEngine.GameObject trailTargetSplash = ParticleSpawner.ParticlePool.Spawn("trail_target_splash 1").gameObject;
		SetLayerRecursively(trailTargetSplash, 9);
		trailTargetSplash.transform.SetParent(this.transform);
		trailTargetSplash.transform.position = new UnityEngine.Vector3(target.position.x, target.position.y, -6f);
	}

	/// <summary>
	/// Flies a rock candy to order objective 42, or to 54 when 42 is absent, using the sprite id
	/// passed by the caller. One or two coloured trails are attached to it.
	/// </summary>
	private System.Collections.IEnumerator rockcollectAnim(BlockManager b, int candySpriteID)
	{
		if (b._Candy != null)
		{
			int candyNo = int.Parse(b._Candy.name.Substring(6, 1));
			string name = b._Candy.name;
			UnityEngine.Vector3 candyPos = b._Candy.transform.position;
			if (objectives[2])
			{
				if (orderNo.Contains(42) || orderNo.Contains(54))
				{
					BlockManager blk = new BlockManager(b._Block, b._Candy, b._RowID, b._ColumnID, b._BlockOuterSprite, b._BlockInnerSprite, b._BlockType);
					UnityEngine.Transform ordObj = null;
					if (orderNo.Contains(42))
					{
						ordObj = ObjectiveRootContainer.Find("img-gameobjective-42").Find("img-objective");
					}
					else
					{
						ordObj = ObjectiveRootContainer.Find("img-gameobjective-54").Find("img-objective");
					}
					UnityEngine.GameObject candySmall = ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;
					candySmall.transform.SetParent(this.transform);
					tk2dSprite sprt = candySmall.GetComponent<tk2dSprite>();
					sprt.spriteId = candySpriteID;
					candySmall.transform.position = new UnityEngine.Vector3(candyPos.x, candyPos.y, -6.65f);
					sprt.color = new UnityEngine.Color(1f, 1f, 1f, 1f);
					candySmall.SetLayerRecursively(9);
					// The 0.5 delay is passed to PlayClip and is not multiplied by
					// TimeDecreaseFactor here.
					StartCoroutine(PlayClip(GamePlaySounds.instance.GumBallCollectUp, 0.5f));
					candySmall.GetComponent<UnityEngine.Animator>().enabled = false;
					// After this wait, the scale-up takes 0.3 units and the shrink takes 0.7, so
					// destroyCollectCandy fires 1 unit later. This matches the 1-unit target
					// splash started below.
					yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * 0.3f));
					iTween.ScaleTo(candySmall, iTween.Hash(new object[]
					{
						"x",
						1.5f,
						"y",
						1.5f,
						"z",
						1f,
						"time",
						(float)(TimeDecreaseFactor * 0.3f),
						"easeType",
						iTween.EaseType.easeOutSine,
						"ignoretimescale",
						false
					}));
					iTween.ScaleTo(candySmall, iTween.Hash(new object[]
					{
						"delay",
						(float)(TimeDecreaseFactor * 0.3f),
						"x",
						0.8f,
						"y",
						0.8f,
						"z",
						1f,
						"time",
						(float)(TimeDecreaseFactor * 0.7f),
						"easeType",
						iTween.EaseType.easeOutSine,
						"oncompletetarget",
						gameObject,
						"oncomplete",
						"destroyCollectCandy",
						"oncompleteparams",
						new collectCandyComplete(candySmall, ordObj, blk),
						"ignoretimescale",
						false
					}));
					candySmall.AddComponent<SlerpTest5>();
					candySmall.GetComponent<SlerpTest5>().startAnimation(candySmall.transform.position, new UnityEngine.Vector3(ordObj.position.x, ordObj.position.y + 0.3f, candySmall.transform.position.z), 0);
					StartCoroutine(onTrail_target_splash(ordObj, 1f));
					UnityEngine.Transform candyTrail = null;
					UnityEngine.Transform candyTrail2 = null;
					// A candy tagged "34" carries two colours in a ';'-separated name, and each
					// part's seventh character is its colour digit.
					if (b._Candy.tag == "34")
					{
						string[] tempArr = name.Split(new char[]
						{
							';'
						});
						// For these colour pairs the two parts are swapped, so the second part's
						// trail takes the +0.1 offset. Example: "Candy_2…;Candy_5…" puts colour 5
						// at x+0.1 and colour 2 at x-0.1.
						if (tempArr[0].Substring(6, 1) == "4" || (tempArr[0].Substring(6, 1) == "2" && tempArr[1].Substring(6, 1) == "5") || (tempArr[0].Substring(6, 1) == "3" && tempArr[1].Substring(6, 1) == "5"))
						{
							candyTrail = ParticleSpawner.ParticlePool.Spawn("rock_candy_trail_" + tempArr[1].Substring(6, 1), new UnityEngine.Vector3(10f, 10f, 0.03f), UnityEngine.Quaternion.Euler(0f, 0f, 0f), candySmall.transform);
							candyTrail2 = ParticleSpawner.ParticlePool.Spawn("rock_candy_trail_" + tempArr[0].Substring(6, 1), new UnityEngine.Vector3(10f, 10f, 0.03f), UnityEngine.Quaternion.Euler(0f, 0f, 0f), candySmall.transform);
						}
						else
						{
							candyTrail = ParticleSpawner.ParticlePool.Spawn("rock_candy_trail_" + tempArr[0].Substring(6, 1), new UnityEngine.Vector3(10f, 10f, 0.03f), UnityEngine.Quaternion.Euler(0f, 0f, 0f), candySmall.transform);
							candyTrail2 = ParticleSpawner.ParticlePool.Spawn("rock_candy_trail_" + tempArr[1].Substring(6, 1), new UnityEngine.Vector3(10f, 10f, 0.03f), UnityEngine.Quaternion.Euler(0f, 0f, 0f), candySmall.transform);
						}
					}
					else
					{
						candyTrail = ParticleSpawner.ParticlePool.Spawn("rock_candy_trail_" + candyNo, new UnityEngine.Vector3(10f, 10f, 0.03f), UnityEngine.Quaternion.Euler(0f, 0f, 0f), candySmall.transform);
					}
					// The spawn position is overridden here. A single trail is centred, and a pair
					// is split 0.1 either side.
					candyTrail.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0.03f);
					if (candyTrail2 != null)
					{
						candyTrail.transform.localPosition = new UnityEngine.Vector3(0.1f, 0f, 0.03f);
						candyTrail2.transform.localPosition = new UnityEngine.Vector3(-0.1f, 0f, 0.03f);
					}
					yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * 0.05f));
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// After twice speedCount units, restores scale, rotation and a white tint, if the object still
	/// exists.
	/// </summary>
	private System.Collections.IEnumerator resetIt(UnityEngine.GameObject go)
	{
		yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * (speedCount * 2f)));
		if (go != null)
		{
			go.transform.localScale = UnityEngine.Vector3.one;
			go.transform.localEulerAngles = UnityEngine.Vector3.zero;
			go.GetComponent<tk2dSprite>().color = new UnityEngine.Color(1f, 1f, 1f, 1f);
		}
		yield break;
	}

	/// <summary>
	/// iTween oncomplete target for ScaleDownCandy. It only starts the delayed reset.
	/// </summary>
	private void resetScale(UnityEngine.GameObject go)
	{
		if (go != null)
		{
			StartCoroutine(resetIt(go));
		}
	}

	/// <summary>
	/// Shrinks the candy to 0.7 over half of speedCount and rotates it back to zero, both ignoring
	/// the time scale.
	/// </summary>
	private void ScaleDownCandy(UnityEngine.GameObject go)
	{
		if (go != null)
		{
			iTween.ScaleTo(go, iTween.Hash(new object[]
			{
				"x",
				0.7f,
				"y",
				0.7f,
				"time",
				(float)(TimeDecreaseFactor * (speedCount / 2f)),
				"easeType",
				iTween.EaseType.linear,
				"ignoretimescale",
				true,
				"oncompletetarget",
				gameObject,
				"oncomplete",
				"resetScale",
				"oncompleteparams",
				go
			}));
			// This rotation time is not multiplied by TimeDecreaseFactor, so it ends together with
			// the scale tween only when the factor is 1.
			iTween.RotateTo(go, iTween.Hash(new object[]
			{
				"z",
				0f,
				"time",
				speedCount / 2f,
				"easeType",
				iTween.EaseType.easeInOutSine,
				"ignoretimescale",
				true
			}));
		}
	}

	/// <summary>
	/// Always returns the same punch clip, whatever the object.
	/// </summary>
	public UnityEngine.AudioClip GetObjHitSound()
	{
		return GamePlaySounds.instance.collectPunch1;
	}

	/// <summary>
	/// Plays the rabbit's objective-complete reaction at 0.55 units, while the coin is still in
	/// flight toward the rabbit.
	/// </summary>
	private System.Collections.IEnumerator GumBallObjectiveCompleteAnim(UnityEngine.GameObject candySmall)
	{
		yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * 0.55f));
		if (RabbitAnimationController.instance != null)
		{
			RabbitAnimationController.instance.RabbitObjectiveComplete();
		}
	}

	/// <summary>
	/// iTween completion for the coin reaching the rabbit. It rotates the coin icon if present and
	/// advances the collected count that destroyStrawberry checks ahead of time.
	/// </summary>
	private void destroyCollectGumBall(collectCandyComplete ccc)
	{
		UnityEngine.Transform coinSprite = ObjectiveRootContainer.transform.Find("img-gameobjective-52/img-objective/coin_objective/Coin_rotation_sprite");
		if (coinSprite != null)
		{
			coinSprite.GetComponent<UnityEngine.Animator>().SetTrigger("coin_Rotation");
		}
		strawberryCounter++;
		updateTxt(strawberryTxt, strawberryCounter);
		UnityEngine.Object.Destroy(ccc.candySmall.gameObject);
		StartCoroutine(PlayClip(GetObjHitSound(), 0f));
		iTween.PunchScale(ObjectiveRootContainer.parent.gameObject, iTween.Hash(new object[]
		{
			"x",
			0.05f,
			"y",
			-0.035f,
			"time",
			(float)(TimeDecreaseFactor * 1f),
			"delay",
			(float)(TimeDecreaseFactor * 0.25f)
		}));
	}

	/// <summary>
	/// Freezes the candy's animator at 0.6 units, shrinks it to 0.7, and calls the rabbit reaction
	/// 0.1 units later.
	/// </summary>
	private System.Collections.IEnumerator RabbitObjectiveCompleteAnim(UnityEngine.GameObject candySmall)
	{
		yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * 0.6f));
		candySmall.GetComponent<UnityEngine.Animator>().enabled = false;
		iTween.ScaleTo(candySmall, iTween.Hash(new object[]
		{
			"x",
			0.7f,
			"y",
			0.7f,
			"time",
			(float)(TimeDecreaseFactor * 0.55f),
			"ignoretimescale",
			false
		}));
		yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * 0.1f));
		if (RabbitAnimationController.instance != null)
		{
			RabbitAnimationController.instance.RabbitObjectiveComplete();
		}
		yield break;
	}

	/// <summary>
	/// Completion for an item eaten by the rabbit. It shows drops, lowers the remaining count and,
	/// once the count reaches zero, settles the board.
	/// </summary>
	private System.Collections.IEnumerator destroyCollectFish(collectCandyComplete ccc)
	{
		UnityEngine.Transform rabbit_eat_drops = ParticleSpawner.ParticlePool.Spawn("rabbit_eat_drops");
		rabbit_eat_drops.transform.position = new UnityEngine.Vector3(ccc.candySmall.transform.position.x, ccc.candySmall.transform.position.y, -8.5f);
		UnityEngine.Object.Destroy(ccc.candySmall.gameObject);
		StartCoroutine(PlayClip(GetObjHitSound(), 0f));
		// The counter is kept from going below zero.
		if (ingCounter > 0)
		{
			ingCounter--;
		}
		if (ingTxt != null)
		{
			ingTxt.text = ingCounter.ToString();
			// At zero the text is forced to "0" and the label is hidden.
			if (ingCounter <= 0)
			{
				ingTxt.text = "0";
				ingTxt.gameObject.SetActive(false);
			}
		}
		if (ingCounter <= 0)
		{
			// The affected columns are settled first, and the after-move handling runs only after
			// that finishes.
			yield return StartCoroutine(CheckAllAffectedColumns(false));
			yield return StartCoroutine(afterMove(false, true));
		}
		yield break;
	}

	/// <summary>
	/// iTween completion for a candy hitting the boss. It updates the counters, plays one of six
	/// rotating hit sounds, splashes and returns the candy to the pool.
	/// </summary>
	private void destroyCollectBossCandy(collectCandyComplete ccc)
	{
		string name = ccc.candySmall.name;
		if (ccc.blk != null && ccc.blk._Candy != null)
		{
			UpdateNewCandyCounter(ccc.blk, true);
			StartCoroutine(delayCall(ccc.blk._Candy.name));
		}
		else
		{
			StartCoroutine(delayCall2(name));
		}
		if (ccc.targetObj != null)
		{
			// hitCount cycles 1 to 6, resetting after the sixth sound. The count only advances
			// when a target is present.
			hitCount = hitCount + 1;
			if (hitCount == 1)
			{
				StartCoroutine(PlayClip(GamePlaySounds.instance.ObjectHitToObject1, 0f));
			}
			else if (hitCount == 2)
			{
				StartCoroutine(PlayClip(GamePlaySounds.instance.ObjectHitToObject2, 0f));
			}
			else if (hitCount == 3)
			{
				StartCoroutine(PlayClip(GamePlaySounds.instance.ObjectHitToObject3, 0f));
			}
			else if (hitCount == 4)
			{
				StartCoroutine(PlayClip(GamePlaySounds.instance.ObjectHitToObject4, 0f));
			}
			else if (hitCount == 5)
			{
				StartCoroutine(PlayClip(GamePlaySounds.instance.ObjectHitToObject5, 0f));
			}
			else if (hitCount == 6)
			{
				StartCoroutine(PlayClip(GamePlaySounds.instance.ObjectHitToObject6, 0f));
				hitCount = 0;
			}
		}
		// Each splash is placed 0.001 closer on z than the previous one, so later splashes draw in
		// front of earlier ones.
		boss_hit_splash_z -= 0.001f;
		UnityEngine.Transform splash = ParticleSpawner.ParticlePool.Spawn("boss_hit_splash_" + ccc.candySmall.name.Substring(6, 1));
		splash.transform.localPosition = new UnityEngine.Vector3(ccc.candySmall.transform.localPosition.x, ccc.candySmall.transform.localPosition.y, boss_hit_splash_z);
		// The name and scale are reset before despawning, so the pooled object is reused in its
		// default state.
		ccc.candySmall.name = "Candy_1";
		ccc.candySmall.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
		ccc.candySmall.GetComponent<UnityEngine.MeshRenderer>().sortingOrder = 0;
		// resetIt runs after the despawn and checks for null before touching the object.
		StartCoroutine(resetIt(ccc.candySmall));
		ParticleSpawner.ParticlePool.Despawn(ccc.candySmall.transform);
	}

	/// <summary>
	/// Waits 0.5 units, then updates the order text for the given candy name.
	/// </summary>
	private System.Collections.IEnumerator delayCall(string candyName)
	{
		yield return new UnityEngine.WaitForSeconds((float)(TimeDecreaseFactor * 0.5f));
		updateOrderTxt(candyName);
		yield break;
	}
}
