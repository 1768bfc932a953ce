/*
 * Applies a line-clearing ray to the board's special cells and breakable sticks as it travels.
 * getHorizontalLine shows the row's stripe effect once. It then walks outward from the hit block
 * in both directions, calling checkForPrincess on each cell until that call reports the ray must
 * stop there. checkForPrincess notifies the bird animation through BirdHit for bird cells and
 * inspects the sticks attached to the cell, weakening some at once and queueing the rest for
 * downgradStick. downgradStick lowers a stick's break count, swaps its sprite or destroys it, and
 * hands destroyed sticks back so checkForPrincess can clear the neighbouring blocks' stick flags
 * and drop them from groupOfStick. Fields such as downgradedSticks, downgradedBlocks,
 * chkforbirdBlock and rowsWithRays carry state from one call to the next.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Decides whether a ray moving along BlockHV stops at block b, and applies the ray's hit to b
    /// and its sticks on the way. GraterThanBlock picks the side of the walk: in getHorizontalLine
    /// 0 is the leftward pass and 1 the rightward one. Returns true when b is a bird cell or one of
    /// the stick rules below sets isPresence.
    /// </summary>
    bool checkForPrincess(BlockManager b, List<BlockManager> MatchFoundBlocks, string BlockHV = "", int GraterThanBlock = 0)
    {
        // Set by any branch that finds a bird cell or a stick the ray must hit; it decides the
        // return value and which final block handling runs.
        bool isPresence = false;
        List<BlockManager> localDowngradedBlocks = new List<BlockManager>();
        // Gets b once for each stick broken at once in a diagonal branch while b was already in
        // downgradedBlocks; more than one entry forces the current stick into the queue at the
        // threshold check.
        List<BlockManager> blockOnStickIsDowngradable = new List<BlockManager>();
        // Gets b once for each diagonal stick that passes the side test while b is not yet
        // downgraded; two or more entries keep b out of SpreadJamBlock and MatchFoundBlocks when
        // the method returns true.
        List<BlockManager> princessDowngradeBlock = new List<BlockManager>();
        // Gets b once for each stick queued while b is not in downgradedBlocks. It is never
        // cleared inside the stick loop, so its count grows from one stick to the next and feeds
        // the princessCount threshold.
        List<BlockManager> stickIsDoundOnPrincessBlockEnd = new List<BlockManager>();
        foreach (var principlesList in princessBlocksList)
        {
            // A bird cell is one listed in any princessBlocksList entry or already in
            // chkforbirdBlock; it is hit once and the search stops at the first matching list. b
            // is appended on every hit, so it can appear in chkforbirdBlock more than once.
            if (principlesList.Contains(b) || chkforbirdBlock.Contains(b))
            {
                BirdHit(b, false);
                chkforbirdBlock.Add(b);
                isPresence = true;
                break;
            }
        }

        // Sticks queued for the deferred pass after the loop; a stick can be queued twice, which
        // does no harm because downgradStick skips any stick already in downgradedSticks.
        List<StickManager> sticksToDowngrade = new List<StickManager>();
        // Filled by downgradStick with sticks whose break count ran out. They are unlinked and
        // removed from groupOfStick only after the loop, since removing from a List while a
        // foreach enumerates it throws InvalidOperationException.
        List<StickManager> ChkPathSticksToDowngrade = new List<StickManager>();
        // Diagonal sticks that pass the side test from b; once it holds two or more, the deferred
        // downgradStick pass only hits sticks in this list.
        List<StickManager> StickDowngradedRemov = new List<StickManager>();
        foreach (var Gstick in groupOfStick)
        {
            // Only sticks with b at either end matter; each is tested against the two
            // straight-line rules first, then the diagonal ones.
            if (b == Gstick._FirstBlock || b == Gstick._SecondBlock)
            {
                // The second end must lie outside GetEntireLineBlockList, so this rule ignores a
                // stick whose second end is on the cleared line.
                if (!(GetEntireLineBlockList.Contains(Gstick._SecondBlock)))
                {
                    // For H the stick must sit in one row with its ends ordered along the walk.
                    // With GraterThanBlock 0, first end at column 4 and second at column 3
                    // qualifies, while 3 and 4 does not; GraterThanBlock 1 flips the comparison. V
                    // applies the same test to row IDs within one column.
                    if (BlockHV == "H" && Gstick._FirstBlock._RowID == Gstick._SecondBlock._RowID && ((GraterThanBlock == 0 && Gstick._FirstBlock._ColumnID > Gstick._SecondBlock._ColumnID) || (GraterThanBlock == 1 && Gstick._FirstBlock._ColumnID < Gstick._SecondBlock._ColumnID)) || BlockHV == "V" && Gstick._FirstBlock._ColumnID == Gstick._SecondBlock._ColumnID && ((GraterThanBlock == 0 && Gstick._FirstBlock._RowID > Gstick._SecondBlock._RowID) || (GraterThanBlock == 1 && Gstick._FirstBlock._RowID < Gstick._SecondBlock._RowID)))
                    {
                        // A block not yet downgraded records b and defers the stick to the queue;
                        // a downgraded block breaks the stick at once.
                        if (!downgradedBlocks.Contains(b))
                        {
                            stickIsDoundOnPrincessBlockEnd.Add(b);
                            sticksToDowngrade.Add(Gstick);
                        }
                        else
                        {
                            downgradStick(Gstick, ChkPathSticksToDowngrade);
                        }
                        isPresence = true;
                        // continue skips the second-end rule and the diagonal branches, so a stick
                        // matched here is handled only once per call.
                        continue;
                    }
                }

                // Mirror of the rule above with the ends swapped: the first end must be off the
                // line and the column or row comparisons are reversed. For example, in the
                // leftward H walk a first end at column 3 and a second end at column 4 qualifies.
                if (!(GetEntireLineBlockList.Contains(Gstick._FirstBlock)))
                {
                    if (BlockHV == "H" && Gstick._FirstBlock._RowID == Gstick._SecondBlock._RowID && ((GraterThanBlock == 0 && Gstick._FirstBlock._ColumnID < Gstick._SecondBlock._ColumnID) || (GraterThanBlock == 1 && Gstick._FirstBlock._ColumnID > Gstick._SecondBlock._ColumnID)) || BlockHV == "V" && Gstick._FirstBlock._ColumnID == Gstick._SecondBlock._ColumnID && ((GraterThanBlock == 0 && Gstick._FirstBlock._RowID < Gstick._SecondBlock._RowID) || (GraterThanBlock == 1 && Gstick._FirstBlock._RowID > Gstick._SecondBlock._RowID)))
                    {
                        if (!downgradedBlocks.Contains(b))
                        {
                            stickIsDoundOnPrincessBlockEnd.Add(b);
                            sticksToDowngrade.Add(Gstick);
                        }
                        else
                        {
                            downgradStick(Gstick, ChkPathSticksToDowngrade);
                        }
                        isPresence = true;
                        continue;
                    }
                }

                // Diagonal ray along the \ direction. The H and V conditions above are false for
                // this BlockHV, so every stick on b reaches this branch.
                if (BlockHV == "\\")
                {
                    if (!downgradedBlocks.Contains(b))
                    {
                        stickIsDoundOnPrincessBlockEnd.Add(b);
                        sticksToDowngrade.Add(Gstick);
                        // Side test: with GraterThanBlock 0 the stick joins b to its right or down
                        // neighbour, with 1 to its left or up neighbour. A match records the stick
                        // in StickDowngradedRemov and b in princessDowngradeBlock.
                        if (GraterThanBlock == 0 && (Gstick._FirstBlock == b && (Gstick._SecondBlock == b._RightAdjacentBlock || Gstick._SecondBlock == b._DownAdjacentBlock) || Gstick._SecondBlock == b && (Gstick._FirstBlock == b._RightAdjacentBlock || Gstick._FirstBlock == b._DownAdjacentBlock)) || GraterThanBlock == 1 && (Gstick._FirstBlock == b && (Gstick._SecondBlock == b._LeftAdjacentBlock || Gstick._SecondBlock == b._UpAdjacentBlock) || Gstick._SecondBlock == b && (Gstick._FirstBlock == b._LeftAdjacentBlock || Gstick._FirstBlock == b._UpAdjacentBlock)))
                        {
                            StickDowngradedRemov.Add(Gstick);
                            princessDowngradeBlock.Add(b);
                        }
                    }
                    else if (downgradedBlocks.Contains(b))
                    {
                        // For a block already downgraded the sides swap, pairing 1 with right/down
                        // and 0 with left/up. b must also be on the cleared line, and a matching
                        // stick breaks at once.
                        if (GraterThanBlock == 1 && GetEntireLineBlockList.Contains(b) && (Gstick._FirstBlock == b && (Gstick._SecondBlock == b._RightAdjacentBlock || Gstick._SecondBlock == b._DownAdjacentBlock) || Gstick._SecondBlock == b && (Gstick._FirstBlock == b._RightAdjacentBlock || Gstick._FirstBlock == b._DownAdjacentBlock)) || GraterThanBlock == 0 && GetEntireLineBlockList.Contains(b) && (Gstick._FirstBlock == b && (Gstick._SecondBlock == b._LeftAdjacentBlock || Gstick._SecondBlock == b._UpAdjacentBlock) || Gstick._SecondBlock == b && (Gstick._FirstBlock == b._LeftAdjacentBlock || Gstick._FirstBlock == b._UpAdjacentBlock)))
                        {
                            // Checking downgradedSticks first keeps blockOnStickIsDowngradable
                            // from counting a stick that downgradStick would skip.
                            if (!downgradedSticks.Contains(Gstick))
                            {
                                downgradStick(Gstick, ChkPathSticksToDowngrade);
                                blockOnStickIsDowngradable.Add(b);
                            }

                        }
                    }
                    // princessCount grows by StickDowngradedRemov.Count only when more sticks were
                    // recorded than passed the side test. Example: after three sticks on b with
                    // one side-test match, recorded is 3 and princessCount is 2, so the test below
                    // passes. After two sticks it is 2 against 2 and fails.
                    int princessCount = 1;
                    if (stickIsDoundOnPrincessBlockEnd.Count > StickDowngradedRemov.Count)
                    {
                        princessCount = princessCount + StickDowngradedRemov.Count;
                    }

                    // The stick is queued again and the ray stops in four cases: recorded sticks
                    // exceed princessCount, both equal 3, more than one stick broke on a
                    // downgraded b, or b is a bird cell.
                    if ((stickIsDoundOnPrincessBlockEnd.Count > princessCount) || (stickIsDoundOnPrincessBlockEnd.Count == princessCount && princessCount == 3) || (blockOnStickIsDowngradable.Count > 1 || chkforbirdBlock.Contains(b)))
                    {
                        sticksToDowngrade.Add(Gstick);

                        isPresence = true;
                    }
                    else
                    {
                        // Otherwise look for a corner pair: a _Direction 0 stick joining b to its
                        // up neighbour while b has no _LeftStick. Any _Direction 0 stick that
                        // joins b's upper-left neighbour to the block below it is broken at once
                        // and stops the ray.
                        if (GraterThanBlock == 0 && Gstick._Direction == 0 && !b._LeftStick)
                        {
                            if ((Gstick._FirstBlock == b && b._UpAdjacentBlock == Gstick._SecondBlock) || (Gstick._SecondBlock == b && b._UpAdjacentBlock == Gstick._FirstBlock))
                            {
                                // This nested walk over groupOfStick leaves the list unchanged,
                                // because downgradStick only appends to ChkPathSticksToDowngrade.
                                foreach (var Gstick1 in groupOfStick)
                                {
                                    if (b._LeftUpperAdjacentBlock != null)
                                    {
                                        if (b._LeftUpperAdjacentBlock == Gstick1._FirstBlock || b._LeftUpperAdjacentBlock == Gstick1._SecondBlock)
                                        {
                                            BlockManager princessAdjacentBlock = b._LeftUpperAdjacentBlock;
                                            if (GraterThanBlock == 0 && Gstick1._Direction == 0)
                                            {
                                                if ((Gstick1._FirstBlock == princessAdjacentBlock && princessAdjacentBlock._DownAdjacentBlock == Gstick1._SecondBlock) || (Gstick1._SecondBlock == princessAdjacentBlock && princessAdjacentBlock._DownAdjacentBlock == Gstick1._FirstBlock))
                                                {
                                                    downgradStick(Gstick1, ChkPathSticksToDowngrade);
                                                    isPresence = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        // Same corner rule for GraterThanBlock 1: a _Direction 0 stick from b to
                        // its down neighbour with no _RightStick on b. It pairs with a stick
                        // joining the lower-right neighbour to the block above it.
                        if (GraterThanBlock == 1 && Gstick._Direction == 0 && !b._RightStick)
                        {
                            if ((Gstick._FirstBlock == b && b._DownAdjacentBlock == Gstick._SecondBlock) || (Gstick._SecondBlock == b && b._DownAdjacentBlock == Gstick._FirstBlock))
                            {
                                foreach (var Gstick1 in groupOfStick)
                                {
                                    if (b._RightDownAdjacentBlock != null)
                                    {
                                        if (b._RightDownAdjacentBlock == Gstick1._FirstBlock || b._RightDownAdjacentBlock == Gstick1._SecondBlock)
                                        {
                                            BlockManager princessAdjacentBlock = b._RightDownAdjacentBlock;
                                            if (GraterThanBlock == 1 && Gstick1._Direction == 0)
                                            {
                                                if ((Gstick1._FirstBlock == princessAdjacentBlock && princessAdjacentBlock._UpAdjacentBlock == Gstick1._SecondBlock) || (Gstick1._SecondBlock == princessAdjacentBlock && princessAdjacentBlock._UpAdjacentBlock == Gstick1._FirstBlock))
                                                {
                                                    downgradStick(Gstick1, ChkPathSticksToDowngrade);
                                                    isPresence = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        // Corner rule for _Direction 1 sticks: b joined to its left neighbour with
                        // no _TopStick on b. It pairs with a stick joining the upper-left
                        // neighbour to its right neighbour.
                        if (GraterThanBlock == 0 && Gstick._Direction == 1 && !b._TopStick)
                        {
                            if ((Gstick._FirstBlock == b && b._LeftAdjacentBlock == Gstick._SecondBlock) || (Gstick._SecondBlock == b && b._LeftAdjacentBlock == Gstick._FirstBlock))
                            {
                                foreach (var Gstick1 in groupOfStick)
                                {
                                    if (b._LeftUpperAdjacentBlock != null)
                                    {
                                        if (b._LeftUpperAdjacentBlock == Gstick1._FirstBlock || b._LeftUpperAdjacentBlock == Gstick1._SecondBlock)
                                        {
                                            BlockManager princessAdjacentBlock = b._LeftUpperAdjacentBlock;
                                            if (GraterThanBlock == 0 && Gstick1._Direction == 1)
                                            {
                                                if ((Gstick1._FirstBlock == princessAdjacentBlock && princessAdjacentBlock._RightAdjacentBlock == Gstick1._SecondBlock) || (Gstick1._SecondBlock == princessAdjacentBlock && princessAdjacentBlock._RightAdjacentBlock == Gstick1._FirstBlock))
                                                {
                                                    downgradStick(Gstick1, ChkPathSticksToDowngrade);
                                                    isPresence = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        // _Direction 1 with GraterThanBlock 1: b joined to its right neighbour
                        // with no _BottomStick. It pairs with a stick joining the lower-right
                        // neighbour to its left neighbour.
                        if (GraterThanBlock == 1 && Gstick._Direction == 1 && !b._BottomStick)
                        {
                            if ((Gstick._FirstBlock == b && b._RightAdjacentBlock == Gstick._SecondBlock) || (Gstick._SecondBlock == b && b._RightAdjacentBlock == Gstick._FirstBlock))
                            {
                                foreach (var Gstick1 in groupOfStick)
                                {
                                    if (b._RightDownAdjacentBlock != null)
                                    {
                                        if (b._RightDownAdjacentBlock == Gstick1._FirstBlock || b._RightDownAdjacentBlock == Gstick1._SecondBlock)
                                        {
                                            BlockManager princessAdjacentBlock = b._RightDownAdjacentBlock;
                                            if (GraterThanBlock == 1 && Gstick1._Direction == 1)
                                            {
                                                if ((Gstick1._FirstBlock == princessAdjacentBlock && princessAdjacentBlock._LeftAdjacentBlock == Gstick1._SecondBlock) || (Gstick1._SecondBlock == princessAdjacentBlock && princessAdjacentBlock._LeftAdjacentBlock == Gstick1._FirstBlock))
                                                {
                                                    downgradStick(Gstick1, ChkPathSticksToDowngrade);
                                                    isPresence = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }


                }
                else if (BlockHV == "/")
                {
                    // Diagonal ray along /: same structure as the \ branch, with left and right
                    // swapped in every neighbour test.
                    if (!downgradedBlocks.Contains(b))
                    {
                        stickIsDoundOnPrincessBlockEnd.Add(b);
                        sticksToDowngrade.Add(Gstick);
                        // Side test for /: GraterThanBlock 0 matches sticks toward b's left or
                        // down neighbour, 1 toward its right or up neighbour.
                        if (GraterThanBlock == 0 && (Gstick._FirstBlock == b && (Gstick._SecondBlock == b._LeftAdjacentBlock || Gstick._SecondBlock == b._DownAdjacentBlock) || Gstick._SecondBlock == b && (Gstick._FirstBlock == b._LeftAdjacentBlock || Gstick._FirstBlock == b._DownAdjacentBlock)) || GraterThanBlock == 1 && (Gstick._FirstBlock == b && (Gstick._SecondBlock == b._RightAdjacentBlock || Gstick._SecondBlock == b._UpAdjacentBlock) || Gstick._SecondBlock == b && (Gstick._FirstBlock == b._RightAdjacentBlock || Gstick._FirstBlock == b._UpAdjacentBlock)))
                        {
                            StickDowngradedRemov.Add(Gstick);
                            princessDowngradeBlock.Add(b);
                        }
                    }
                    else if (downgradedBlocks.Contains(b))
                    {
                        // For a downgraded b the sides swap, pairing 1 with left/down and 0 with
                        // right/up, and b must be on the cleared line.
                        if (GraterThanBlock == 1 && GetEntireLineBlockList.Contains(b) && (Gstick._FirstBlock == b && (Gstick._SecondBlock == b._LeftAdjacentBlock || Gstick._SecondBlock == b._DownAdjacentBlock) || Gstick._SecondBlock == b && (Gstick._FirstBlock == b._LeftAdjacentBlock || Gstick._FirstBlock == b._DownAdjacentBlock)) || GraterThanBlock == 0 && GetEntireLineBlockList.Contains(b) && (Gstick._FirstBlock == b && (Gstick._SecondBlock == b._RightAdjacentBlock || Gstick._SecondBlock == b._UpAdjacentBlock) || Gstick._SecondBlock == b && (Gstick._FirstBlock == b._RightAdjacentBlock || Gstick._FirstBlock == b._UpAdjacentBlock)))
                        {
                            downgradStick(Gstick, ChkPathSticksToDowngrade);
                            blockOnStickIsDowngradable.Add(b);
                        }
                    }
                    int princessCount = 1;
                    if (stickIsDoundOnPrincessBlockEnd.Count > StickDowngradedRemov.Count)
                    {
                        princessCount = princessCount + StickDowngradedRemov.Count;
                    }

                    if ((stickIsDoundOnPrincessBlockEnd.Count > princessCount) || (stickIsDoundOnPrincessBlockEnd.Count == princessCount && princessCount == 3) || (blockOnStickIsDowngradable.Count > 1 || chkforbirdBlock.Contains(b)))
                    {
                        sticksToDowngrade.Add(Gstick);
                        isPresence = true;
                    }
                    else
                    {
                        // Corner rules mirrored for /: they use the upper-right and lower-left
                        // neighbours and the opposite side flags of b.
                        if (GraterThanBlock == 0 && Gstick._Direction == 0 && !b._RightStick)
                        {
                            if ((Gstick._FirstBlock == b && b._UpAdjacentBlock == Gstick._SecondBlock) || (Gstick._SecondBlock == b && b._UpAdjacentBlock == Gstick._FirstBlock))
                            {
                                foreach (var Gstick1 in groupOfStick)
                                {
                                    if (b._RightUpperAdjacentBlock != null)
                                    {
                                        if (b._RightUpperAdjacentBlock == Gstick1._FirstBlock || b._RightUpperAdjacentBlock == Gstick1._SecondBlock)
                                        {
                                            BlockManager princessAdjacentBlock = b._RightUpperAdjacentBlock;
                                            if (GraterThanBlock == 0 && Gstick1._Direction == 0)
                                            {
                                                if ((Gstick1._FirstBlock == princessAdjacentBlock && princessAdjacentBlock._DownAdjacentBlock == Gstick1._SecondBlock) || (Gstick1._SecondBlock == princessAdjacentBlock && princessAdjacentBlock._DownAdjacentBlock == Gstick1._FirstBlock))
                                                {
                                                    downgradStick(Gstick1, ChkPathSticksToDowngrade);
                                                    isPresence = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        if (GraterThanBlock == 1 && Gstick._Direction == 0 && !b._LeftStick)
                        {
                            if ((Gstick._FirstBlock == b && b._DownAdjacentBlock == Gstick._SecondBlock) || (Gstick._SecondBlock == b && b._DownAdjacentBlock == Gstick._FirstBlock))
                            {
                                foreach (var Gstick1 in groupOfStick)
                                {
                                    if (b._LeftDownAdjacentBlock != null)
                                    {
                                        if (b._LeftDownAdjacentBlock == Gstick1._FirstBlock || b._LeftDownAdjacentBlock == Gstick1._SecondBlock)
                                        {
                                            BlockManager princessAdjacentBlock = b._LeftDownAdjacentBlock;
                                            if (GraterThanBlock == 1 && Gstick1._Direction == 0)
                                            {
                                                if ((Gstick1._FirstBlock == princessAdjacentBlock && princessAdjacentBlock._UpAdjacentBlock == Gstick1._SecondBlock) || (Gstick1._SecondBlock == princessAdjacentBlock && princessAdjacentBlock._UpAdjacentBlock == Gstick1._FirstBlock))
                                                {
                                                    downgradStick(Gstick1, ChkPathSticksToDowngrade);
                                                    isPresence = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        if (GraterThanBlock == 0 && Gstick._Direction == 1 && !b._TopStick)
                        {
                            if ((Gstick._FirstBlock == b && b._RightAdjacentBlock == Gstick._SecondBlock) || (Gstick._SecondBlock == b && b._RightAdjacentBlock == Gstick._FirstBlock))
                            {
                                foreach (var Gstick1 in groupOfStick)
                                {
                                    if (b._RightUpperAdjacentBlock != null)
                                    {
                                        if (b._RightUpperAdjacentBlock == Gstick1._FirstBlock || b._RightUpperAdjacentBlock == Gstick1._SecondBlock)
                                        {
                                            BlockManager princessAdjacentBlock = b._RightUpperAdjacentBlock;
                                            if (GraterThanBlock == 0 && Gstick1._Direction == 1)
                                            {
                                                if ((Gstick1._FirstBlock == princessAdjacentBlock && princessAdjacentBlock._LeftAdjacentBlock == Gstick1._SecondBlock) || (Gstick1._SecondBlock == princessAdjacentBlock && princessAdjacentBlock._LeftAdjacentBlock == Gstick1._FirstBlock))
                                                {
                                                    downgradStick(Gstick1, ChkPathSticksToDowngrade);
                                                    isPresence = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        if (GraterThanBlock == 1 && Gstick._Direction == 1 && !b._BottomStick)
                        {
                            if ((Gstick._FirstBlock == b && b._LeftAdjacentBlock == Gstick._SecondBlock) || (Gstick._SecondBlock == b && b._LeftAdjacentBlock == Gstick._FirstBlock))
                            {
                                foreach (var Gstick1 in groupOfStick)
                                {
                                    if (b._LeftDownAdjacentBlock != null)
                                    {
                                        if (b._LeftDownAdjacentBlock == Gstick1._FirstBlock || b._LeftDownAdjacentBlock == Gstick1._SecondBlock)
                                        {
                                            BlockManager princessAdjacentBlock = b._LeftDownAdjacentBlock;
                                            if (GraterThanBlock == 1 && Gstick1._Direction == 1)
                                            {
                                                if ((Gstick1._FirstBlock == princessAdjacentBlock && princessAdjacentBlock._RightAdjacentBlock == Gstick1._SecondBlock) || (Gstick1._SecondBlock == princessAdjacentBlock && princessAdjacentBlock._RightAdjacentBlock == Gstick1._FirstBlock))
                                                {
                                                    downgradStick(Gstick1, ChkPathSticksToDowngrade);
                                                    isPresence = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        // Catches bird cells held in chkforbirdBlock even when princessBlocksList is empty and the
        // first loop never ran.
        if (chkforbirdBlock.Contains(b))
        {
            isPresence = true;
        }

        // Deferred pass; passing StickDowngradedRemov lets downgradStick limit itself to those
        // sticks when it holds two or more.
        foreach (var stick2downgrade in sticksToDowngrade)
        {
            downgradStick(stick2downgrade, ChkPathSticksToDowngrade, StickDowngradedRemov);
        }

        if (ChkPathSticksToDowngrade.Count > 0)
        {
            foreach (var _stick in ChkPathSticksToDowngrade)
            {
                string[] firstBlockCord = new string[2];
                string[] secondBlockCord = new string[2];
                // Block object names are split on underscores into two numeric fields. Equal first
                // fields mean the blocks are neighbours along the second field, and equal second
                // fields mean they are neighbours along the first.
                firstBlockCord = _stick._FirstBlock._Block.name.Split('_');
                secondBlockCord = _stick._SecondBlock._Block.name.Split('_');
                if (firstBlockCord[0] == secondBlockCord[0])
                {
                    // The block with the smaller second field loses its _RightStick and the other
                    // block loses its _LeftStick.
                    if (int.Parse(firstBlockCord[1]) < int.Parse(secondBlockCord[1]))
                    {
                        _stick._FirstBlock._RightStick = false;
                        _stick._SecondBlock._LeftStick = false;
                    }
                    else
                    {
                        _stick._FirstBlock._LeftStick = false;
                        _stick._SecondBlock._RightStick = false;
                    }
                }
                else if (firstBlockCord[1] == secondBlockCord[1])
                {
                    // The block with the larger first field loses its _TopStick and the other
                    // block loses its _BottomStick.
                    if (int.Parse(firstBlockCord[0]) > int.Parse(secondBlockCord[0]))
                    {
                        _stick._FirstBlock._TopStick = false;
                        _stick._SecondBlock._BottomStick = false;
                    }
                    else
                    {
                        _stick._FirstBlock._BottomStick = false;
                        _stick._SecondBlock._TopStick = false;

                    }
                }
                groupOfStick.Remove(_stick);
            }
            ChkPathSticksToDowngrade.Clear();
        }

        if (isPresence)
        {
            if (!localDowngradedBlocks.Contains(b))
            {
                // b is cleared and added to MatchFoundBlocks unless princessDowngradeBlock holds
                // it two or more times, that is, unless two or more diagonal sticks on b passed
                // the side test.
                if (!princessDowngradeBlock.Contains(b) || princessDowngradeBlock.Count < 2)
                {
                    SpreadJamBlock(b);
                    localDowngradedBlocks.Add(b);
                    AddToListIfValid(b, MatchFoundBlocks);
                }

            }
            // true tells getHorizontalLine to stop walking at this cell.
            return true;
        }
        else
        {
            // With no hit, b is cleared and added to MatchFoundBlocks, and false lets the walk
            // continue.
            if (!localDowngradedBlocks.Contains(b))
            {
                SpreadJamBlock(b);
                localDowngradedBlocks.Add(b);
                AddToListIfValid(b, MatchFoundBlocks);
            }
            return false;
        }

    }

    /// <summary>
    /// Applies one hit to stick sm. A stick already in downgradedSticks takes no further hit.
    /// Sticks that break are appended to tempList for the caller to unlink.
    /// </summary>
    private void downgradStick(StickManager sm, List<StickManager> tempList, List<StickManager> StickDowngradedRemov = null)
    {
        // The hit lands only while isStickUsed is set and the stick is _Breakable.
        if (isStickUsed && sm._Breakable && !downgradedSticks.Contains(sm))
        {
            // When the given StickDowngradedRemov list holds two or more entries, only sticks in
            // it are hit; with null or fewer than two entries, any stick passes.
            if (StickDowngradedRemov == null || (StickDowngradedRemov != null && StickDowngradedRemov.Count < 2) || (StickDowngradedRemov != null && StickDowngradedRemov.Count > 1 && StickDowngradedRemov.Contains(sm)))
            {
                downgradedSticks.Add(sm);
                // The remaining break count picks the outcome: below 1 destroys the stick, and 1
                // or 2 swaps in a cracked sprite. Example: a stick at 3 drops to 2, shows
                // stickBreakable2 and scores 200. A count still above 2 changes nothing visible
                // and scores nothing.
                sm._BreakCount -= 1;
                if (sm._BreakCount < 1)
                {
                    MultiColorStickBreak++;
                    // MultiColorStickBreak is incremented on every visible hit, but the sound
                    // plays only while the counter is 1 to 3.
                    if (MultiColorStickBreak < 4)
                    {
                        StartCoroutine(PlayClip(GamePlaySounds.instance.MultiColorStickBreak, 0f));
                    }
                    Transform splash = ParticleSpawner.ParticlePool.Spawn("breakable stick2");
                    // The particle is placed 0.52 lower on z than the stick; _Direction 0 sticks
                    // turn it 90 degrees about z.
                    splash.position = new Vector3(sm._Stick.transform.position.x, sm._Stick.transform.position.y, sm._Stick.transform.position.z - 0.52f);
                    if (sm._Direction == 0)
                    {
                        splash.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    }
                    else
                    {
                        splash.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    }
                    Destroy(sm._Stick);
                    // A broken stick scores 500 at its first block's position.
                    AddScore(500, sm._FirstBlock._Block.position, "-1");
                    // The stick is only recorded here, because downgradStick runs inside
                    // checkForPrincess's foreach over groupOfStick, where removing from the list
                    // would throw.
                    tempList.Add(sm);
                }
                else if (sm._BreakCount == 1)
                {
                    MultiColorStickBreak++;
                    if (MultiColorStickBreak < 4)
                    {
                        StartCoroutine(PlayClip(GamePlaySounds.instance.MultiColorStickBreak, 0f));
                    }
                    Transform splash = ParticleSpawner.ParticlePool.Spawn("breakable stick3");
                    splash.position = new Vector3(sm._Stick.transform.position.x, sm._Stick.transform.position.y, sm._Stick.transform.position.z - 0.52f);
                    if (sm._Direction == 0)
                    {
                        splash.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    }
                    else
                    {
                        splash.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    }
                    // Count 1 scores 300 and switches to the stickBreakable1 sprite; the stick
                    // stays in groupOfStick.
                    sm._Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
                    AddScore(300, sm._FirstBlock._Block.position, "-1");

                }
                else if (sm._BreakCount == 2)
                {
                    MultiColorStickBreak++;
                    if (MultiColorStickBreak < 4)
                    {
                        StartCoroutine(PlayClip(GamePlaySounds.instance.MultiColorStickBreak, 0f));
                    }
                    Transform splash = ParticleSpawner.ParticlePool.Spawn("breakable stick1");
                    splash.position = new Vector3(sm._Stick.transform.position.x, sm._Stick.transform.position.y, sm._Stick.transform.position.z - 0.52f);
                    if (sm._Direction == 0)
                    {
                        splash.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    }
                    else
                    {
                        splash.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    }
                    // Count 2 scores 200 and switches to the stickBreakable2 sprite; the stick
                    // stays in groupOfStick.
                    sm._Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
                    AddScore(200, sm._FirstBlock._Block.position, "-1");
                }
            }
        }
    }

    /// <summary>
    /// Fires a striped ray along b's row. It walks left and then right from b until
    /// checkForPrincess stops each side, and shows each side's stripe-effect mask at the cell where
    /// that side stopped.
    /// </summary>
    void getHorizontalLine(BlockManager b, List<BlockManager> MatchFoundBlocks)
    {
        // Stays 0 when the row already had a ray, which also skips the splash animation at the
        // end.
        int firstRuintEffect = 0;
        Transform LineRuintEffect = null;
        // rowsWithRays limits the stripe effect to one per row; a second ray on the same row
        // leaves LineRuintEffect null, so the mask updates below are skipped.
        if (!rowsWithRays.Contains(b._RowID))
        {
            rowsWithRays.Add(b._RowID);
            if (b._Candy != null)
            {
                // The colour index is the seventh character of the candy's name read as a digit,
                // and it picks the matching stripe_blast prefab.
                firstRuintEffect = int.Parse(b._Candy.name.Substring(6, 1));
                LineRuintEffect = ParticleSpawner.ParticlePool.Spawn("stripe_blast_" + firstRuintEffect);
                // Both masks start hidden, 15 units out on either side of the effect's local y
                // axis; a mask is shown only where its walk stops.
                if (LineRuintEffect.Find("TopMask"))
                {
                    LineRuintEffect.Find("TopMask").localPosition = new Vector3(0f, 15f, -1.8f);
                    LineRuintEffect.Find("BottomMask").localPosition = new Vector3(0f, -15f, -1.8f);
                    LineRuintEffect.Find("TopMask").gameObject.SetActive(false);
                    LineRuintEffect.Find("BottomMask").gameObject.SetActive(false);
                }
            }
            else
            {
                // Without a candy, a colour is drawn at random from
                // GameProcess.instance.ColorComb.
                firstRuintEffect = GameProcess.instance.ColorComb[UnityEngine.Random.Range(0, GameProcess.instance.ColorComb.Count)];
                LineRuintEffect = ParticleSpawner.ParticlePool.Spawn("stripe_blast_" + firstRuintEffect);
                if (LineRuintEffect.Find("TopMask"))
                {
                    LineRuintEffect.Find("TopMask").localPosition = new Vector3(0f, 15f, -1.8f);
                    LineRuintEffect.Find("BottomMask").localPosition = new Vector3(0f, -15f, -1.8f);
                    LineRuintEffect.Find("TopMask").gameObject.SetActive(false);
                    LineRuintEffect.Find("BottomMask").gameObject.SetActive(false);
                }
            }

            // x and y are scaled by aspectDiff, and z is set 0.55 lower than the block's.
            LineRuintEffect.transform.position = new Vector3(b._Block.transform.position.x * aspectDiff, b._Block.transform.position.y * aspectDiff, b._Block.transform.position.z - 0.55f);
            // Rotating 90 degrees about z lays the stripe along the row and maps the effect's
            // local +y to world -x, which is why TopMask pairs with the leftward walk. The inner
            // stripe child is turned back by -90.
            LineRuintEffect.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
            LineRuintEffect.transform.Find("stripe_parent/Candy_5_Stripe_Up").localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
            StartCoroutine(BlackBgAnim());
        }

        // Leftward walk from b's own column down to 0 with GraterThanBlock 0; b itself is checked
        // by both walks.
        for (int i = b._ColumnID; i >= 0; i--)
        {
            if (checkForPrincess(_BlockList[b._RowID][i], MatchFoundBlocks, "H"))
            {
                if (LineRuintEffect != null && LineRuintEffect.Find("TopMask") != null)
                {
                    LineRuintEffect.Find("TopMask").gameObject.SetActive(true);
                    // TopMask is placed on the stopping block, then moved half of ObjectBaseScale
                    // further along local +y, which is leftward here.
                    LineRuintEffect.Find("TopMask").position = _BlockList[b._RowID][i]._Block.position;
                    LineRuintEffect.Find("TopMask").localPosition = new Vector3(LineRuintEffect.Find("TopMask").localPosition.x, LineRuintEffect.Find("TopMask").localPosition.y + (ObjectBaseScale / 2f), -1.8f);
                }
                break;
            }
        }

        // Rightward walk to the last column with GraterThanBlock 1; BottomMask is shifted the
        // opposite way along local y.
        for (int i = b._ColumnID; i < TotalColumnCount; i++)
        {
            if (checkForPrincess(_BlockList[b._RowID][i], MatchFoundBlocks, "H", 1))
            {
                if (LineRuintEffect != null && LineRuintEffect.Find("BottomMask") != null)
                {
                    LineRuintEffect.Find("BottomMask").gameObject.SetActive(true);
                    LineRuintEffect.Find("BottomMask").position = _BlockList[b._RowID][i]._Block.position;
                    LineRuintEffect.Find("BottomMask").localPosition = new Vector3(LineRuintEffect.Find("BottomMask").localPosition.x, LineRuintEffect.Find("BottomMask").localPosition.y - (ObjectBaseScale / 2f), -1.8f);
                }
                break;
            }
        }

        // Only a ray that spawned the effect in this call, with a colour above 0, starts the small
        // splash animation.
        if (firstRuintEffect > 0)
        {
            StartCoroutine(callSmallSplahAnim(MatchFoundBlocks, firstRuintEffect));
        }

        // The row wave starts whether or not the effect was spawned.
        StartCoroutine(rowWaveEffect(b, 1, 0f, false, false, false));
    }

    /// <summary>
    /// Notifies the bird animation group that owns birdBlock's cell and plays a hit particle on the
    /// block. isNormalMatch picks HitNormal or HitStripe; checkForPrincess always passes false.
    /// </summary>
    void BirdHit(BlockManager birdBlock, bool isNormalMatch)
    {
        // The lookup matches by row and column rather than by reference, so any BlockManager at
        // the same cell finds the group.
        BirdGestureAnimation _obj = birdGestureDetails.Find(o => o.blockList.Exists(obj => obj._RowID == birdBlock._RowID && obj._ColumnID == birdBlock._ColumnID));
        if (_obj != null)
        {
            _obj.OnBirdHit(isNormalMatch ? "HitNormal" : "HitStripe");
            ///show princess matched particle effect
            if (_obj.particleBlockDetails != null && _obj.particleBlockDetails.Count > 0)
            {
                PrincessparticleDetails particleDetails = _obj.particleBlockDetails.Find(o => o.rowId == birdBlock._RowID && o.columnId == birdBlock._ColumnID);
                // A per-cell entry with a non-empty particleName overrides the default
                // bird_layer_break particle; a group with no particleBlockDetails spawns no
                // particle at all.
                if (particleDetails != null && particleDetails.particleName != string.Empty)
                {
                    GameObject _particlePrefab = ParticleSpawner.ParticlePool.Spawn(particleDetails.particleName).gameObject;
                    // The particle is parented to the block at unit scale and local z -1, so it
                    // follows the block at a fixed offset.
                    _particlePrefab.transform.SetParent(birdBlock._Block);
                    _particlePrefab.transform.localScale = Vector3.one;
                    _particlePrefab.transform.localPosition = new Vector3(0f, 0f, -1f);
                }
                else
                {
                    GameObject _particlePrefab = ParticleSpawner.ParticlePool.Spawn("bird_layer_break").gameObject;
                    _particlePrefab.transform.SetParent(birdBlock._Block);
                    _particlePrefab.transform.localScale = Vector3.one;
                    _particlePrefab.transform.localPosition = new Vector3(0f, 0f, -1f);
                }
            }
        }
    }
}
