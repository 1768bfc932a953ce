/*
 * Rebuilds the level editor grid from a level XML document. LoadLevel picks a source: a saved file
 * under persistentDataPath, a bundled Resources asset, or a remote URL built from the current user
 * name. It then copies root elements into the editor's shared fields, covering objectives, orders,
 * colors, bosses, stars, moves, goal paths and moving objects. Block rows and candy rows are
 * instantiated as prefab sprites on a 0.7-unit grid, named Block_row_col and Candy_row_col. Sticks
 * and goal paths must be parsed before the block loop, and the blocks must exist before the
 * blank-row scan and the jam and edge steps, because those steps find blocks by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public partial class GameEditor : MonoBehaviour
{
	/// <summary>
	/// Settings are mostly kept as strings and flags in fields. Required elements (NoOfColors,
	/// Objectives, Star, Mode and at least one BlockTag) are read through chained .Value or
	/// ElementAt calls, so a level missing any of them throws.
	/// </summary>
	void LoadLevel()
	{
		// Runs before anything is built, because the rest of the method adds objects to the grid
		// and later finds blocks under BlockContainer by name.
		ClearGrid();
		// These palette containers hold one child per tile id, named Z_ plus a two-digit id. The
		// Sprite child of each supplies the spriteId that is copied onto every placed block or
		// candy.
		GameObject obstacle = GameObject.Find ("scrollForBlocks/ScrollableObjects/Objects");
		GameObject candy = GameObject.Find ("scrollForCandy/ScrollableObjects/Objects");

		XDocument xmlDoc = new XDocument ();
		// With localPath set, a saved file named by LevelName is tried first, and CurrentLevel is
		// used when LevelName is empty. In either case a missing file loads the bundled
		// DefaultLevel asset, whose text is parsed as XML.
		if (GamePlayUI.localPath) {
			if (UserProfile.LevelName != string.Empty) {				
				if (File.Exists (Application.persistentDataPath + "/Level-" + UserProfile.LevelName + ".xml")) {
					xmlDoc = XDocument.Load (Application.persistentDataPath + "/Level-" + UserProfile.LevelName + ".xml");
				} else {
					xmlDoc = XDocument.Parse ((Resources.Load ("Xmls/Levels/DefaultLevel")).ToString ());				
				}
			} else {
				if (File.Exists (Application.persistentDataPath + "/Level-" + UserProfile.CurrentLevel.ToString () + ".xml")) {
					xmlDoc = XDocument.Load (Application.persistentDataPath + "/Level-" + UserProfile.CurrentLevel.ToString () + ".xml");
				} else {
					xmlDoc = XDocument.Parse ((Resources.Load ("Xmls/Levels/DefaultLevel")).ToString ());
				}
			}
		} else if(Constants.currentUser.Equals("Res")){
			// The "Res" user reads the level from bundled Resources by level number, with no
			// default to fall back on.
			xmlDoc = XDocument.Parse ((Resources.Load ("Xmls/Levels/Level-" + UserProfile.CurrentLevel.ToString ())).ToString ());			
		}else{
			// Any other user name selects a per-user folder on the remote server. XDocument.Load
			// fetches it synchronously, so the frame waits until the download finishes or throws.
			xmlDoc = XDocument.Load ("http://203.0.113.10/Test-Levels/DragMatch//" + Constants.currentUser + "/Levels/Level-" + UserProfile.CurrentLevel.ToString() + ".xml");				
		}

		// TotalScreens sets how many 9-row boards are stacked. For example, 3 gives
		// MultiboardEnabled true and NoOfRowsForMultiBoard "27". Without this element these fields
		// keep the values they had before the call.
		if (xmlDoc.Root.Element("TotalScreens") != null) {
			MultiBoardValue = xmlDoc.Root.Element("TotalScreens").Value.TryParseInt(1);
			MultiboardEnabled = MultiBoardValue >1?true : false;
			CurrentDisplayBoard = 1;
			NoOfRowsForMultiBoard = (MultiBoardValue * 9) + "";
			LastBoardValue = MultiBoardValue;
		}
		// QuestMode only needs to be present; its content is not read.
		if (xmlDoc.Root.Element("QuestMode") != null) {
			QuestModeEnable = true;
		}
		var blocks = from blogTag in xmlDoc.Descendants("BlockTag")
						select blogTag;
		var candies = from blogTag in xmlDoc.Descendants("CandyTag")
						select blogTag;

		// Each Stick element adds one entry at the same index to six parallel lists, so the block
		// loop can match a stick by the index of its Block1 row. A missing Count becomes "0", and
		// an IsBreakable that is not a valid bool makes bool.Parse throw.
		var sticks = from blogTag in xmlDoc.Descendants("Stick") select blogTag;
		if (sticks.Count () > 0) {
			for (int i = 0; i < sticks.Count (); i++) {
				var stick = sticks.ElementAt (i);
				stickBlock1RowId.Add (stick.Element ("Block1Row").Value);
				stickBlock1ColId.Add (stick.Element ("Block1Col").Value);
				stickBlock2RowId.Add (stick.Element ("Block2Row").Value);
				stickBlock2ColId.Add (stick.Element ("Block2Col").Value);
				isStickBreakable.Add (bool.Parse (stick.Element ("IsBreakable").Value));
				if (stick.Element ("Count") != null)
					stickBreakCount.Add (stick.Element ("Count").Value);
				else
					stickBreakCount.Add ("0");
			}
		}

		// Rows equal the number of CandyTag elements, and columns equal the number of values in
		// the first BlockTag. For example, a first row "0,3,3,0,5" gives "5".
		NoOfRows = candies.Count ().ToString ();
		NoOfColumns = blocks.ElementAt (0).Value.ToString ().Split (',').Length.ToString ();

		Colors = xmlDoc.Root.Element ("NoOfColors").Value;
		if (xmlDoc.Root.Element ("Author") != null) {
			author = xmlDoc.Root.Element ("Author").Value;
		}
		// Objectives is a comma list of True/False flags read by position: 0 score, 1 jelly, 2
		// order, 3 stone, 4 princess, 5 ingredient, 7 special object, 8 boss. Positions 0 to 2 are
		// read without a length check, so the list needs at least three entries; the higher
		// positions are guarded.
		XElement objectives = xmlDoc.Root.Element ("Objectives");
		string[] objectivesCheck = objectives.Value.Split (',');
		if (objectivesCheck [0].Equals ("True")) {
			score = true;
			targetScore = xmlDoc.Root.Element ("TargetScore").Value;
		}
		if (objectivesCheck [1].Equals ("True")) {
			jelly = true;
		}
		if (objectivesCheck.Length >3 && objectivesCheck [3].Equals ("True")) {
			stone = true;
		}
		if (objectivesCheck.Length >4 && objectivesCheck [4].Equals ("True")) {
			princess = true;
			princessX = xmlDoc.Root.Element ("PrincessBlockX").Value.Split (',').ToList ();
			// Each princess list is padded with "-1" until index 15 exists. For example, a list of
			// 10 values gets entries added for i = 10 through 15.
			if (princessX.Count < 15) {
				for (int i = princessX.Count; i <=15 ; i++) {
					princessX.Add ("-1");
				}
			}
			princessY = xmlDoc.Root.Element ("PrincessBlockY").Value.Split (',').ToList ();
			if (princessY.Count < 15) {
				for (int i = princessY.Count; i <=15 ; i++) {
					princessY.Add ("-1");
				}
			}
			princessRow = xmlDoc.Root.Element ("PrincessSizeRow").Value.Split (',').ToList ();
			for (int i = 0; i < princessRow.Count; i++) {
				// A size above 100 carries a two-digit prefix. On rows it also sets customDesign
				// for that princess. Both row and column strings drop their first two characters,
				// so "103" becomes "3". An empty or non-numeric entry makes int.Parse throw.
				if ( int.Parse( princessRow [i]) > 100 ) {
					customDesign[i] = true;
					princessRow [i] = princessRow [i].Substring (2);
				}
			}
			if (princessRow.Count < 15) {
				for (int i = princessRow.Count; i <=15 ; i++) {
					princessRow.Add ("-1");
				}
			}
			princessCol = xmlDoc.Root.Element ("PrincessSizeCol").Value.Split (',').ToList ();
			for (int i = 0; i < princessCol.Count; i++) {
				if ( int.Parse( princessCol [i]) > 100 ) {					
					princessCol [i] = princessCol [i].Substring (2);
				}
			}
			if (princessCol.Count < 15) {
				for (int i = princessCol.Count; i <=15 ; i++) {
					princessCol.Add ("-1");
				}
			}
			XElement princessFlipXml = xmlDoc.Root.Element ("PrincessFlip");
			//Handling new level where flip xml doesn't exist
			if (princessFlipXml != null) {
				// Flip flags are parsed as bools and padded with false to 15 entries; a level
				// without PrincessFlip gets 15 false values.
				flipShape = princessFlipXml.Value.Split (',').Select(bool.Parse).ToArray().ToList();
				int count = 15 - flipShape.Count;
				for(int i = 0 ; i < count ; i++) {
					flipShape.Add (false);
				}
			} else {
				flipShape = new List<bool>{ false,false,false,false,false,false,false,false,false,false,false,false,false,false,false};
			}
			// FillPrincess and DoubleLayer are required once the princess objective is on.
			// IsPrincessObj is optional, and when it is absent the field keeps its previous value.
			fillPrincess = bool.Parse(xmlDoc.Root.Element ("FillPrincess").Value);
			XElement isPrincessObjXml = xmlDoc.Root.Element ("IsPrincessObj");
			if (isPrincessObjXml != null) {
				isPrincessObj = bool.Parse (isPrincessObjXml.Value);
			}
			doubleLayerPrincess = bool.Parse(xmlDoc.Root.Element ("DoubleLayer").Value);

			// Started only after every princess list and flag is filled, so the coroutine sees the
			// final values.
			StartCoroutine (setBirdVisually (0));
		}
		if (objectivesCheck [2].Equals ("True")) {
			order = true;
			// The ids in Orders/No index the Orders flags. Counts and Prob are matched to those
			// ids by position, so the i-th count belongs to the i-th id. A Counts list longer than
			// No throws on the OrdersList lookup.
			string[] OrdersList = xmlDoc.Root.Element ("Orders").Element ("No").Value.Split (',');
			foreach (string s in OrdersList) {
				Orders [int.Parse (s)] = true;
			}
			string[] OrdersCountList = xmlDoc.Root.Element ("Orders").Element ("Counts").Value.Split (',');
			for (int i = 0; i < OrdersCountList.Length; i++) {
				OrdersCount [int.Parse (OrdersList [i])] = OrdersCountList [i];
			}

			// The same BossAttackInterval element is read again under the boss objective, so
			// either branch stores the same text.
			if (xmlDoc.Root.Element ("BossAttackInterval") != null) {
				bossAttackInterval = xmlDoc.Root.Element ("BossAttackInterval").Value;
			}
			XElement OrdersProbList = xmlDoc.Root.Element ("Orders").Element ("Prob");
			if (OrdersProbList != null) {
				string[] OrdersProbCountList = OrdersProbList.Value.Split (',');
				for (int i = 0; i < OrdersProbCountList.Length; i++) {
					OrdersProb [int.Parse (OrdersList [i])] = OrdersProbCountList [i];
				}
			}
		}
		if (objectivesCheck.Length > 5 && objectivesCheck [5].Equals ("True")) {
			ingredient = true;
			targetIngredient = xmlDoc.Root.Element ("Ingredient").Value;
			// When the element exists but is not a valid bool, TryParse leaves
			// MultiIngredientEnable false.
			XElement MultiIngredientEnableXml = xmlDoc.Root.Element ("MultiIngredientEnable");
			if (MultiIngredientEnableXml != null) {
				MultiIngredientEnable = false;
				bool.TryParse (xmlDoc.Root.Element ("MultiIngredientEnable").Value, out MultiIngredientEnable);
			}
			// Within this branch an absent or empty exit or entry column becomes string.Empty
			// instead of keeping an earlier value.
			XElement ingredientExitColXml =	xmlDoc.Root.Element ("IngredientExitCol");
			if (ingredientExitColXml != null && ingredientExitColXml.Value.Length > 0) {
				ingredientExitCol = ingredientExitColXml.Value;
			} else {
				ingredientExitCol = string.Empty;
			}

			XElement ingredientEntryColXml = xmlDoc.Root.Element ("IngredientEntryCol");
			if (ingredientEntryColXml != null && ingredientEntryColXml.Value.Length > 0) {
				ingredientEntryCol = ingredientEntryColXml.Value;
			} else {
				ingredientEntryCol = string.Empty;
			}
		}
		if (objectivesCheck.Length > 7 && objectivesCheck [7].Equals ("True")) {
			specialObject = true;
			// The special object count is optional; without it spObjCount keeps its previous
			// value.
			if (xmlDoc.Root.Element ("spObjCount") != null) {
				spObjCount = xmlDoc.Root.Element("spObjCount").Value;
			}
		}
		if (objectivesCheck.Length > 8 && objectivesCheck [8].Equals ("True")) {
			if (xmlDoc.Root.Element ("BossAttackInterval") != null) {
				bossAttackInterval = xmlDoc.Root.Element ("BossAttackInterval").Value;
			}
			// Each boss is enabled only when its health count element is present, so one, two or
			// all three can be on together.
			if (xmlDoc.Root.Element ("boss1HealthCount") != null) {
				boss1 = true;
				boss1HealthCount = xmlDoc.Root.Element ("boss1HealthCount").Value;
			}
			if (xmlDoc.Root.Element ("boss2HealthCount") != null) {
				boss2 = true;
				boss2HealthCount = xmlDoc.Root.Element ("boss2HealthCount").Value;
			}
			if (xmlDoc.Root.Element ("boss3HealthCount") != null) {
				boss3 = true;
				boss3HealthCount = xmlDoc.Root.Element ("boss3HealthCount").Value;
			}
		}
		// The presence of stripeHEnergy turns on bossOnFire and makes the six other energy
		// elements required. The two edge-match settings stay optional, and
		// MatchProbForEdgeBlocksRandom must parse as a bool.
		if (xmlDoc.Root.Element ("stripeHEnergy") != null) {
			bossOnFire = true;
			stripeHEnergy = xmlDoc.Root.Element ("stripeHEnergy").Value;
			stripeVEnergy= xmlDoc.Root.Element ("stripeVEnergy").Value;
			stripeLEnergy = xmlDoc.Root.Element ("stripeLEnergy").Value;
			stripeREnergy = xmlDoc.Root.Element ("stripeREnergy").Value;
			bombEnergy = xmlDoc.Root.Element ("bombEnergy").Value;
			rainbowEnergy = xmlDoc.Root.Element ("rainbowEnergy").Value;
			combEnergy = xmlDoc.Root.Element ("combEnergy").Value;
			if (xmlDoc.Root.Element ("MatchProbForEdgeBlocks") != null) {
				MatchProbForEdgeBlocks = xmlDoc.Root.Element ("MatchProbForEdgeBlocks").Value;
			}
			if (xmlDoc.Root.Element ("MatchProbForEdgeBlocksRandom") != null) {
				MatchProbForEdgeBlocksRandom = bool.Parse( xmlDoc.Root.Element ("MatchProbForEdgeBlocksRandom").Value);
			}
		}
		XElement energyCondition = xmlDoc.Root.Element ("onfireCondition");
		if (energyCondition != null) {
			// A value of "1" selects onFireOne, and any other value selects onFireTwo.
			// totalMatchForOnFire is then required, and an empty value leaves the field unchanged.
			if (energyCondition.Value.Equals ("1")) {
				onFireOne = true;
			} else {
				onFireTwo = true;
			}
			string multyMatchCountForOnFireCondition2 = xmlDoc.Root.Element ("totalMatchForOnFire").Value;
			if (multyMatchCountForOnFireCondition2!=null && multyMatchCountForOnFireCondition2 !=string.Empty) {
				totalMatchForOnFire = xmlDoc.Root.Element ("totalMatchForOnFire").Value;
			}
		}
	
		// Both flags can be set by FromTop ids and, later, by candy tags on the grid. After the
		// candy loop they decide whether the MultiMatch and ColorBlast counts are read.
		bool surPrisePowerFromTop = false;
		bool ColorBlastFromTop = false;
		XElement topSecColors = xmlDoc.Root.Element ("FromTop");
		if (topSecColors != null) {
			fromTop = true;
			// Each FromTop id sets its top flag, and Counts and Interval are aligned with the ids
			// by position.
			string[] TopColorsList = topSecColors.Element ("No").Value.Split (',');
			foreach (string s in TopColorsList) {
				top [int.Parse (s)] = true;
			
				// Clamp returns the value unchanged only when it lies inside the range, so the
				// equality is a range test. For example, 20 clamps to 20 and counts as 19–25,
				// while 30 clamps to 25 and fails.
				if (int.Parse (s) == Mathf.Clamp (int.Parse (s),19,25)) {
					surPrisePowerFromTop = true;
				} else if (int.Parse (s) == Mathf.Clamp (int.Parse (s),12,18)) {
					ColorBlastFromTop = true;
				}
			}
			string[] TopColorCountList = xmlDoc.Root.Element ("FromTop").Element ("Counts").Value.Split (',');
			for (int i = 0; i < TopColorsList.Length; i++) {
				topCount [int.Parse (TopColorsList [i])] = TopColorCountList [i];
			}
			string[] TopColorIntervalList = xmlDoc.Root.Element ("FromTop").Element ("Interval").Value.Split (',');
			for (int i = 0; i < TopColorsList.Length; i++) {
				topInterval [int.Parse (TopColorsList [i])] = TopColorIntervalList [i];			
			}
			XElement TopColorCounterList = xmlDoc.Root.Element ("FromTop").Element ("Counter");
			if (TopColorCounterList != null) {
				string[] TopColorCounterCountList = TopColorCounterList.Value.Split (',');
				int counter = 0;
				foreach (string s in TopColorsList) {
					// && binds tighter than ||, so the test accepts ids 12–25, 52, 54–64 or 1.
					// Counter values are used in order, and only by qualifying ids. For ids
					// "3,14,52" with Counter "5,7", id 14 gets "5" and id 52 gets "7". A shorter
					// Counter list leaves later ids unset.
					if (int.Parse (s) >= 12 && int.Parse (s) < 26 || int.Parse (s) == 52 || (int.Parse (s) >= 54 && int.Parse (s) < 65) || int.Parse (s) == 1) {
						if (TopColorCounterCountList.Length > counter) {
							topCounter [int.Parse (s)] = TopColorCounterCountList [counter];
						}
						counter++;
					}
				}
			}
		}
		// The per-board color tables are rebuilt for 9 boards by 8 colors before the XML fills
		// them. Every color starts off, with a probability of "-1".
		ColorToDisplay_new.Clear ();
		ColorToDisplayProb_new.Clear ();
		for (int j = 0; j < 9; j++) {
			ColorToDisplay_new.Add(new List<bool>{ false ,false, false, false, false, false, false, false});
			ColorToDisplayProb_new.Add(new List<string>{ "-1" ,"-1", "-1", "-1", "-1", "-1", "-1", "-1"});
		}
		XElement colorDisplay = xmlDoc.Root.Element ("ColorToDisplay");
		if (colorDisplay != null) {
			specifyColorToDisplay = true;
			var colorNo = colorDisplay.Elements ("ColorNo").ToList();
			var colorProb =  colorDisplay.Elements ("ColorProb").ToList();

			// A single ColorNo with no board attribute is the single-board form. It fills the
			// ColorToDisplay arrays and mirrors them into board 0 of the per-board tables.
			if (colorNo.Count == 1 && colorNo[0].Attribute("board") == null ) {
				string[] ColorDisplayList = colorDisplay.Element ("ColorNo").Value.Split (',');
				string[] ColorDisplayProbList = colorDisplay.Element ("ColorProb").Value.Split (',');
				for (int i = 0; i < ColorDisplayList.Length; i++) {
					ColorToDisplay [int.Parse (ColorDisplayList [i])] = true;
					ColorToDisplayProb [int.Parse (ColorDisplayList [i])] = ColorDisplayProbList [i];	

					ColorToDisplay_new[0] [int.Parse (ColorDisplayList [i])] = ColorToDisplay [int.Parse (ColorDisplayList [i])];
					ColorToDisplayProb_new[0] [int.Parse (ColorDisplayList [i])] = ColorToDisplayProb [int.Parse (ColorDisplayList [i])];
				}
			} else {
				// Each board number from 1 to MultiBoardValue is compared as text with the board
				// attribute, so board 2 finds board="2" and fills index 1. A board missing either
				// element keeps its defaults. Every ColorNo and ColorProb element needs a board
				// attribute here, or the lookup throws.
				int board = 1;
				while(board <= MultiBoardValue )
				{
					var data = colorNo.Find(o =>o.Attribute("board").Value==board+"");
					var dataProb = colorProb.Find(o =>o.Attribute("board").Value==board+"");
					if (data != null && dataProb != null) {
						string[] ColorDisplayList = data.Value.Split (',');
						string[] ColorDisplayProbList = dataProb.Value.Split (',');
						for (int i = 0; i < ColorDisplayList.Length; i++) {							
							ColorToDisplay_new [board -1][int.Parse (ColorDisplayList [i])] = true;
							ColorToDisplayProb_new [board -1][int.Parse (ColorDisplayList [i])] = ColorDisplayProbList [i];	
						}
					}
					board++;
				}
			}
		}
		XElement colorDisplayForBoss = xmlDoc.Root.Element ("ColorToDisplayForBoss");
		if (colorDisplayForBoss != null) {
			// Boss color ids index ColorToDisplayForBoss, and their probabilities are aligned by
			// position.
			BossAttackIceCreamHealth = true;
			string[] ColorDisplayList = colorDisplayForBoss.Element ("ColorNoForBoss").Value.Split (',');
			string[] ColorDisplayProbList = colorDisplayForBoss.Element ("ColorProbForBoss").Value.Split (',');
			for (int i = 0; i < ColorDisplayList.Length; i++) {
				ColorToDisplayForBoss [int.Parse (ColorDisplayList [i])] = true;
				ColorToDisplayProbForBoss [int.Parse (ColorDisplayList [i])] = ColorDisplayProbList [i];		
			}
		}
		// Star holds three comma values, read in order into star1, star2 and star3. Fewer than
		// three values throws.
		string[] Star = xmlDoc.Root.Element ("Star").Value.Split (',');
		star1 = Star [0];
		star2 = Star [1];
		star3 = Star [2];


		XElement MODE = xmlDoc.Root.Element ("Mode");
		// Only "Moves" mode sets modeText and reads NoOfMoves; any other mode leaves both fields
		// as they were.
		if (MODE.Value.Equals ("Moves")) {
			modeText = "No of Moves : ";
			moveORtime = xmlDoc.Root.Element ("NoOfMoves").Value;
		}
		if (xmlDoc.Root.Element ("IdealRemainingMoves") != null) {
			IdealRemainingMoves = xmlDoc.Root.Element ("IdealRemainingMoves").Value;
		}

		// GoalPath holds one path per board separated by '|', and each path is a ';' list of
		// "row_col" cells. For example, "0_1;0_2|9_4" gives two paths. The paths are appended to
		// Goalpath without clearing it here.
		XElement GPath = xmlDoc.Root.Element ("GoalPath");
		if (GPath != null) {
			GPath.Value.Split ('|').ToList ().ForEach (o => {
				Goalpath.Add (o.Split (';').ToList ());
			});
		}

		XElement multiGoalEnable = xmlDoc.Root.Element ("MultiGoalEnable");
		if (multiGoalEnable != null) {
			// A MultiGoalEnable value that is not a valid bool leaves the field false.
			MultiGoalEnable = false;
			bool.TryParse (xmlDoc.Root.Element ("MultiGoalEnable").Value, out MultiGoalEnable);
		}

		// goalPathIndex advances at rows 9, 18 and so on, so row 9 and the rows after it use the
		// second board's path.
		int row = -1, goalPathIndex = 0;
		foreach (XElement candy1 in blocks) {
			row++;
			string[] Row = candy1.Value.Split (',');
			if (row > 8 && row % 9 == 0) {
				goalPathIndex++;
			}

			int col = -1;
			foreach (string s in Row) {

				// Palette children use two-digit ids: tag "7" looks up Z_07 and "12" looks up
				// Z_12. An id with no palette child throws on .gameObject.
				string blocktag = (int.Parse (s) < 10) ? "Z_0" + s : "Z_" + s;	
				GameObject obj = obstacle.transform.Find (blocktag).gameObject;
				int blockID = obj.transform.Find ("Sprite").GetComponent <tk2dSprite> ().spriteId;
				col++;
				Block = (GameObject)Instantiate (Resources.Load ("Prefabs/Block_Editor"));
				// Each block is placed at the running cursor, which then moves 0.7 to the right.
				// At the end of a row X returns to -7 and Y drops by 0.7.
				Block.transform.position = new Vector3 (BlockPosition_X, BlockPosition_Y, 0);
				Block.name = "Block_" + row.ToString () + "_" + col.ToString ();
				Block.transform.SetParent (BlockContainer.transform);

				// The tag holds the raw tile id as text. Later steps compare it, such as "0" for
				// the blank check and "47", which makes the block fully transparent.
				Block.tag = s;
			
				// Only the sprite collection of the first block created is stored; later blocks
				// leave baseCollection as it is.
				if (baseCollection == null) {
					baseCollection = Block.GetComponent<tk2dSprite> ().Collection;
				
				}

				BlockPosition_X += 0.7f;
				if (Block.tag == "47") {
					Block.GetComponent<tk2dSprite> ().color = new Color (0, 0, 0, 0);
				}
				Block.GetComponent <tk2dSprite> ().spriteId = blockID;
				//Handling sticks in a block set > 0
				if (stickBlock1RowId != null && stickBlock1RowId.Count > 0) {
					List<int> stickIndexes = new List<int> ();
					int count = 0;
					foreach (string stickRow in stickBlock1RowId) {
						if (int.Parse (stickRow) == row) {
							stickIndexes.Add (count);
						}
						count++;
					}
					if (stickIndexes != null && stickIndexes.Count > 0) {						
						foreach (int stickIndex in stickIndexes) {
							if (stickIndex != -1 ) {
								if (int.Parse (stickBlock1ColId [stickIndex]) == col ) {								
									if (int.Parse (stickBlock2RowId [stickIndex]) > int.Parse (stickBlock1RowId [stickIndex])) {
										Block.transform.Find ("stickH").gameObject.SetActive (true);
										if (isStickBreakable [stickIndex]) {
											if (stickBreakCount [stickIndex] == "1") {
												Block.transform.Find ("stickH").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable1");
											} else if (stickBreakCount [stickIndex] == "2") {
												Block.transform.Find ("stickH").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable2");
											} else {
												Block.transform.Find ("stickH").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable");
											}
										} else {
											Block.transform.Find ("stickH").GetComponent<tk2dSprite> ().SetSprite ("stick");
										}

									} else if (int.Parse (stickBlock2ColId [stickIndex]) > int.Parse (stickBlock1ColId [stickIndex])) {
										Block.transform.Find ("stickV").gameObject.SetActive (true);
										if (isStickBreakable [stickIndex]) {
											if (stickBreakCount [stickIndex] == "1") {
												Block.transform.Find ("stickV").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable1");
											} else if (stickBreakCount [stickIndex] == "2") {
												Block.transform.Find ("stickV").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable2");
											} else {
												Block.transform.Find ("stickV").GetComponent<tk2dSprite> ().SetSprite ("stickBreakable");
											}
										} else {
											Block.transform.Find ("stickV").GetComponent<tk2dSprite> ().SetSprite ("stick");
										}
									}
								}
							}
						}
					}
				}

	
				// When the current board has a goal path, the goalPath child is shown if this
				// block's absolute "row_col" is in it and hidden otherwise. Blocks on boards
				// without a path keep the prefab's state.
				if (Goalpath != null && Goalpath.Count >= goalPathIndex + 1 &&  Goalpath[goalPathIndex] != null && Goalpath [goalPathIndex].Count > 0) {
					int goalPathIndexValue = Goalpath [goalPathIndex].FindIndex (o => o.Split('_')[0] == row.ToString () && o.Split('_')[1] == col.ToString());
					if (goalPathIndexValue != -1) {
						Block.transform.Find ("goalPath").gameObject.SetActive (true);
					} else {
						Block.transform.Find ("goalPath").gameObject.SetActive (false);
					}
				}
			}
			BlockPosition_X = -7;
			BlockPosition_Y -= 0.7f;
		}

		// The cursor returns to the top-left so each candy sits at the same x and y as its block,
		// with z set to -1 instead of 0.
		BlockPosition_X = -7;
		BlockPosition_Y = 1.2f;

	
		row = -1;
		foreach (XElement candy1 in candies) {
			row++;
			string[] Row = candy1.Value.Split (',');
			int col = -1;
			foreach (string s in Row) {

				string candytag = (int.Parse (s) < 10) ? "Z_0" + s : "Z_" + s;
				GameObject obj = candy.transform.Find (candytag).gameObject;
				int candyID = obj.transform.Find ("Sprite").GetComponent <tk2dSprite> ().spriteId;
				col++;
				Candy = (GameObject)Instantiate (Resources.Load ("Prefabs/Candy_Editor"));
				Candy.transform.position = new Vector3 (BlockPosition_X, BlockPosition_Y, -1);
				Candy.name = "Candy_" + row.ToString () + "_" + col.ToString ();
				Candy.transform.SetParent (CandyContainer.transform);
		
				Candy.tag = s;
			
				BlockPosition_X += 0.7f;
				// Any non-zero candy is made opaque white, and tag "0" keeps the prefab's color.
				if (Candy.tag != "0") {
					Candy.GetComponent<tk2dSprite> ().color = new Color (1f, 1f, 1f, 1f);
				}
				// Candy ids 21–27 placed on the grid set the color-blast flag and 28–34 set the
				// surprise-power flag. These are the same flags FromTop sets, but with different
				// id ranges.
				if (Candy.tag == "21") {						
					ColorBlastFromTop = true;
				} else if (Candy.tag == "22") {						
					ColorBlastFromTop = true;
				} else if (Candy.tag == "23") {						
					ColorBlastFromTop = true;
				} else if (Candy.tag == "24") {						
					ColorBlastFromTop = true;
				} else if (Candy.tag == "25") {						
					ColorBlastFromTop = true;
				} else if (Candy.tag == "26") {						
					ColorBlastFromTop = true;
				} else if (Candy.tag == "27") {						
					ColorBlastFromTop = true;
				} else if (Candy.tag == "28") {						
					surPrisePowerFromTop = true;
				} else if (Candy.tag == "29") {						
					surPrisePowerFromTop = true;
				} else if (Candy.tag == "30") {						
					surPrisePowerFromTop = true;
				} else if (Candy.tag == "31") {						
					surPrisePowerFromTop = true;
				} else if (Candy.tag == "32") {						
					surPrisePowerFromTop = true;
				} else if (Candy.tag == "33") {						
					surPrisePowerFromTop = true;
				} else if (Candy.tag == "34"){						
					surPrisePowerFromTop = true;
				}
				Candy.GetComponent <tk2dSprite> ().spriteId = candyID;

			}
			BlockPosition_X = -7;
			BlockPosition_Y -= 0.7f;
		}
		BlockPosition_X = -7;
		BlockPosition_Y = 1.2f;
		// MultiMatch is required when either source set surPrisePowerFromTop.
		if (surPrisePowerFromTop) {
			surprisePowerCount = xmlDoc.Root.Element ("MultiMatch").Value;
		}

		//Adding Moving Object From Top
		XElement topMovingObjectXml = xmlDoc.Root.Element ("topMovingObj");
		// topMovingObj lists columns 0 to 6, and Counter and Interval are aligned by position and
		// both required. An id outside 0–6 is skipped. AddMove is optional and fills only the
		// positions its list reaches.
		if (topMovingObjectXml != null) {

			MovingObjFromTop = true;
			XElement movingObjCounterXml = xmlDoc.Root.Element ("topMovingObjCounter");
			XElement movingObjIntervalXml = xmlDoc.Root.Element ("topMovingObjInterval");
			XElement movingObjAddMoveXml = xmlDoc.Root.Element ("topMovingObjAddMove");

			string[] movingObjCol = topMovingObjectXml.Value.Split (',');
			string[] movingObjCounter = movingObjCounterXml.Value.Split (',');
			string[] movingObjInterval = movingObjIntervalXml.Value.Split (',');
			List<string> movingObjAddMove = new List<string> ();
			if (movingObjAddMoveXml != null) {
				movingObjAddMove = movingObjAddMoveXml.Value.Split (',').ToList();
			}
			for (int i = 0; i < movingObjCol.Count (); i++) {
			
				if (movingObjCol [i] == "0") {
					topMovingObj [0] = true;
					topMovingObjCount [0] = movingObjCounter [i];
					topMovingObjInterval [0] = movingObjInterval [i];
					if(movingObjAddMove.Count() > i) {topMovingObjAddMove [0] = movingObjAddMove [i];}
				} else if (movingObjCol [i] == "1") {
					topMovingObj [1] = true;
					topMovingObjCount [1] = movingObjCounter [i];
					topMovingObjInterval [1] = movingObjInterval [i];
					if(movingObjAddMove.Count() > i) {topMovingObjAddMove [1] = movingObjAddMove [i];}
				} else if (movingObjCol [i] == "2") {
					topMovingObj [2] = true;
					topMovingObjCount [2] = movingObjCounter [i];
					topMovingObjInterval [2] = movingObjInterval [i];
					if(movingObjAddMove.Count() > i) {topMovingObjAddMove [2] = movingObjAddMove [i];}
				} else if (movingObjCol [i] == "3") {
					topMovingObj [3] = true;
					topMovingObjCount [3] = movingObjCounter [i];
					topMovingObjInterval [3] = movingObjInterval [i];
					if(movingObjAddMove.Count() > i) {topMovingObjAddMove [3] = movingObjAddMove [i];}
				}else if (movingObjCol [i] == "4") {
					topMovingObj [4] = true;
					topMovingObjCount [4] = movingObjCounter [i];
					topMovingObjInterval [4] = movingObjInterval [i];
					if(movingObjAddMove.Count() > i) {topMovingObjAddMove [4] = movingObjAddMove [i];}
				}else if (movingObjCol [i] == "5") {
					topMovingObj [5] = true;
					topMovingObjCount [5] = movingObjCounter [i];
					topMovingObjInterval [5] = movingObjInterval [i];
					if(movingObjAddMove.Count() > i) {topMovingObjAddMove [5] = movingObjAddMove [i];}
				}else if (movingObjCol [i] == "6") {
					topMovingObj [6] = true;
					topMovingObjCount [6] = movingObjCounter [i];
					topMovingObjInterval [6] = movingObjInterval [i];
					if(movingObjAddMove.Count() > i) {topMovingObjAddMove [6] = movingObjAddMove [i];}
				} 
			}
		}
		//Adding Moving Object From Bottom
		XElement bottomMovingObjectXml = xmlDoc.Root.Element ("bottomMovingObj");
		// Follows the same layout and rules as the top moving objects, filling the bottom arrays
		// instead.
		if (bottomMovingObjectXml != null) {

			MovingObjFromBottom = true;
			XElement movingObjCounterXml = xmlDoc.Root.Element ("bottomMovingObjCounter");
			XElement movingObjIntervalXml = xmlDoc.Root.Element ("bottomMovingObjInterval");
			XElement movingObjAddMoveXml = xmlDoc.Root.Element ("bottomMovingObjAddMove");

			string[] movingObjCol = bottomMovingObjectXml.Value.Split (',');
			string[] movingObjCounter = movingObjCounterXml.Value.Split (',');
			string[] movingObjInterval = movingObjIntervalXml.Value.Split (',');
			List<string> movingObjAddMove = new List<string> ();
			if (movingObjAddMoveXml != null) {
				movingObjAddMove = movingObjAddMoveXml.Value.Split (',').ToList();
			}
			for (int i = 0; i < movingObjCol.Count (); i++) {

				if (movingObjCol [i] == "0") {
					bottomMovingObj [0] = true;
					bottomMovingObjCount [0] = movingObjCounter [i];
					bottomMovingObjInterval [0] = movingObjInterval [i];
					if(movingObjAddMove.Count() > i) {bottomMovingObjAddMove [0] = movingObjAddMove [i];}
				} else if (movingObjCol [i] == "1") {
					bottomMovingObj [1] = true;
					bottomMovingObjCount [1] = movingObjCounter [i];
					bottomMovingObjInterval [1] = movingObjInterval [i];
					if(movingObjAddMove.Count() > i) {bottomMovingObjAddMove [1] = movingObjAddMove [i];}
				} else if (movingObjCol [i] == "2") {
					bottomMovingObj [2] = true;
					bottomMovingObjCount [2] = movingObjCounter [i];
					bottomMovingObjInterval [2] = movingObjInterval [i];
					if(movingObjAddMove.Count() > i) {bottomMovingObjAddMove [2] = movingObjAddMove [i];}
				} else if (movingObjCol [i] == "3") {
					bottomMovingObj [3] = true;
					bottomMovingObjCount [3] = movingObjCounter [i];
					bottomMovingObjInterval [3] = movingObjInterval [i];
					if(movingObjAddMove.Count() > i) {bottomMovingObjAddMove [3] = movingObjAddMove [i];}
				}else if (movingObjCol [i] == "4") {
					bottomMovingObj [4] = true;
					bottomMovingObjCount [4] = movingObjCounter [i];
					bottomMovingObjInterval [4] = movingObjInterval [i];
					if(movingObjAddMove.Count() > i) {bottomMovingObjAddMove [4] = movingObjAddMove [i];}
				}else if (movingObjCol [i] == "5") {
					bottomMovingObj [5] = true;
					bottomMovingObjCount [5] = movingObjCounter [i];
					bottomMovingObjInterval [5] = movingObjInterval [i];
					if(movingObjAddMove.Count() > i) {bottomMovingObjAddMove [5] = movingObjAddMove [i];}
				}else if (movingObjCol [i] == "6") {
					bottomMovingObj [6] = true;
					bottomMovingObjCount [6] = movingObjCounter [i];
					bottomMovingObjInterval [6] = movingObjInterval [i];
					if(movingObjAddMove.Count() > i) {bottomMovingObjAddMove [6] = movingObjAddMove [i];}
				} 
			}
		}

		// Each exit and entry column is the element's text, or string.Empty when the element is
		// absent or empty, so an earlier value never carries over.
		XElement movingObjTopExitColXml = xmlDoc.Root.Element ("movingObjTopExitCol");
		if (movingObjTopExitColXml != null && movingObjTopExitColXml.Value.Length > 0) {
			movingObjTopExitCol = movingObjTopExitColXml.Value;
		} else {
			movingObjTopExitCol = string.Empty;
		}
		XElement movingObjBottomExitColXml = xmlDoc.Root.Element ("movingObjBottomExitCol");
		if (movingObjBottomExitColXml != null && movingObjBottomExitColXml.Value.Length > 0) {
			movingObjBottomExitCol = movingObjBottomExitColXml.Value;
		} else {
			movingObjBottomExitCol = string.Empty;
		}
		XElement movingObjTopEntryColXml = xmlDoc.Root.Element ("movingObjTopEntryCol");
		if (movingObjTopEntryColXml != null && movingObjTopEntryColXml.Value.Length > 0) {
			movingObjTopEntryCol = movingObjTopEntryColXml.Value;
		} else {
			movingObjTopEntryCol = string.Empty;
		}
		XElement movingObjBottomEntryColXml = xmlDoc.Root.Element ("movingObjBottomEntryCol");
		if (movingObjBottomEntryColXml != null && movingObjBottomEntryColXml.Value.Length > 0) {
			movingObjBottomEntryCol = movingObjBottomEntryColXml.Value;
		} else {
			movingObjBottomEntryCol = string.Empty;
		}

		XElement onBoardReverseIdsXml = xmlDoc.Root.Element ("onBoardReverseIds");
		// onBoardReverseIds is kept as raw text and also turns on onBoardReverse.
		if (onBoardReverseIdsXml != null) {
			onBoardReverse = true;
			onBoardReverseIds = onBoardReverseIdsXml.Value;
		}

		XElement powerListXml = xmlDoc.Root.Element ("SurprisePowerList");
		// Power ids map to fixed slots: 1–4 go to slots 0–3, 37 to slot 4 and 38 to slot 5; other
		// ids are skipped. SurprisePowerProb is required and aligned with the ids by position.
		if (powerListXml != null) {
			XElement powerProbXml = xmlDoc.Root.Element ("SurprisePowerProb");

			string[] powerListImg = powerListXml.Value.Split (',');
			string[] powerProbCount = powerProbXml.Value.Split (',');
			for (int i = 0; i < powerListImg.Count (); i++) {
				if (powerListImg [i] == "1") {
					powerList [0] = true;
					powerProb [0] = powerProbCount [i];
				} else if (powerListImg [i] == "2") {
					powerList [1] = true;
					powerProb [1] = powerProbCount [i];
				} else if (powerListImg [i] == "3") {
					powerList [2] = true;
					powerProb [2] = powerProbCount [i];
				} else if (powerListImg [i] == "4") {
					powerList [3] = true;
					powerProb [3] = powerProbCount [i];
				} else if (powerListImg [i] == "37") {
					powerList [4] = true;
					powerProb [4] = powerProbCount [i];
				} else if (powerListImg [i] == "38") {
					powerList [5] = true;
					powerProb [5] = powerProbCount [i];
				}
			}
		}
		XElement bossAttackListXml = xmlDoc.Root.Element ("bossAttacksList");
		// The attack list goes to the first enabled boss, checked in the order boss1, boss2,
		// boss3. If no boss is enabled, the list is parsed but not stored.
		if (bossAttackListXml != null) {
			BossAttackProb = true;
			XElement bossAttackListProbXml = xmlDoc.Root.Element ("bossAttacksListProb");

			string[] bossAttackList = bossAttackListXml.Value.Split (',');
			string[] bossAttackListProb = bossAttackListProbXml.Value.Split (',');
			if (boss1) {
				for (int i = 0; i < bossAttackList.Count (); i++) {
					boss1AttacksList [int.Parse (bossAttackList [i])] = true;
					boss1AttacksListProb [int.Parse (bossAttackList [i])] = bossAttackListProb [i];
				}
			} else if (boss2) {
				for (int i = 0; i < bossAttackList.Count (); i++) {
					boss2AttacksList [int.Parse (bossAttackList [i])] = true;
					boss2AttacksListProb [int.Parse (bossAttackList [i])] = bossAttackListProb [i];
				}
			} else if (boss3) {
				for (int i = 0; i < bossAttackList.Count (); i++) {
					boss3AttacksList [int.Parse (bossAttackList [i])] = true;
					boss3AttacksListProb [int.Parse (bossAttackList [i])] = bossAttackListProb [i];
				}
			}
		}

		// ColorBlast is required when either the FromTop ids or the candy tags set
		// ColorBlastFromTop.
		if (ColorBlastFromTop) {
			colorBlastCount = xmlDoc.Root.Element ("ColorBlast").Value;
		}

		// Mold candy ids are ';' lists copied by position into the mold arrays; a list longer than
		// its target throws.
		XElement mold3CandyIdXml = xmlDoc.Root.Element ("mold3CandyId");
		if (mold3CandyIdXml != null) {			
			string[] mold3CandyIdList = mold3CandyIdXml.Value.Split (';');
			for (int i = 0; i < mold3CandyIdList.Count (); i++) {
				mold3CandyId [i] = mold3CandyIdList [i];
			}
		}
		XElement mold4CandyIdXml = xmlDoc.Root.Element ("mold4CandyId");
		if (mold4CandyIdXml != null) {			
			string[] mold4CandyIdList = mold4CandyIdXml.Value.Split (';');
			for (int i = 0; i < mold4CandyIdList.Count (); i++) {
				mold4CandyId [i] = mold4CandyIdList [i];
			}
		}
		XElement mold5CandyIdXml = xmlDoc.Root.Element ("mold5CandyId");
		if (mold5CandyIdXml != null) {			
			string[] mold5CandyIdList = mold5CandyIdXml.Value.Split (';');
			for (int i = 0; i < mold5CandyIdList.Count (); i++) {
				mold5CandyId [i] = mold5CandyIdList [i];
			}
		}
		XElement mold6CandyIdXml = xmlDoc.Root.Element ("mold6CandyId");
		if (mold6CandyIdXml != null) {			
			string[] mold6CandyIdList = mold6CandyIdXml.Value.Split (';');
			for (int i = 0; i < mold6CandyIdList.Count (); i++) {
				mold6CandyId [i] = mold6CandyIdList [i];
			}
		}

		BlockPosition_X = -7;
		BlockPosition_Y = 1.2f;

		// The added counters start at the loaded size, and the blank counters stay 0 unless the
		// multi-board scan below counts trailing blanks.
		CurrentAddedColumn = int.Parse (NoOfColumns);
		CurrentAddedRow  = int.Parse (NoOfRows);
		CurrentAddedSpaceColumn = 0;
		CurrentAddedSpaceRow = 0;

		// The scan covers the 9 rows of the displayed board: board 1 is rows 0–8 and board 2 is
		// rows 9–17.
		int fromRow = (CurrentDisplayBoard * 9) - 9;
		int toRow = fromRow + int.Parse (NoOfRows);

		// Rows are scanned upward from the bottom of the board and counted while every block tag
		// is "0", stopping at the first row with content. Columns are scanned from the right in
		// the same way. For example, a board whose last two rows and last column are blank gives 2
		// and 1.
		if (MultiBoardValue > 1 ) {
			toRow = fromRow + 9;
			//counting trailing rows which have all blank value
			for (int i = toRow - 1; i >= fromRow; i--) {
				bool status = true;
				for (int j = 0; j < int.Parse (NoOfColumns); j++) {
					if (BlockContainer.transform.Find ("Block_" + i.ToString () + "_" + j).tag != "0") {
						status = false;
						break;
					}
				}
				if (status) {
					CurrentAddedSpaceRow++;
				} else {
					break;
				}
			}

			//counting trailing columns which have all blank value
			for (int j = int.Parse (NoOfColumns) - 1; j >= 0; j--) {
				bool status = true;
				for (int i = fromRow; i < toRow; i++) {
					if (BlockContainer.transform.Find ("Block_" + i.ToString () + "_" + j).tag != "0") {
						status = false;
						break;
					}
				}
				if (status) {
					CurrentAddedSpaceColumn++;
				} else {
					break;
				}
			}
		}

		//To set Jam Blocks
		XElement JamBlocksCol = xmlDoc.Root.Element ("JamBlocks");
		// Each ';' entry is a "row_col" suffix, and the Block_Jam renderer of that block is
		// enabled. An entry that names no block throws.
		if (JamBlocksCol != null) {
			JamBlocks = JamBlocksCol.Value.Split (';').ToList ();

			row = 0;
			while (JamBlocks.Count > row) {
				BlockContainer.transform.Find ("Block_" + JamBlocks [row]).Find ("Block_Jam").GetComponent<Renderer> ().enabled = true;
				row++;
			}
		}

		//To set Edge Blocks
		XElement EdgeBlocksCol = xmlDoc.Root.Element ("EdgeBlocks");
		// Edge markers are labelled with their 1-based position in the list, so the first entry
		// shows "1". Entries that name no block are skipped but still advance the count.
		if (EdgeBlocksCol != null) {
			EdgeBlocks = EdgeBlocksCol.Value.Split (';').ToList ();

			row = 0;
			while (EdgeBlocks.Count > row) {
				if (BlockContainer.transform.Find ("Block_" + EdgeBlocks [row]) != null) {
					BlockContainer.transform.Find ("Block_" + EdgeBlocks [row]).Find ("Edge").GetComponent<Renderer> ().enabled = true;
					BlockContainer.transform.Find ("Block_" + EdgeBlocks [row]).Find ("Edge/txt_Edge").GetComponent<Renderer> ().enabled = true;
					BlockContainer.transform.Find ("Block_" + EdgeBlocks [row]).Find ("Edge/txt_Edge").GetComponent<TextMesh> ().text = (row + 1) + "";
				}
				row++;
			}
		}
	}
}
