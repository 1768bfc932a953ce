/*
 * Draws two IMGUI windows of the level editor. BlockWindow edits board size, multiboard paging and
 * general level settings, and switches to the other screens. CandyWindow edits from-top spawns and
 * power probabilities, then returns to the block screen. A screen switch sets one screen flag,
 * clears blockScreen, and slides scroll or container objects out of view through localPosition;
 * the candy screen also swaps layer between 256 and 512. IsEmptyLine inspects the "Block_row_col"
 * children of BlockContainer to count trailing empty rows and columns when a board page is shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class GameEditor : MonoBehaviour
{
	/// <summary>
	/// windowID follows the GUI.Window callback signature and is not read. All rectangles are
	/// relative to the window.
	/// </summary>
	void BlockWindow (int windowID)
	{
		// With several boards, the buttons edit trailing space rows and columns. Each button is
		// drawn before its && guard, so it stays visible at the limit but does nothing there.
		if (MultiBoardValue > 1) {
			GUI.Label (new Rect (5, 5, 80, 20), "Space Rows : " + CurrentAddedSpaceRow);
			if (GUI.Button (new Rect (95, 5, 40, 20), "Row +") && CurrentAddedSpaceRow < 8)
				SpaceAddRow ();
			if (GUI.Button (new Rect (140, 5, 40, 20), "Row -") && CurrentAddedSpaceRow > 0)
				SpaceRemoveRow ();
			GUI.Label (new Rect (5, 30, 80, 20), "Space Cols : " + CurrentAddedSpaceColumn);
			if (GUI.Button (new Rect (95, 30, 40, 20), "Col +") && CurrentAddedSpaceColumn < 8)
				SpaceAddColumn ();
			if (GUI.Button (new Rect (140, 30, 40, 20), "Col -") && CurrentAddedSpaceColumn > 0)
				SpaceRemoveColumn ();
		} else {
			GUI.Label (new Rect (5, 5, 80, 20), "Rows : " + NoOfRows);
			if (GUI.Button (new Rect (95, 5, 40, 20), "Row +") && CurrentAddedRow < 9)
				AddRow ();
			if (GUI.Button (new Rect (140, 5, 40, 20), "Row -") && CurrentAddedRow > 1)
				RemoveRow ();
			GUI.Label (new Rect (5, 30, 80, 20), "Cols : " + NoOfColumns);
			if (GUI.Button (new Rect (95, 30, 40, 20), "Col +") && CurrentAddedColumn < 9)
				AddColumn ();
			if (GUI.Button (new Rect (140, 30, 40, 20), "Col -") && CurrentAddedColumn > 1)
				RemoveColumn ();
		}

		MultiboardEnabled = GUI.Toggle (new Rect (5, 55, 100, 20), MultiboardEnabled, "MultiBoard");
		if (MultiboardEnabled) {
			GUI.Label (new Rect (5, 75, 80, 20), "TotalBoards:");
			// The one-character field holds a single digit. Whatever is parsed is clamped into 1
			// to 9, e.g. "0" becomes 1.
			MultiBoardValue = Mathf.Clamp (GUI.TextField (new Rect (85, 75, 20, 20), MultiBoardValue.ToString (), 1).TryParseInt (1), 1, 9);
			if (LastBoardValue != MultiBoardValue) {
				NoOfRowsForMultiBoard = (MultiBoardValue * 9).ToString ();
				OnTotalboardChange ();
			}
			int board = CurrentDisplayBoard;
			if (GUI.Button (new Rect (5, 100, 40, 20), "Pre"))
				board = board <= 1 ? 1 : board - 1;
			// Shows the page only; its return value is discarded, so typing here does not change
			// the page.
			GUI.TextField (new Rect (50, 100, 20, 20), CurrentDisplayBoard.ToString (), 1);
			if (GUI.Button (new Rect (75, 100, 40, 20), "Next"))
				board = board >= MultiBoardValue ? MultiBoardValue : board + 1;
			// The page is re-laid out only when Pre or Next changed it, not on every GUI pass.
			if (board != CurrentDisplayBoard) {
				CurrentDisplayBoard = board;
				// First absolute row of the page, e.g. board 2 starts at row 9 and covers 9 to 17.
				int fromRow = (CurrentDisplayBoard * 9) - 9;
				CurrentAddedSpaceRow = 0;
				CurrentAddedSpaceColumn = 0;
				// Counts empty rows upward from the bottom of the page and stops at the first row
				// that has a block. For example, if 17 and 16 are empty and 15 is not, the result
				// is 2.
				for (int i = fromRow + 8; i >= fromRow && IsEmptyLine (i, true); i--)
					CurrentAddedSpaceRow++;
				// Columns are counted the same way, from the rightmost column leftward.
				for (int j = int.Parse (NoOfColumns) - 1; j >= 0 && IsEmptyLine (j, false); j--)
					CurrentAddedSpaceColumn++;
				// Relabels the nine children "R0" to "R8" with absolute row numbers, e.g. 9 to 17
				// on board 2.
				for (int i = 0; i < 9; i++)
					idsTxt.transform.Find ("R" + i).GetComponent<TextMesh> ().text = (i + fromRow).ToString ();
				// Shifts both containers 6.3 units per board, e.g. board 3 moves them to y 12.6,
				// so the chosen page comes into view.
				BlockContainer.transform.localPosition = new Vector3 (0, 6.3f * (CurrentDisplayBoard - 1), 0);
				CandyContainer.transform.localPosition = new Vector3 (0, 6.3f * (CurrentDisplayBoard - 1), 0);
			}
		} else if (MultiBoardValue > 1) {
			MultiBoardValue = 1;
			CurrentDisplayBoard = 1;
			NoOfRowsForMultiBoard = "9";
			OnTotalboardChange ();
		}

		GUI.Label (new Rect (250, 5, 100, 20), "Colors");
		// Each field's max length caps its input: one character for colours, three for moves,
		// seven for each star score and thirty for the author.
		Colors = GUI.TextField (new Rect (360, 5, 40, 20), Colors, 1);
		GUI.Label (new Rect (250, 30, 100, 20), modeText);
		moveORtime = GUI.TextField (new Rect (360, 30, 40, 20), moveORtime, 3);
		GUI.Label (new Rect (250, 55, 100, 20), "Ideal Remaining");
		IdealRemainingMoves = GUI.TextField (new Rect (360, 55, 40, 20), IdealRemainingMoves, 3);
		GUI.Label (new Rect (250, 80, 100, 20), "Stars");
		star1 = GUI.TextField (new Rect (290, 80, 50, 20), star1, 7);
		star2 = GUI.TextField (new Rect (345, 80, 50, 20), star2, 7);
		star3 = GUI.TextField (new Rect (400, 80, 50, 20), star3, 7);
		GUI.Label (new Rect (250, 105, 100, 20), "Author");
		author = GUI.TextField (new Rect (300, 105, 150, 20), author, 30);
		QuestModeEnable = GUI.Toggle (new Rect (250, 130, 100, 20), QuestModeEnable, "Quest Mode");

		// Swaps the block and candy scroll positions and switches layer to 512; CandyWindow's Back
		// reverses all three.
		if (GUI.Button (new Rect (5, 270, 70, 20), "Candy")) {
			candyScreen = true;
			blockScreen = false;
			blockScroll.transform.localPosition = new Vector3 (10, 0, 0);
			candyScroll.transform.localPosition = new Vector3 (0, 0, 0);
			layer = 512;
		}
		if (GUI.Button (new Rect (80, 270, 70, 20), "Objective")) {
			objectiveScreen = true;
			blockScreen = false;
			MoveBoardAside ();
		}
		// Unlike the other navigation buttons, Extra leaves the board in place.
		if (GUI.Button (new Rect (155, 270, 70, 20), "Extra")) {
			extraScreen = true;
			blockScreen = false;
		}
		if (GUI.Button (new Rect (230, 270, 70, 20), "GoalPath")) {
			Goalpathwindow = true;
			blockScreen = false;
			MoveBoardAside ();
		}
		if (GUI.Button (new Rect (305, 270, 70, 20), "Person")) {
			personScreen = true;
			blockScreen = false;
			MoveBoardAside ();
		}
		if (GUI.Button (new Rect (5, 295, 70, 20), "Save")) {
			saveDialog = true;
		}
		if (GUI.Button (new Rect (80, 295, 70, 20), "Exit")) {
			// Scene index 0 is the first scene in the build settings.
			SceneManager.LoadScene (0);
		}
	}

	void CandyWindow (int windowID)
	{
		fromTop = GUI.Toggle (new Rect (5, 5, 100, 20), fromTop, "From Top");
		if (fromTop) {
			// Content height is 25 per slot, matching the row step below, so every toggle can be
			// scrolled to.
			scrollPosition = GUI.BeginScrollView (new Rect (5, 30, 300, 200), scrollPosition, new Rect (0, 0, 280, top.Count * 25));
			int rowY = 0;
			for (int j = 1; j < top.Count; j++) {
				top [j] = GUI.Toggle (new Rect (0, rowY, 50, 20), top [j], j.ToString ());
				if (top [j]) {
					topCount [j] = GUI.TextField (new Rect (55, rowY, 30, 20), topCount [j], 3);
					topInterval [j] = GUI.TextField (new Rect (90, rowY, 30, 20), topInterval [j], 3);
					if ((j >= 12 && j < 26) || j == 52 || (j >= 54 && j < 65) || j == 1)
						topCounter [j] = GUI.TextField (new Rect (125, rowY, 30, 20), topCounter [j], 3);
				}
				rowY += 25;
			}
			GUI.EndScrollView ();
		}

		GUI.Label (new Rect (310, 5, 100, 20), "MultiMatch");
		surprisePowerCount = GUI.TextField (new Rect (410, 5, 40, 20), surprisePowerCount, 3);
		string[] powerNames = new string[] { "1", "2", "3", "4", "37", "38" };
		for (int i = 0; i < powerList.Count; i++) {
			powerList [i] = GUI.Toggle (new Rect (310, 30 + i * 25, 60, 20), powerList [i], powerNames [i]);
			if (powerList [i])
				powerProb [i] = GUI.TextField (new Rect (375, 30 + i * 25, 30, 20), powerProb [i], 3);
		}
		GUI.Label (new Rect (310, 185, 100, 20), "ColorBlast");
		colorBlastCount = GUI.TextField (new Rect (410, 185, 40, 20), colorBlastCount, 3);
		specialObject = GUI.Toggle (new Rect (310, 210, 100, 20), specialObject, "Special Obj");
		if (specialObject)
			spObjCount = GUI.TextField (new Rect (410, 210, 40, 20), spObjCount, 3);

		if (GUI.Button (new Rect (345, 295, 80, 20), "Back")) {
			blockScreen = true;
			candyScreen = false;
			blockScroll.transform.localPosition = new Vector3 (0, 0, 0);
			candyScroll.transform.localPosition = new Vector3 (10, 0, 0);
			layer = 256;
		}
	}

	/// <summary>
	/// A row checks Block_index_k across all columns, using an absolute row. A column checks the
	/// nine rows of the displayed board. A missing child or tag "0" counts as empty.
	/// </summary>
	bool IsEmptyLine (int index, bool isRow)
	{
		int fromRow = (CurrentDisplayBoard * 9) - 9;
		int count = isRow ? int.Parse (NoOfColumns) : 9;
		for (int k = 0; k < count; k++) {
			string blockName = isRow ? "Block_" + index + "_" + k : "Block_" + (fromRow + k) + "_" + index;
			Transform block = BlockContainer.transform.Find (blockName);
			if (block != null && block.tag != "0")
				return false;
		}
		return true;
	}

	/// <summary>
	/// Moves both scrolls and all three containers out of view, and pushes idsTxt back on z, before
	/// a full-window screen is drawn.
	/// </summary>
	void MoveBoardAside ()
	{
		blockScroll.transform.localPosition = new Vector3 (10, 0, 0);
		candyScroll.transform.localPosition = new Vector3 (10, 0, 0);
		BlockContainer.transform.localPosition = new Vector3 (-50, 0, 0);
		CandyContainer.transform.localPosition = new Vector3 (-50, 0, 0);
		ExtraContainer.transform.localPosition = new Vector3 (-50, 0, 0);
		idsTxt.transform.localPosition = new Vector3 (0, 0, 35);
	}
}
