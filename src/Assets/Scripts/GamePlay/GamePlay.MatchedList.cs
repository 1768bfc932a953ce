/*
 * Decides which board blocks join match lists and then lowers their energy. AddToListIfValid
 * visits each block at most once through checkedForAdding, puts eligible candy blocks into a
 * caller-supplied list, and calls DowngradeBlockEnergy on every first-visited block not in
 * LastCandyBlocks. AddToListIfValidAndMatch only tests a block and changes no state.
 * addToMatchedBlock adds blocks to the shared matchedBlock list, except for an excluded set of
 * types, and applies downgrades with flags chosen from matchFromSwiped. GetEntireLineBlockList is
 * extended by AddToListIfValid only once it already holds something.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Firebase.Analytics;

public partial class GamePlay : MonoBehaviour
{
    private void AddToListIfValid(BlockManager block, List<BlockManager> CurrentList, int mode = 0)
    {
        // A block seen before in checkedForAdding skips eligibility and downgrade; it can only be
        // appended to GetEntireLineBlockList.
        if (!checkedForAdding.Contains(block))
        {
           
            checkedForAdding.Add(block);
            bool isWired = false;
            // Types 39, 40 and 41 count as wired and are kept out of CurrentList below, whatever
            // their candy tag.
            if (block._BlockType == 39 || block._BlockType == 40 || block._BlockType == 41)
            {
                isWired = true;
            }

            List<int> condition = null;
            // Mode 1 is mode 0's tag list without 21 and 33; for a block of type 42–51 with a
            // candy, mode must be 0 or 1 so that condition is set.
            if (mode == 0)
            {
                condition = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 23, 14, 17, 18, 19, 20, 21, 33, 36, 37, 38, 39, 12, 13, 16, 35 };
            }
            else if (mode == 1)
            {
                condition = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 23, 14, 17, 18, 19, 20, 36, 37, 38, 39, 12, 13, 16, 35 };
            }


            
            if (block._Candy != null)
            {

                // The candy's tag must parse as an integer, since Int32.Parse throws otherwise,
                // and the block type must lie in 42–51.
                if (block._BlockType > 41 && block._BlockType < 52 && condition.Contains(Int32.Parse(block._Candy.tag)) && !isWired )
                {
                    
                    if (!CurrentList.Contains(block))
                    {
                        // A block already in matchedBlock is added again only while
                        // onfireStartForScore is true.
                        if (!matchedBlock.Contains(block) || onfireStartForScore == true)
                        {
                            // GetEntireLineBlockList grows here only when it is already non-empty,
                            // so an empty list stays empty through this method.
                            if (GetEntireLineBlockList.Count > 0 && !GetEntireLineBlockList.Contains(block))
                            {
                                GetEntireLineBlockList.Add(block);
                            }

                            CurrentList.Add(block);
                        }
                    }
                }
                else
                {

                    if (GetEntireLineBlockList.Count > 0 && !GetEntireLineBlockList.Contains(block))
                    {
                        GetEntireLineBlockList.Add(block);
                    }

                }
            }
            else
            {
                // Blocks of type 46 or 47 with no candy still join CurrentList.
                if (block._BlockType == 47 || block._BlockType == 46)
                {
                    if (block._Candy == null)
                    {
                        CurrentList.Add(block);

                        if (GetEntireLineBlockList.Count > 0 && !GetEntireLineBlockList.Contains(block))
                        {
                            GetEntireLineBlockList.Add(block);
                        }
                    }
                    else
                    {
                        if (GetEntireLineBlockList.Count > 0 && !GetEntireLineBlockList.Contains(block))
                        {
                            GetEntireLineBlockList.Add(block);
                        }
                    }
                }
                else
                {
                    if (GetEntireLineBlockList.Count > 0 && !GetEntireLineBlockList.Contains(block))
                    {
                        GetEntireLineBlockList.Add(block);
                    }
                }
            }
            
            


            // The downgrade runs whether or not the block was added to CurrentList; mode 1 passes
            // true as the third argument.
            if (!LastCandyBlocks.Contains(block))
            {
                
                if (mode == 1)
                {
                    DowngradeBlockEnergy(block, false, true, false);
                }
                else
                {
                    DowngradeBlockEnergy(block, false, false, false);
                }
            }
        }
        else
        {
            if (GetEntireLineBlockList.Count > 0 && !GetEntireLineBlockList.Contains(block))
            {
                GetEntireLineBlockList.Add(block);
            }
        }
    }

    /// <summary>
    /// Returns true only when the candy's name equals CompareString, its numeric tag is in the
    /// mode's list and the block type is in 39–51 or 91–93.
    /// </summary>
    private bool AddToListIfValidAndMatch(BlockManager block, string CompareString, int mode = 0)
    {
        if (block._Candy != null && block._Candy.name == CompareString)
        {
            List<int> condition = null;
            if (mode == 0)
            {
                // Mode 1 drops tags 21, 31 and 33 from this list.
                condition = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 14, 17, 20, 21, 31, 33, 37, 38 };
            }
            else if (mode == 1)
            {
                condition = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 14, 17, 20, 37, 38 };
            }

            if (condition.Contains(Int32.Parse(block._Candy.tag)))
            {
                // Comparing with Mathf.Clamp tests the inclusive range 91–93; type 92 clamps to 92
                // and passes, type 95 clamps to 93 and fails.
                if ((block._BlockType > 38 && block._BlockType < 52) || block._BlockType == Mathf.Clamp(block._BlockType, 91, 93))
                {
                    return true;
                }
            }
        }


        return false;

    }

    //Adding to the matched block list
    public void addToMatchedBlock(List<BlockManager> blockToAdd, bool checkForAdjacent, int matchFromSwiped = 0, bool bombTap = false)
    {
        if (blockToAdd.Count > 0)
        {
            foreach (BlockManager block in blockToAdd)
            {
                // Blocks already in matchedBlock are skipped entirely, so a duplicate in
                // blockToAdd gets no second downgrade.
                if (!matchedBlock.Contains(block))
                {
                    

                    // Blocks of these types are still downgraded below but never recorded in
                    // matchedBlock.
                    if (block._BlockType != 39 && block._BlockType != 40 && block._BlockType != 41 && block._BlockType != 9 && block._BlockType != 10 &&
                        block._BlockType != 11 && block._BlockType != 12 && block._BlockType != 13 && block._BlockType != 14  &&
                        block._BlockType != 27 && block._BlockType != 28 && block._BlockType != 29 && block._BlockType != 30 && block._BlockType != 31 &&
                        block._BlockType != 32 && block._BlockType !=  15 && block._BlockType != 16 && block._BlockType != 17 && block._BlockType != 33 && block._BlockType != 34 && block._BlockType != 35 &&
                        block._BlockType != 52 && block._BlockType != 53 && block._BlockType != 54 && block._BlockType != 55 && block._BlockType != 56 && block._BlockType != 57)
                    {
                        matchedBlock.Add(block);
                    }

                   
                    // With bombTap set, blocks are recorded but none is downgraded.
                    if (!bombTap)
                    {
                        // matchFromSwiped above 0 passes (true, true), -1 passes (false, false),
                        // and 0 or any other negative value passes (true, false).
                        if (matchFromSwiped > 0)
                        {
                            DowngradeBlockEnergy(block, checkForAdjacent, true, true);
                        }
                        else if(matchFromSwiped == -1)
                        {
                            DowngradeBlockEnergy(block, checkForAdjacent , false, false);
                        }
                        else
                        {
                            DowngradeBlockEnergy(block, checkForAdjacent, true, false);
                        }
                    }

                }
            }

        }

    }
}
