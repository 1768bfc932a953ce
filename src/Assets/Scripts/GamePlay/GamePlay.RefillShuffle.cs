/*
 * Refills emptied board cells with pooled candies, decides which special pieces drop in from the
 * top, and rearranges the board when no move is left. AddNewCandy and AddNewCandySideFill take a
 * candy from _GarbageList through GetNewCandy and place it one cell-height outside the board. They
 * then hand it to AddCandyToPosition, which animates it into its block, stores it there and may
 * turn it into a queued special piece. Pending specials flow through fromTopIdToFall, which holds
 * indices into topNo and topCounts, and through generateBunchCandyNo, which holds follow-up pieces
 * of multi-piece entries; doneFromTopForMove stops a topNo value already listed in it from
 * spawning again. ShuffleBoard is a coroutine that locks input, counts candy colours in the
 * playable rows and asks MatchIndicator to place a three-block or five-block group. It moves that
 * group first, redistributes the other candies and rechecks matches, or flags game over when no
 * group can be built.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;

public partial class GamePlay : MonoBehaviour
{
    #region Utility Function

    //Pass the candy on the supplied block position
    private void AddCandyToPosition(GameObject Candy, int RowId, int ColumnId, bool cameFromTop, float time)
    {
        // delay is a shared field reset on every call, so each candy placed here starts moving
        // without a stagger.
        delay = 0f;

        if (currColumnId != ColumnId)
        {
            delay = 0f;
            // currColumnId is a field, so the last filled column persists across calls.
            currColumnId = ColumnId;
        }

        // With delay at zero this is always 0.4; callers in this file pass BlockMoveTime as the
        // time argument, so the value set on one call is what the next placement uses.
        BlockMoveTime = 0.4f + delay;

        // _BlockList is indexed [row][column]; RowId and ColumnId must be in range or this throws.
        BlockManager blockManager = _BlockList[RowId][ColumnId];

        // The move starts before the block records the candy, so board state points at the candy
        // while it is still travelling.
        MoveObjectToPosition(Candy, blockManager, time, delay, true);

        blockManager._Candy = Candy;

        // Only candies entering from outside the board can become specials; both refill methods in
        // this file pass true here.
        if (cameFromTop == true)
        {
            // index is the position of the value 33 in topNo, the entry that calls GenerateIng
            // further down, or -1 when topNo has no 33.
            int index = this.topNo.IndexOf(33);

            // flag becomes true when the objective check finds this column missing from
            // columnWithUpdate; a true flag lets the 33 entry spawn outside ingEntryColumns and
            // keeps it from being moved to the front below.
            bool flag = false;

            // The Length > 5 test guards the objectives[5] read, and the block runs only while
            // ingList is empty; the 33 index is then pushed to the front of the queue if absent.
            // When topNo has no 33, -1 is queued, and the loop below skips negative ids.
            if (this.objectives.Length > 5 && this.objectives[5] == true && this.ingList.Count <= 0)
            {
                if (this.columnWithUpdate.Contains(ColumnId) == false )
                {
                    flag = true;
                }
                if (fromTopIdToFall.Contains(index) == false)
                {
                    fromTopIdToFall.Insert(0, index);
                }
            }

            // When orderNo contains 52 and no block holds a candy tagged "35", the first topNo
            // entry of 26 that still has a count is moved to the front, so its GenerateStrawberry
            // drop is tried first.
            if ( this.orderNo.Contains(52))
            {
                // FindIndex returns -1 when no block's candy carries tag "35"; blocks without a
                // candy fail the null check and are skipped.
                int candyIndextemp = totalBlockList.FindIndex((BlockManager o) => 
                { 

                    return o._Candy != null && o._Candy.tag == "35"; 
                    });
                if (candyIndextemp == -1  )
                {
                    for (int i = 0; i < this.topNo.Count; i++)
                    {
                        if (this.topNo[i] == 26 && this.topCounts[i] > 0 )
                        {
                            // Removing and then inserting at 0 moves the entry to the front
                            // without duplicating it; Remove does nothing if the entry was not
                            // queued.
                            fromTopIdToFall.Remove(this.topNo.IndexOf(this.topNo[i]));
                            fromTopIdToFall.Insert(0, this.topNo.IndexOf(this.topNo[i]));
                            break;
                        }
                    }
                }
            }
        

            // Follow-ups from an earlier bunch entry take precedence: while generateBunchCandyNo
            // is non-empty, this candy becomes its first element and fromTopIdToFall is not
            // consulted for it.
            if (generateBunchCandyNo.Count > 0)
            {
                // The value 8 gives GenerateObjectBreak with false, 54 gives it with true, and any
                // value below 8 becomes a bunch candy of that number; other values are consumed
                // with no effect.
                if (generateBunchCandyNo[0] == 8)
                {
                   GenerateObjectBreak(Candy, false);

                }
                else if (generateBunchCandyNo[0] == 54)//Pink Cookie Horizontal Cookie
                {
                   GenerateObjectBreak(Candy, true);
                }
              
                else if (generateBunchCandyNo[0] < 8)
                {
                    GenerateBunchOfCandys(Candy, generateBunchCandyNo[0]);
                }

                // The entry is removed whether or not a branch used it, so each follow-up is spent
                // once.
                generateBunchCandyNo.RemoveAt(0);
            }
            else
            {
                    // The loop walks queued topNo indices in order and converts this candy with
                    // the first entry that still has a count and is not yet done; the break below
                    // limits it to one special per candy.
                    if (this.fromTopIdToFall.Count > 0)
                    {
                        // When the 33 entry is queued, this column is an ingredient entry column
                        // and flag is false, that entry is moved to the front so it is tried
                        // first.
                        if (this.fromTopIdToFall.Contains(index) && this.ingEntryColumns.Contains(ColumnId) && flag == false)
                        {
                            fromTopIdToFall.Remove(index);
                            fromTopIdToFall.Insert(0, index);
                        }

                        for (int i = 0; i < this.fromTopIdToFall.Count; i++)
                        {
                            int id = this.fromTopIdToFall[i];
                            bool generate = false;

                            // Negative ids, which come from a missing 33 entry, are skipped but
                            // stay in the list.
                            if (id >= 0)
                            {
                                // An entry spawns only while its topCounts value is positive and
                                // its topNo value is absent from doneFromTopForMove; an entry
                                // whose count is already zero is dropped from the queue instead.
                                if (this.topCounts[id] > 0  &&  !this.doneFromTopForMove.Contains   ( topNo[id]))
                                {
                                    generate = true;

                                    // The value 0 adds a power effect to the block's candy through
                                    // AddPowerEffectToCandy with second argument 4, started as a
                                    // coroutine so the effect plays out over later frames.
                                    if (topNo[id] == 0)
                                    {
                                        //ColorBlast
                                        StartCoroutine(AddPowerEffectToCandy(blockManager, 4, false, false, true, false, 0, "R", false, false, false));
                                    }
                                    else if (topNo[id] == 1)
                                    {
                                        //Pink Cookie
                                        int ctr = topCounterId.IndexOf(topNo[id]);

                                        // topCounter holds, for each value listed in topCounterId,
                                        // a '/'-separated list of bunch sizes; when ctr is -1 the
                                        // value has no counter and only this one piece is made.
                                        if (ctr != -1)
                                        {
                                            if (topCounter[ctr] != null && topCounter[ctr].Length > 0)
                                            {
                                                List<int> cnt = new List<int>();

                                                // A string longer than two characters is read as a
                                                // list: "3/2/4" parses to [3,2,4], and Remove(0, 1 +
                                                // 1) leaves "2/4" for the next spawn. A short string
                                                // such as "3" is parsed as a single size and left
                                                // unchanged, so it is reused every time.
                                                if ( topCounter[ctr].ToString().Length > 2 )
                                                {
                                                    cnt = topCounter[ctr].Split('/').Select(int.Parse).ToArray().ToList();
                                                    topCounter[ctr] = topCounter[ctr].Remove(0, cnt[0].ToString().Length + 1);
                                                }
                                                else
                                                {
                                                    cnt.Add(int.Parse(topCounter[ctr].ToString()));
                                                }

                                                // A size of n queues n - 1 extra 8s, since the
                                                // current candy is the first piece; size 3 queues
                                                // two, which the pending branch near the top applies
                                                // to the next two incoming candies, and a size of 0
                                                // or 1 queues none.
                                                for (int a = 1; a < cnt[0]; a++)
                                                {
                                                    generateBunchCandyNo.Add(8);
                                                }
                                            }
                                        }

                                                                 GenerateObjectBreak(Candy, false);
                                    }
                                    else if (topNo[id] == 54)
                                    {
                                        //PinkCookieHorizontal
                                        int ctr = topCounterId.IndexOf(topNo[id]);

                                        // Counter handling matches the value-1 branch, but
                                        // follow-ups are queued as 54, which the pending branch
                                        // turns into GenerateObjectBreak with true.
                                        if (ctr != -1)
                                        {
                                            if (topCounter[ctr] != null && topCounter[ctr].Length > 0)
                                            {
                                                List<int> cnt = new List<int>();

                                                if ( topCounter[ctr].ToString().Length > 2 )
                                                {
                                                    cnt = topCounter[ctr].Split('/').Select(int.Parse).ToArray().ToList();
                                                    topCounter[ctr] = topCounter[ctr].Remove(0, cnt[0].ToString().Length + 1);
                                                }
                                                else
                                                {
                                                    cnt.Add(int.Parse(topCounter[ctr].ToString()));
                                                }

                                                for (int a = 1; a < cnt[0]; a++)
                                                {
                                                    generateBunchCandyNo.Add( 54  );
                                                }
                                            }
                                        }
                                        GenerateObjectBreak(Candy, true);
                                    }
                                    else  if (topNo[id] == 2 )
                                    {
                                    } 
                                    else if (topNo[id] == 5)
                                    {
                                        // The values 5, 27, 28, 6, 7 and 8 map to
                                        // AddPowerEffectToCandy with second argument 2, 37, 38, 1,
                                        // 3 and 3; the two cases with 3 differ only in the
                                        // direction string, "L" versus "T".
                                        StartCoroutine(AddPowerEffectToCandy(blockManager, 2, false, false, true, false, 0, "R", false, false, false));
                                    }
                                    else if (topNo[id] == 27)
                                    {
                                        StartCoroutine(AddPowerEffectToCandy(blockManager, 37, false, false, true, false, 0, "R", false, false, false));
                                    }
                                    else if (topNo[id] == 28)
                                    {
                                        StartCoroutine(AddPowerEffectToCandy(blockManager, 38, false, false, true, false, 0, "R", false, false, false));
                                    }
                                    else if (topNo[id] == 6)
                                    {
                                        StartCoroutine(AddPowerEffectToCandy(blockManager, 1, false, false, true, false, 0, "R", false, false, false));
                                    }
                                    else if (topNo[id] == 7)
                                    {
                                        StartCoroutine(AddPowerEffectToCandy(blockManager, 3, false, false, true, false, 0, "L", false, false, false));
                                    }
                                    else if (topNo[id] == 8)
                                    {
                                        StartCoroutine(AddPowerEffectToCandy(blockManager, 3, false, false, true, false, 0, "T", false, false, false));
                                    }
                                    else if (topNo[id] == 12)
                                    {
                                        //12090 Apple Blast
                                        GenerateColorBlastCandy(Candy, 1, true, "-1", true);
                                    }
                                    else if (topNo[id] == 13)
                                    {
                                        //12114 Blueberry Blast
                                        GenerateColorBlastCandy(Candy, 2, true, "-1", true);
                                    }
                                    else if (topNo[id] == 14)
                                    {
                                        //12138 Lemon Blast
                                        GenerateColorBlastCandy(Candy, 3, true, "-1", true);
                                    }
                                    else if (topNo[id] == 15)
                                    {
                                        //12162 Lavender Blast
                                        GenerateColorBlastCandy(Candy, 4, true, "-1", true);
                                    }
                                    else if (topNo[id] == 16)
                                    {
                                        //12186 Carrot Blast
                                        GenerateColorBlastCandy(Candy, 5, true, "-1", true);
                                    }
                                    else if (topNo[id] == 17)
                                    {
                                        //12210 Plum Blast
                                        GenerateColorBlastCandy(Candy, 6, true, "-1", true);
                                    }
                                    else if (topNo[id] == 18)
                                    {
                                        //12234 Pear Blast
                                        GenerateColorBlastCandy(Candy, 7, true, "-1", true);
                                    }
                                    else if (topNo[id] == 19)
                                    {
                                        //11802 Surprise Blasting Apple
                                        GenerateSurprisePowerCandy(Candy, 1, true, "-1");
                                    }
                                    else if (topNo[id] == 20)
                                    {
                                        //11826	Surprise Blasting Blueberry
                                        GenerateSurprisePowerCandy(Candy, 2, true, "-1");
                                    }
                                    else if (topNo[id] == 21)
                                    {
                                        //11850	Surprise Blasting Lemon
                                        GenerateSurprisePowerCandy(Candy, 3, true, "-1");
                                    }
                                    else if (topNo[id] == 22)
                                    {
                                        //11874	Surprise Blasting Lavender
                                        GenerateSurprisePowerCandy(Candy, 4, true, "-1");
                                    }
                                    else if (topNo[id] == 23)
                                    {
                                        //11898	Surprise Blasting Carrot
                                        GenerateSurprisePowerCandy(Candy, 5, true, "-1");
                                    }
                                    else if (topNo[id] == 24)
                                    {
                                        //11922	Surprise Blasting Plum
                                        GenerateSurprisePowerCandy(Candy, 6, true, "-1");
                                    }
                                    else if (topNo[id] == 25)
                                    {
                                        //11946	Surprise Blasting Pear
                                        GenerateSurprisePowerCandy(Candy, 7, true, "-1");
                                    }
                                    else if (topNo[id] == 26)
                                    {
                                        //12258 Strawberry top
                                        GenerateStrawberry(Candy);
                                    }
                                    else if (topNo[id] == 33)
                                    {
                                        // The 33 entry spawns only in columns listed in
                                        // ingEntryColumns, or anywhere when flag is true.
                                        // Otherwise generate is reset, so its count is kept, it
                                        // stays queued and the loop goes on to the next queued id.
                                        if (this.ingEntryColumns.Contains(ColumnId) || flag == true)
                                        {


                                            GenerateIng(Candy, null);
                                        }
                                        else
                                        {
                                            generate = false;
                                        }
                                    }
                                    else if (topNo[id] >= 55 && topNo[id] <= 61)//35 apple bunch   +  7    = 61
                                    {
                                        //bulk generate
                                        int ctr = topCounterId.IndexOf(topNo[id]);
                                        // The values 55 to 61 are bunch entries: subtracting 54
                                        // gives the bunch number 1 to 7, so 57 becomes 3. ctr is
                                        // used directly here, so topCounterId must contain the
                                        // value and its topCounter string must be set.
                                        List<int> cnt = new List<int>();

                                        if ( topCounter[ctr].ToString().Length > 2 )
                                        {
                                            cnt = topCounter[ctr].Split('/').Select(int.Parse).ToArray().ToList();
                                            topCounter[ctr] = topCounter[ctr].Remove(0, cnt[0].ToString().Length + 1);
                                        }
                                        else
                                        {
                                            cnt.Add(int.Parse(topCounter[ctr].ToString()));
                                        }
                                        // A size of 4 runs j through 1, 2 and 3, queueing three
                                        // copies, and the call below makes the fourth from this
                                        // candy.
                                        for (int j = 1; j < cnt[0]; j++)
                                        {
                                            generateBunchCandyNo.Add(topNo[id] - 54);
                                        }
                                        GenerateBunchOfCandys(Candy, topNo[id] - 54);
                                    }

                                    else if (topNo[id] >= 62 && topNo[id] <= 64)//2907 Colour Blast Bunch of Apples      //generate colour blast  bulk
                                    {
                                        //bulk generate
                                        int ctr = topCounterId.IndexOf(topNo[id]);
                                        List<int> cnt = new List<int>();

                                        if ( topCounter[ctr].ToString().Length > 2 )
                                        {
                                            cnt = topCounter[ctr].Split('/').Select(int.Parse).ToArray().ToList();
                                            topCounter[ctr] = topCounter[ctr].Remove(0, cnt[0].ToString().Length + 1);
                                        }
                                        else
                                        {
                                            cnt.Add(int.Parse(topCounter[ctr].ToString()));
                                        }
                                        for (int j = 1; j < cnt[0]; j++)
                                        {
                                            // The values 62 to 64 take their piece number from
                                            // FromTopSameCandy at offset value - 62, so 62 reads
                                            // index 0 and 64 reads index 2. When these follow-ups
                                            // are consumed later, only 8, 54 or numbers below 8
                                            // have an effect.
                                            generateBunchCandyNo.Add(FromTopSameCandy[topNo[id] - 62]); //62 =+1 sepcial candy no of candyblast and color match candy type    	
                                        }
                                        GenerateBunchOfCandys(Candy, FromTopSameCandy[topNo[id] - 62]);
                                    }

                                    // Every branch except a 33 entry outside its allowed columns
                                    // leaves generate true, including the empty value-2 branch and
                                    // any unlisted value, so the count is consumed even when the
                                    // candy is left plain.
                                    if (generate)
                                    {
                                        // Adding the topNo value to doneFromTopForMove blocks
                                        // every queue entry with that value while it stays listed,
                                        // even one with a positive count.
                                        this.doneFromTopForMove.Add(topNo[id]);

                                        topCounts[id]--;

                                        // Removing at i inside the for loop is followed straight
                                        // away by the break below, so the index shift cannot
                                        // affect this pass.
                                        fromTopIdToFall.RemoveAt(i);
                                    }
                                }
                                else if (topCounts[id] == 0)
                                {
                                    // Exhausted entries leave the queue, and the loop continues
                                    // without breaking.
                                    fromTopIdToFall.RemoveAt(i);
                                }
                            }

                            if (generate) break;
                        }
                    }
                
            }
        }


        // affectedBlock collects every placed block once, whether or not a special was spawned.
        if (!affectedBlock.Contains(_BlockList[RowId][ColumnId]))
            affectedBlock.Add(_BlockList[RowId][ColumnId]);
    }

    //Add new Candy to the emptyblock column
    private void AddNewCandy(int ColumnId, List<int> EmptyBlocks)
    {
        
          // In quest mode no candy is added here.
          if (!LevelReader.instance.CheckQuestMode)
            {
                // EmptyBlocks holds row indices within one column, and its last element is the
                // spawn reference. emptyblockpos is shifted on each placement, so with three empty
                // rows and TopGenerateCandy the candies start 1, 2 and 3 ObjectBaseScale units
                // above that block.
                BlockManager EmptyBlockFromTop = _BlockList[EmptyBlocks[EmptyBlocks.Count - 1]][ColumnId];

                GameObject candy = null;
                var emptyblockpos = new Vector3(EmptyBlockFromTop._Block.position.x, EmptyBlockFromTop._Block.position.y, 0);
                for (int i = 0; i < EmptyBlocks.Count; i++)
                {
                    var emptyBlock = _BlockList[EmptyBlocks[i]][ColumnId];

                    // Rows that already hold a candy are skipped and do not advance the start
                    // position.
                    if (emptyBlock._Candy == null)
                    {
                        bool fillPrincessCondition = false;

                        // princessBlocks is a collection of block groups; a block in any group is
                        // filled only when fillPrincess is true.
                        foreach (var princessBlock in this.princessBlocks)
                        {
                            if (princessBlock.Contains(emptyBlock))
                            {
                                fillPrincessCondition = true;
                                break;
                            }
                        }


                        bool newPathCondecdition = false;

                        // NewGoalPathBlockList is read with the 1-based CurrentBoard as index
                        // CurrentBoard - 1, and the Count test guards that read; blocks on the
                        // current board's path are never filled here.
                        if (this.NewGoalPathBlockList != null)
                        {
                            if (this.NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard)
                            {
                                if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(emptyBlock))
                                {
                                    newPathCondecdition = true;
                                }
                            }

                        }


                        bool TopGeneration = false;

                        if (fillPrincess == true || fillPrincessCondition == false)
                        {
                            if (newPathCondecdition == false && TopGeneration == false)
                            { 
                                // GetNewCandy ignores the value passed in and returns an object
                                // taken out of the pool.
                                candy = GetNewCandy(candy);

                                // With neither TopGenerateCandy nor BottomGenerateCandy set, the
                                // candy starts exactly on the reference block.
                                if (this.TopGenerateCandy)
                                          emptyblockpos.y += ObjectBaseScale;
                                else if (this.BottomGenerateCandy)
                                    emptyblockpos.y -= ObjectBaseScale;

                                candy.transform.position = emptyblockpos;



                                candy.transform.position = new Vector3(emptyblockpos.x, emptyblockpos.y, emptyblockpos.z);

                                // BlockMoveTime passed here is the value left by the previous
                                // AddCandyToPosition call, which sets it to 0.4.
                                AddCandyToPosition(candy, emptyBlock._RowID, emptyBlock._ColumnID, true, BlockMoveTime);

                                // AddCandyToPosition has already added this block, so the Contains
                                // check keeps the list free of duplicates.
                                if (!affectedBlock.Contains(emptyBlock))
                                    affectedBlock.Add(emptyBlock);
                            }
                        }
                    }
                }
            }
    }


    /// <summary>
    /// Fills a single block; it applies the same quest-mode, princess and goal-path gates as
    /// AddNewCandy, but takes its start position from the top row of the current board.
    /// </summary>
    private void AddNewCandySideFill( BlockManager  EmptyBlock)
    {
        
          if (!LevelReader.instance.CheckQuestMode)
            {

                bool fillPrincessCondition = false;

                foreach (var princessBlock in this.princessBlocks)
                {
                    if (princessBlock.Contains(EmptyBlock))
                    {
                        fillPrincessCondition = true;
                        break;
                    }
                }


                bool newPathCondecdition = false;

                if (this.NewGoalPathBlockList != null)
                {
                    if (this.NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard)
                    {
                        if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(EmptyBlock))
                        {
                            newPathCondecdition = true;
                        }
                    }

                }


                bool TopGeneration = false;

                if (fillPrincess == true || fillPrincessCondition == false)
                {
                    if (newPathCondecdition == false && TopGeneration == false)
                    { 

                        GameObject candy = null;

                        // Row (CurrentBoard - 1) * 9 in the target's column gives the reference
                        // block; CurrentBoard 2 reads row 9.
                        var topNewBlock = _BlockList[( GamePlayUI.instance.CurrentBoard - 1) * 9][EmptyBlock._ColumnID];

                        candy = GetNewCandy(candy);
                        // With TopGenerateCandy the candy starts one ObjectBaseScale above that
                        // block. With BottomGenerateCandy it starts at y = -5 minus one unit, and
                        // with neither it keeps the position it had in the pool.
                        if (this.TopGenerateCandy)
                        {
                            var newBlockpos = new Vector3(topNewBlock._Block.position.x, topNewBlock._Block.position.y, 0);
                            newBlockpos.y += ObjectBaseScale;
                            candy.transform.position = newBlockpos;
                        }
                        else if (BottomGenerateCandy)
                        {
                            var newBlockpos = new Vector3(topNewBlock._Block.position.x, -5f, 0);
                            newBlockpos.y -= ObjectBaseScale;
                            candy.transform.position = newBlockpos;
                        }

                       

                        // This method does not add to affectedBlock itself; AddCandyToPosition
                        // does that.
                        AddCandyToPosition(candy, EmptyBlock._RowID, EmptyBlock._ColumnID, true, BlockMoveTime);

                       
                    }
                }


            }
    }

    //Get the new candy from the stack
    private GameObject GetNewCandy(GameObject Candy)
    {   
     
            // Random.Range with int arguments excludes the upper bound, so No falls in 0 to Count
            // - 2, and a pool of one gives 0.
            int No = Random.Range(0, this._GarbageList.Count-1 );
            Candy = _GarbageList[No];

            // A null slot falls back to the first non-null pooled item, and No is moved to that
            // item's index so the right slot is removed.
            if (Candy == null)
            {
                foreach (var item in _GarbageList)
                {
                    if (item != null)
                    {
                        Candy = item;
                        No = _GarbageList.IndexOf(item);
                        break;
                    }
                }
            }


            // Removing the entry takes the object out of the pool, so it cannot be drawn again
            // while it is on the board.
            _GarbageList.RemoveAt(No);

            // The candy is reparented under the candy root with its scale reset, and the object
            // and its Renderer are enabled, since pooled candies may be hidden or rescaled.
            Candy.transform.SetParent(GameProcess.instance._CandyRoot);
            Candy.transform.localScale = Vector3.one;
            Candy.SetActive(true);
            Candy.GetComponent<Renderer>().enabled = true;

        
        return Candy;
    }

    #endregion

    #region Shuffle

    /// <summary>
    /// PowerUsed true skips the "no possible move" popup and its scale-in and scale-out waits.
    /// </summary>
    public IEnumerator ShuffleBoard(bool PowerUsed = false)
    {


        // The shuffling flag turns away a second call while one is running, and level 1 never
        // shuffles.
        if (shuffling == false  && UserProfile.CurrentLevel != 1)
        {
            shuffling = true;
            MatchIndicator.instance.StopHint();

            // Waits one frame at a time until InputController.canInput is true, then takes input
            // away for the rest of the shuffle.
            while (InputController.canInput == false)
            {

                yield return null;
            }

           

            Singleton<InputController>.Instance.DisableInput();

            GameObject shuffleTxt = null;

            Vector3 boardCenterPoint = Vector3.zero;

            // In quest mode the centre is the block in the middle column at row Departure plus
            // half of HowManyRowShowOfGhost. Otherwise it is the midpoint of the corner blocks, so
            // corners at x 0 and 8 give x 4; both cases add 1.2 to y.
            if (LevelReader.instance.CheckQuestMode == true)
            {
                boardCenterPoint = _BlockList[Departure + Constants.HowManyRowShowOfGhost / 2][TotalColumnCount / 2]._Block.position;
                boardCenterPoint = new Vector3(boardCenterPoint.x, boardCenterPoint.y + 1.2f, boardCenterPoint.z);
            }
            else
            {
                boardCenterPoint = new Vector3(_BlockList[0][0]._Block.position.x +
                                                (_BlockList[0][TotalColumnCount - 1]._Block.position.x - _BlockList[0][0]._Block.position.x) / 2f, _BlockList[TotalRowCount - 1][0]._Block.position.y +
                                                (_BlockList[0][0]._Block.position.y - _BlockList[TotalRowCount - 1][0]._Block.position.y) / 2f + 1.2f, 0f);
            }

            if (PowerUsed)
            { }
            else
            {
                // English and other locales use different prefabs, and the non-English copy is
                // renamed to the English clone's name.
                if (Singleton<LocaleManager>.Instance.currentLocale.languageLocale == "EN")
                {
                    shuffleTxt = Instantiate(Resources.Load("Prefabs/GamePlay/noPossibleMove")) as GameObject;
                }
                else
                {
                    shuffleTxt = Instantiate(Resources.Load("Prefabs/GamePlay/noPossibleMoveText")) as GameObject;
                    shuffleTxt.name = "noPossibleMove(Clone)";
                }

                // The 1.2 added to the centre is subtracted here, so the popup sits at the board's
                // middle.
                shuffleTxt.transform.position = new Vector3(boardCenterPoint.x,
                                                            boardCenterPoint.y - 1.2f, shuffleTxt.transform.position.z);

                if (Singleton<LocaleManager>.Instance.currentLocale.languageLocale != "EN")
                {
                    // The non-English popup sits on the UI canvas with unit scale at a fixed z of
                    // -650, while the English one is parented to this object in world space.
                    shuffleTxt.transform.SetParent(Singleton<GameUIController>.Instance.UICanvas.transform);
                    shuffleTxt.transform.GetComponent<RectTransform>().localScale = new Vector3 (1f,1f,1f);
                    shuffleTxt.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, -650f);
                }
                else
                {
                    shuffleTxt.transform.SetParent(transform);
                }


                // The popup scales in from zero with an elastic ease, and the coroutine waits half
                // of TimeDecreaseFactor before collecting candies.
                iTween.ScaleFrom(shuffleTxt, iTween.Hash("x", 0, "y", 0, "time", (TimeDecreaseFactor * .8f), "easeType", iTween.EaseType.easeOutElastic));
               yield return new WaitForSeconds(TimeDecreaseFactor * .5f);
            }

            // BlocksInSuffle and CandiesInSuffle take plain candies (tag 0) in block types 42 to
            // 51, which are redistributed; BlocksInSuffleWired takes types 91 to 93 or candies
            // tagged 31, whose candies stay in place.
            List<BlockManager> BlocksInSuffle = new List<BlockManager>();
            List<BlockManager> BlocksInSuffleWired = new List<BlockManager>();
            List<GameObject> CandiesInSuffle = new List<GameObject>();
            // The colour slot is the seventh character of the candy name, which must be a digit
            // from 0 to 7; a '3' there increments slot 3. colorCounter also counts wired and
            // tag-31 candies, colorCounter1 only movable ones.
            List<int> colorCounter = new List<int>() { 0, 0, 0, 0, 0, 0, 0, 0 };
            List<int> colorCounter1 = new List<int>() { 0, 0, 0, 0, 0, 0, 0, 0 };
            bool hasMatch = false; 
            bool hasMatchtwocolor = false;
            foreach (var item in _BlockList)
            {

             foreach (var block in item)
                {

                    // Only rows from Departure up to, but not including, Boarding take part.
                    if (block._RowID >= Boarding || block._RowID < Departure)
                        continue;
                    if (block._Candy != null && block._BlockType > 41 && block._BlockType < 52 && int.Parse(block._Candy.tag) == 0)
                    {
                        BlocksInSuffle.Add(block);
                        CandiesInSuffle.Add(block._Candy);
                        colorCounter1[int.Parse(block._Candy.name.Substring(6, 1))] += 1;
                    }
                    if (block._Candy != null)
                    {
                        
                        if ((block._BlockType > 41 && block._BlockType < 52 || block._BlockType == 91 || block._BlockType== 92 || block._BlockType == 93 ) && (int.Parse(block._Candy.tag) == 0 || int.Parse(block._Candy.tag) == 31))
                        {

                            colorCounter[int.Parse(block._Candy.name.Substring(6, 1))] += 1;
                            if(block._BlockType == 91 || block._BlockType == 92 || block._BlockType == 93 || int.Parse(block._Candy.tag) == 31)
                            {
                                BlocksInSuffleWired.Add(block);
                            }
                            
                        } 
                        
                    } 
                }
            }

               int no = 0; 


            // A colour with three or more candies sets hasMatch; every earlier slot holds at most
            // 2, so IndexOf(item) returns the current slot.
            foreach (var item in colorCounter)
            {
                if ( item > 2   )
                {
                    hasMatch = true; 
                    no = colorCounter.IndexOf ( item );
                    break;
                }

            }
            int no1 = 0;
            // The same scan runs over movable candies only; if only the first scan succeeded, no1
            // stays 0.
            foreach (var item in colorCounter1)
            {
                if (item > 2)
                {
                    hasMatch = true;
                    no1 = colorCounter1.IndexOf(item);
                    break;
                }

            }

            

            List<BlockManager> blockList = new List<BlockManager>();
            List<GameObject> candyList = new List<GameObject>();
            List<GameObject> candyList2 = new List<GameObject>();
            
            List<GameObject> removecandyList = new List<GameObject>();

            if (hasMatch == true)
            {

                // Gathers the movable candies of colour no1 as candidates for the group.
                foreach(var item in CandiesInSuffle){
                    if(item.name.Substring(6, 1).Equals(no1.ToString()))
                    {
                        candyList.Add(item);
                    }
                }

                ShuffleGenericList(BlocksInSuffle);
                // The block list is shuffled first so the spot MatchIndicator finds varies, and a
                // result counts only when it has exactly three blocks.
                blockList.AddRange(MatchIndicator.instance.findBlockPlace(BlocksInSuffle, BlocksInSuffleWired, candyList, CandiesInSuffle)); 
                candyList.Clear();


                if (blockList != null && blockList.Count == 3)
                {
                    // If none of the three blocks is wired, all three candies come from colour
                    // no1; otherwise the colour is read from the first wired block's candy, so
                    // movable candies complete that match.
                    if (!BlocksInSuffleWired.Contains(blockList[0]) && !BlocksInSuffleWired.Contains(blockList[1]) && !BlocksInSuffleWired.Contains(blockList[2]))
                    {
                        no = no1;
                    }
                    else
                    {
                        for (int i = 0; i < blockList.Count; i++)
                        {
                            if (BlocksInSuffleWired.Contains(blockList[i]) && blockList[i]._Candy != null)
                            {
                                no = int.Parse(blockList[i]._Candy.name.Substring(6, 1));
                                break;
                            }
                        }
                    }
                 foreach (var item in CandiesInSuffle)
                {
                        if (item.name.Substring(6, 1).Equals(no.ToString()))
                        {
                            candyList.Add(item);
                        }
                }

                // Only the first three candies of the chosen colour are kept.
                if (candyList.Count >= 3) {
                    candyList.RemoveRange(3, candyList.Count - 3);
                }
                

                int movingcandytext = 0;
                    int wiredcandy = 0;
                    bool shuffle = false;
                    int candyout = 0;


                // The three group blocks leave the general redistribution, and movingcandytext
                // counts how many of them are wired.
                foreach (var item in blockList)
                {

                        BlocksInSuffle.Remove(item);

                        if (item._BlockType == 91 || item._BlockType == 92 || item._BlockType == 93 || int.Parse(item._Candy.tag) == 31)
                        {
                            movingcandytext += 1;
                            shuffle = true;
                        }
                }
                wiredcandy = movingcandytext;
                    // With no wired group block all three candies leave the pool, and with one
                    // wired block two leave via candyout. With w wired blocks (w of 2 or more) w -
                    // 1 leave; w = 2 removes one.
                    foreach (GameObject item in candyList)
                    {
                        if (movingcandytext > 1 && shuffle)
                        {
                            CandiesInSuffle.Remove(item);
                            movingcandytext -= 1;
                        }
                        else if (!shuffle || (wiredcandy == 1 && candyout < 2))
                        {
                            candyout = candyout + 1;
                            CandiesInSuffle.Remove(item);
                        }
                    }
                    
                }
                else
                { 
                    // Without a three-block placement the code falls through to the two-colour
                    // attempt below.
                    hasMatch = false;
                }
            }
            if (hasMatch == false)
            {
                foreach (var item in _BlockList)
                { 

                        foreach (var block in item)
                        {
                            if (block._RowID >= Boarding || block._RowID < Departure)
                            continue;
                        // Candies tagged 34 in block types 42 to 51 are counted and added to
                        // BlocksInSuffleWired as anchors for the two-colour group.
                        if (block._Candy != null && block._BlockType > 41 && block._BlockType < 52 && int.Parse(block._Candy.tag) == 34 )
                        {
                            colorCounter[int.Parse(block._Candy.name.Substring(6, 1))] += 1;
                            if(int.Parse(block._Candy.tag) == 34)
                            {
                                BlocksInSuffleWired.Add(block);
                            }
                        }
                        
                    }
                    
                }


                if (BlocksInSuffleWired.Count > 0)
                {
                    foreach (var item in BlocksInSuffleWired)
                    {
                        // A tag-34 candy's name split on ';' must have two parts, and the seventh
                        // character of each part names one colour; the group needs more than one
                        // movable candy of each.
                        string[] candyName = item._Candy.name.Split(';');
                        if (candyName.ToArray().Length >= 2)
                        {
                            foreach (var CandiesInSuffleitem in CandiesInSuffle)
                            {
                                if (CandiesInSuffleitem.name.Substring(6, 1).Equals(candyName[0].Substring(6, 1)))
                                {
                                    candyList.Add(CandiesInSuffleitem);
                                }
                            }
                            foreach (var CandiesInSuffleitem in CandiesInSuffle)
                            {
                                if (CandiesInSuffleitem.name.Substring(6, 1).Equals(candyName[1].Substring(6, 1)))
                                {
                                    candyList2.Add(CandiesInSuffleitem);
                                }
                            }
                            if (candyList.Count > 1 && candyList2.Count > 1)
                            {
                                ShuffleGenericList(BlocksInSuffle);
                                // A placement counts when blockList reaches five blocks; otherwise
                                // both colour lists are cleared and the next anchor is tried.
                                blockList.AddRange(MatchIndicator.instance.findBlockPlaceTwoColor(BlocksInSuffle, item, candyList, candyList2));
                                if (blockList.Count == 5)
                                    break;
                                candyList.Clear();
                                candyList2.Clear();
                            }
                                
                        }

                    }
                }

                // With five blocks, two candies of each colour are kept, the group blocks leave
                // redistribution and the tag-34 candies found there are added. The result is
                // candyList holding the two first-colour candies, the anchors, then the two
                // second-colour candies.
                if (blockList != null && blockList.Count == 5)
                {
                    hasMatchtwocolor = true;
                    candyList.RemoveRange(2, candyList.Count - 2);
                    candyList2.RemoveRange(2, candyList2.Count - 2);
                    foreach (var item in blockList)
                    {

                        if (BlocksInSuffle.Contains(item))
                        {
                            BlocksInSuffle.Remove(item);
                        }

                        if (item._Candy.tag == "34")
                        {
                            candyList.Add(item._Candy);
                        }
                    }
                    foreach (var item in candyList)
                    {
                        if (CandiesInSuffle.Contains(item))
                        {
                            CandiesInSuffle.Remove(item);
                        }
                    }
                    foreach (var item in candyList2)
                    {
                        if (CandiesInSuffle.Contains(item))
                        {
                            CandiesInSuffle.Remove(item);
                        }
                    }
                    candyList.Add(candyList2[0]);
                    candyList.Add(candyList2[1]);
                }
            }
             int countflag = 0;
            // For a single-colour group, candyList is rebuilt to line up with blockList: wired
            // blocks keep their own candy and the others take chosen candies. For blocks [free,
            // wired, free] and chosen [a, b, c], i = 0 takes a, i = 1 sets candyout to 1, and i =
            // 2 takes removecandyList[1], which is b.
            if (!hasMatchtwocolor)
            {
                removecandyList.AddRange(candyList);
                    int candyout = 0;
                    countflag = candyList.Count;
                    candyList.Clear();
                    for (int i = 0; i < blockList.Count; i++)
                    {

                        if (blockList[i]._BlockType == 91 || blockList[i]._BlockType == 92 || blockList[i]._BlockType == 93 || int.Parse(blockList[i]._Candy.tag) == 31)
                        {
                            countflag = countflag + 1;
                            candyout = i;
                            candyList.Add(blockList[i]._Candy);
                        }
                        else
                        {
                            candyList.Add(removecandyList[i - candyout]);
                        }
                    }
               
            
            }

            // The shuffle goes ahead with a two-colour group, or with a single-colour group of
            // more than two blocks and countflag above two; otherwise the else branch flags game
            // over.
            if (hasMatchtwocolor || ( hasMatch == true && blockList.Count > 2 && countflag > 2))
            {
                // Remaining candies and blocks are shuffled so redistribution is random.
                ShuffleGenericList(CandiesInSuffle);
                ShuffleGenericList(BlocksInSuffle);

                List<int> matchedCandy = new List<int>();

                for (int CandyID = 0; CandyID < blockList.Count; CandyID++)
                { 
                    candyList[CandyID].GetComponent<CandyEffect>().startRotateAnim();
                }

                for (int CandyID = 0; CandyID < blockList.Count; CandyID++)
                {
                    candyList[CandyID].GetComponent<CandyEffect>().startRotateAnim();
                }

                // Every group and remaining candy starts its rotate animation, and the 1.3 ×
                // TimeDecreaseFactor wait lets it play before candies move.
                for (int ID = 0; ID < CandiesInSuffle.Count; ID++)
                {
                    CandiesInSuffle[ID].GetComponent<CandyEffect>().startRotateAnim();
                }
                yield return new WaitForSeconds(TimeDecreaseFactor * 1.3f);

                StartCoroutine(PlayClip(GamePlaySounds.instance.ShuffleClip, 0f));

                //Move the matched group to the  match position on the board
                float delay = 0;
                for (int i = 0; i < blockList.Count; i++)
                {
                    // Blocks of types 91 to 93 or holding tags 31 or 34 keep their candy and are
                    // not moved, but every group block is still recorded in affectedBlockTemp.
                    if(blockList[i]._BlockType != 91 && blockList[i]._BlockType != 92 && blockList[i]._BlockType != 93 && int.Parse(blockList[i]._Candy.tag) != 31 && int.Parse(blockList[i]._Candy.tag) != 34)
                    {
                        blockList[i]._Candy = candyList[i];
                        MoveShuffleCandies(candyList[i], blockList[i], BlockMoveTime, delay, true);
                    }
                    if (!affectedBlockTemp.Contains(blockList[i]))
                        affectedBlockTemp.Add(blockList[i]);

                    // A zero-second wait still suspends the coroutine, spreading group moves over
                    // frames.
                    yield return new WaitForSeconds(TimeDecreaseFactor * 0f);
                }

                //Deal with all other blocks now, move them to the new candy
                for (int i = 0; i < BlocksInSuffle.Count; i++)
                {
                    // The remaining blocks each take a candy from GetCandyForBlock, with
                    // matchedCandy starting empty.
                    GameObject candyForBlock = GetCandyForBlock(BlocksInSuffle[i], CandiesInSuffle, matchedCandy);
                    MoveShuffleCandies(candyForBlock, BlocksInSuffle[i], BlockMoveTime, delay, true);

                    BlocksInSuffle[i]._Candy = candyForBlock;

                    if (!affectedBlockTemp.Contains(BlocksInSuffle[i]))
                        affectedBlockTemp.Add(BlocksInSuffle[i]);

                    // The coroutine yields on i = 0, 5, 10 and so on, so redistribution is split
                    // across frames.
                    if (i % 5 == 0)
                    {
                        yield return new WaitForSeconds(TimeDecreaseFactor * 0f);
                    }
                }

                // The popup scales out only when it was shown.
                if (PowerUsed == false)
                {
                    iTween.ScaleTo(shuffleTxt, iTween.Hash("x", 0, "y", 0, "time", (TimeDecreaseFactor * .3f), "easeType", iTween.EaseType.easeInSine));
                    yield return new WaitForSeconds(TimeDecreaseFactor * .3f);
                }

                // After waiting BlockMoveTime scaled by TimeDecreaseFactor for moves to land, the
                // coroutine waits for CheckMatchingAutoUpdatedBlocks(true) to resolve any matches
                // the shuffle created.
                if (affectedBlockTemp.Count > 0)
                {
                    yield return new WaitForSeconds(TimeDecreaseFactor * BlockMoveTime);

                    //Finally Check Matching if any created using the cascade
                    yield return StartCoroutine(CheckMatchingAutoUpdatedBlocks(true));
                }
            }
            else
            {
                // No arrangement could be built, so noMatchCase and gameOver are set.
                noMatchCase = true;
                gameOver = true;
            }
            // Cleanup runs on both outcomes; shuffling is cleared and input re-enabled only after
            // the hint restarts, so the next shuffle call is let through only then.
            Destroy(shuffleTxt);
            MatchIndicator.instance.StartHint();
            shuffling = false;
            Singleton<InputController>.Instance.EnableInput();
        }
    }


    #endregion


  

}
