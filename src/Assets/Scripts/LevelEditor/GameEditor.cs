/*
 * Builds a level XML from the editor's current board and settings, then writes it under
 * Application.persistentDataPath. SaveThisLevel reads the tags of the "Block_r_c" and "Candy_r_c"
 * children row by row and writes them into a template loaded from Resources. While it reads them
 * it counts jelly and stone objectives, records jam cells and sets two flags that later decide
 * whether the MultiMatch and ColorBlast elements are written. Each feature then adds its elements
 * only when its flag is on, filling empty or "0" inputs with defaults. Some of those defaults are
 * written back into the editor's fields, so they also stick for later saves.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Xml.Linq;
using System.Linq;

public partial class GameEditor : MonoBehaviour
{
	/// <summary>
	/// Does nothing unless BlockContainer has at least one child. When it runs, it can also rewrite
	/// the Star value of sibling variant files before saving the main file.
	/// </summary>
	void SaveThisLevel()
	{
		// Every cell from (0,0) to (NoOfRows-1, NoOfColumns-1) must exist as "Block_k_m" under
		// BlockContainer and "Candy_k_m" under CandyContainer, and each block must have a
		// "Block_Jam" child with a Renderer. A missing one makes Find or GetComponent fail partway
		// through.
		if (BlockContainer.transform.childCount > 0) {

			// CurrentLevel is used in the file name when LevelName is empty, so a value of 0 or
			// below is raised to 1 first.
			if (UserProfile.CurrentLevel <= 0) {
				UserProfile.SetCurrentLevel (1);
			}

			// An empty or "0" move count becomes "25". The field itself is overwritten, so the
			// editor keeps the default too.
			if (moveORtime.Equals(string.Empty) || moveORtime.Equals("0"))
				moveORtime = "25";

			// The template must already contain Block, Candy, NoOfColors, Mode, Objectives and
			// Star elements. Those are assigned or appended to directly, while everything else is
			// added to the root.
			XDocument getLevel = new XDocument();
			getLevel = XDocument.Parse(Resources.Load("Xmls/Levels/LevelTemplate").ToString());

			string currentCandyTag = string.Empty;
			string currentBlockTag = string.Empty;
			// A cell's block tag adds 1 to jellyCount if it is in candyList and 2 if it is in
			// candyList2.
			List<int> candyList = new List<int> (){ 4,7,10,13,19,22,25,28,31,37,40,43,45,92 };
			List<int> candyList2 = new List<int> (){ 3,6,9,12,18,21,24,27,30,36,39,42,44,93 };
			// A block tag in one of these four lists adds 1, 2, 3 or 4 to stoneCount, in the order
			// the lists are declared. Tag 13 is in both candyList and block34List, so it adds 1 to
			// each count.
			List<int> block34List = new List<int> (){ 12,13,14,30,31,32 };
			List<int> block45List = new List<int> (){ 9,10,11,27,28,29 };
			List<int> block56List = new List<int> (){ 6,7,8,24,25,26 };
			List<int> block67List = new List<int> (){ 3,4,5,21,22,23 };

			// Counts summed over the whole board. They are only written when the jelly or stone
			// objective is on.
			int jellyCount = 0;
			int stoneCount = 0;
			// Number of cells whose block tag is greater than 2. Order id 43 uses it as its
			// default count.
			int stoneMoveCount = 0;
			// Jam cell coordinates joined by ";", with no leading separator. For example, cells
			// (0,2) and (1,4) give "0_2;1_4".
			string jamBlocks = string.Empty;
			Transform TmpBlockTrans = null;
			// Set by certain candy tags on the board or by certain falling ids. They decide
			// whether MultiMatch (checkForOrbs) and ColorBlast (checkForOrbsForId3) are written
			// later.
			bool checkForOrbs = false;
			bool checkForOrbsForId3 = false;
			// One BlockTag and one CandyTag element per row, each a comma-joined list of that
			// row's tags. A row with tags 1, 13 and 0 gives "1,13,0".
			for (int k = 0; k < int.Parse (NoOfRows); k++) {

				string BlockTags = string.Empty;
				string CandyTags = string.Empty;

                for (int m = 0; m < int.Parse (NoOfColumns); m++) {

					currentBlockTag = BlockContainer.transform.Find ("Block_" + k + "_" + m).tag;
					BlockTags += currentBlockTag;
					TmpBlockTrans = BlockContainer.transform.Find ("Block_" + k + "_" + m);

					// Every block tag must be numeric, because int.Parse throws otherwise.
					if (int.Parse (currentBlockTag) > 2) {
						stoneMoveCount++;
					}

					// A cell counts as a jam block when its Block_Jam renderer is enabled, so the
					// saved jam state follows what is visible.
					if (TmpBlockTrans.Find("Block_Jam").GetComponent<Renderer>().enabled) {
						string tmp = ";"+k+"_"+m;
						if (jamBlocks == string.Empty)
							tmp = k+"_"+m;
						jamBlocks += string.Empty+tmp;
					}

					if (candyList.Contains (int.Parse (currentBlockTag)))
						jellyCount++;
					if (candyList2.Contains (int.Parse (currentBlockTag)))
						jellyCount = jellyCount + 2;

					if (block34List.Contains (int.Parse (currentBlockTag)))
						stoneCount = stoneCount + 1;
					if (block45List.Contains (int.Parse (currentBlockTag)))
						stoneCount = stoneCount + 2;
					if (block56List.Contains (int.Parse (currentBlockTag)))
						stoneCount = stoneCount + 3;
					if (block67List.Contains (int.Parse (currentBlockTag)))
						stoneCount = stoneCount + 4;

					currentCandyTag = CandyContainer.transform.Find ("Candy_" + k + "_" + m).tag;
					CandyTags += currentCandyTag;

                    // Candy tags 21–27 turn on checkForOrbsForId3 and tags 28–34 turn on
                    // checkForOrbs. Any other tag leaves both flags as they are.
                    if (currentCandyTag == "21") 
						checkForOrbsForId3 = true;
					else if (currentCandyTag == "22") 
						checkForOrbsForId3 = true;
					else if (currentCandyTag == "23") 
						checkForOrbsForId3 = true;
					else if (currentCandyTag == "24") 
						checkForOrbsForId3 = true;
					else if (currentCandyTag == "25") 
						checkForOrbsForId3 = true;
					else if (currentCandyTag == "26") 
						checkForOrbsForId3 = true;
					else if (currentCandyTag == "27") 
						checkForOrbsForId3 = true;
					else if (currentCandyTag == "28") 
						checkForOrbs = true;
					else if (currentCandyTag == "29") 
						checkForOrbs = true;
					else if (currentCandyTag == "30") 
						checkForOrbs = true;
					else if (currentCandyTag == "31") 
						checkForOrbs = true;
					else if (currentCandyTag == "32") 
						checkForOrbs = true;
					else if (currentCandyTag == "33") 
						checkForOrbs = true;
					else if (currentCandyTag == "34") 
						checkForOrbs = true;
					

					// A comma goes after every column except the last, so the list has no trailing
					// separator.
					if (m != int.Parse (NoOfColumns) - 1) {
						BlockTags += ",";
						CandyTags += ",";
                    }
				}

				XElement block1 = new XElement ("BlockTag", BlockTags);
				getLevel.Root.Element ("Block").Add (block1);

				block1 = new XElement ("CandyTag", CandyTags);
				getLevel.Root.Element ("Candy").Add (block1);
            }

			// JamBlocks is left out entirely when no cell has jam.
			if(jamBlocks!=string.Empty)
				getLevel.Root.Add (new XElement("JamBlocks",jamBlocks));
			
			// An empty or "0" colour count defaults to "7" and is written back to Colors.
			if (Colors.Equals(string.Empty) || Colors.Equals("0"))
				Colors = "7";
			
			getLevel.Root.Element ("NoOfColors").Value = Colors;

			if(jelly)
				getLevel.Root.Add (new XElement ("JellyObjectiveCount", jellyCount));

			if(stone)
				getLevel.Root.Add (new XElement ("StoneObjectiveCount", stoneCount));

			// ideal remaining moves
			getLevel.Root.Add (new XElement ("IdealRemainingMoves", IdealRemainingMoves));

			getLevel.Root.Element ("Mode").Value = "Moves";
			getLevel.Root.Add (new XElement ("NoOfMoves", moveORtime));

			// Princess blocks are written as parallel comma lists, one position per valid slot. A
			// slot counts as valid only if its X, Y, Row and Col are all neither "-1" nor empty.
			if (princess) {
				List<int> nullList = new List<int>();
				string tmpstring = string.Empty;
				string tmpstring2 = string.Empty;
				string tmpstring3 = string.Empty;
				string tmpstring4 = string.Empty;
				string tmpstring5 = string.Empty;
				// First pass: collect the indices of invalid slots so the second pass can skip
				// them.
				for (int j = 0; j < totalAvailablePrincess; j++) {
					if(princessX[j].Equals("-1") || princessY[j].Equals("-1") || princessRow[j].Equals("-1") || princessCol[j].Equals("-1") || 
						princessX[j].Equals(string.Empty) || princessY[j].Equals(string.Empty) || princessRow[j].Equals(string.Empty) || princessCol[j].Equals(string.Empty))
						nullList.Add(j);
				}

				for (int j = 0; j < totalAvailablePrincess; j++) {
					if(!nullList.Contains(j)) {
						tmpstring += princessX[j] + ",";
						tmpstring2 += princessY[j] + ",";
						tmpstring5 += flipShape[j] + ",";
						// For custom-designed shapes, "10" is prefixed to the row and column text.
						// A row of "2" is saved as "102".
						if(customDesign[j]) {
							tmpstring3 += "10"+princessRow[j] + ",";
							tmpstring4 += "10"+princessCol[j] + ",";
						} else {
							tmpstring3 += princessRow[j] + ",";
							tmpstring4 += princessCol[j] + ",";
						}
					}
				}
				// If no slot was valid, nothing is written and the princess flag is cleared. That
				// keeps the princess objective out of the Objectives string below.
				if(tmpstring.Length>0)
				{
					// Drop the trailing comma from each of the five lists. All of them got an
					// entry for the same slots, so they are non-empty together.
					tmpstring = tmpstring.Substring (0, tmpstring.Length-1);
					tmpstring2 = tmpstring2.Substring (0, tmpstring2.Length - 1);
					tmpstring3 = tmpstring3.Substring (0, tmpstring3.Length - 1);
					tmpstring4 = tmpstring4.Substring (0, tmpstring4.Length - 1);
					tmpstring5 = tmpstring5.Substring (0, tmpstring5.Length - 1);

					// totalPrincess is the number of valid slots, counted from the X list.
					getLevel.Root.Add (new XElement ("totalPrincess",tmpstring.Split(',').Length));
					getLevel.Root.Add (new XElement ("PrincessBlockX", tmpstring));
					getLevel.Root.Add (new XElement ("PrincessBlockY", tmpstring2));
					getLevel.Root.Add (new XElement ("PrincessSizeRow", tmpstring3));
					getLevel.Root.Add (new XElement ("PrincessSizeCol", tmpstring4));
					getLevel.Root.Add (new XElement ("PrincessFlip", tmpstring5));

					getLevel.Root.Add (new XElement ("FillPrincess",fillPrincess.ToString()));
					getLevel.Root.Add (new XElement ("IsPrincessObj",isPrincessObj.ToString()));
					getLevel.Root.Add (new XElement ("DoubleLayer",doubleLayerPrincess.ToString()));
				}
				else
				{
					princess=false;
				}
			}

			// Edge blocks are "row_col" strings. Only those inside the current NoOfRows ×
			// NoOfColumns grid are kept, joined by ";".
			if (EdgeBlocks != null) {
				if(EdgeBlocks.Count > 0) {
					string tmpString=string.Empty;
					string tmpStr2 = string.Empty;
					for(int g=0;g<EdgeBlocks.Count;g++)
					{
						tmpStr2 = (";" + EdgeBlocks[g]);

						if((EdgeBlocks[g].Split('_')[0].TryParseInt()<int.Parse(NoOfRows))&&(EdgeBlocks[g].Split('_')[1].TryParseInt()<int.Parse(NoOfColumns)))
						{
							// The first kept entry has no leading ";". Checking tmpString's length
							// covers the case where entry 0 was dropped. For example, "12_0" is
							// dropped on a 9×9 board, so "2_3" becomes the first entry with no
							// separator.
							if (g == 0 || tmpString.Length < 1)
							{
								tmpStr2 = EdgeBlocks[g];
                            }
							tmpString = tmpString + string.Empty+ tmpStr2;
						}
					}
					if(tmpString!=string.Empty)
						getLevel.Root.Add (new XElement ("EdgeBlocks",tmpString));
				} 
			}

			// Each board's path items are joined by ";", and boards are joined by "|". Only boards
			// below MultiBoardValue are included.
			if (Goalpath != null) {
				if (Goalpath.Count > 0) {
					string tmpString=string.Empty;
					string tmpString2 = string.Empty;
					for(int boardcount = 0; boardcount < Goalpath.Count;boardcount++)
					{
						if (boardcount < MultiBoardValue)
						{ 
							tmpString2 = string.Empty;
							for(int i = 0; i < Goalpath[boardcount].Count;i++)
							{
                                // For example, boards ["a","b"] and ["c"] give "a;b|c".
                                if(i == 0)
                                {
                                    tmpString2 += Goalpath[boardcount][i];
                                }
                                else
                                {
                                    tmpString2 = tmpString2 + ";" + Goalpath[boardcount][i];
                                }
							}
                            
                            // A middle board is added even if empty, which gives "||". An empty
                            // last board is left out. Board 0 starts the string.
                            if(boardcount != 0 && boardcount != Goalpath.Count-1)
                            {
                                tmpString = tmpString + "|" + tmpString2;
                            }
                            else if (boardcount != 0 && boardcount == Goalpath.Count - 1)
                            {
                                if(tmpString2 != string.Empty)
                                    tmpString = tmpString + "|" + tmpString2;
                            }
                            else
                            {
                                tmpString = tmpString2;
                            }
                        }
					}
					// MultiGoalEnable is only written for multi-board levels. GoalPath is written
					// whenever Goalpath has entries.
					if(MultiBoardValue > 1)
					{
						getLevel.Root.Add (new XElement ("MultiGoalEnable", MultiGoalEnable));
					}
					getLevel.Root.Add (new XElement ("GoalPath",tmpString));
				}
			}

			// TotalScreens is always written.
			getLevel.Root.Add (new XElement ("TotalScreens", MultiBoardValue));

			if (QuestModeEnable) {
				getLevel.Root.Add (new XElement ("QuestMode",QuestModeEnable));
			}

			bool boss = false;
			if (boss1 || boss2 || boss3)
				boss = true;
			
			// If no other objective is on, the level falls back to a score objective, and an empty
			// or "0" target becomes "1000".
			if(!QuestModeEnable && !jelly && !order && !stone && !princess && !ingredient && !flower && !specialObject && !boss && !bears){
				score = true;
				if (targetScore.Equals(string.Empty) || targetScore.Equals("0"))
					targetScore = "1000";
			}
			// Eleven booleans in this fixed order: score, jelly, order, stone, princess,
			// ingredient, flower, specialObject, boss, bears, quest. Any reader must expect the
			// same order.
			getLevel.Root.Element ("Objectives").Value = score+","+jelly+","+order+","+stone+","+princess+","+ingredient+","+flower+","+specialObject+","+boss+","+bears+","+QuestModeEnable;

			if(score)
				getLevel.Root.Add (new XElement ("TargetScore", targetScore));

			// Each active boss adds its own BossAttackInterval and health count. If several bosses
			// are on, BossAttackInterval appears more than once.
			if(boss1)
			{
				getLevel.Root.Add (new XElement ("BossAttackInterval", bossAttackInterval));
				getLevel.Root.Add (new XElement ("boss1HealthCount", boss1HealthCount));
			}
			if(boss2)
			{
				getLevel.Root.Add (new XElement ("BossAttackInterval", bossAttackInterval));
				getLevel.Root.Add (new XElement ("boss2HealthCount", boss2HealthCount));
			}
			if(boss3)
			{
				getLevel.Root.Add (new XElement ("BossAttackInterval", bossAttackInterval));
				getLevel.Root.Add (new XElement ("boss3HealthCount", boss3HealthCount));
			}

			if (bossOnFire) {
				getLevel.Root.Add (new XElement ("stripeHEnergy", stripeHEnergy));
				getLevel.Root.Add (new XElement ("stripeVEnergy", stripeVEnergy));
				getLevel.Root.Add (new XElement ("stripeLEnergy", stripeLEnergy));
				getLevel.Root.Add (new XElement ("stripeREnergy", stripeREnergy));
				getLevel.Root.Add (new XElement ("bombEnergy", bombEnergy));
				getLevel.Root.Add (new XElement ("rainbowEnergy", rainbowEnergy));
				getLevel.Root.Add (new XElement ("combEnergy", combEnergy));
				getLevel.Root.Add (new XElement ("MatchProbForEdgeBlocks", MatchProbForEdgeBlocks));
				getLevel.Root.Add (new XElement ("MatchProbForEdgeBlocksRandom", MatchProbForEdgeBlocksRandom));
			}

			if(specialObject){
				getLevel.Root.Add (new XElement ("spObjCount", spObjCount));
			}

			if(ingredient){
				getLevel.Root.Add (new XElement ("MultiIngredientEnable", MultiIngredientEnable));
				getLevel.Root.Add (new XElement ("Ingredient", targetIngredient));
				getLevel.Root.Add (new XElement ("IngredientExitCol", ingredientExitCol));
				getLevel.Root.Add (new XElement ("IngredientEntryCol", ingredientEntryCol));
			}

			// For each board, colours 1–7 that are ticked are listed in ColorNo, with their
			// probabilities at matching positions in ColorProb. Both elements carry a 1-based
			// board attribute. A board with no colours ticked gets no entries.
			if(specifyColorToDisplay)
			{
				// The empty container is added first, and the loop fills it through
				// Root.Element("ColorToDisplay").
				getLevel.Root.Add (new XElement ("ColorToDisplay"));
				for (int boards = 0; boards < MultiBoardValue; boards++)
				{
                    string tmpColorToDisplayString = string.Empty;
					string tmpColorToDisplayProbString = string.Empty;
					for (int i = 1;i < 8;i++)
					{
						if (ColorToDisplay_new [boards][i]) {
							tmpColorToDisplayString += i;
							tmpColorToDisplayString += ",";
							tmpColorToDisplayProbString += ColorToDisplayProb_new [boards][i];
							tmpColorToDisplayProbString += ",";
						} 
					}
					if (tmpColorToDisplayString.Length > 0) {
						tmpColorToDisplayString = tmpColorToDisplayString.Substring (0, tmpColorToDisplayString.Length - 1);
						tmpColorToDisplayProbString = tmpColorToDisplayProbString.Substring (0, tmpColorToDisplayProbString.Length - 1);

						XElement block1 = new XElement ("ColorNo", tmpColorToDisplayString);
						XAttribute attributeBlock = new XAttribute ("board", boards + 1);
						block1.Add (attributeBlock);
						XElement block2 = new XElement ("ColorProb", tmpColorToDisplayProbString);
						block2.Add (attributeBlock);
						getLevel.Root.Element ("ColorToDisplay").Add (block1);
						getLevel.Root.Element ("ColorToDisplay").Add (block2);
					}	
				}

			}

			// Boss colour settings are only written when a boss is active and at least one of
			// colours 1–7 is ticked.
			if (BossAttackIceCreamHealth) {
				if (boss1 || boss2 || boss3) {
					string tmpColorToDisplayStringBoss = string.Empty;
					string tmpColorToDisplayProbStringBoss = string.Empty;
					for (int j = 1; j < 8; j++) {
						if (ColorToDisplayForBoss[j]) {
							tmpColorToDisplayStringBoss += j;
							tmpColorToDisplayStringBoss += ",";
							tmpColorToDisplayProbStringBoss += ColorToDisplayProbForBoss[j];
							tmpColorToDisplayProbStringBoss += ",";
						} 
					}
					if (tmpColorToDisplayStringBoss.Length > 0) {
						tmpColorToDisplayStringBoss = tmpColorToDisplayStringBoss.Substring (0, tmpColorToDisplayStringBoss.Length - 1);
						tmpColorToDisplayProbStringBoss = tmpColorToDisplayProbStringBoss.Substring (0, tmpColorToDisplayProbStringBoss.Length - 1);

						getLevel.Root.Add (new XElement ("ColorToDisplayForBoss",
							new XElement ("ColorNoForBoss", tmpColorToDisplayStringBoss),
							new XElement ("ColorProbForBoss", tmpColorToDisplayProbStringBoss)
						)); 
					}	
				}
			}

			if(onFireOne || onFireTwo)
			{
				// "1" means onFireOne. Otherwise onFireTwo must be set, which gives "2".
				getLevel.Root.Add (new XElement ("onfireCondition", (onFireOne)?"1":"2"));
				getLevel.Root.Add (new XElement ("totalMatchForOnFire", totalMatchForOnFire));
			}

			// Orders are written as parallel lists: No holds the selected indices, Counts holds
			// their counts, and Prob holds probabilities for selected indices below 7 only. That
			// means Prob can be shorter than No.
			if (order) {
				XElement orders = new XElement ("Orders");
				getLevel.Root.Add (orders);

				XElement no = new XElement ("No");
				orders.Add (no);
				XElement counts = new XElement ("Counts");
				orders.Add (counts);
				// Prob is only attached later, and only if an index below 7 was selected.
				XElement prob = new XElement ("Prob");


				string tmpString = string.Empty;
				string tmpString2 = string.Empty;
				string tmpString3 = string.Empty;
				bool setValue = true;
				for (int j = 0; j < Orders.Count; j++) {
					if (Orders [j]) {
						if(j<7){
							// A missing probability is written as "-1" and stored back into
							// OrdersProb.
							if (OrdersProb [j].Equals (string.Empty) || OrdersProb [j].Equals ("-1"))
								OrdersProb [j] = "-1";
							tmpString3+=OrdersProb[j];
							tmpString3+=",";
						}

						tmpString += j;
						tmpString += ",";

						// Order 43 on a board with jam: an empty or non-positive count is filled
						// from stoneMoveCount, the number of cells with a block tag above 2.
						if (j == 43 && jamBlocks != string.Empty) {
                            if (OrdersCount[j] == string.Empty || int.Parse(OrdersCount[j]) <= 0)
                                OrdersCount [j] = stoneMoveCount.ToString ();
                            else
                                stoneMoveCount = int.Parse(OrdersCount[j]);
						}

						// Other empty or "0" counts default to "1" for order 44 and "10" for all
						// the rest. The default is written back into OrdersCount.
						if (OrdersCount [j].Equals (string.Empty) || OrdersCount [j].Equals ("0"))
						{
							if (j == 44)
								OrdersCount [j] = "1";
							else
								OrdersCount [j] = "10";
						}

						// The first selected order in the range 45–51 adds one BossAttackInterval.
						// setValue stops any further ones from being added by this loop.
						if (j > 44 && j < 52 && setValue) {
							setValue = false;
							getLevel.Root.Add (new XElement ("BossAttackInterval", bossAttackInterval));
						}

						tmpString2 += OrdersCount [j];
						tmpString2 += ",";
					}
				}
				// If nothing was selected, the level is saved with order 0 and a count of "10",
				// and Orders[0] is ticked in the editor to match.
				if (tmpString.Length > 0) {
					tmpString = tmpString.Substring (0, tmpString.Length - 1);
				} else {
					tmpString = "0";
					Orders [0] = true;
				}
				no.Value = tmpString;
				if (tmpString2.Length > 0) {
					tmpString2 = tmpString2.Substring (0, tmpString2.Length - 1);
				} else {
					tmpString2 = "10";
				}
				counts.Value = tmpString2;
				if (tmpString3.Length > 0) {
					tmpString3 = tmpString3.Substring (0, tmpString3.Length - 1);
					prob.Value = tmpString3;
					orders.Add (prob);
				}
			}

			// Falling items are written as No, Counts and Interval lists, one entry per selected
			// index. If nothing is selected, fromTop is cleared and no FromTop element is written.
			if (fromTop) {
				XElement fromTopElement = new XElement ("FromTop");

				XElement no = new XElement ("No");
				XElement counts = new XElement ("Counts");
				XElement interval = new XElement ("Interval");
				XElement counter = new XElement ("Counter");
				
				string tmpString = string.Empty;
				string tmpString2 = string.Empty;
				string tmpString3 = string.Empty;
				string tmpString4 = string.Empty;
				for (int j = 0; j < top.Count; j++) {
					if (top [j]) {
						// Ids 12–18 turn on checkForOrbsForId3 and ids 19–25 turn on checkForOrbs,
						// just like candy tags 21–34 on the board.
						if (j == 12)
							checkForOrbsForId3 = true;
						else if (j == 13)
							checkForOrbsForId3 = true;
						else if (j == 14)
							checkForOrbsForId3 = true;
						else if (j == 15)
							checkForOrbsForId3 = true;
						else if (j == 16)
							checkForOrbsForId3 = true;
						else if (j == 17)
							checkForOrbsForId3 = true;
						else if (j == 18)
							checkForOrbsForId3 = true;
						else if (j == 19)
							checkForOrbs = true;
						else if (j == 20)
							checkForOrbs = true;
						else if (j == 21)
							checkForOrbs = true;
						else if (j == 22)
							checkForOrbs = true;
						else if (j == 23)
							checkForOrbs = true;
						else if (j == 24)
							checkForOrbs = true;
						else if (j == 25)
							checkForOrbs = true;
						

						// Only ids 1, 12–25, 52 and 54–64 get a Counter entry, so Counter can have
						// fewer entries than No. An empty or "0" counter defaults to "1" for ids 1
						// and 54 and to "5" otherwise.
						if ((j >= 12 && j < 26) || j == 52 || (j >= 54 && j < 65) || j == 1)
						{
							if (topCounter [j].Equals (string.Empty) || topCounter [j].Equals ("0"))
							{
								if (j == 1 || j == 54)
									topCounter [j] = "1";
								else
									topCounter [j] = "5";
							}
							tmpString4 += topCounter [j];
							tmpString4 += ",";
						}

						tmpString += j;
						tmpString += ",";

						// Empty or "0" counts default to "3" and intervals to "10". Both defaults
						// are stored back in the editor's lists.
						if (topCount [j].Equals (string.Empty) || topCount [j].Equals ("0"))
							topCount [j] = "3";

						if (topInterval [j].Equals (string.Empty) || topInterval [j].Equals ("0"))
							topInterval [j] = "10";

						tmpString2 += topCount [j];
						tmpString2 += ",";

						tmpString3 += topInterval [j];
						tmpString3 += ",";
					}
				}
				if (tmpString.Length > 0) {
					tmpString = tmpString.Substring (0, tmpString.Length - 1);
				} else {
					fromTop = false;
				}

				// The element is only attached once at least one index was selected. Counter is
				// added only if some selected id had one.
				if (fromTop) {
					getLevel.Root.Add (fromTopElement);
					fromTopElement.Add (no);
					fromTopElement.Add (counts);
					fromTopElement.Add (interval);

					no.Value = tmpString;
					if (tmpString2.Length > 0)
						tmpString2 = tmpString2.Substring (0, tmpString2.Length - 1);
					else
						tmpString2 = "3";
					counts.Value = tmpString2;

					if (tmpString3.Length > 0)
						tmpString3 = tmpString3.Substring (0, tmpString3.Length - 1);
					else
						tmpString3 = "10";
					interval.Value = tmpString3;

					if (tmpString4.Length > 0) {
						tmpString4 = tmpString4.Substring (0, tmpString4.Length - 1);
						counter.Value = tmpString4;
						fromTopElement.Add(counter);
					}
					
				}
			}

			// Star thresholds default to 1000/2000/3000 only when empty. A value of "0" is kept as
			// it is.
			if (star1.Equals (string.Empty))
				star1 = "1000";
			if (star2.Equals (string.Empty))
				star2 = "2000";
			if (star3.Equals (string.Empty))
				star3 = "3000";

			getLevel.Root.Element ("Star").Value = star1+","+star2+","+star3;

			// Only the first seven slots are checked. An empty or "0" count or interval is written
			// as "10", though the editor lists themselves are not changed. When the feature is off
			// or nothing is selected, the flag is cleared.
			if (MovingObjFromTop && topMovingObj.Contains(true)) {
				string tmpString = string.Empty;
				string tmpString2 = string.Empty;
				string tmpString3 = string.Empty;
				string tmpString4 = string.Empty;
				for (int j = 0; j < 7; j++) {
					if (topMovingObj [j]) {
						tmpString+=j+",";

						if(!topMovingObjCount [j].Equals(string.Empty) && !topMovingObjCount [j].Equals("0"))
							tmpString2+=topMovingObjCount[j]+",";
						else
							tmpString2+="10,";
						
						if(!topMovingObjInterval [j].Equals(string.Empty) && !topMovingObjInterval [j].Equals("0"))
							tmpString3+=topMovingObjInterval[j]+",";
						else
							tmpString3+="10,";

						if(!topMovingObjAddMove.Equals(string.Empty) && !topMovingObjAddMove.Equals("0"))
							tmpString4+=topMovingObjAddMove[j]+",";
					}
				}
				tmpString=tmpString.Substring(0, tmpString.Length - 1);
				tmpString2=tmpString2.Substring(0, tmpString2.Length - 1);
				tmpString3=tmpString3.Substring(0, tmpString3.Length - 1);
				tmpString4=tmpString4.Substring(0, tmpString4.Length - 1);

				getLevel.Root.Add (new XElement ("topMovingObj", tmpString));
				getLevel.Root.Add (new XElement ("topMovingObjCounter", tmpString2));
				getLevel.Root.Add (new XElement ("topMovingObjInterval", tmpString3));
				getLevel.Root.Add (new XElement ("topMovingObjAddMove", tmpString4));
			} else {
				MovingObjFromTop = false;
			}

			// Same layout as the top moving objects, using the bottom lists.
			if (MovingObjFromBottom && bottomMovingObj.Contains(true)) {
				string tmpString = string.Empty;
				string tmpString2 = string.Empty;
				string tmpString3 = string.Empty;
				string tmpString4 = string.Empty;
				for (int j = 0; j < 7; j++) {
					if (bottomMovingObj [j]) {
						tmpString+=j+",";

						if(!bottomMovingObjCount [j].Equals(string.Empty) && !bottomMovingObjCount [j].Equals("0"))
							tmpString2+=bottomMovingObjCount[j]+",";
						else
							tmpString2+="10,";
						
						if(!bottomMovingObjInterval [j].Equals(string.Empty) && !bottomMovingObjInterval [j].Equals("0"))
							tmpString3+=bottomMovingObjInterval[j]+",";
						else
							tmpString3+="10,";

						if(!bottomMovingObjAddMove.Equals(string.Empty) && !bottomMovingObjAddMove.Equals("0"))
							tmpString4+=bottomMovingObjAddMove[j]+",";
					}
				}
				tmpString=tmpString.Substring(0, tmpString.Length - 1);
				tmpString2=tmpString2.Substring(0, tmpString2.Length - 1);
				tmpString3=tmpString3.Substring(0, tmpString3.Length - 1);
				tmpString4=tmpString4.Substring(0, tmpString4.Length - 1);
				getLevel.Root.Add (new XElement ("bottomMovingObj", tmpString));
				getLevel.Root.Add (new XElement ("bottomMovingObjCounter", tmpString2));
				getLevel.Root.Add (new XElement ("bottomMovingObjInterval", tmpString3));
				getLevel.Root.Add (new XElement ("bottomMovingObjAddMove", tmpString4));
			} else {
				MovingObjFromBottom = false;
			}

			// Entry and exit columns are written as plain strings whenever they are non-empty,
			// even if the moving-object features are off.
			if (!movingObjTopExitCol.Equals (string.Empty))
				getLevel.Root.Add (new XElement ("movingObjTopExitCol", movingObjTopExitCol));
			if (!movingObjBottomExitCol.Equals (string.Empty))
				getLevel.Root.Add (new XElement ("movingObjBottomExitCol", movingObjBottomExitCol));

			if (!movingObjTopEntryCol.Equals (string.Empty))
				getLevel.Root.Add (new XElement ("movingObjTopEntryCol", movingObjTopEntryCol));
			if (!movingObjBottomEntryCol.Equals (string.Empty))
				getLevel.Root.Add (new XElement ("movingObjBottomEntryCol", movingObjBottomEntryCol));

			if (onBoardReverse && !onBoardReverseIds.Equals (string.Empty))
				getLevel.Root.Add (new XElement ("onBoardReverseIds", onBoardReverseIds));
			
			// Only one boss's attack list is used, with boss1 taking priority over boss2 and boss2
			// over boss3. The lists are copied, so putting "-1" in for a missing probability does
			// not change the boss's stored list.
			if (BossAttackProb) {
				
				List<bool> localList = new List<bool> ();
				List<string> localListProb = new List<string> ();

				if (boss1)
				{
					localList = new List<bool> (boss1AttacksList);
					localListProb = new List<string> (boss1AttacksListProb);
				}
				else if (boss2)
				{
					localList = new List<bool> (boss2AttacksList);
					localListProb = new List<string> (boss2AttacksListProb);
				}
				else if (boss3)
				{
					localList = new List<bool> (boss3AttacksList);
					localListProb = new List<string> (boss3AttacksListProb);
				}

				// Written as two parallel comma lists: the indices of enabled attacks and their
				// probabilities.
				if (localList.Contains (true)) {
					List<string> tmpStringList = new List<string> ();
					List<string> tmpStringList2 = new List<string> ();
					for (int i = 0; i < localList.Count; i++) {
						if (localList [i]) {
							tmpStringList.Add (i.ToString ());
							if (localListProb [i] == null || localListProb [i] == string.Empty)
								localListProb [i] = "-1";
							tmpStringList2.Add (localListProb [i]);
						}
					}
					string tmpString=string.Empty;
					string tmpString2=string.Empty;
					foreach(string s in tmpStringList)
						tmpString=tmpString+s+",";
					foreach(string s in tmpStringList2)
						tmpString2=tmpString2+s+",";
					tmpString=tmpString.Substring(0, tmpString.Length - 1);
					tmpString2=tmpString2.Substring(0, tmpString2.Length - 1);
				
					getLevel.Root.Add (new XElement ("bossAttacksList", tmpString));
					getLevel.Root.Add (new XElement ("bossAttacksListProb", tmpString2));
				}
			}
		
			// An empty or "0" MultiMatch value defaults to "5" and is stored back. The powerList
			// slots 0–5 are written as ids 1, 2, 3, 4, 37 and 38, and their probabilities are put
			// at matching positions.
			if(checkForOrbs)
			{
				if (surprisePowerCount.Equals(string.Empty) || surprisePowerCount.Equals("0"))
					surprisePowerCount = "5";

				getLevel.Root.Add (new XElement ("MultiMatch", surprisePowerCount));
				if (powerList.Contains (true)) {
					List<string> tmpStringList = new List<string> ();
					List<string> tmpStringList2 = new List<string> ();
					for (int i = 0; i < powerList.Count; i++) {
						if (powerList [i]) {
							if(i == 0)
								tmpStringList.Add("1");
							else if(i == 1)
								tmpStringList.Add("2");
							else if(i == 2)
								tmpStringList.Add("3");
							else if(i == 3)
								tmpStringList.Add("4");
							else if(i == 4)
								tmpStringList.Add("37");
							else if(i == 5)
								tmpStringList.Add("38");

							// Unlike the boss case, this writes "-1" straight into the editor's
							// powerProb list.
							if (powerProb [i] == null || powerProb [i] == string.Empty)
								powerProb [i] = "-1";
							tmpStringList2.Add (powerProb [i]);
						}
					}
					string tmpString=string.Empty;
					string tmpString2=string.Empty;
					foreach(string s in tmpStringList)
						tmpString=tmpString+s+",";
					foreach(string s in tmpStringList2)
						tmpString2=tmpString2+s+",";
					tmpString=tmpString.Substring(0, tmpString.Length - 1);
					tmpString2=tmpString2.Substring(0, tmpString2.Length - 1);
				
					getLevel.Root.Add (new XElement ("SurprisePowerList", tmpString));
					getLevel.Root.Add (new XElement ("SurprisePowerProb", tmpString2));
				}
			}

			// An empty or "0" ColorBlast value defaults to "5" and is stored back.
			if(checkForOrbsForId3)
			{
				if (colorBlastCount.Equals(string.Empty) || colorBlastCount.Equals("0"))
					colorBlastCount = "5";
				
				getLevel.Root.Add (new XElement ("ColorBlast", colorBlastCount));
			}

			string tmpLinkage3 = string.Empty;
			string tmpLinkage4 = string.Empty;
			string tmpLinkage5 = string.Empty;
			string tmpLinkage6 = string.Empty;

			// Each mold list's seven slots are joined by ";", skipping empty ones. An element is
			// only written when at least one slot is filled.
			for (int i = 0; i < 7; i++) {
				if (mold3CandyId [i] != string.Empty) {
					tmpLinkage3 += mold3CandyId [i];
					tmpLinkage3 += ";";
				}
				if (mold4CandyId [i] != string.Empty) {
					tmpLinkage4 += mold4CandyId [i];
					tmpLinkage4 += ";";
				}
				if (mold5CandyId [i] != string.Empty) {
					tmpLinkage5 += mold5CandyId [i];
					tmpLinkage5 += ";";
				}
				if (mold6CandyId [i] != string.Empty) {
					tmpLinkage6 += mold6CandyId [i];
					tmpLinkage6 += ";";
				}
			}
			if (tmpLinkage3.Length > 0) {
				tmpLinkage3 = tmpLinkage3.Substring (0, tmpLinkage3.Length - 1);
				getLevel.Root.Add (new XElement ("mold3CandyId", tmpLinkage3));
			}
			if (tmpLinkage4.Length > 0) {
				tmpLinkage4 = tmpLinkage4.Substring (0, tmpLinkage4.Length - 1);
				getLevel.Root.Add (new XElement ("mold4CandyId", tmpLinkage4));
			}
			if (tmpLinkage5.Length > 0) {
				tmpLinkage5 = tmpLinkage5.Substring (0, tmpLinkage5.Length - 1);
				getLevel.Root.Add (new XElement ("mold5CandyId", tmpLinkage5));
			}
			if (tmpLinkage6.Length > 0) {
				tmpLinkage6 = tmpLinkage6.Substring (0, tmpLinkage6.Length - 1);
				getLevel.Root.Add (new XElement ("mold6CandyId", tmpLinkage6));
			}
			
			// StickRowIdCol holds copies of the four-id groups already written, so a stick that
			// repeats an earlier one is not written twice.
			List<List<string>> StickRowIdCol = new List<List<string>>();
			List<List<string>> storeRC = new List<List<string>>();
			List<string> storetmpStickRowIdCol = new List<string>();
			
			for (int i = 0; i < stickBlock1RowId.Count; i++) {
				// A stick is skipped if any of its ids is "-1". On a single board it must also lie
				// inside the grid, while multi-board levels skip the bounds check.
				if (stickBlock1RowId[i] != "-1" && stickBlock1ColId[i] != "-1" && stickBlock2RowId[i] != "-1" && stickBlock2ColId[i] != "-1"){
					if (MultiBoardValue > 1 || ((int.Parse(stickBlock1RowId [i]) < int.Parse (NoOfRows)) &&
							(int.Parse(stickBlock2RowId [i]) < int.Parse (NoOfRows)) &&
							(int.Parse(stickBlock1ColId [i]) < int.Parse (NoOfColumns)) &&
							(int.Parse(stickBlock2ColId [i]) < int.Parse (NoOfColumns)))) {
						XElement stick = new XElement ("Stick");

						storetmpStickRowIdCol.Clear ();
						storetmpStickRowIdCol.Add (stickBlock1RowId [i]);
						storetmpStickRowIdCol.Add (stickBlock1ColId [i]);
						storetmpStickRowIdCol.Add (stickBlock2RowId [i]);
						storetmpStickRowIdCol.Add (stickBlock2ColId [i]);

						// Looks for a previous stick with the same block1 row/col and block2
						// row/col. The match is order-sensitive, so swapping block1 and block2
						// counts as a different stick.
						int findCOunt = StickRowIdCol.FindIndex (o => o [0] == stickBlock1RowId [i] && o [1] == stickBlock1ColId [i] &&
								o [2] == stickBlock2RowId [i] && o [3] == stickBlock2ColId [i]);

						if (findCOunt == -1) {
							storeRC.Add (storetmpStickRowIdCol);
							// Each entry of storeRC is copied into StickRowIdCol, so later Clear
							// calls on storetmpStickRowIdCol do not change what has been recorded.
							foreach (List<string> reStoreRC in storeRC) {
								List<string> tmpreStoreRC = new List<string> ();
								foreach (string tmpreStoreRC2 in reStoreRC) {
									tmpreStoreRC.Add(tmpreStoreRC2);
								}
								StickRowIdCol.Add (tmpreStoreRC);
							}


							stick.Add (new XElement ("Block1Row", stickBlock1RowId [i]));
							stick.Add (new XElement ("Block1Col", stickBlock1ColId [i]));
							stick.Add (new XElement ("Block2Row", stickBlock2RowId [i]));
							stick.Add (new XElement ("Block2Col", stickBlock2ColId [i]));

							// Count is only written for breakable sticks.
							stick.Add (new XElement ("IsBreakable", isStickBreakable [i].ToString ()));
							if (isStickBreakable [i])
								stick.Add (new XElement ("Count", stickBreakCount [i]));
							
							getLevel.Root.Add (stick);
						}
					} 
				}
			}

			getLevel.Root.Add (new XElement ("Author", author));
			// For a level name without "_", any existing variant file named
			// "Level-<name>_<suffix>.xml" gets its Star value replaced with the thresholds just
			// resolved. Everything else in those files stays as it was.
			if (UserProfile.LevelName != string.Empty){
				if(!UserProfile.LevelName.Contains("_"))
				{
					if(fileExists("/Level-" + UserProfile.LevelName + "_1.xml"))
					{
						XDocument variantLevel = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_1.xml");
						variantLevel.Root.Element ("Star").Value = star1+","+star2+","+star3;

						variantLevel.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_1.xml");
					}
					if(fileExists("/Level-" + UserProfile.LevelName + "_SP.xml"))
					{
						XDocument variantLevel = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_SP.xml");
						variantLevel.Root.Element ("Star").Value = star1+","+star2+","+star3;

						variantLevel.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_SP.xml");
					}
					if(fileExists("/Level-" + UserProfile.LevelName + "_SPL.xml"))
					{
						XDocument variantLevel = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_SPL.xml");
						variantLevel.Root.Element ("Star").Value = star1+","+star2+","+star3;

						variantLevel.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_SPL.xml");
					}
					if(fileExists("/Level-" + UserProfile.LevelName + "_MP.xml"))
					{
						XDocument variantLevel = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_MP.xml");
						variantLevel.Root.Element ("Star").Value = star1+","+star2+","+star3;

						variantLevel.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_MP.xml");
					}
					if(fileExists("/Level-" + UserProfile.LevelName + "_M.xml"))
					{
						XDocument variantLevel = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_M.xml");
						variantLevel.Root.Element ("Star").Value = star1+","+star2+","+star3;

						variantLevel.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_M.xml");
					}
					if(fileExists("/Level-" + UserProfile.LevelName + "_EM.xml"))
					{
						XDocument variantLevel = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_EM.xml");
						variantLevel.Root.Element ("Star").Value = star1+","+star2+","+star3;

						variantLevel.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_EM.xml");
					}
					if(fileExists("/Level-" + UserProfile.LevelName + "_H.xml"))
					{
						XDocument variantLevel = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_H.xml");
						variantLevel.Root.Element ("Star").Value = star1+","+star2+","+star3;

						variantLevel.Save(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + "_H.xml");
					}
				}
			}

			// The file is named after LevelName when one is set, and after the numeric
			// CurrentLevel otherwise. A file already at that path is overwritten.
			if (UserProfile.LevelName != string.Empty)
			{
				getLevel.Save (Application.persistentDataPath + "/Level-" + UserProfile.LevelName + ".xml");
			}else{
				getLevel.Save (Application.persistentDataPath + "/Level-" + UserProfile.CurrentLevel.ToString() + ".xml");
			}
		}
	}
}
