/*
 * Runs the board's level-complete sequence: it scores leftover moves, fires every remaining power
 * candy, plays the victory music and the fairy move-throw animation, and lets the player skip to
 * the end. SugerCrush is the driving coroutine, and at each stage it writes a label into
 * SugerCrushState. CallSugerCrushSkip reads that label to stop the matching coroutine or Invoke,
 * award the skip score, and restore the masks, paths and background. TriggerAllPower and
 * startLevelCompleteLoop are started by name so the skip path can stop them with the string
 * overload of StopCoroutine. Board scans cover _BlockList rows from Departure up to but not
 * including Boarding, columns 0 to TotalColumnCount − 1, and read each candy's tag as an integer
 * kind.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using DG.Tweening;
using System;

public partial class GamePlay: MonoBehaviour {
    /// <summary>
    /// Decrements the shared move counter on GamePlayUI; the value is not clamped here.
    /// </summary>
    public void reduceMoveCounter()
    {
        GamePlayUI.instance.moveCount--;
    }

    /// <summary>
    /// Returns true as soon as any candy in the playable rows is a power kind, meaning tag 1 to 4,
    /// 27, 37 or 38; both loops break on the first hit. Every candy's tag must parse as an integer,
    /// or int.Parse throws FormatException.
    /// </summary>
    private bool isPowerFound()
    {
        // Despite its name, this flag becomes true when a power candy is found, and it is the
        // value returned.
        bool isPowerNotFound = false;
        for (int i = Departure; i < Boarding; i++)
        {
            for (int j = 0; j < TotalColumnCount; j++)
            {
                BlockManager _BlockFound = _BlockList[i][j];
                if (_BlockFound._Candy != null)
                {
                    int tag = int.Parse(_BlockFound._Candy.tag);
                    
                    // Clamp returns the tag unchanged only inside 1..4: tag 3 clamps to 3 and
                    // matches, tag 5 clamps to 4 and does not. This list must stay the same as the
                    // one in TriggerAllPower's scan.
                    if (tag == Mathf.Clamp(tag, 1, 4) || tag == 27
                            || tag == 37 || tag == 38)
                    {
                        isPowerNotFound = true;
                        break;
                    }
                }
            }
            if (isPowerNotFound)
                break;
        }
        return isPowerNotFound;
    }

	public IEnumerator TriggerAllPower()
    {
        // Input stays off while powers fire and is re-enabled only when the game is not paused.
        // SugerCrush sets isGamePaused before calling this, so during that sequence input stays
        // disabled unless the flag is cleared elsewhere.
        InputController.Instance.DisableInput();
        bool foundPower = false;
        foundPower = isPowerFound();

        if (foundPower)
        {
            LastCandyBlocks.Clear();
            isCandyPowerCaseBlock.Clear();
            // Rescans after each round, so the loop ends only when a scan finds no power candy.
            // Each round waits for the match update and the column check to finish before scanning
            // again.
            while (isPowerFound())
            {
                List<BlockManager> Blocks = new List<BlockManager>();
                for (int i = Departure; i < Boarding; i++)
                {
                    for (int j = 0; j < TotalColumnCount; j++)
                    {
                        BlockManager _BlockFound = _BlockList[i][j];
                        if (_BlockFound._Candy != null)
                        {
                            int tag = int.Parse(_BlockFound._Candy.tag);
                            
                            if (tag == Mathf.Clamp(tag, 1, 4) || tag == 27
                                    || tag == 37 || tag == 38)
                            {
                                // affectedColumns is shared with CheckAllAffectedColumns; each
                                // column ID is added once.
                                if (!affectedColumns.Contains(_BlockFound._ColumnID))
                                {
                                    affectedColumns.Add(_BlockFound._ColumnID);
                                }
                                Blocks.Add(_BlockFound);
                            }
                        }
               
                    }
                }
                if (Blocks.Count > 0)
                {
                    // All powers found in this scan are queued as one batch and resolved together.
                    addToMatchedBlock(Blocks, false, 0,false);
                    yield return StartCoroutine(UpdateMatchBlocks(0,false,0,0,false,true));
                    yield return StartCoroutine(CheckAllAffectedColumns(true));
                }
                Blocks.Clear();
            }
			if (!GamePlayUI.instance.isGamePaused) {
				InputController.Instance.EnableInput ();
				InputController.Instance.EnableInput ();
			}
        }
        else
        {
			
			// With no power on the board, this only re-enables input and, when unpaused, waits
			// 0.01 × TimeDecreaseFactor seconds.
			if (!GamePlayUI.instance.isGamePaused) {
				InputController.Instance.EnableInput ();
				InputController.Instance.EnableInput ();
				yield return new WaitForSeconds (TimeDecreaseFactor * .01f);

			}
        }
    }

    /// <summary>
    /// Returns the block holding this exact candy object. If none holds it, falls back to the first
    /// block, scanning list by list, whose _BlockType is 42 to 51 and that holds any candy, so the
    /// result may be unrelated to the argument. Returns null when neither search matches.
    /// </summary>
    public BlockManager GetBlockFromCandy(GameObject candy)
    {
        BlockManager _block = null;

        foreach (List<BlockManager> list in _BlockList)
        {
            foreach (BlockManager _BlockFound in list)
            {
                if (_BlockFound._Candy == candy)
                {
                    _block = _BlockFound;
                    // break leaves only the inner loop; the check below stops the outer one.
                    break;
                }
            }
            if (_block!=null)
            {
                break;
            }
        }
        if (_block == null)
        {
            foreach (List<BlockManager> list in _BlockList)
            {
                foreach (BlockManager _BlockFound in list)
                {
                    if (_BlockFound._BlockType > 41&& _BlockFound._BlockType < 52 && _BlockFound._Candy != null)
                    {
                        _block = _BlockFound;
                        break;
                    }
                }
                if (_block != null)
                {
                    break;
                }
            }
        }
        
        return _block;
    }

	/// <summary>
	/// Stops the gameplay music. Then, when music is enabled, it creates the level-complete loop
	/// object and hands it to StartLevelCompelteLoopSound.
	/// </summary>
	private IEnumerator startLevelCompleteLoop()
	{
        GamePlayUI.instance.gameplayBG.Stop() ;
        // TimeDecreaseFactor × 0 is always zero, so this yields for the shortest possible wait.
        yield return new WaitForSeconds(TimeDecreaseFactor*0f);

		if(AudioManager.isMusicEnabled){
			GameObject levelCompleteLoop = Instantiate(GamePlayUI.instance.PrefablevelCompleteLoop);
			Transform LastPrentObj = levelCompleteLoop.transform.parent;
			// endLevelCompleteLoop finds this object by this exact name under this transform, so
			// the name and parent must match what it looks for.
			levelCompleteLoop.name = "levelCompleteLoop";
			levelCompleteLoop.transform.SetParent(transform);
            
			StartLevelCompelteLoopSound (levelCompleteLoop);
		}

	}
	
	/// <summary>
	/// Reuses the gameplayBG source for the loop; the prefab only supplies its clip. AudioFrom
	/// starts the volume at 0 and AudioTo raises it to 1, each over 2.5 × TimeDecreaseFactor
	/// seconds, so the new clip fades in. Both tweens run on GamePlayUI's object.
	/// </summary>
	public void StartLevelCompelteLoopSound (GameObject levelComLoop)
	{
		iTween.AudioFrom(GamePlayUI.instance.gameObject, iTween.Hash(
			"audiosource",GamePlayUI.instance.gameplayBG,
			"volume", 0f, 
			"time", TimeDecreaseFactor*2.5f, 
			"easetype", iTween.EaseType.linear));
        GamePlayUI.instance.gameplayBG.clip = levelComLoop.GetComponent<AudioSource> ().clip;
        GamePlayUI.instance.gameplayBG.Play ();
		iTween.AudioTo(GamePlayUI.instance.gameObject, iTween.Hash(
			"audiosource",GamePlayUI.instance.gameplayBG,
			"volume", 1f, 
			"time", TimeDecreaseFactor*2.5f, 
			"easetype", iTween.EaseType.linear));
	}

	/// <summary>
	/// Removes the object made by startLevelCompleteLoop and does nothing if music was off and no
	/// object was made. The clip already set on gameplayBG is left as it is.
	/// </summary>
	public void endLevelCompleteLoop()
	{
		Transform t = transform.Find("levelCompleteLoop");
		if (t != null) {
			Destroy(t.gameObject);
		}
	}
	
	/// <summary>
	/// Recolors the garbage list in up to seven consecutive groups, passing the group number 1..7
	/// to changeCandyColor.
	/// </summary>
	private void resetGarbage()
	{
		
		int rem = _GarbageList.Count;
		// Group size is a seventh of the list, at least 1. With 20 items modVal is 2: items 0–1
		// get color 1, items 2–3 get color 2, and so on to items 12–13 with color 7. At item 14
		// temp reaches 8 and the loop stops, leaving items 14–19 unchanged. With 5 items modVal is
		// 1 and colors run 1 to 5. An empty list does nothing.
		int modVal = Mathf.Max(1, rem/7);
		int temp = 0;
		
		for (int i = 0; i< _GarbageList.Count; i++) {
			
			if(i % modVal == 0){ 
				temp++;
			} 
			
			if(temp > 7){break;}
			
			
			changeCandyColor(_GarbageList[i],temp);
		}
	}

    /// <summary>
    /// Bonus given when the sequence is skipped: 150 per remaining move, plus 25 for each block
    /// with _BlockType above 1 in one random playable row per move. For example, 3 moves give 450,
    /// then three row draws that may pick the same row again.
    /// </summary>
    private void LevelCompleteSkipScore()
    {

        // toatalRemainingMoves is set only when SugerCrush reaches the fairy stage; before that
        // the live move count is used.
        if (toatalRemainingMoves <= 0)
        {
            toatalRemainingMoves = GamePlayUI.instance.moveCount;
        }

        AddScore(toatalRemainingMoves * 150);

        for (int i =0; i < toatalRemainingMoves; i++)
        {
            // The integer overload of Random.Range excludes its upper bound, so the row stays
            // below Boarding.
            int index = UnityEngine.Random.Range(Departure, Boarding);

            for (int j = 0; j < TotalColumnCount; j++)
            {
                if (_BlockList[index][j] != null&& _BlockList[index][j]._BlockType>1)
                {
                    AddScore(25);
                }
            }
        }
    }
	
	/// <summary>
	/// Skips the level-complete sequence at most once, because LevelCompleteCalled latches. The
	/// call is ignored until SugerCrush has set a state label and isFairySpawned is true. Each case
	/// ends or undoes the stage named by SugerCrushState. States from MovesThrowAnimation onward no
	/// longer award LevelCompleteSkipScore. Unlisted labels such as "sugerCrushComplete" get only
	/// the common cleanup below.
	/// </summary>
	public void CallSugerCrushSkip()
    {
        if (!LevelCompleteCalled && (SugerCrushState!=string.Empty&& isFairySpawned))
        {
            LevelCompleteCalled = true; 
        
            // Stopping by name affects only coroutines started with the string overload.
            StopCoroutine("SugerCrush");
            // Once this is set, SugerCrush's throw loop starts no more finalAnim coroutines.
            sugerCrushComplete = true;
            switch (SugerCrushState)
            {
                case "startLevelCompleteLoop":
                    
                    LevelCompleteSkipScore();
                    StopCoroutine("startLevelCompleteLoop");
                    break;
                case "bossShakePositionFlag":
                    
                    LevelCompleteSkipScore();
                    // Releases SugerCrush's WaitUntil on this flag.
                    bossShakePositionFlag = false;
                    break;
                case "PrefabJellyTime":
                    
                    LevelCompleteSkipScore();
                    // Cancels the pending Invoke and runs the handler now, so the popup closes at
                    // once instead of after its delay.
                    CancelInvoke("jelly_timeDeactivate");
                    jelly_timeDeactivate();
                    break;
                case "WaveEffect":
                    
                    LevelCompleteSkipScore();
                    sugerCrushComplete = true;
                    break;
                case "TriggerAllPower":

                    LevelCompleteSkipScore();
                    StopCoroutine("TriggerAllPower");
                    break;
                case "RabbitCharacter":

                    LevelCompleteSkipScore();
                    // Returns the clouds to TopPanel now instead of after the delay set in
                    // SugerCrush.
                    CancelInvoke("SetCloudParent");
                    SetCloudParent();
                    break;
                case "FairyAnim":

                    LevelCompleteSkipScore();

                    if (FairyAnimationController.instance != null)
                    {
                    }
                    break;
                case "StartMovesCollectAnimation1":
                case "StartMovesCollectAnimation2":

                    LevelCompleteSkipScore();
                    iTween.Stop(GamePlayUI.instance.FairyCharacter.gameObject);
                    // StartMovesCollectAnimation runs on the fairy controller, so it must be
                    // stopped there.
                    FairyAnimationController.instance.StopCoroutine("StartMovesCollectAnimation");
                    break;
                case "MovesCollectAnimation":

                    LevelCompleteSkipScore();
                    sugerCrushComplete = true;
                    StopCoroutine("finalAnimSugerCrush");
                    break;
                case "StartMovesThrowAnimation":

                    LevelCompleteSkipScore();
                    StopCoroutine("StartMovesThrowAnimation");
                    break;
                case "MovesThrowAnimation":
                case "MovesThrowAnimation2":
                    
                    StopCoroutine("StartMovesThrowAnimation");
                    break;
                case "AddPowerEffectToCandy":
                    StopCoroutine("AddPowerEffectToCandy");
                    break;
                case "TriggerAllPower2":

                    StopCoroutine("TriggerAllPower");
                    break;
                case "VictoryAnim":
                    StopCoroutine("VictoryAnim");
                    CancelInvoke("LevelComplete_Deactivate");
                    LevelComplete_Deactivate();
                    break;
            }

            // Common cleanup that undoes the fairy stage: the four masks hidden by SugerCrush are
            // shown again, the board paths are hidden, and the dark background fades out.
            InputController.Instance.EnableInput();
            if (transform.Find("fairy_collect_moves") != null)
            {
                Destroy(transform.Find("fairy_collect_moves").gameObject);
            }
            // Find returns null for a missing child, and the next line would then throw, so these
            // four mask names must exist under GamePlayRootPanel.
            Transform mask1 = GamePlayUI.instance.GamePlayRootPanel.transform.Find("MaskObject");
            mask1.gameObject.SetActive(true);
            Transform mask2 = GamePlayUI.instance.GamePlayRootPanel.transform.Find("MaskObject (1)");
            mask2.gameObject.SetActive(true);
            Transform mask3 = GamePlayUI.instance.GamePlayRootPanel.transform.Find("MaskObject (2)");
            mask3.gameObject.SetActive(true);
            Transform mask4 = GamePlayUI.instance.GamePlayRootPanel.transform.Find("MaskObject (3)");
            mask4.gameObject.SetActive(true);
            // Path objects are numbered 1 to TotalBoard − 1; missing ones are skipped.
            for (int i = 1; i < GamePlayUI.instance.TotalBoard; i++)
            {
                if (GameProcess.instance.transform.Find("Path_" + i) != null)
                {
                    GameProcess.instance.transform.Find("Path_" + i).gameObject.SetActive(false);
                }
            }

            if (GamePlayUI.instance.BlackBG.activeSelf)
            {
                iTween.Stop(GamePlayUI.instance.BlackBG);
                GamePlayUI.instance.BlackBG.FadeOutAlpha(0.1f,0f,false);
            }

            OrientationDetector.Instance.LockOrientation(true);
            

        }
    }
	
	/// <summary>
	/// Drives the whole level-complete sequence and sets SugerCrushState before each skippable
	/// stage.
	/// </summary>
	private IEnumerator SugerCrush()
    {
        // isFairySpawned gates CallSugerCrushSkip, so skipping is not possible until a fairy is
        // known to exist.
        isFairySpawned = FairyAnimationController.instance == null ? false : true;
        GamePlayUI.instance.isGamePaused = true;
        GamePlayUI.instance.isPowerInUse = true;
        GamePlayUI.instance.HidePowerPanel(false);

        // On every level except the last, the next level is unlocked and recorded locally, in the
        // friends lists and, when enabled, remotely, before any animation starts.
        if(UserProfile.CurrentLevel != UserProfile.TotalLevels)
        {
            
            
            UserProfile.instance.CreatenodeWithDefaultValue(UserProfile.CurrentLevel + 1, false);

            LevelData data = new LevelData()
            {
                EpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel + 1),
                Unique_Id = UserProfile.uniqueId,
                FB_Id = FacebookManager.Instance.MeId,
                LevelNo = UserProfile.CurrentLevel + 1,
                TotalCoins = UserProfile.CurrencyBalance,
                TotalGems = UserProfile.GemsBalance
            };
            // An entry is added only if this player has none yet for the next level, so a second
            // run for the same level adds no duplicate and sends no sync.
            int indx = FacebookManager.Instance.lstFriendsLevelData.FindIndex(f => f.FB_Id == FacebookManager.Instance.MeId && f.LevelNo == data.LevelNo);
            if (indx == -1)
            {
                FacebookManager.Instance.lstFriendsLevelData.Add(new FriendsLevelData(FacebookManager.Instance.MeId, 
                    UserProfile.CurrentLevel + 1, 0, UserProfile.uniqueId));
                int m_triggerLevel = UserProfile.CurrentLevel + 1;
                // Keeps the level sent to the friends list at or below TotalLevels.
                m_triggerLevel = (m_triggerLevel >= UserProfile.TotalLevels ? UserProfile.TotalLevels : m_triggerLevel);

                if (Constants.AWSSync)
                {
                    DataBaseManager.Instance.UpdateUserLevelData(data);
                    DataBaseManager.Instance.UpdateUserProfileData(false, updateLastUnlockedLevelForcefully: true);
                    if (Constants.isOneSignalEnable)
                    {
                        OneSignalController.Instance.SetTag("LastLevelTotalRetry", data.TotalLevelRetry.ToString());
                        OneSignalController.Instance.SetTag("UserLastLevel", data.LevelNo.ToString());
                    }
                }
                if (Constants.isFacebookAvaiable && FacebookManager.Instance.isUserLoggedIn())
                {
                    // Updates this player's own entry if it is present, otherwise adds one with
                    // the clamped level.
                    indx = FacebookManager.Instance.lstPlayingFriendsData.FindIndex(f => f.id == FacebookManager.Instance.MeId);
                    if (indx > -1)
                    {
                        FacebookManager.Instance.lstPlayingFriendsData[indx].LastUnlockedLevel = UserProfile.LastUnlokedLevel;
                    }
                    else
                    {
                        FacebookManager.Instance.lstPlayingFriendsData.Add(new PlayingFriendsData(FacebookManager.Instance.MeId, FacebookManager.Instance.MeName, m_triggerLevel));
                    }
                }
            }
        }


        

        GamePlayUI.instance.HidePauseButton();

        resetGarbage();

        // These two waits total 1.3 × TimeDecreaseFactor seconds.
        yield return new WaitForSeconds(TimeDecreaseFactor * 1f);
        
        yield return new WaitForSeconds(TimeDecreaseFactor*.3f);

        InputController.Instance.DisableInputForDelay (.5f);

        // Holds the sequence until GamePlay is the top screen on the stack.
        while (StackManager.Instance.PeekScreen().name != "GamePlay")
        {
            yield return null;
        }
        if (handParentAnim.instance != null)
        {
            handParentAnim.instance.StartCoroutine("RemoveHandAnim", 0f);
        }
        
        StartCoroutine("startLevelCompleteLoop");

        SugerCrushRunning = true;
        // From here on, each stage records its label in SugerCrushState for CallSugerCrushSkip.
        SugerCrushState = "startLevelCompleteLoop";
        if (mode.Equals("Time"))
        {
        }
        else
        {
            // The bonus is 5000 × (1 + 2 + … + n) for n remaining moves, so 3 moves give 6 × 5000
            // = 30000. The product stays within int range for n up to 926.
            int sum = 0;
            for (int i = 1; i <= GamePlayUI.instance.moveCount; i++)
            {
                sum = sum + i;
            }

            int increaseScore = sum * 5000;
            AddScore(increaseScore);
        }

        InputController.Instance.DisableInput();
 
        if (bossNo > 0)
        {
            SugerCrushState = "bossShakePositionFlag";
            // CallSugerCrushSkip clears this flag in this state to end the wait.
            yield return new WaitUntil(() => (!bossShakePositionFlag));
        }

        SugerCrushState = "PrefabJellyTime";

        // The jelly-time popup appears only when the last unlocked level is above 5; the matching
        // Invoke below uses the same test.
        if(UserProfile.LastUnlokedLevel > 5)
        {
            GameObject jellyTime = GamePlayUI.instance.PrefabJellyTime;
            Transform lastParent = GamePlayUI.instance.PrefabJellyTime.transform.parent;
            jellyTime.transform.SetParent(GamePlayUI.instance.transform);
            jellyTime.transform.localPosition = new Vector3(0,0,-5);
            jellyTime.transform.localScale = new Vector3(1, 1, 1);
            jellyTime.gameObject.SetActive(true);
            StartCoroutine(PlayClip(GamePlaySounds.instance.congoPopUpIn, 0f));
        }
        GamePlayUI.instance.HideOnFireButton(false);
        GamePlayUI.instance.HidePauseButton();

        yield return new WaitForSeconds(TimeDecreaseFactor * 0.05f);

        StartCoroutine(PlayClip(GamePlaySounds.instance.CongoDisplayTime,0.4f));
        yield return new WaitForSeconds(TimeDecreaseFactor * 1.5f);
        StartCoroutine(PlayClip(GamePlaySounds.instance.congoPopUpOut,0.2f));
        if (FairyAnimationController.instance != null)
        {
            FairyAnimationController.instance.FairyLevelComplete();
        }

        if(UserProfile.LastUnlokedLevel > 5)
        {
        Invoke ("jelly_timeDeactivate", 1.3f * TimeDecreaseFactor);
        }

        // Eight column waves and eight row waves start from block [0][0] with ring numbers 1 to 8,
        // each 0.07 seconds later than the one before; none of them is awaited.
        BlockManager _BlockManager = _BlockList[0][0];
        StartCoroutine(PlayClip(GamePlaySounds.instance.waveOnLevelCompSound,0f));
        StartCoroutine (columnWaveEffect (_BlockManager, 1, 0f,false,true));
        StartCoroutine (rowWaveEffect (_BlockManager, 1, 0f,false,true));
        StartCoroutine (columnWaveEffect (_BlockManager, 2, .07f,false,true));
        StartCoroutine (rowWaveEffect (_BlockManager, 2, .07f,false,true));
        StartCoroutine (columnWaveEffect (_BlockManager, 3, .14f,false,true));
        StartCoroutine (rowWaveEffect (_BlockManager, 3, .14f,false,true));
        StartCoroutine (columnWaveEffect (_BlockManager, 4, .21f,false,true));
        StartCoroutine (rowWaveEffect (_BlockManager, 4, .21f,false,true));
        StartCoroutine (columnWaveEffect (_BlockManager, 5, .28f,false,true));
        StartCoroutine (rowWaveEffect (_BlockManager, 5, .28f,false,true));
        StartCoroutine (columnWaveEffect (_BlockManager, 6, .35f,false,true));
        StartCoroutine (rowWaveEffect (_BlockManager, 6, .35f,false,true));
        StartCoroutine (columnWaveEffect (_BlockManager, 7, .42f,false,true));
        StartCoroutine (rowWaveEffect (_BlockManager, 7, .42f,false,true));
        StartCoroutine (columnWaveEffect (_BlockManager, 8, .49f,false,true));
        StartCoroutine (rowWaveEffect (_BlockManager, 8, .49f,false,true));

        

        SugerCrushState = "WaveEffect";
        yield return new WaitForSeconds(TimeDecreaseFactor * .8f);
        SugerCrushState = "TriggerAllPower";
        // This first pass fires the powers still on the board and is started by name so the skip
        // can stop it.
        yield return  StartCoroutine("TriggerAllPower");

        InputController.Instance.DisableInput();
        if (mode.Equals("Moves"))
        {
            // Throw targets are blocks of type 42 to 51 that hold a candy with tag 0.
            List<BlockManager> totalBlocks = new List<BlockManager>();
            foreach (List<BlockManager> list in _BlockList)
            {
                foreach (BlockManager _BlockFound in list)
                {
                    if (_BlockFound._Candy != null && _BlockFound._BlockType > 41 && _BlockFound._BlockType < 52 && int.Parse(_BlockFound._Candy.tag) == 0)
                    {
                        totalBlocks.Add(_BlockFound);
                    }
                }
            }

            // Moves are capped at the number of targets, so there are at least as many targets as
            // moves; the shuffle then randomizes which blocks come first.
            if (GamePlayUI.instance.moveCount > totalBlocks.Count)
            {
                GamePlayUI.instance.moveCount = totalBlocks.Count;
                GamePlayUI.instance.updateMovesCountText();
            }

            this.ShuffleGenericList<BlockManager>(totalBlocks);
            int moveCounterTemp = GamePlayUI.instance.moveCount;

            yield return new WaitForSeconds(TimeDecreaseFactor * .7f);

            if (UserProfile.CurrentLevel > 4 && GamePlayUI.instance.RabbitCharacter != null)
            {
                SugerCrushState = "RabbitCharacter";
                Vector3 StartPos = GamePlayUI.instance.RabbitCharacter.transform.position;
                // The clouds are reparented to the rabbit so they move with it; SetCloudParent
                // moves them back after 2 × TimeDecreaseFactor seconds.
                GamePlayUI.instance.TopPanel.transform.Find("cloudBack").SetParent(GamePlayUI.instance.RabbitCharacter.transform);
                GamePlayUI.instance.TopPanel.transform.Find("cloudFront").SetParent(GamePlayUI.instance.RabbitCharacter.transform);
                // In LandscapeLeft the rabbit moves to x = 0; otherwise it keeps its x. Both
                // targets use y = -3.5.
                if (OrientationDetector.Instance.currentOrientation == UnityEngine.ScreenOrientation.LandscapeLeft)
                {
                    GamePlayUI.instance.RabbitCharacter.gameObject.AddComponent<SlerpTest5>().startAnimation(StartPos, new Vector3(0f, -3.5f, StartPos.z), 0);
                }
                else
                {
                    GamePlayUI.instance.RabbitCharacter.gameObject.AddComponent<SlerpTest5>().startAnimation(StartPos, new Vector3(StartPos.x, -3.5f, StartPos.z), 0);
                }
                Invoke("SetCloudParent", 2f * TimeDecreaseFactor);
            }

            // Reads the displayed moves text, which must parse as an integer, rather than
            // moveCount.
            if (UserProfile.CurrentLevel > 4 && int.Parse(GamePlayUI.instance.txtMoves.text) > 0)
            {
                SugerCrushState = "FairyAnim";
                Transform objCounter = GamePlayUI.instance.ScoreContainer.Find("Moves-Panel");
                GamePlayUI.instance.BlackBG.transform.localPosition = new Vector3(0, 0, 0.21f);
                GamePlayUI.instance.BlackBG.FadeInAlpha(0.3f, 0.7f);
                // With sorting overridden, the score panel draws above the darkened background;
                // the override is reset after the throw.
                GamePlayUI.instance.ScoreContainer.GetComponent<Canvas>().overrideSorting = true;
                // The throw loop and LevelCompleteSkipScore read this saved move count.
                toatalRemainingMoves = GamePlayUI.instance.moveCount;
                bool SpawnFairy = false;
                
                for (int i = 1; i < GamePlayUI.instance.TotalBoard; i++)
                {
                    if (GameProcess.instance.transform.Find("Path_" + i) != null)
                    {
                        GameProcess.instance.transform.Find("Path_" + i).gameObject.SetActive(false);
                    }
                }
                Transform mask1 = GamePlayUI.instance.GamePlayRootPanel.transform.Find("MaskObject");
                mask1.gameObject.SetActive(false);
                Transform mask2 = GamePlayUI.instance.GamePlayRootPanel.transform.Find("MaskObject (1)");
                mask2.gameObject.SetActive(false);
                Transform mask3 = GamePlayUI.instance.GamePlayRootPanel.transform.Find("MaskObject (2)");
                mask3.gameObject.SetActive(false);
                Transform mask4 = GamePlayUI.instance.GamePlayRootPanel.transform.Find("MaskObject (3)");
                mask4.gameObject.SetActive(false);
                // With no fairy present, one is loaded from Resources and placed far off-screen,
                // and its collect animation gets true. An existing fairy gets false.
                if (FairyAnimationController.instance == null)
                {
                    SpawnFairy = true;
                    GamePlayUI.instance.FairyCharacter = (GameObject)Instantiate(Resources.Load("Fairy"));
                    GamePlayUI.instance.FairyCharacter.name = "Fairy";
                    GamePlayUI.instance.FairyCharacter.transform.SetParent(GamePlayUI.instance.TopPanel.transform);
                    GamePlayUI.instance.FairyCharacter.transform.localScale = Vector3.one * 15f;
                    GamePlayUI.instance.FairyCharacter.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(1000f, -1000f, -600f);
                    SugerCrushState = "StartMovesCollectAnimation1";
                    FairyAnimationController.instance.StartCoroutine("StartMovesCollectAnimation", true);
                    FairyAnimationController.instance.StartFlyAnim = false;
                }
                else
                {
                    SugerCrushState = "StartMovesCollectAnimation2";
                    FairyAnimationController.instance.StartCoroutine("StartMovesCollectAnimation", false);
                }
                // Only a newly spawned fairy gets the extra 1.2 × TimeDecreaseFactor wait.
                yield return new WaitForSeconds(TimeDecreaseFactor * (SpawnFairy?1.2f:0f));
                int MovesCount = GamePlayUI.instance.moveCount;
                GameObject fairy_collect_moves = null;
                if (GamePlayUI.instance.FairyCharacter != null)
                {
                    // From here the sequence can be skipped.
                    isFairySpawned = true;
                    yield return new WaitForSeconds(TimeDecreaseFactor * .3f);

                    SugerCrushState = "MovesCollectAnimation";
                    if (GamePlayUI.instance.moveCount >= 1)
                    {
                        GamePlayUI.instance.updateMovesCountText(0);
                        GameObject fairy_sugar_crush = ParticleSpawner.ParticlePool.Spawn("fairy_sugar_crush").gameObject;
                        fairy_sugar_crush.transform.localPosition = new Vector3(FairyAnimationController.instance.FairyStick.transform.position.x, FairyAnimationController.instance.FairyStick.transform.position.y, -9);
                    }

                    GamePlayUI.instance.updateMovesCountText(0);
                }
                yield return new WaitForSeconds(TimeDecreaseFactor * .8f);
                SugerCrushState = "StartMovesThrowAnimation";
                if (toatalRemainingMoves >= 1)
                {
                    FairyAnimationController.instance.StartCoroutine("StartMovesThrowAnimation", false);
                    yield return new WaitForSeconds(TimeDecreaseFactor * .5f);
                    GameObject fairy_sugar_crush = ParticleSpawner.ParticlePool.Spawn("fairy_sugar_crush").gameObject;
                    fairy_sugar_crush.transform.localPosition = new Vector3(FairyAnimationController.instance.FairyStick.transform.position.x, FairyAnimationController.instance.FairyStick.transform.position.y, -9);
                    SugerCrushState = "MovesThrowAnimation";
                    // Starts one finalAnim per saved move, passing the index i; none start once a
                    // skip has set sugerCrushComplete.
                    for (int i = 0; i < toatalRemainingMoves; i++)
                    {
                        if(!sugerCrushComplete)
                            StartCoroutine(finalAnim(FairyAnimationController.instance.FairyStick.transform, totalBlocks, i));
                    }
                    GamePlayUI.instance.BlackBG.FadeOutAlpha(0.2f, 0.3f, false);
                    yield return new WaitForSeconds(TimeDecreaseFactor * .3f);
                    SugerCrushState = "MovesThrowAnimation2";
                    FairyAnimationController.instance.StartCoroutine("StartMovesThrowAnimation",true);

                    GamePlayUI.instance.ScoreContainer.GetComponent<Canvas>().overrideSorting = false;
                }
                else
                {
                    GamePlayUI.instance.BlackBG.FadeOutAlpha(0.2f, 0.0f, false);
                }
                // The masks come back whether or not any moves were thrown.
                mask1.gameObject.SetActive(true);
                mask2.gameObject.SetActive(true);
                mask3.gameObject.SetActive(true);
                mask4.gameObject.SetActive(true);
            }
            else
            {
                GamePlayUI.instance.updateMovesCountText(0);
            }
        }
        yield return new WaitForSeconds(TimeDecreaseFactor * .5f);
        OrientationDetector.Instance.LockOrientation(true);
        SugerCrushState = "TriggerAllPower2";
        // A second pass fires any powers present after the throw, then the victory animation runs
        // to completion.
        yield return StartCoroutine("TriggerAllPower");
        SugerCrushState = "VictoryAnim";
        yield return  StartCoroutine("VictoryAnim");
        SugerCrushState = "sugerCrushComplete";
        sugerCrushComplete = true;

    }

    /// <summary>
    /// Reverses the reparenting done in SugerCrush. Both clouds must still be children of the
    /// rabbit, or Find returns null.
    /// </summary>
    private void SetCloudParent()
    {
        GamePlayUI.instance.RabbitCharacter.transform.Find("cloudBack").SetParent(GamePlayUI.instance.TopPanel.transform);
        GamePlayUI.instance.RabbitCharacter.transform.Find("cloudFront").SetParent(GamePlayUI.instance.TopPanel.transform);
    }

    /// <summary>
    /// Waits a scaled delay, then destroys the object unless it is already gone; Unity's null check
    /// also treats destroyed objects as null.
    /// </summary>
    private IEnumerator DestroyGameObject(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(TimeDecreaseFactor * delay);
        if(obj!= null)
          Destroy(obj);
    }

    /// <summary>
    /// Spawns one pooled trail particle at objCounter, pushes it a random amount within ±2.5 on x
    /// and y, and sends it with SlerpTest3 toward the fairy stick's position as read at this
    /// moment. Nothing is awaited; the final yield only makes this a coroutine.
    /// </summary>
    IEnumerator finalAnimSugerCrush(Transform objCounter,List<BlockManager> totalBlocks,int i) {

        GameObject linePart = ParticleSpawner.ParticlePool.Spawn("sugar_line_G").gameObject;
        linePart.transform.GetComponent<DestroyObject>().Delay = 0.5f;
        linePart.transform.GetComponent<SpriteRenderer>().sprite = SpriteLoader.GetSpriteFromSheet("new_star_sugar_crush", "new_star_sugar_crush_8");
        linePart.transform.position = new Vector3(objCounter.position.x, objCounter.position.y, objCounter.position.z - 5f);
        // Replaces the z set on the line above with a local z of -5.
        linePart.transform.localPosition = new Vector3(linePart.transform.localPosition.x, linePart.transform.localPosition.y, -5);
        linePart.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
        
        Material trail = linePart.transform.GetComponent<TrailRenderer>().material;
        
        	float x1Value = 0.75f;
            float y1Value = 0f;
        
        // Offsets the trail texture horizontally by 0.75.
        trail.SetTextureOffset("_MainTex", new Vector2(x1Value,y1Value));
        
        float randX = UnityEngine.Random.Range(-2.5f, 2.5f);
        float randY = UnityEngine.Random.Range(-2.5f, 2.5f);
        Vector3 endPos = new Vector3(FairyAnimationController.instance.FairyStick.transform.position.x, FairyAnimationController.instance.FairyStick.transform.position.y, -0);
        iTween.MoveBy(linePart, iTween.Hash("x", randX, "y", randY, "time", TimeDecreaseFactor * .75f, "easeType", iTween.EaseType.easeOutSine)); 

        linePart.gameObject.AddComponent<SlerpTest3>().startAnimation(linePart.transform.position, endPos, 0.5f);
        

        
            
        linePart = null;

        yield return new WaitForSeconds(TimeDecreaseFactor*0f);
    }
}
