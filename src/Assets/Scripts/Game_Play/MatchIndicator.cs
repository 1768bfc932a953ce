/*
 * Searches the current board range for a chain of linked blocks that hold the same candy.
 * initPossibleMoveChecker fills checkBlocks with that range. StartHint rebuilds the range and runs
 * HintRoutine: if there is neither a chain nor a tappable candy, it shuffles the board; otherwise
 * it highlights one chain after a delay until StopHint ends it. FindChain and ExtendChain are the
 * shared depth-first search used for hints and for shuffle placement. Blocks split by a stick do
 * not count as linked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

//Finds the possible chains on the board: hints, shuffle when no move is left, sticks between blocks, boss attack targets
public class MatchIndicator : MonoBehaviour
{
	/// <summary>
	/// Awake sets this, and OnDestroy clears it only when it still points to this component, so a
	/// newer instance is kept.
	/// </summary>
	public static MatchIndicator instance;

	[HideInInspector]
	public GameObject BlackBgHelpMatchHint;
	[HideInInspector]
	public bool GoalPathHintRunning;

	const float HintDelay = 5f;

	/// <summary>
	/// Rebuilt by initPossibleMoveChecker. FindPossibleMatch rebuilds it when it is empty.
	/// </summary>
	List<BlockManager> checkBlocks = new List<BlockManager>();
	List<GameObject> hintCandies = new List<GameObject>();
	/// <summary>
	/// Tags that can take part in a swipe chain. tapTags are the tags whose playable candy counts
	/// as a move by itself.
	/// </summary>
	static readonly List<string> matchableTags = new List<string>() { "0", "1", "2", "3", "37", "38" };
	static readonly List<string> tapTags = new List<string>() { "1", "2", "3", "20", "27", "37", "38" };

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	#region Board range
	public void initPossibleMoveChecker()
	{
		StopHint();
		checkBlocks.Clear();
		if (GamePlay.instance == null)
		{
			return;
		}
		int first = 0;
		int last = 0;
		if (LevelReader.instance != null && LevelReader.instance.CheckQuestMode)
		{
			// In quest mode the range runs from HigherBoundry up to, but not including,
			// LowerBoundry.
			first = GamePlay.instance.TakeBoundry.HigherBoundry;
			last = GamePlay.instance.TakeBoundry.LowerBoundry;
		}
		else
		{
			int board = GamePlayUI.instance != null ? GamePlayUI.instance.CurrentBoard : 1;
			// Each board is nine rows high. For example, board 2 with TotalRowCount 9 keeps rows 9
			// to 17, because last is exclusive.
			first = (board - 1) * 9;
			last = GamePlay.instance.TotalRowCount + (board - 1) * 9;
		}
		foreach (List<BlockManager> row in GamePlay.instance._BlockList)
		{
			foreach (BlockManager b in row)
			{
				if (b != null && b._RowID >= first && b._RowID < last)
				{
					checkBlocks.Add(b);
				}
			}
		}
	}

	bool IsPlayable(BlockManager b)
	{
		// Types 42–51 or 91–93 are accepted, and only when both the block and the candy objects
		// exist.
		return b != null && b._Block != null && b._Candy != null &&
			((b._BlockType >= 42 && b._BlockType <= 51) || (b._BlockType >= 91 && b._BlockType <= 93));
	}

	bool IsMatchable(BlockManager b)
	{
		// The name needs at least seven characters because SameCandy compares the first seven.
		return IsPlayable(b) && matchableTags.Contains(b._Candy.tag) && b._Candy.name.Length >= 7;
	}

	bool SameCandy(BlockManager a, BlockManager b)
	{
		return a._Candy.name.Substring(0, 7) == b._Candy.name.Substring(0, 7);
	}
	#endregion

	#region Sticks
	public bool StickInbetween(BlockManager first, BlockManager second)
	{
		if (first == null || second == null || GamePlay.instance == null)
		{
			return false;
		}
		if (StickOn(first, second))
		{
			return true;
		}
		// For a diagonal pair such as (2,3) and (3,4), the corners (2,4) and (3,3) are checked.
		// The pair is cut only when a stick separates each corner from one of the two blocks, so
		// one open corner keeps them linked.
		if (first._RowID != second._RowID && first._ColumnID != second._ColumnID)
		{
			BlockManager corner1 = BlockAt(first._RowID, second._ColumnID);
			BlockManager corner2 = BlockAt(second._RowID, first._ColumnID);
			bool cut1 = corner1 != null && (StickOn(corner1, first) || StickOn(corner1, second));
			bool cut2 = corner2 != null && (StickOn(corner2, first) || StickOn(corner2, second));
			return cut1 && cut2;
		}
		return false;
	}

	bool StickOn(BlockManager a, BlockManager b)
	{
		foreach (StickManager sm in GamePlay.instance.groupOfStick)
		{
			if ((sm._FirstBlock == a && sm._SecondBlock == b) || (sm._FirstBlock == b && sm._SecondBlock == a))
			{
				return true;
			}
		}
		return false;
	}

	BlockManager BlockAt(int row, int col)
	{
		List<List<BlockManager>> list = GamePlay.instance._BlockList;
		// Coordinates outside the grid, including beyond a short row, give null instead of
		// throwing.
		if (row < 0 || row >= list.Count || col < 0 || col >= list[row].Count)
		{
			return null;
		}
		return list[row][col];
	}

	bool Linked(BlockManager a, BlockManager b)
	{
		return a._AllAdjacentBlocks.Contains(b) && !StickInbetween(a, b);
	}
	#endregion

	#region Possible moves
	List<BlockManager> FindChain(List<BlockManager> blocks, Func<BlockManager, bool> allowed, int length)
	{
		// Tries the starts in list order and returns the first path that reaches length blocks, or
		// null if none does.
		foreach (BlockManager start in blocks)
		{
			if (!allowed(start))
			{
				continue;
			}
			List<BlockManager> path = new List<BlockManager>() { start };
			if (ExtendChain(path, allowed, length))
			{
				return path;
			}
		}
		return null;
	}

	/// <summary>
	/// Each step adds an allowed, linked neighbour that is not already in the path, then recurses.
	/// On a dead end that block is removed again, so after a failure the path is back to its entry
	/// contents.
	/// </summary>
	bool ExtendChain(List<BlockManager> path, Func<BlockManager, bool> allowed, int length)
	{
		if (path.Count >= length)
		{
			return true;
		}
		BlockManager end = path[path.Count - 1];
		foreach (BlockManager next in end._AllAdjacentBlocks)
		{
			if (next != null && !path.Contains(next) && allowed(next) && Linked(end, next))
			{
				path.Add(next);
				if (ExtendChain(path, allowed, length))
				{
					return true;
				}
				path.RemoveAt(path.Count - 1);
			}
		}
		return false;
	}

	List<BlockManager> FindPossibleMatch()
	{
		if (checkBlocks.Count == 0)
		{
			initPossibleMoveChecker();
		}
		foreach (BlockManager start in checkBlocks)
		{
			if (!IsMatchable(start))
			{
				continue;
			}
			BlockManager s = start;
			// The chain may only use matchable blocks from the range whose first seven name
			// characters match the start, so a hint covers one candy kind.
			List<BlockManager> chain = FindChain(new List<BlockManager>() { s }, b => checkBlocks.Contains(b) && IsMatchable(b) && SameCandy(b, s), Constants.NoOfMatchCandy);
			if (chain != null)
			{
				return chain;
			}
		}
		return null;
	}

	bool HasTapMove()
	{
		foreach (BlockManager b in checkBlocks)
		{
			// One playable candy with a tap tag counts as a move even when there is no chain, and
			// that stops the shuffle.
			if (IsPlayable(b) && tapTags.Contains(b._Candy.tag))
			{
				return true;
			}
		}
		return false;
	}
	#endregion

	#region Hints
	public void StartHint()
	{
		StopHint();
		if (GamePlay.instance == null || GamePlay.instance.gameOver || GamePlay.instance.gameComplete)
		{
			return;
		}
		initPossibleMoveChecker();
		// Started by name so that StopCoroutine("HintRoutine") in StopHint can stop it.
		StartCoroutine("HintRoutine");
	}

	public void StopHint()
	{
		StopCoroutine("HintRoutine");
		GoalPathHintRunning = false;
		foreach (GameObject candy in hintCandies)
		{
			// Skips candies that were destroyed, lack the hint components, or no longer sit on a
			// board block.
			if (candy != null && candy.GetComponent<CandyEffect>() != null && candy.GetComponent<Animator>() != null && GamePlay.instance != null && GameProcess.instance != null && GamePlay.instance.GetBlockFromCandy(candy) != null)
			{
				candy.GetComponent<CandyEffect>().StopHint();
			}
		}
		hintCandies.Clear();
		if (BlackBgHelpMatchHint != null)
		{
			Destroy(BlackBgHelpMatchHint);
			BlackBgHelpMatchHint = null;
		}
	}

	IEnumerator HintRoutine()
	{
		// Waits while input is blocked or a power is in use, so no hint or shuffle starts during
		// them.
		while (!InputController.canInput || GamePlayUI.instance.isPowerInUse)
		{
			yield return null;
		}
		List<BlockManager> chain = FindPossibleMatch();
		// With no chain and no tappable candy the board is shuffled unless the game is paused, and
		// no hint is shown.
		if (chain == null && !HasTapMove())
		{
			if (!GamePlayUI.instance.isGamePaused)
			{
				GamePlay.instance.StartCoroutine(GamePlay.instance.ShuffleBoard());
			}
			yield break;
		}
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * HintDelay);
		// The goal-path hint runs even without a chain. The chain highlight below needs one.
		if (GamePlay.instance.ReachGoalEnabled)
		{
			GoalPathHintRunning = true;
			GamePlay.instance.BlockShakeHintForCatPath();
			GamePlay.instance.AfterCatPathMoveComplete();
		}
		if (chain == null)
		{
			yield break;
		}
		if (GamePlay.instance.helpLevel && GamePlayUI.instance.PrefabBlackBgHelp != null)
		{
			BlackBgHelpMatchHint = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
			BlackBgHelpMatchHint.name = "BlackBgHelpMatchHint";
			BlackBgHelpMatchHint.transform.SetParent(transform);
		}
		foreach (BlockManager b in chain)
		{
			hintCandies.Add(b._Candy);
			if (b._Candy.GetComponent<CandyEffect>() != null && b._Candy.GetComponent<Animator>() != null)
			{
				b._Candy.GetComponent<CandyEffect>().StartHint();
			}
		}
		float up = 1;
		while (true)
		{
			foreach (GameObject candy in hintCandies)
			{
				if (candy != null && candy.GetComponent<CandyEffect>() != null)
				{
					candy.GetComponent<CandyEffect>().HintAnim(up);
				}
			}
			// Alternates the animation argument 1, 0, 1, … every 0.3 scaled seconds. The loop only
			// ends when StopHint stops the coroutine.
			up = up == 0 ? 1 : 0;
			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);
		}
	}
	#endregion

	#region Shuffle placement
	public List<BlockManager> findBlockPlace(List<BlockManager> blocks, List<BlockManager> wiredBlocks, List<GameObject> candyList, List<GameObject> candies)
	{
		List<BlockManager> result = new List<BlockManager>();
		if (candyList == null || candyList.Count < Constants.NoOfMatchCandy)
		{
			return result;
		}
		// The character at index 6 of the first candy's name is compared with the same character
		// of each wired block's candy.
		string color = candyList[0].name.Substring(6, 1);
		List<BlockManager> chain = FindChain(blocks, b => blocks.Contains(b), Constants.NoOfMatchCandy);
		// When the free blocks hold no chain, matching wired blocks are added and the search runs
		// again.
		if (chain == null && wiredBlocks != null)
		{
			List<BlockManager> all = new List<BlockManager>(blocks);
			foreach (BlockManager w in wiredBlocks)
			{
				if (w._Candy != null && w._Candy.name.Length >= 7 && w._Candy.name.Substring(6, 1) == color)
				{
					all.Add(w);
				}
			}
			chain = FindChain(all, b => all.Contains(b), Constants.NoOfMatchCandy);
		}
		if (chain != null)
		{
			result.AddRange(chain);
		}
		return result;
	}

	public List<BlockManager> findBlockPlaceTwoColor(List<BlockManager> blocks, BlockManager twoColorBlock, List<GameObject> candyList, List<GameObject> candyList2)
	{
		List<BlockManager> result = new List<BlockManager>();
		if (twoColorBlock == null || candyList.Count < 2 || candyList2.Count < 2)
		{
			return result;
		}
		List<BlockManager> first = new List<BlockManager>() { twoColorBlock };
		// Grows two three-block arms from the two-color block. The second arm may not reuse blocks
		// of the first, so the two arms share only the start.
		if (!ExtendChain(first, b => blocks.Contains(b), 3))
		{
			return result;
		}
		List<BlockManager> second = new List<BlockManager>() { twoColorBlock };
		if (!ExtendChain(second, b => blocks.Contains(b) && !first.Contains(b), 3))
		{
			return result;
		}
		// The five blocks run from the far end of the first arm to the far end of the second, with
		// the two-color block in the middle.
		result.Add(first[2]);
		result.Add(first[1]);
		result.Add(twoColorBlock);
		result.Add(second[1]);
		result.Add(second[2]);
		return result;
	}
	#endregion

	#region Boss attack
	public IEnumerator getProperInlineObjectForAttack(Action<BlockManager> onFound)
	{
		List<BlockManager> targets = new List<BlockManager>();
		initPossibleMoveChecker();
		foreach (BlockManager b in checkBlocks)
		{
			// IsPlayable already limits types to 42–51 or 91–93, so the <= 46 test keeps types
			// 42–46 whose candy is tagged "0".
			if (IsPlayable(b) && b._BlockType <= 46 && b._Candy.tag == "0")
			{
				targets.Add(b);
			}
		}
		yield return null;
		// One frame later the callback gets a random target, or null when no block qualified.
		onFound(targets.Count > 0 ? targets[UnityEngine.Random.Range(0, targets.Count)] : null);
	}

	public IEnumerator getProperInlineObjectForAttack(Action<List<BlockManager>> onFound)
	{
		initPossibleMoveChecker();
		List<List<BlockManager>> lines = new List<List<BlockManager>>();
		List<BlockManager> run = new List<BlockManager>();
		for (int pass = 0; pass < 2; pass++)
		{
			// Pass 0 goes along each row, and pass 1 goes down each column.
			int outer = pass == 0 ? GamePlay.instance._BlockList.Count : GamePlay.instance.TotalColumnCount;
			int inner = pass == 0 ? GamePlay.instance.TotalColumnCount : GamePlay.instance._BlockList.Count;
			for (int i = 0; i < outer; i++)
			{
				run = new List<BlockManager>();
				for (int j = 0; j < inner; j++)
				{
					BlockManager b = pass == 0 ? BlockAt(i, j) : BlockAt(j, i);
					if (b != null && checkBlocks.Contains(b) && IsPlayable(b) && b._BlockType <= 46 && b._Candy.tag == "0")
					{
						run.Add(b);
					}
					else
					{
						// A run is kept only if it reaches NoOfMatchCandy blocks. For example,
						// with three needed, ok, ok, ok, then a blocked cell keeps the first
						// three.
						if (run.Count >= Constants.NoOfMatchCandy)
						{
							lines.Add(run);
						}
						run = new List<BlockManager>();
					}
				}
				// Flushes a run that reaches the end of the line, since no later block closes it.
				if (run.Count >= Constants.NoOfMatchCandy)
				{
					lines.Add(run);
				}
			}
			yield return null;
		}
		// An empty list, not null, is passed when no line qualified.
		onFound(lines.Count > 0 ? lines[UnityEngine.Random.Range(0, lines.Count)] : new List<BlockManager>());
	}
	#endregion
}
