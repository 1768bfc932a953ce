/*
 * Advances a multi-board level to its next board, and tears down level-wide effects when the
 * component is disabled. changeBoard is a coroutine. It loads the next board's special-candy
 * energy values and switches the active board object and its child roots. It then measures empty
 * trailing rows and columns to size the play area, rebuilds the block lists, picks candy colors,
 * places ingredients and the cat, and re-runs the column check before restarting hints. It shares
 * state with the rest of GamePlay and with the GamePlayUI, GameProcess and MatchIndicator
 * singletons. OnDisable destroys spawned effect objects, resets counters and unsubscribes event
 * handlers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public partial class GamePlay : MonoBehaviour
{
    IEnumerator changeBoard()
    {
        // The pause scales with TimeDecreaseFactor, so a smaller factor shortens the wait before
        // the switch.
        yield return new WaitForSeconds(TimeDecreaseFactor * 0.3f);
        PreEdgeBlockList.Clear();

        // CurrentBoard still holds the finished board's number here. When it already equals
        // TotalBoard, nothing switches and only changeBoardFlagCall is reset.
        if (GamePlayUI.instance.CurrentBoard < GamePlayUI.instance.TotalBoard)
        {
            // Each energy string holds one value per board, separated by '|'. Index CurrentBoard,
            // read before the increment below, picks the next board's entry: finishing board 1 of
            // "5|8|3" sets 8. A string with too few entries keeps the previous value, and a
            // non-numeric entry makes int.Parse throw.
            if (stripeHEnergystring.Split('|').ToList().Count > GamePlayUI.instance.CurrentBoard)
            {
                stripeHEnergy = int.Parse(stripeHEnergystring.Split('|').ToList()[GamePlayUI.instance.CurrentBoard]);
            }

            if (stripeVEnergystring.Split('|').ToList().Count > GamePlayUI.instance.CurrentBoard)
            {
                stripeVEnergy = int.Parse(stripeVEnergystring.Split('|').ToList()[GamePlayUI.instance.CurrentBoard]);
            }

            if (stripeLEnergystring.Split('|').ToList().Count > GamePlayUI.instance.CurrentBoard)
            {
                stripeLEnergy = int.Parse(stripeLEnergystring.Split('|').ToList()[GamePlayUI.instance.CurrentBoard]);
            }

            if (stripeREnergystring.Split('|').ToList().Count > GamePlayUI.instance.CurrentBoard)
            {
                stripeREnergy = int.Parse(stripeREnergystring.Split('|').ToList()[GamePlayUI.instance.CurrentBoard]);
            }

            if (bombEnergystring.Split('|').ToList().Count > GamePlayUI.instance.CurrentBoard)
            {
                bombEnergy = int.Parse(bombEnergystring.Split('|').ToList()[GamePlayUI.instance.CurrentBoard]);
            }

            if (rainbowEnergystring.Split('|').ToList().Count > GamePlayUI.instance.CurrentBoard)
            {
                rainbowEnergy = int.Parse(rainbowEnergystring.Split('|').ToList()[GamePlayUI.instance.CurrentBoard]);
            }

            if (combEnergystring.Split('|').ToList().Count > GamePlayUI.instance.CurrentBoard)
            {
                combEnergy = int.Parse(combEnergystring.Split('|').ToList()[GamePlayUI.instance.CurrentBoard]);
            }

            // From here on CurrentBoard is the 1-based number of the new board.
            GamePlayUI.instance.CurrentBoard++;
            GamePlayUI.instance.isGamePaused = false;
            MatchIndicator.instance.StopHint();

            if (LevelReader.instance.CheckQuestMode)
            {
                Departure = TakeBoundry.HigherBoundry;
                Boarding = TakeBoundry.LowerBoundry;
            }
            else
            {
                // Each board occupies a band of 9 rows in the shared _BlockList, so for board 2
                // Departure is 9 and Boarding is TotalRowCount + 9.
                Departure = (GamePlayUI.instance.CurrentBoard - 1) * 9;
                Boarding = (TotalRowCount + ((GamePlayUI.instance.CurrentBoard - 1) * 9));
            }

            // Boards are children named Board_2, Board_3 and so on. The root references are
            // re-pointed so later GameProcess code works on the new board.
            GameProcess.instance.gameBoard = GameProcess.instance.transform
                .Find("Board_" + GamePlayUI.instance.CurrentBoard).gameObject;
            GameProcess.instance._BlockRoot = GameProcess.instance.gameBoard.transform.Find("_BlockRoot").transform;
            GameProcess.instance._Temp = GameProcess.instance.gameBoard.transform.Find("_Temp").transform;
            GameProcess.instance._CandyRoot = GameProcess.instance.gameBoard.transform.Find("_CandyRoot").transform;
            GameProcess.instance._GarbaseRoot = GameProcess.instance.gameBoard.transform.Find("_GarbaseRoot").transform;

            Transform MainBoard = GameProcess.instance.transform.Find("Board");
            Transform PreviousBoard = null;
            // Board 1 is the child named "Board", so a numbered previous board exists only from
            // board 3 on. MainBoard is hidden on every switch.
            if ((GamePlayUI.instance.CurrentBoard) > 2)
            {
                PreviousBoard = GameProcess.instance.transform
                    .Find("Board_" + (GamePlayUI.instance.CurrentBoard - 1));
            }

            GameProcess.instance.gameBoard.SetActive(true);


            // The garbage list is rebuilt from the new board's own garbage root, so objects from
            // the old board are no longer listed.
            _GarbageList.Clear();
            for (int i = 0; i < GameProcess.instance._GarbaseRoot.childCount; i++)
            {
                _GarbageList.Add(GameProcess.instance._GarbaseRoot.GetChild(i).gameObject);
            }

            MainBoard.gameObject.SetActive(false);
            if (PreviousBoard != null)
            {
                PreviousBoard.gameObject.SetActive(false);
            }

            CurrentAddedSpaceRow = 0;
            CurrentAddedSpaceColumn = 0;

            // Bounds of the new board's band: board 2 gives RowStart 9 and RowEnd 18, exclusive.
            int RowStart = GamePlayUI.instance.CurrentBoard * 9 - 9;
            int RowEnd = RowStart + 9;

            if (GamePlayUI.instance.TotalBoard > 1)
            {
                // Counts rows from the far end of the band whose scanned cells all have block type
                // 0, stopping at the first row that holds a block. The outer loop stops before
                // RowStart, and the inner loop before column 0.
                for (int j = (RowEnd - 1); j > RowStart; j--)
                {
                    bool fullRow = true;
                    for (int k = TotalColumnCount - 1; k > 0; k--)
                    {
                        if (_BlockList[j][k]._BlockType != 0)
                        {
                            fullRow = false;
                            break;
                        }
                    }

                    if (fullRow)
                        CurrentAddedSpaceRow++;
                    else
                        break;
                }


                // Does the same for columns, from the last column inward, scanning every row of
                // the band.
                for (int j = (TotalColumnCount - 1); j > 0; j--)
                {
                    bool fullRow = true;
                    for (int k = RowEnd - 1; k >= RowStart; k--)
                    {
                        if (_BlockList[k][j]._BlockType != 0)
                        {
                            fullRow = false;
                            break;
                        }
                    }

                    if (fullRow)
                        CurrentAddedSpaceColumn++;
                    else
                        break;
                }

            // Passes the play area reduced by the empty rows and columns; for example, 9 columns
            // with 2 empty gives 7.
            GameProcess.instance.CalculatedFirstPoint(TotalColumnCount - CurrentAddedSpaceColumn, TotalRowCount - CurrentAddedSpaceRow, 1);

                totalBlockList.Clear();
                totalUsebleBlockList.Clear();
                foreach (List<BlockManager> blockP in _BlockList)
                {
                    foreach (BlockManager block in blockP)
                    {
                        // Keeps blocks inside the trimmed area of the new band. For board 2,
                        // TotalRowCount 9 and 2 empty rows, that is rows 9 to 15. Only types above
                        // 1 count as usable.
                        if (block._RowID >= ((GamePlayUI.instance.CurrentBoard - 1) * 9) &&
                            block._RowID < (TotalRowCount - CurrentAddedSpaceRow) +
                            ((GamePlayUI.instance.CurrentBoard - 1) * 9) && block._ColumnID < (TotalColumnCount - CurrentAddedSpaceColumn))
                        {
                            totalBlockList.Add(block);
                            if (block._BlockType > 1)
                            {
                                totalUsebleBlockList.Add(block);
                            }
                        }
                    }
                }

                foreach (BlockManager bk in totalUsebleBlockList)
                {
                    if (bk._Block != null)
                    {
                        bk._Block.Find("root").gameObject.SetActive(true);
                        bk._Block.Find("root").eulerAngles = new Vector3(0f, 0f, 0f);
                    }

                    if (bk._Block != null)
                    {
                        // x == Mathf.Clamp(x, a, b) holds exactly when a <= x <= b, so this tests
                        // for types 42–51 or 91–93.
                        if (bk._BlockType == Mathf.Clamp(bk._BlockType, 42, 51) ||
                            bk._BlockType == Mathf.Clamp(bk._BlockType, 91, 93))
                        {
                            if (bk._Candy != null)
                            {
                                bk._Candy.SetActive(true);
                            }
                        }
                    }
                }


                List<int> FromTopSameCandyTemp = new List<int>();
                
                // With more than one butterfly color set, each board has its own set at index
                // CurrentBoard - 1; otherwise the shared ColorComb is used. The values are copied,
                // so the removals below leave the source lists intact.
                if (GameProcess.instance.ColorCombButterfly.Count>1)
                {
                    GameProcess.instance.ColorCombButterfly[GamePlayUI.instance.CurrentBoard-1].ForEach((o => FromTopSameCandyTemp.Add(o)));
                }
                else
                {
                    GameProcess.instance.ColorComb.ForEach((o => FromTopSameCandyTemp.Add(o)));
                }
                
                // Draws up to three values at random. Each draw removes one occurrence from the
                // copy, so one entry can't be drawn twice. With fewer than three entries, fewer
                // are added, and an empty source leaves FromTopSameCandy empty.
                FromTopSameCandy = new List<int>();
                var first = 1;
                if (FromTopSameCandyTemp.Count > 0)
                {
                    first = FromTopSameCandyTemp[Random.Range(0, FromTopSameCandyTemp.Count)];
                    FromTopSameCandy.Add(first);
                    FromTopSameCandyTemp.Remove(first);
                }

                if (FromTopSameCandyTemp.Count > 0)
                {
                    first = FromTopSameCandyTemp[Random.Range(0, FromTopSameCandyTemp.Count)];
                    FromTopSameCandy.Add(first);
                    FromTopSameCandyTemp.Remove(first);
                }

                if (FromTopSameCandyTemp.Count > 0)
                {
                    first = FromTopSameCandyTemp[Random.Range(0, FromTopSameCandyTemp.Count)];
                    FromTopSameCandy.Add(first);
                    FromTopSameCandyTemp.Remove(first);
                }


                // For each listed column, the first row from RowStart with a usable block and a
                // candy whose tag isn't "16" gets an ingredient, one per column. Clearing the list
                // afterwards keeps these columns from carrying over to the next board.
                foreach (var item in MultiIngredientColList)
                {
                    for (int i = RowStart; i < RowEnd; i++)
                    {
                        if (_BlockList[i][item]._BlockType > 1 && _BlockList[i][item]._Candy != null && _BlockList[i][item]._Candy.tag != "16")
                        {
                            GenerateIng(_BlockList[i][item]._Candy, null);
                            break;
                        }
                    }
                }

                MultiIngredientColList.Clear();
                MatchIndicator.instance.initPossibleMoveChecker();
                
                if (GamePlayUI.instance.CatCharacter != null)
                {
                    // The cat is parented to the candy of the first block on this board's goal
                    // path, so it moves with that candy at a fixed local offset and scale.
                    GamePlayUI.instance.CatCharacter.transform.SetParent(NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard-1][0]._Candy.transform);
                    GamePlayUI.instance.CatCharacter.transform.localPosition = new Vector3(0f, -0.35f, -1f);
                    GamePlayUI.instance.CatCharacter.transform.localScale=new Vector3(0.23f,0.23f,0.23f);
                }

                yield return new WaitForSeconds(TimeDecreaseFactor * 0.2f);

                // affectedBlock receives every block of every board, not just the new band.
                // CheckAllAffectedColumns(true) then re-evaluates them all. Edge state is cleared
                // first so nothing from the old board carries over, and hints restart only after
                // the check finishes.
                foreach (List<BlockManager> blockL in _BlockList)
                {
                    affectedBlock.AddRange(blockL);
                }

                PreEdgeBlock = null;
                EdgeMatchBlocks.Clear();
                EdgeMatchBlockPutted.Clear();
                yield return StartCoroutine(CheckAllAffectedColumns(true));
                MatchIndicator.instance.StartHint();
            }

            GamePlayInput.instance.InvokeDeleteAnimatorEvent();
        }
        // Runs on both branches, including when no boards remain.
        changeBoardFlagCall = false;
    }


    private void OnDisable()
    {
        RescueUseCountInLevel = 0;
        // Unity's bool conversion of an Object is false for null or destroyed objects. So each
        // effect is destroyed at most once, and its field is then cleared.
        if (onfireElectricB)
        {
            Destroy(onfireElectricB);
            onfireElectricB = null;
        }

        if (onfireElectricB1)
        {
            Destroy(onfireElectricB1);
            onfireElectricB1 = null;
        }

        if (onfirePowerBlue)
        {
            Destroy(onfirePowerBlue);
            onfirePowerBlue = null;
        }

        if (onfirePowerBlue1)
        {
            Destroy(onfirePowerBlue1);
            onfirePowerBlue1 = null;
        }

        // RemoveAllListeners drops every runtime handler on this button, including ones added by
        // other code.
        GamePlayUI.instance.onFireContainer.Find("img-score-back").GetComponent<Button>().onClick.RemoveAllListeners();

        // Static events keep a reference to the handler. Unsubscribing stops OnMusicChangeEvent
        // from being called on a disabled component; removing a handler that isn't subscribed does
        // nothing.
        AudioManager.OnMusicStatusChangedEvent -= OnMusicChangeEvent;


        GamePlayUI.instance.isGamePlay = false;
        if (cat_path != null)
        {
            // Cancels pending catPathAnimation invokes before destroying the object they animate.
            CancelInvoke(nameof(catPathAnimation));
            Destroy(cat_path);
            cat_path = null;
        }

        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
        TournamentBlastCounter = 0;
        ShowTournamentParticle = false;
    }
}
