/*
 * Turns a level's xml into a playable board. ReadLevel loads the document, taking it from
 * GetLevelXML or, when that returns null, building it from the player's saved LevelData. It reads
 * colors and targets and fills each board's candy pool. It then creates one block per grid cell,
 * places candies, and reads sticks, goal paths, princess areas and objective counts before filling
 * the objective panel. The order matters: colors must exist before the pools are made, and blocks
 * before anything that looks cells up by row_column name in gp._BlockList. State is shared through
 * the GamePlay, GameProcess and GamePlayUI singletons and this reader's own lists, which
 * ClearReaderData resets at the start of each read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

//Builds the board of a level from its xml (the format GameEditor reads and writes)
public partial class LevelReader : MonoBehaviour
{
	/// <summary>
	/// Block types that carry jelly: a type in the double list counts 2 toward the jelly total in
	/// CountBlockObjectives and a single one counts 1. SetBlockSprites also picks the jelly
	/// background from these lists, which share no type.
	/// </summary>
	static readonly List<int> singleJellyBlocks = new List<int>() { 4, 7, 10, 13, 19, 22, 25, 28, 31, 37, 40, 43, 45, 92 };
	static readonly List<int> doubleJellyBlocks = new List<int>() { 3, 6, 9, 12, 18, 21, 24, 27, 30, 36, 39, 42, 44, 93 };
	/// <summary>
	/// Block types by stone layers: CountBlockObjectives counts stone1 as 1 up to stone4 as 4. Some
	/// types are also in a jelly list, so one cell can add to both totals, e.g. type 12 adds 2
	/// jelly and 1 stone.
	/// </summary>
	static readonly List<int> stone1Blocks = new List<int>() { 12, 13, 14, 30, 31, 32 };
	static readonly List<int> stone2Blocks = new List<int>() { 9, 10, 11, 27, 28, 29 };
	static readonly List<int> stone3Blocks = new List<int>() { 6, 7, 8, 24, 25, 26 };
	static readonly List<int> stone4Blocks = new List<int>() { 3, 4, 5, 21, 22, 23 };

	/// <summary>
	/// level is used only for the fallback LevelData, the entry call and the level-number label;
	/// the layout itself comes from the xml, which must have Block and Candy elements and at least
	/// one BlockTag row.
	/// </summary>
	public void ReadLevel(int level)
	{
		GamePlay gp = GamePlay.instance;
		GameProcess proc = GameProcess.instance;
		GamePlayUI ui = GamePlayUI.instance;

		ClearReaderData();
		XDocument xDoc = GetLevelXML();
		if (xDoc == null)
		{
			// With no xml supplied, the document is built from the profile's saved data for this
			// level, or from an empty LevelData carrying only the level number.
			LevelData data = UserProfile.instance.GetLevelData(level, false);
			if (data == null)
			{
				data = new LevelData();
				data.LevelNo = level;
			}
			xDoc = GetLevelXdoc(level, data);
		}
		FlurryEntry(level);
		XElement root = xDoc.Root;

		List<XElement> blockRows = root.Element("Block").Elements("BlockTag").ToList();
		List<XElement> candyRows = root.Element("Candy").Elements("CandyTag").ToList();
		int totalRows = blockRows.Count;
		// The column count comes from the first row only; BuildBlocks pads shorter rows with type
		// 0, and ReadCandies ignores extra candy columns.
		int totalCols = blockRows[0].Value.Split(',').Length;

		CheckQuestMode = root.Element("QuestMode") != null;
		// The board count is clamped to 1..9, which matches the nine garbage lists GeneratePool
		// can pick from; an unreadable value gives 1.
		ui.TotalBoard = root.Element("TotalScreens") != null ? Mathf.Clamp(root.Element("TotalScreens").Value.TryParseInt(1), 1, 9) : 1;
		ui.CurrentBoard = 1;
		lastBoardValue = ui.TotalBoard;
		CurrentBoard = 1;
		gp.TotalColumnCount = totalCols;
		// With several boards, each board is 9 rows tall, so the height used for centring and pool
		// size is 9, not the xml's total; e.g. 3 boards in 27 rows still give TotalRowCount 9.
		// Quest mode keeps all rows as one tall board.
		gp.TotalRowCount = (ui.TotalBoard > 1 && !CheckQuestMode) ? 9 : totalRows;

		ReadColors(root, ui.TotalBoard);
		ReadTargets(root, gp, ui);

		//Each further board is a copy of the first, shown in its place when the one before is cleared
		int boards = CheckQuestMode ? 1 : ui.TotalBoard;
		proc.GarbaseRootNo = 0;
		// Board b > 1 gets its own copy of gameBoard named Board_b, which BuildBlocks finds by
		// that name. Each board's pool holds rows times columns plus two extra rows; e.g. 9 rows
		// by 8 columns give 72 + 16 = 88.
		for (int b = 1; b <= boards; b++)
		{
			if (b > 1)
			{
				GameObject copy = Instantiate(proc.gameBoard);
				copy.name = "Board_" + b;
				copy.transform.SetParent(proc.transform, false);
			}
			GeneratePool(gp.TotalRowCount * totalCols + totalCols * 2, b);
		}

		// Board 1 is centred before any block is placed, so the first point exists. In quest mode
		// this also sets the boundaries used for the ghost at the end.
		SetFirstPoint(blockRows, gp, proc, 1);
		BuildBlocks(blockRows, gp, proc, ui, boards);
		ReadCandies(candyRows, totalCols);
		RandomCandyCheck();
		// With several boards, board 1's garbage list is rebuilt from whatever is under
		// gameBoard's _GarbaseRoot at this point.
		if (boards > 1)
		{
			proc._GarbaseRoot = proc.gameBoard.transform.Find("_GarbaseRoot");
			gp._GarbageList.Clear();
			gp._GarbageList.AddRange(proc._GarbaseRoot.Cast<Transform>().Select(t => t.gameObject));
		}
		BuildCandies(candyRows, gp, proc);

		ReadSticks(root, gp, proc);
		ReadBoardLists(root, gp);
		ReadPrincess(root, gp, proc);
		CountBlockObjectives(root, gp);
		SetObjectiveUI(gp, ui);

		// Arrows are shown only when ReadBoardLists found a path of two or more blocks.
		// ReadBoardLists leaves one empty block list per path, and the loop reads what
		// GenerateGoalPathobj leaves in them.
		if (gp.ReachGoalEnabled)
		{
			GenerateGoalPathobj();
			foreach (List<BlockManager> path in gp.NewGoalPathBlockList)
			{
				foreach (BlockManager b in path)
				{
					Transform arrow = b._Block.Find("goalpath");
					if (arrow != null)
					{
						arrow.gameObject.SetActive(true);
						goalpathSprites.Add(arrow);
					}
				}
			}
			ui.goalpathSprites = goalpathSprites;
		}

		Transform levelNo = ui.TopPanel != null ? ui.TopPanel.transform.Find("txt-LevelNo") : null;
		if (levelNo != null && levelNo.GetComponent<Text>() != null)
		{
			LevelNoText = levelNo.GetComponent<Text>();
			LevelNoText.text = level.ToString();
		}
		proc.gameBoard.SetActive(true);
		// LowerBoundry is set by CountTrailingSpace only in quest mode and is one past the last
		// used row; e.g. 12 rows with 2 empty at the bottom give LowerBoundry 10, so the ghost
		// starts on row 9.
		if (CheckQuestMode)
		{
			//The ghost starts at the middle of the bottom row and climbs to the top
			gp.GenerateGhostCandy(gp._BlockList[gp.TakeBoundry.LowerBoundry - 1][totalCols / 2]);
			ui.CallBoardIntroCage();
		}
	}

	/// <summary>
	/// Resets this reader's per-level state so a second ReadLevel on the same component starts
	/// fresh. ReadTargets and ReadCandies append to these lists rather than replacing them.
	/// </summary>
	void ClearReaderData()
	{
		candy1.Clear(); candy2.Clear(); candy3.Clear(); candy4.Clear(); candy5.Clear(); candy6.Clear(); candy7.Clear();
		sameCandy1.Clear(); sameCandy2.Clear(); sameCandy3.Clear();
		mold3CandyId.Clear(); mold4CandyId.Clear(); mold5CandyId.Clear(); mold6CandyId.Clear();
		goalpathSprites = new List<Transform>();
		PathDrawPoints = new List<Vector3>();
		index = -1;
		GarbaseRootNoflag = 1;
		CurrentAddedSpaceRowForCage = 0;
	}

	#region Colors
	/// <summary>
	/// Builds one color set per board into ColorCombButterfly and copies board 1's set into
	/// ColorComb. A board's set comes from the ColorNo element whose board attribute matches it. If
	/// none matches and the first ColorNo has no board attribute, that element serves every board.
	/// Values outside 1..7 and repeats are dropped; if nothing is left, colors 1..NoOfColors are
	/// used.
	/// </summary>
	void ReadColors(XElement root, int totalBoards)
	{
		GameProcess proc = GameProcess.instance;
		proc.ColorComb.Clear();
		proc.ColorCombProb.Clear();
		proc.ColorCombButterfly.Clear();
		int noOfColors = root.Element("NoOfColors") != null ? Mathf.Clamp(root.Element("NoOfColors").Value.TryParseInt(7), 1, 7) : 7;
		XElement colorDisplay = root.Element("ColorToDisplay");
		List<float> firstProb = new List<float>();
		for (int board = 1; board <= totalBoards; board++)
		{
			List<int> comb = new List<int>();
			List<float> prob = new List<float>();
			if (colorDisplay != null)
			{
				List<XElement> colorNo = colorDisplay.Elements("ColorNo").ToList();
				List<XElement> colorProb = colorDisplay.Elements("ColorProb").ToList();
				XElement no = colorNo.Find(o => o.Attribute("board") != null && o.Attribute("board").Value == board.ToString());
				XElement pr = colorProb.Find(o => o.Attribute("board") != null && o.Attribute("board").Value == board.ToString());
				if (no == null && colorNo.Count > 0 && colorNo[0].Attribute("board") == null)
				{
					no = colorNo[0];
					pr = colorProb.Count > 0 ? colorProb[0] : null;
				}
				if (no != null)
				{
					string[] probs = pr != null ? pr.Value.Split(',') : new string[0];
					string[] nos = no.Value.Split(',');
					for (int i = 0; i < nos.Length; i++)
					{
						int c = nos[i].Trim().TryParseInt(0);
						if (c >= 1 && c <= 7 && !comb.Contains(c))
						{
							comb.Add(c);
							// A missing or unreadable probability is stored as -1, which keeps all
							// of board 1's probabilities out of ColorCombProb below.
							prob.Add(i < probs.Length ? (float)probs[i].Trim().TryParseInt(-1) : -1f);
						}
					}
				}
			}
			if (comb.Count == 0)
			{
				for (int c = 1; c <= noOfColors; c++)
				{
					comb.Add(c);
					prob.Add(-1f);
				}
			}
			proc.ColorCombButterfly.Add(comb);
			if (board == 1)
			{
				proc.ColorComb.AddRange(comb);
				firstProb = prob;
			}
		}
		// Probabilities are used only when every color of board 1 has one. E.g. ColorNo 2,4,6 with
		// ColorProb 50,30 leaves -1 for color 6, so ColorCombProb stays empty and GeneratePool
		// splits the pool evenly.
		if (firstProb.Count > 0 && firstProb.TrueForAll(p => p >= 0))
		{
			proc.ColorCombProb.AddRange(firstProb);
		}
	}

	/// <summary>
	/// Fills one board's garbage pool with spare candies of that board's colors. board selects one
	/// of nine garbage lists, so it must be between 1 and 9.
	/// </summary>
	void GeneratePool(int poolSize, int board)
	{
		GameProcess proc = GameProcess.instance;
		GamePlay gp = GamePlay.instance;
		new[] { gp._GarbageList, gp._GarbageList2, gp._GarbageList3, gp._GarbageList4, gp._GarbageList5, gp._GarbageList6, gp._GarbageList7, gp._GarbageList8, gp._GarbageList9 }[board - 1].Clear();
		List<int> colors = board == 1 ? proc.ColorComb : proc.ColorCombButterfly[board - 1];
		for (int i = 0; i < colors.Count; i++)
		{
			// Board 1 with probabilities gets a percentage of poolSize per color; otherwise the
			// pool is split evenly, and no color ever gets fewer than 3. E.g. 88 slots and 5
			// colors give ceil(17.6) = 18 each, while a 10 percent color gets ceil(8.8) = 9.
			int count = board == 1 && proc.ColorCombProb.Count > 0
				? Math.Max(3, Mathf.CeilToInt(poolSize * proc.ColorCombProb[i] / 100f))
				: Math.Max(3, Mathf.CeilToInt(poolSize / (float)colors.Count));
			for (int j = 0; j < count; j++)
			{
				proc.GenerateGarbaseCandy(null, colors[i], Vector3.one, proc._GarbaseRoot.position, board);
			}
		}
	}
	#endregion

	#region Moves, stars, objectives
	/// <summary>
	/// Splits an element's text into ints. Entries that don't parse become 0 instead of being
	/// skipped, and a missing or blank element gives an empty list.
	/// </summary>
	static List<int> IntList(XElement e, char separator = ',')
	{
		List<int> list = new List<int>();
		if (e != null && e.Value.Trim() != string.Empty)
		{
			foreach (string s in e.Value.Split(separator))
			{
				list.Add(s.Trim().TryParseInt(0));
			}
		}
		return list;
	}

	/// <summary>
	/// Splits the same way as IntList but keeps trimmed strings, including empty ones between two
	/// separators.
	/// </summary>
	static List<string> StringList(XElement e, char separator = ',')
	{
		List<string> list = new List<string>();
		if (e != null && e.Value.Trim() != string.Empty)
		{
			list.AddRange(e.Value.Split(separator).Select(s => s.Trim()));
		}
		return list;
	}

	/// <summary>
	/// Returns the trimmed text of a child element, or an empty string when it is absent, so
	/// callers can parse or compare without a null check.
	/// </summary>
	static string Text(XElement root, string name)
	{
		return root.Element(name) != null ? root.Element(name).Value.Trim() : string.Empty;
	}

	/// <summary>
	/// Copies the level's goals and spawn rules into GamePlay and GamePlayUI. Numeric fields fall
	/// back to the default given to TryParseInt when missing or unreadable, e.g. 25 moves.
	/// </summary>
	void ReadTargets(XElement root, GamePlay gp, GamePlayUI ui)
	{
		gp.mode = root.Element("Mode") != null ? root.Element("Mode").Value.Trim() : "Moves";
		int moves = Text(root, "NoOfMoves").TryParseInt(25);
		ui.totalMoves = moves;
		ui.moveCount = moves;
		if (ui.txtMoves != null)
		{
			ui.txtMoves.text = moves.ToString();
		}
		ui.MovesLessThanIdeal = Text(root, "IdealRemainingMoves").TryParseInt(0);

		// Exactly three star thresholds are kept: missing ones become 0 and extra ones are
		// ignored.
		List<int> stars = IntList(root.Element("Star"));
		for (int i = 0; i < 3; i++)
		{
			gp.starTarget[i] = i < stars.Count ? stars[i] : 0;
		}

		string[] obj = Text(root, "Objectives").Split(',');
		// There are at least 11 flags, so the fixed indexes read here and in GetObjectiveMode
		// exist even when Objectives is short or absent. Only the text True, in any case, sets a
		// flag.
		gp.objectives = new bool[Math.Max(11, obj.Length)];
		for (int i = 0; i < obj.Length; i++)
		{
			gp.objectives[i] = obj[i].Trim().Equals("True", StringComparison.OrdinalIgnoreCase);
		}
		// A value of -1 means the level has no score target.
		gp.targetScore = gp.objectives[0] ? Text(root, "TargetScore").TryParseInt(-1) : -1;

		gp.orderNo.Clear();
		gp.orderCounts.Clear();
		if (gp.objectives[2] && root.Element("Orders") != null)
		{
			gp.orderNo.AddRange(IntList(root.Element("Orders").Element("No")));
			gp.orderCounts.AddRange(IntList(root.Element("Orders").Element("Counts")));
		}

		gp.totalIng = gp.objectives[5] ? Text(root, "Ingredient").TryParseInt(0) : 0;
		gp.ingCounter = gp.totalIng;
		gp.MultiIngredientEnable = Text(root, "MultiIngredientEnable").Equals("True", StringComparison.OrdinalIgnoreCase);

		gp.totalBoss = 0;
		gp.bossNo = 0;
		gp.bossAttackInterval = Text(root, "BossAttackInterval").TryParseInt(0);
		if (gp.objectives[8])
		{
			// The last bossN HealthCount element present wins, so a level with boss1 and boss3
			// uses boss 3, and totalBoss is never more than 1.
			for (int b = 1; b <= 3; b++)
			{
				if (root.Element("boss" + b + "HealthCount") != null)
				{
					gp.bossNo = b;
					gp.totalBoss = 1;
					gp.bossHealthCount = Text(root, "boss" + b + "HealthCount").TryParseInt(1);
				}
			}
		}
		gp.bossAttacksList = IntList(root.Element("bossAttacksList"));
		gp.bossAttacksListProb = StringList(root.Element("bossAttacksListProb")).Select(s => (float)s.TryParseInt(0)).ToList();
		XElement bossColors = root.Element("ColorToDisplayForBoss");
		gp.ColorToDisplayForBoss = bossColors != null ? IntList(bossColors.Element("ColorNoForBoss")) : new List<int>();
		gp.ColorToDisplayProbForBoss = bossColors != null ? IntList(bossColors.Element("ColorProbForBoss")) : new List<int>();

		gp.stripeHEnergystring = Text(root, "stripeHEnergy");
		gp.stripeVEnergystring = Text(root, "stripeVEnergy");
		gp.stripeLEnergystring = Text(root, "stripeLEnergy");
		gp.stripeREnergystring = Text(root, "stripeREnergy");
		gp.bombEnergystring = Text(root, "bombEnergy");
		gp.rainbowEnergystring = Text(root, "rainbowEnergy");
		gp.combEnergystring = Text(root, "combEnergy");
		gp.MultiBoardMatchProbForEdgeBlocks = Text(root, "MatchProbForEdgeBlocks");
		// Random stays on unless the element says False; an absent element counts as on.
		gp.MatchProbForEdgeBlocksRandom = !Text(root, "MatchProbForEdgeBlocksRandom").Equals("False", StringComparison.OrdinalIgnoreCase);

		gp.topNo.Clear(); gp.topCounts.Clear(); gp.topInterval.Clear(); gp.topCounterId.Clear(); gp.topCounter.Clear();
		XElement fromTop = root.Element("FromTop");
		if (fromTop != null)
		{
			gp.topNo.AddRange(IntList(fromTop.Element("No")));
			gp.topCounts.AddRange(IntList(fromTop.Element("Counts")));
			gp.topInterval.AddRange(StringList(fromTop.Element("Interval")));
			List<string> counters = StringList(fromTop.Element("Counter"));
			int counter = 0;
			// Only some ids take a counter, and they take them in order from the Counter list.
			// E.g. topNo 1,5,20 with Counter a,b gives id 1 the counter a and id 20 the counter b.
			// Once counters run out, later matching ids get none, but the index still advances.
			foreach (int no in gp.topNo)
			{
				if ((no >= 12 && no < 26) || no == 52 || (no >= 54 && no < 65) || no == 1)
				{
					if (counter < counters.Count)
					{
						gp.topCounterId.Add(no);
						gp.topCounter.Add(counters[counter]);
					}
					counter++;
				}
			}
		}
		gp.surprisePowersList = IntList(root.Element("SurprisePowerList"));
		gp.surprisePowersProb = StringList(root.Element("SurprisePowerProb")).Select(s => (float)s.TryParseInt(0)).ToList();
		gp.surprisePowerCountList = IntList(root.Element("MultiMatch"));
		gp.ColorBlastCountList = IntList(root.Element("ColorBlast"));

		// Mold ids are separated by ';' and appended to lists that ClearReaderData empties.
		mold3CandyId.AddRange(StringList(root.Element("mold3CandyId"), ';'));
		mold4CandyId.AddRange(StringList(root.Element("mold4CandyId"), ';'));
		mold5CandyId.AddRange(StringList(root.Element("mold5CandyId"), ';'));
		mold6CandyId.AddRange(StringList(root.Element("mold6CandyId"), ';'));

		gp.topMovingObjId = IntList(root.Element("topMovingObj"));
		gp.topMovingObjCount = IntList(root.Element("topMovingObjCounter"));
		gp.topMovingObjInterval = StringList(root.Element("topMovingObjInterval"));
		gp.topMovingObjAddMove = IntList(root.Element("topMovingObjAddMove"));
		// Each add counter starts as a copy of its add-move list, so changing one list does not
		// change the other.
		gp.topMovingObjAddCounter = new List<int>(gp.topMovingObjAddMove);
		gp.topMovingObjEntryColumn = StringList(root.Element("movingObjTopEntryCol"));
		gp.bottomMovingObjId = IntList(root.Element("bottomMovingObj"));
		gp.bottomMovingObjCount = IntList(root.Element("bottomMovingObjCounter"));
		gp.bottomMovingObjInterval = StringList(root.Element("bottomMovingObjInterval"));
		gp.bottomMovingObjAddMove = IntList(root.Element("bottomMovingObjAddMove"));
		gp.bottomMovingObjAddCounter = new List<int>(gp.bottomMovingObjAddMove);
		gp.bottomMovingObjEntryColumn = StringList(root.Element("movingObjBottomEntryCol"));
		gp.movingObjectOnBoardReverse = IntList(root.Element("onBoardReverseIds"));
		gp.ingEntryColumns = IntList(root.Element("IngredientEntryCol"));

		ui.SetObjectiveMode(GetObjectiveMode(root, gp));
	}

	/// <summary>
	/// Picks one mode for the UI. The checks run in order and a later match overrides an earlier
	/// one, from lowest priority: jelly, stone, order, rabbit, boss, cat, quest. Only the first
	/// order id decides, e.g. jelly plus orders starting with 43 gives Gumball. A first order id
	/// not listed resets the mode to Regular, even if jelly or stone set it.
	/// </summary>
	ObjectiveMode GetObjectiveMode(XElement root, GamePlay gp)
	{
		ObjectiveMode mode = ObjectiveMode.Regular;
		if (gp.objectives[1])
		{
			mode = ObjectiveMode.Jelly;
		}
		if (gp.objectives[3])
		{
			mode = ObjectiveMode.Stone;
		}
		if (gp.objectives[2] && gp.orderNo.Count > 0)
		{
			switch (gp.orderNo[0])
			{
			case 30: mode = ObjectiveMode.Caramel; break;
			case 42:
			case 54: mode = ObjectiveMode.RokCandy; break;
			case 43: mode = ObjectiveMode.Gumball; break;
			case 44: mode = ObjectiveMode.Mold; break;
			case 52: mode = ObjectiveMode.Bird; break;
			case 53: mode = ObjectiveMode.GummyRabbit; break;
			case 55: mode = ObjectiveMode.WobbleToy; break;
			default: mode = ObjectiveMode.Regular; break;
			}
		}
		if (gp.objectives[5])
		{
			mode = ObjectiveMode.Rabbit;
		}
		if (gp.objectives[8] && gp.bossNo > 0)
		{
			mode = gp.bossNo == 1 ? ObjectiveMode.Boss1 : gp.bossNo == 2 ? ObjectiveMode.Boss2 : ObjectiveMode.Boss3;
		}
		if (gp.objectives[4])
		{
			mode = ObjectiveMode.Cat;
		}
		if (CheckQuestMode)
		{
			mode = ObjectiveMode.QuestMode;
		}
		return mode;
	}
	#endregion

	#region Blocks and candies
	//Centres the board's rows (9 a board when there are several) by their used rows and columns
	void SetFirstPoint(List<XElement> blockRows, GamePlay gp, GameProcess proc, int board)
	{
		// Board b's rows start at (b-1)*9 in the xml grid. Only the filled area, without trailing
		// empty rows and columns, is passed on for centring.
		CountTrailingSpace(blockRows, gp, (board - 1) * 9);
		proc.CalculatedFirstPoint(gp.TotalColumnCount - gp.CurrentAddedSpaceColumn, gp.TotalRowCount - gp.CurrentAddedSpaceRow, board);
	}

	/// <summary>
	/// Counts empty rows at the bottom and empty columns at the right of one board's slice; a cell
	/// counts as empty when its value is 0 or unreadable. A row too short to reach a column counts
	/// as empty there. In quest mode, LowerBoundry marks the bottom of the used area, and
	/// HigherBoundry sits HowManyRowShowOfGhost rows above it, never below 0.
	/// </summary>
	void CountTrailingSpace(List<XElement> blockRows, GamePlay gp, int first)
	{
		List<string[]> grid = blockRows.Skip(first).Take(gp.TotalRowCount).Select(r => r.Value.Split(',')).ToList();
		int rows = grid.Count;
		gp.CurrentAddedSpaceRow = 0;
		for (int r = rows - 1; r >= 0 && grid[r].All(s => s.Trim().TryParseInt(0) == 0); r--)
		{
			gp.CurrentAddedSpaceRow++;
		}
		gp.CurrentAddedSpaceColumn = 0;
		for (int c = gp.TotalColumnCount - 1; c >= 0 && grid.All(r => c >= r.Length || r[c].Trim().TryParseInt(0) == 0); c--)
		{
			gp.CurrentAddedSpaceColumn++;
		}
		if (CheckQuestMode)
		{
			CurrentAddedSpaceRowForCage = gp.CurrentAddedSpaceRow;
			gp.TakeBoundry.LowerBoundry = gp.TotalRowCount - CurrentAddedSpaceRowForCage;
			gp.TakeBoundry.HigherBoundry = Math.Max(0, gp.TakeBoundry.LowerBoundry - Constants.HowManyRowShowOfGhost);
		}
	}

	/// <summary>
	/// Creates one block per xml cell on every board and stores one BlockManager per cell in
	/// _BlockList by global row, so board 2's first row is _BlockList[9]. Type 0 cells are created
	/// but hidden, which keeps every row the same length for row_column lookups.
	/// </summary>
	void BuildBlocks(List<XElement> blockRows, GamePlay gp, GameProcess proc, GamePlayUI ui, int boards)
	{
		gp._BlockList.Clear();
		gp.totalBlockList.Clear();
		gp.totalUsebleBlockList.Clear();
		float step = gp.ObjectBaseScale;
		for (int r = 0; r < blockRows.Count; r++)
		{
			string[] tags = blockRows[r].Value.Split(',');
			List<BlockManager> row = new List<BlockManager>();
			// With at least two boards, row 10 goes to board 2 as its row 1. With one board, every
			// row is on board 1 and boardRow equals r.
			int board = Math.Min(r / 9 + 1, boards);
			int boardRow = r - (board - 1) * 9;
			// The first point is recomputed at the first row of each later board, because it
			// depends on that board's own empty rows and columns.
			if (boardRow == 0 && board > 1)
			{
				SetFirstPoint(blockRows, gp, proc, board);
			}
			for (int c = 0; c < gp.TotalColumnCount; c++)
			{
				int type = c < tags.Length ? tags[c].Trim().TryParseInt(0) : 0;
				GameObject block = Instantiate(ui.PrefabBlock);
				block.name = r + "_" + c;
				block.tag = type.ToString();
				block.layer = 8;
				block.transform.SetParent(board > 1 ? proc.transform.Find("Board_" + board + "/_BlockRoot") : proc._BlockRoot);
				block.transform.localScale = Vector3.one;
				// Each cell steps ObjectBaseScale right per column and down per row from the
				// current board's first point.
				block.transform.localPosition = new Vector3(proc.ObjectMovePosition_X + c * step, proc.ObjectMovePosition_Y - boardRow * step, 0f);
				tk2dSprite stoneSprite = block.GetComponent<tk2dSprite>();
				// Without a background box, the jelly sprite is the block's own sprite, and
				// SetBlockSprites then sets no jelly sprite.
				tk2dSprite jellySprite = stoneSprite;
				if (ui.PrefabBgBox != null)
				{
					GameObject bgBox = Instantiate(ui.PrefabBgBox);
					bgBox.transform.SetParent(block.transform);
					bgBox.transform.localScale = Vector3.one;
					bgBox.transform.localPosition = new Vector3(0f, 0f, 0.1f);
					if (bgBox.GetComponent<tk2dSprite>() != null)
					{
						jellySprite = bgBox.GetComponent<tk2dSprite>();
					}
				}
				if (ui.PrefabBlackBgBlock != null)
				{
					GameObject blackBgBlock = Instantiate(ui.PrefabBlackBgBlock);
					blackBgBlock.transform.SetParent(block.transform);
					blackBgBlock.transform.localScale = Vector3.one;
					blackBgBlock.transform.localPosition = Vector3.zero;
					blackBgBlock.SetActive(false);
				}
				SetBlockSprites(type, stoneSprite, jellySprite);
				block.SetActive(type != 0);
				BlockManager bm = new BlockManager(block.transform, null, r, c, stoneSprite, jellySprite, type);
				row.Add(bm);
				// The check compares the global row with TotalRowCount and uses the trailing space
				// of the board centred most recently, so with several boards no row of board 2 or
				// later qualifies. Only types above 1 also enter the usable list.
				if (r < gp.TotalRowCount - gp.CurrentAddedSpaceRow && c < gp.TotalColumnCount - gp.CurrentAddedSpaceColumn)
				{
					gp.totalBlockList.Add(bm);
					if (type > 1)
					{
						gp.totalUsebleBlockList.Add(bm);
					}
				}
			}
			gp._BlockList.Add(row);
		}
		// Recentres on board 1 so the code after this sees board 1's first point and trailing
		// space again.
		if (boards > 1)
		{
			SetFirstPoint(blockRows, gp, proc, 1);
		}
	}

	/// <summary>
	/// Sets the jelly sprite only on a separate background sprite, then the stone or wired sprite
	/// on the block. A type in stone3 or stone4 gets the same triple sprite, and a type in no list
	/// keeps the prefab's sprite.
	/// </summary>
	void SetBlockSprites(int type, tk2dSprite stoneSprite, tk2dSprite jellySprite)
	{
		if (jellySprite != null && jellySprite != stoneSprite)
		{
			if (doubleJellyBlocks.Contains(type))
			{
				jellySprite.SetSprite("DoubleJelly");
			}
			else if (singleJellyBlocks.Contains(type))
			{
				jellySprite.SetSprite("Jelly");
			}
		}
		if (stoneSprite != null)
		{
			if (stone1Blocks.Contains(type))
			{
				stoneSprite.SetSprite("SingleStoneBlock");
			}
			else if (stone2Blocks.Contains(type))
			{
				stoneSprite.SetSprite("DoubleStoneBlock");
			}
			else if (stone3Blocks.Contains(type) || stone4Blocks.Contains(type))
			{
				stoneSprite.SetSprite("TrippleStoneBlock");
			}
			else if (type >= 15 && type <= 17)
			{
				stoneSprite.SetSprite("WiredBlock");
			}
		}
	}

	static bool HasCandy(int type)
	{
		// Block types that receive a candy in BuildCandies: 9-17, 27-32, 42-51 except 47, and
		// 91-93. Every other type, including 0, stays empty.
		return (type >= 42 && type <= 51 && type != 47) || (type >= 9 && type <= 17) || (type >= 27 && type <= 32) || (type >= 91 && type <= 93);
	}

	//Candy ids: 0 random, 1-7 that color, 8-10 one shared random color per group, 21-27 color blast, 28-34 surprise power
	void ReadCandies(List<XElement> candyRows, int totalCols)
	{
		List<int>[] fixedColor = { candy1, candy2, candy3, candy4, candy5, candy6, candy7 };
		List<int>[] sameColor = { sameCandy1, sameCandy2, sameCandy3 };
		for (int r = 0; r < candyRows.Count; r++)
		{
			string[] ids = candyRows[r].Value.Split(',');
			for (int c = 0; c < ids.Length && c < totalCols; c++)
			{
				int id = ids[c].Trim().TryParseInt(0);
				// Cells are numbered row by row across the whole grid; e.g. row 2, column 3 with 8
				// columns is cell 19. Other ids are not recorded here, and BuildCandies reads
				// 21-34 again.
				int cell = r * totalCols + c;
				if (id >= 1 && id <= 7)
				{
					fixedColor[id - 1].Add(cell);
				}
				else if (id >= 8 && id <= 10)
				{
					sameColor[id - 8].Add(cell);
				}
			}
		}
	}

	/// <summary>
	/// Places one candy on each block whose type HasCandy accepts, under the _CandyRoot of the
	/// block's own board, so each board keeps its own candies. The color comes from RandomCandySeed
	/// at the cell's index when that value is positive, otherwise from a random color in board 1's
	/// set.
	/// </summary>
	void BuildCandies(List<XElement> candyRows, GamePlay gp, GameProcess proc)
	{
		int totalCols = gp.TotalColumnCount;
		foreach (List<BlockManager> row in gp._BlockList)
		{
			foreach (BlockManager bm in row)
			{
				if (!HasCandy(bm._BlockType))
				{
					continue;
				}
				int cell = bm._RowID * totalCols + bm._ColumnID;
				int color = cell < RandomCandySeed.Length && RandomCandySeed[cell] > 0 ? RandomCandySeed[cell] : proc.ColorComb[UnityEngine.Random.Range(0, proc.ColorComb.Count)];
				GameObject candy = proc.GenerateCandy(null, color, Vector3.one);
				candy.transform.SetParent(bm._Block.parent.parent.Find("_CandyRoot"), false);
				candy.transform.localPosition = new Vector3(bm._Block.localPosition.x, bm._Block.localPosition.y, 0f);
				bm._Candy = candy;
				int id = 0;
				if (bm._RowID < candyRows.Count)
				{
					string[] ids = candyRows[bm._RowID].Value.Split(',');
					id = bm._ColumnID < ids.Length ? ids[bm._ColumnID].Trim().TryParseInt(0) : 0;
				}
				// Ids 21-27 become a color blast of id-20 and ids 28-34 a surprise power of id-27;
				// e.g. 23 and 30 both pass 3.
				if (id >= 21 && id <= 27)
				{
					gp.GenerateColorBlastCandy(candy, id - 20, false, "-1", true);
				}
				else if (id >= 28 && id <= 34)
				{
					gp.GenerateSurprisePowerCandy(candy, id - 27, false, "-1");
				}
				// Candies on types listed in BlockCandyNoDisplay still exist but start hidden.
				if (gp.BlockCandyNoDisplay.Contains(bm._BlockType))
				{
					candy.SetActive(false);
				}
			}
		}
	}
	#endregion

	#region Sticks, paths and lists of blocks
	/// <summary>
	/// Resolves a row_column name, as BuildBlocks names its blocks, to its BlockManager. A
	/// malformed or out-of-range name gives null, e.g. 3_x, or 99_0 on a shorter grid.
	/// </summary>
	BlockManager BlockFromName(GamePlay gp, string rowCol)
	{
		string[] rc = rowCol.Split('_');
		if (rc.Length < 2)
		{
			return null;
		}
		int r = rc[0].Trim().TryParseInt(-1);
		int c = rc[1].Trim().TryParseInt(-1);
		if (r < 0 || r >= gp._BlockList.Count || c < 0 || c >= gp._BlockList[r].Count)
		{
			return null;
		}
		return gp._BlockList[r][c];
	}

	/// <summary>
	/// Each Stick element links two blocks and is skipped when either block doesn't resolve. The
	/// stick is parented to the first block's board, and isStickUsed is set once any stick is made
	/// but is not cleared here.
	/// </summary>
	void ReadSticks(XElement root, GamePlay gp, GameProcess proc)
	{
		gp.groupOfStick.Clear();
		foreach (XElement stick in root.Elements("Stick"))
		{
			BlockManager first = BlockFromName(gp, Text(stick, "Block1Row") + "_" + Text(stick, "Block1Col"));
			BlockManager second = BlockFromName(gp, Text(stick, "Block2Row") + "_" + Text(stick, "Block2Col"));
			if (first == null || second == null)
			{
				continue;
			}
			bool breakable = Text(stick, "IsBreakable").Equals("True", StringComparison.OrdinalIgnoreCase);
			StickManager sm = new StickManager(first, second, breakable, first._Block.parent.parent, Text(stick, "Count").TryParseInt(1));
			proc.GenerateStick(sm);
			gp.groupOfStick.Add(sm);
			gp.isStickUsed = true;
		}
	}

	void ReadBoardLists(XElement root, GamePlay gp)
	{
		gp.NewGoalPathList.Clear();
		gp.NewGoalPathBlockList.Clear();
		gp.GoalPathList.Clear();
		gp.ReachGoalEnabled = false;
		XElement goalPath = root.Element("GoalPath");
		if (goalPath != null && goalPath.Value.Trim() != string.Empty)
		{
			// Goal paths are separated by '|' and their blocks by ';'. Names that don't resolve
			// are dropped, so a path can end up empty.
			foreach (string path in goalPath.Value.Split('|'))
			{
				List<string> blocks = path.Split(';').Select(s => s.Trim()).Where(s => BlockFromName(gp, s) != null).ToList();
				gp.NewGoalPathList.Add(blocks);
				gp.NewGoalPathBlockList.Add(new List<BlockManager>());
				gp.GoalPathList.AddRange(blocks);
			}
			gp.ReachGoalEnabled = gp.NewGoalPathList.Exists(p => p.Count > 1);
		}
		gp.MultiGoalEnable = Text(root, "MultiGoalEnable").Equals("True", StringComparison.OrdinalIgnoreCase);

		gp.JamBlocks = StringList(root.Element("JamBlocks"), ';');
		// totalJam counts the names as written, without checking them against the grid.
		gp.totalJam = gp.JamBlocks.Count;
		gp.EdgeBlocks.Clear();
		gp.TotalEdgeBlocks.Clear();
		foreach (string name in StringList(root.Element("EdgeBlocks"), ';'))
		{
			BlockManager b = BlockFromName(gp, name);
			if (b != null)
			{
				gp.EdgeBlocks.Add(b);
				gp.TotalEdgeBlocks.Add(b);
			}
		}
		gp.ingExit.Clear();
		foreach (int col in IntList(root.Element("IngredientExitCol")))
		{
			// Ingredient exits sit on board 1's last used row; e.g. 9 rows with 1 empty at the
			// bottom put them on row 7. Columns outside the grid are skipped.
			int lastRow = gp.TotalRowCount - 1 - gp.CurrentAddedSpaceRow;
			if (lastRow >= 0 && col >= 0 && col < gp.TotalColumnCount)
			{
				gp.ingExit.Add(gp._BlockList[lastRow][col]);
			}
		}
	}

	/// <summary>
	/// Runs only when objective flag 4 is set. Each area starts at row X and column Y and spans
	/// SizeRow by SizeCol blocks, 1 by 1 by default. Coordinates are stored even when negative, to
	/// keep indexes aligned, but a negative one makes no area. A SizeRow above 100 passes the
	/// digits after the first two to CustomPrincess; e.g. 105 gives 5.
	/// </summary>
	void ReadPrincess(XElement root, GamePlay gp, GameProcess proc)
	{
		gp.princessBlocks.Clear();
		proc.princessX.Clear();
		proc.princessY.Clear();
		gp.totalPrincess = 0;
		gp.princessCounter = 0;
		if (!gp.objectives[4])
		{
			return;
		}
		List<int> xs = IntList(root.Element("PrincessBlockX"));
		List<int> ys = IntList(root.Element("PrincessBlockY"));
		List<int> sizeRow = IntList(root.Element("PrincessSizeRow"));
		List<int> sizeCol = IntList(root.Element("PrincessSizeCol"));
		List<List<int>> rowList = new List<List<int>>();
		List<List<int>> colList = new List<List<int>>();
		for (int i = 0; i < xs.Count && i < ys.Count; i++)
		{
			proc.princessX.Add(xs[i]);
			proc.princessY.Add(ys[i]);
			rowList.Add(new List<int>());
			colList.Add(new List<int>());
			if (xs[i] < 0 || ys[i] < 0)
			{
				continue;
			}
			int rows = i < sizeRow.Count ? sizeRow[i] : 1;
			int cols = i < sizeCol.Count ? sizeCol[i] : 1;
			if (rows > 100)
			{
				proc.CustomPrincess(rows.ToString().Substring(2).TryParseInt(1), i, rowList, colList);
			}
			else
			{
				for (int r = 0; r < rows; r++)
				{
					for (int c = 0; c < cols; c++)
					{
						rowList[i].Add(xs[i] + r);
						colList[i].Add(ys[i] + c);
					}
				}
			}
			List<BlockManager> blocks = new List<BlockManager>();
			for (int k = 0; k < rowList[i].Count; k++)
			{
				BlockManager b = BlockFromName(gp, rowList[i][k] + "_" + colList[i][k]);
				if (b != null)
				{
					blocks.Add(b);
				}
			}
			// An area with no block on the grid is not added, so totalPrincess counts only areas
			// that reach the grid.
			if (blocks.Count > 0)
			{
				gp.princessBlocks.Add(blocks);
			}
		}
		gp.totalPrincess = gp.princessBlocks.Count;
		gp.princessCounter = gp.totalPrincess;
		gp.fillPrincess = Text(root, "FillPrincess").Equals("True", StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Totals jelly and stone layers over every block on every board; hidden type 0 cells match no
	/// list. An explicit JellyObjectiveCount or StoneObjectiveCount replaces the computed total.
	/// </summary>
	void CountBlockObjectives(XElement root, GamePlay gp)
	{
		int jelly = 0;
		int stone = 0;
		foreach (List<BlockManager> row in gp._BlockList)
		{
			foreach (BlockManager b in row)
			{
				jelly += doubleJellyBlocks.Contains(b._BlockType) ? 2 : singleJellyBlocks.Contains(b._BlockType) ? 1 : 0;
				stone += stone1Blocks.Contains(b._BlockType) ? 1 : stone2Blocks.Contains(b._BlockType) ? 2 : stone3Blocks.Contains(b._BlockType) ? 3 : stone4Blocks.Contains(b._BlockType) ? 4 : 0;
			}
		}
		gp.totalJelly = Text(root, "JellyObjectiveCount").TryParseInt(jelly);
		gp.jellyCounter = gp.totalJelly;
		gp.totalStone = Text(root, "StoneObjectiveCount").TryParseInt(stone);
		gp.stoneCounter = gp.totalStone;
	}
	#endregion

	#region Objective panel
	/// <summary>
	/// Takes the first inactive child of ObjectiveRoot other than bossObj, activates it, renames it
	/// and writes the count. It returns null when no slot is free, so extra objectives get no slot.
	/// </summary>
	Transform NextObjectiveSlot(GamePlayUI ui, string name, int count)
	{
		foreach (Transform t in ui.ObjectiveRoot)
		{
			if (!t.gameObject.activeSelf && t.name != "bossObj")
			{
				t.gameObject.SetActive(true);
				t.name = name;
				Transform txt = t.Find("txt-Count");
				if (txt != null && txt.GetComponent<Text>() != null)
				{
					txt.GetComponent<Text>().text = count.ToString();
				}
				return t;
			}
		}
		return null;
	}

	/// <summary>
	/// A null slot, or one without an Image child, leaves nothing changed.
	/// </summary>
	void SetObjectiveSprite(Transform slot, string spriteName)
	{
		Transform img = slot != null ? slot.Find("img-objective") : null;
		if (img != null && img.GetComponent<Image>() != null)
		{
			img.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", spriteName);
		}
	}

	/// <summary>
	/// Fills slots in a fixed order: jelly, stone, each order, princess, then ingredient. shown
	/// counts each objective even when no slot was free, and SetObjectives receives at most 3, only
	/// when the img-objective-back sibling exists.
	/// </summary>
	void SetObjectiveUI(GamePlay gp, GamePlayUI ui)
	{
		if (ui.ObjectiveRoot == null)
		{
			return;
		}
		int shown = 0;
		if (gp.objectives[1])
		{
			SetObjectiveSprite(NextObjectiveSlot(ui, "ObjJelly", gp.jellyCounter), "jelly");
			shown++;
		}
		if (gp.objectives[3])
		{
			SetObjectiveSprite(NextObjectiveSlot(ui, "ObjStone", gp.stoneCounter), "stone");
			shown++;
		}
		if (gp.objectives[2])
		{
			for (int i = 0; i < gp.orderNo.Count; i++)
			{
				Transform slot = NextObjectiveSlot(ui, "img-gameobjective-" + gp.orderNo[i], i < gp.orderCounts.Count ? gp.orderCounts[i] : 0);
				if (slot != null && slot.Find("img-objective") != null)
				{
					GameProcess.instance.setOrderSprite(slot.Find("img-objective"), gp.orderNo[i]);
				}
				shown++;
			}
		}
		if (gp.objectives[4])
		{
			SetObjectiveSprite(NextObjectiveSlot(ui, "ObjPrincess", gp.princessCounter), "princess");
			shown++;
		}
		if (gp.objectives[5])
		{
			SetObjectiveSprite(NextObjectiveSlot(ui, "ObjIng", gp.ingCounter), "ingredient");
			shown++;
		}
		if (shown > 0 && ui.ObjectiveRoot.parent != null && ui.ObjectiveRoot.parent.Find("img-objective-back") != null)
		{
			SetObjectives(Math.Min(shown, 3));
		}
	}
	#endregion
}
