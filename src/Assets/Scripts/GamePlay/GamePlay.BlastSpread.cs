/*
 * Collects the cells a spread reaches from a source cell, along rows or columns of _BlockList,
 * with sticks on cell edges stopping it; it also holds board lookup, same-candy search, the bomb
 * and horizontal stripe power coroutines, and a stick test for diagonal refills. Each
 * Get…SideElements call first takes a straight run of cells. It then recurses once on every cell
 * in that run and casts two diagonal rays from each, all bounded by the same end row or column.
 * Results pile up in the caller's AllElementList, which is passed by ref and checked for
 * duplicates. GetBlockFromIndex limits every lookup to the current board's nine-row band.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Timers;
using LannoLin.Controllers;
using DG.Tweening;

public partial class GamePlay : MonoBehaviour {
	#region Private Mthods
	/// <summary>
	/// Returns true only if a spread may leave this cell toward the cell one row down and one
	/// column left. A cell with both a left and a bottom stick is rejected. So is a candy whose tag
	/// is in noSpreadJamCandyTag (a null candy passes) or a block type in noSpreadJamBlockType.
	/// After those filters it makes the same three neighbour checks as canGoLeftDown.
	/// </summary>
	private	bool StoneJamcanGoLeftDown(BlockManager thisBlockData){
		if ((!thisBlockData._LeftStick) || (!thisBlockData._BottomStick)) {
			if (thisBlockData._Candy==null ||  !(noSpreadJamCandyTag.Contains(thisBlockData._Candy.tag))) {
				if (!(noSpreadJamBlockType.Contains(thisBlockData._BlockType))) {
					// Despite its name, this is the cell one row down in the same column;
					// rightAdjacentBLock is the cell below-left, and TopAdjacentBlock is the left
					// neighbour.
					BlockManager LeftAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID+1,thisBlockData._ColumnID);
					if(LeftAdjacentBlock!=null && LeftAdjacentBlock._LeftStick && thisBlockData._LeftStick){
						return false;
					}
					BlockManager rightAdjacentBLock=GetBlockFromIndex(thisBlockData._RowID+1,thisBlockData._ColumnID-1);
					if(rightAdjacentBLock!=null &&  rightAdjacentBLock._TopStick && thisBlockData._BottomStick){
						
						return false;
					}
					BlockManager TopAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID,thisBlockData._ColumnID-1);
					if(TopAdjacentBlock!=null && TopAdjacentBlock._BottomStick && rightAdjacentBLock!=null && rightAdjacentBLock._RightStick){						
						return false;
					}
					
				} else {
					return false;
				}
			} else {
				return false;
			}
		} else {
			return false;
		}
		return true;
		
	}
	#region 	Bottom+Bottom side Stone Jam Moving
	/// <summary>
	/// Gathers cells below thisBlock into AllElementList. endRow is the exclusive row limit for the
	/// straight run, and isFresh marks the top-level call.
	/// </summary>
	void	 GetBottomSideElements(BlockManager thisBlock, ref List<BlockManager> AllElementList ,int _spreadSize,bool isFresh=true){
		int endRow=thisBlock._RowID+_spreadSize;
		List<BlockManager> bottomElements=new List<BlockManager>();
		// With a fresh call and a spread of 2 from row 3, endRow is 5 and rows 3 and 4 are
		// scanned. Every other case scans one row less, so a spread of 1 yields only the source
		// cell.
		if (isFresh && _spreadSize==2) {
			bottomElements=GetBottomElements(thisBlock, endRow);
		} else {
			bottomElements=GetBottomElements(thisBlock, endRow-1);
		}
		foreach (var item in bottomElements) {
			if (!AllElementList.Contains(item)) {
				AllElementList.Add(item);
			}
		}
		// Only the top-level call branches out, and the nested call passes isFresh false, so
		// recursion is one level deep.
		if (isFresh) {
			foreach (var item in bottomElements) {
				GetBottomSideElements(item, ref AllElementList , _spreadSize,false);
				// The diagonal rays use this call's endRow, not one based on the item's row, so
				// rays from lower cells in the run are shorter.
				GetBottomLeftElements(item, ref AllElementList , endRow);
				GetBottomRightElements(item, ref AllElementList , endRow);
			}
		}
	}
	
	
	/// <summary>
	/// Returns the center cell followed by cells straight down its column, up to but excluding
	/// endRow.
	/// </summary>
	List<BlockManager> GetBottomElements(BlockManager currentCenterBlock,int  endRow){	List<BlockManager>Elements=new List<BlockManager>();		Elements.Add(currentCenterBlock);
		int endColumn=currentCenterBlock._ColumnID;
		
		// A center with its own bottom stick yields a list holding only itself.
		if (!currentCenterBlock._BottomStick) {
			// The first pass reads the center itself, which is already listed. Out-of-board (null)
			// cells are skipped without ending the loop.
			for (int i = currentCenterBlock._RowID; i < endRow; i++) {
				BlockManager thisBlock = GetBlockFromIndex (i, endColumn);
				
				if (thisBlock != null) {
					if (!Elements.Contains (thisBlock)) {
						Elements.Add (thisBlock);
					}
					// The cell carrying the bottom stick is included; cells past it are not.
					if(thisBlock._BottomStick){
						break;
					}
				}
			}
		}
		return Elements;
	}
	/// <summary>
	/// Casts a ray from the center one row down and one column left per step, bounded by endRow.
	/// The center is always added, even when the ray cannot start.
	/// </summary>
	void   GetBottomLeftElements(BlockManager currentCenterBlock,ref List<BlockManager> AllElementList,int endRow){ List<BlockManager>Elements=new List<BlockManager>();		Elements.Add(currentCenterBlock);
		int endColumn=currentCenterBlock._ColumnID;
		if (canGoDownLeft(currentCenterBlock)) {
			for (int i = currentCenterBlock._RowID; i < endRow; i++) {
				BlockManager thisBlock = GetBlockFromIndex (i, endColumn);
				
				if (thisBlock != null) {
					if (!Elements.Contains (thisBlock)) {
						Elements.Add (thisBlock);
					}
					// The ray stops after adding the first cell that canGoDownLeft rejects, so
					// that cell is part of the result.
					if (!(canGoDownLeft(thisBlock))){
						break;
					}
					// The column moves only for a non-null cell, so after an off-board row the
					// next row is read in the same column.
					endColumn = endColumn - 1;
				}
				
			}
		}
		foreach (var item in Elements) {
			if (!AllElementList.Contains (item)) {
				AllElementList.Add (item);
			}
		}
	}
	/// <summary>
	/// Rejects the down-left step when this cell has both left and bottom sticks. It also rejects
	/// when two sticks meet at the corner this cell shares with its left, lower and lower-left
	/// neighbours, in any of three pairings.
	/// </summary>
	bool canGoDownLeft(BlockManager thisBlockData){
		if ((!thisBlockData._LeftStick) || (!thisBlockData._BottomStick)) {
			// LeftAdjacentBlock is the left neighbour; TopAdjacentBlock below is the cell one row
			// down and one column left, and TopRightAdjacentBlock is the cell directly below.
			BlockManager LeftAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID,thisBlockData._ColumnID-1);
			if(LeftAdjacentBlock!=null && LeftAdjacentBlock._BottomStick && thisBlockData._BottomStick){
				
				return false;
			}
			BlockManager TopAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID+1,thisBlockData._ColumnID-1);
			if(TopAdjacentBlock!=null &&  TopAdjacentBlock._RightStick && thisBlockData._LeftStick){
				
				return false;
			}
			BlockManager TopRightAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID+1,thisBlockData._ColumnID);
			if(TopRightAdjacentBlock!=null && TopRightAdjacentBlock._LeftStick && TopAdjacentBlock!=null && TopAdjacentBlock._TopStick){		
				
				return false;
			}
		} else {
			return false;
		}
		return true;
	}

	
	/// <summary>
	/// Mirror of GetBottomLeftElements: each step moves one row down and one column right, using
	/// canGoDownRight for both start and stop.
	/// </summary>
	void   GetBottomRightElements(BlockManager currentCenterBlock,ref List<BlockManager> AllElementList,int endRow){ List<BlockManager>Elements=new List<BlockManager>();		Elements.Add(currentCenterBlock);
		int endColumn=currentCenterBlock._ColumnID;
		if (canGoDownRight(currentCenterBlock)) {
			for (int i = currentCenterBlock._RowID; i < endRow; i++) {
				BlockManager thisBlock = GetBlockFromIndex (i, endColumn);
				if (thisBlock != null) {
					if (!Elements.Contains (thisBlock)) {
						Elements.Add (thisBlock);
					}
					if (!(canGoDownRight(thisBlock))){
						break;
					}
					endColumn = endColumn + 1;
					
				}
				
			}
		}
		foreach (var item in Elements) {
			if (!AllElementList.Contains (item)) {
				AllElementList.Add (item);
			}
		}

	}
	/// <summary>
	/// Rejects the down-right step when this cell has both right and bottom sticks. It also rejects
	/// when two sticks meet at the corner shared with the right, lower and lower-right neighbours.
	/// </summary>
	bool canGoDownRight(BlockManager thisBlockData){
		if ((!thisBlockData._RightStick) || (!thisBlockData._BottomStick)) {
			// LeftAdjacentBlock is actually the right neighbour, TopAdjacentBlock the lower-right
			// cell and TopLeftAdjacentBlock the cell directly below.
			BlockManager LeftAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID,thisBlockData._ColumnID+1);
			if(LeftAdjacentBlock!=null && LeftAdjacentBlock._BottomStick && thisBlockData._BottomStick){
				
				return false;
			}
			BlockManager TopAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID+1,thisBlockData._ColumnID+1);
			if(TopAdjacentBlock!=null &&  TopAdjacentBlock._LeftStick && thisBlockData._RightStick){
				
				return false;
			}
			BlockManager TopLeftAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID+1,thisBlockData._ColumnID);
			if(TopLeftAdjacentBlock!=null && TopLeftAdjacentBlock._RightStick && TopAdjacentBlock!=null && TopAdjacentBlock._TopStick){		
				
				return false;
			}
		} else {
			return false;
		}
		return true;
	}
	#endregion

	#region Top + Top Side Stone Jam Moving
	/// <summary>
	/// Upward version of GetBottomSideElements: endRow is an exclusive lower row index, and scans
	/// count down. A fresh spread of 2 from row 6 gives endRow 4 and scans rows 6 and 5.
	/// </summary>
	void	 GetTopSideElements(BlockManager thisBlock, ref List<BlockManager> AllElementList ,int _spreadSize,bool isFresh=true){
	
		int endRow=thisBlock._RowID-_spreadSize;
		List<BlockManager> topElements=new List<BlockManager>();
		if (isFresh && _spreadSize==2) {
			topElements=GetTopElements(thisBlock, endRow);
		} else {
			topElements=GetTopElements(thisBlock, endRow+1);
		}
		foreach (var item in topElements) {
			if (!AllElementList.Contains(item)) {
				AllElementList.Add(item);
			}
		}
		if (isFresh) {
			foreach (var item in topElements) {
				GetTopSideElements(item, ref AllElementList , _spreadSize,false);
				GetTopLeftElements(item, ref AllElementList , endRow);
				GetTopRightElements(item, ref AllElementList , endRow);
			}
		}
	}
	/// <summary>
	/// Returns the center and cells straight up its column while the row index stays above endRow,
	/// stopping after the first cell with a top stick.
	/// </summary>
	List<BlockManager> GetTopElements(BlockManager currentCenterBlock,int  endRow){ List<BlockManager>Elements=new List<BlockManager>();					 Elements.Add(currentCenterBlock);
		int endColumn=currentCenterBlock._ColumnID;
		// A center with its own top stick yields only itself.
		if (!currentCenterBlock._TopStick) {
			for (int i = currentCenterBlock._RowID; i >endRow; i--) {
				BlockManager thisBlock = GetBlockFromIndex (i, endColumn);
				if (thisBlock != null) {
					if (!Elements.Contains (thisBlock)) {
						Elements.Add (thisBlock);
					}
					if(thisBlock._TopStick){
						break;
					}
				}
				
			}
		}
		return Elements;
	}
	/// <summary>
	/// Casts a ray one row up and one column left per step, always including the center; it stops
	/// after the first cell canGoUpLeft rejects.
	/// </summary>
	void   GetTopLeftElements(BlockManager currentCenterBlock,ref List<BlockManager> AllElementList,int endRow){ List<BlockManager>Elements=new List<BlockManager>();			 Elements.Add(currentCenterBlock);
		int endColumn=currentCenterBlock._ColumnID;
		if (canGoUpLeft(currentCenterBlock)) {
			for (int i = currentCenterBlock._RowID; i >endRow; i--) {
				BlockManager thisBlock = GetBlockFromIndex (i, endColumn);
				
				if (thisBlock != null) {
					if (!Elements.Contains (thisBlock)) {
						Elements.Add (thisBlock);
					}
					if (!(canGoUpLeft(thisBlock))){
						break;
					}
					endColumn = endColumn - 1;
				}
				
			}
		}
		foreach (var item in Elements) {
			if (!AllElementList.Contains (item)) {
				AllElementList.Add (item);
			}
		}
		
	}
	/// <summary>
	/// Rejects the up-left step when this cell has both left and top sticks, or when two sticks
	/// meet at the corner shared with the left, upper and upper-left neighbours.
	/// </summary>
	bool canGoUpLeft(BlockManager thisBlockData){
		if ((!thisBlockData._LeftStick) || (!thisBlockData._TopStick)) {
			BlockManager LeftAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID,thisBlockData._ColumnID-1);
			if(LeftAdjacentBlock!=null && LeftAdjacentBlock._TopStick && thisBlockData._TopStick){
				
				return false;
			}
			// TopAdjacentBlock here is the upper-left diagonal, and TopRightAdjacentBlock is the
			// cell directly above.
			BlockManager TopAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID-1,thisBlockData._ColumnID-1);
			if(TopAdjacentBlock!=null &&  TopAdjacentBlock._RightStick && thisBlockData._LeftStick){
				
				return false;
			}
			BlockManager TopRightAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID-1,thisBlockData._ColumnID);
			if(TopRightAdjacentBlock!=null && TopRightAdjacentBlock._LeftStick && TopAdjacentBlock!=null && TopAdjacentBlock._BottomStick){		
				
				return false;
			}
		} else {
			return false;
		}
		return true;
	}
	/// <summary>
	/// Mirror of GetTopLeftElements, moving one row up and one column right per step, guarded by
	/// canGoUpRight.
	/// </summary>
	void   GetTopRightElements(BlockManager currentCenterBlock,ref List<BlockManager> AllElementList,int endRow){ List<BlockManager>Elements=new List<BlockManager>();			 Elements.Add(currentCenterBlock);
		int endColumn=currentCenterBlock._ColumnID;
		if (canGoUpRight(currentCenterBlock)) {
			for (int i = currentCenterBlock._RowID; i >endRow; i--) {
				BlockManager thisBlock = GetBlockFromIndex (i, endColumn);
				if (thisBlock != null) {
					if (!Elements.Contains (thisBlock)) {
						Elements.Add (thisBlock);
					}
					if (!(canGoUpRight(thisBlock))){
						break;
					}
					endColumn = endColumn + 1;
					
				}
				
			}
		}
		foreach (var item in Elements) {
			if (!AllElementList.Contains (item)) {
				AllElementList.Add (item);
			}
		}
		
	}
	/// <summary>
	/// Rejects the up-right step when this cell has both right and top sticks, or when two sticks
	/// meet at the corner shared with the right, upper and upper-right neighbours.
	/// </summary>
	bool canGoUpRight(BlockManager thisBlockData){
		if ((!thisBlockData._RightStick) || (!thisBlockData._TopStick)) {
			BlockManager LeftAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID,thisBlockData._ColumnID+1);
			if(LeftAdjacentBlock!=null && LeftAdjacentBlock._TopStick && thisBlockData._TopStick){
				
				return false;
			}
			BlockManager TopAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID-1,thisBlockData._ColumnID+1);
			if(TopAdjacentBlock!=null &&  TopAdjacentBlock._LeftStick && thisBlockData._RightStick){
				
				return false;
			}
			BlockManager TopLeftAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID-1,thisBlockData._ColumnID);
			if(TopLeftAdjacentBlock!=null && TopLeftAdjacentBlock._RightStick && TopAdjacentBlock!=null && TopAdjacentBlock._BottomStick){		
				
				return false;
			}
		} else {
			return false;
		}
		return true;
	}
	#endregion

	#region Right+Right side Stone Jam Moving
	/// <summary>
	/// Column version of the side gatherer: endColumn is an exclusive column limit to the right.
	/// Diagonal rays from each cell of the run go up-right and down-right.
	/// </summary>
	void	 GetRightSideElements(BlockManager thisBlock, ref List<BlockManager> AllElementList ,int _spreadSize,bool isFresh=true){
		int endColumn=thisBlock._ColumnID+_spreadSize;
		List<BlockManager> rightElements=new List<BlockManager>();
		// A fresh spread of 2 from column 4 gives endColumn 6 and scans columns 4 and 5. Otherwise
		// only up to column endColumn-2 is reached.
		if (isFresh && _spreadSize==2) {
			rightElements=GetRightElements(thisBlock, endColumn);
		} else {
			rightElements=GetRightElements(thisBlock, endColumn-1);
		}
		foreach (var item in rightElements) {
			if (!AllElementList.Contains(item)) {
				AllElementList.Add(item);
			}
		}
		if (isFresh) {
			foreach (var item in rightElements) {
				GetRightSideElements(item, ref AllElementList , _spreadSize,false);
				GetRightTopElements(item, ref AllElementList , endColumn);
				GetRightBottomElements(item, ref AllElementList , endColumn);
			}
		}
	}
	/// <summary>
	/// Returns the center and cells to its right in the same row, stopping after the first cell
	/// with a right stick. A center with its own right stick yields only itself.
	/// </summary>
	List<BlockManager> GetRightElements(BlockManager currentCenterBlock,int  endColumn){ 	List<BlockManager>Elements=new List<BlockManager>();		Elements.Add(currentCenterBlock);
		int endRow=currentCenterBlock._RowID;
		if (!currentCenterBlock._RightStick) {
			for (int i = currentCenterBlock._ColumnID; i < endColumn; i++) {
				BlockManager thisBlock = GetBlockFromIndex (endRow, i);
				
				if (thisBlock != null) {
					if (!Elements.Contains (thisBlock)) {
						Elements.Add (thisBlock);
					}
					if(thisBlock._RightStick){
						break;
					}
				}
				
			}
		}
		return Elements;
	}
	/// <summary>
	/// Ray one column right and one row up per step, bounded by endColumn. The row changes only on
	/// non-null cells.
	/// </summary>
	void   GetRightTopElements(BlockManager currentCenterBlock,ref List<BlockManager> AllElementList,int endColumn){ 	List<BlockManager>Elements=new List<BlockManager>();		Elements.Add(currentCenterBlock);
		int endRow=currentCenterBlock._RowID;
		if (canGoRightUp(currentCenterBlock)) {
			for (int i = currentCenterBlock._ColumnID; i <endColumn; i++) {
				BlockManager thisBlock = GetBlockFromIndex (endRow, i);
				
				if (thisBlock != null) {
					if (!Elements.Contains (thisBlock)) {
						Elements.Add (thisBlock);
					}
					if (!(canGoRightUp(thisBlock))){
						break;
					}
					endRow = endRow - 1;
				}
				
			}
		}
		foreach (var item in Elements) {
			if (!AllElementList.Contains (item)) {
				AllElementList.Add (item);
			}
		}
		
	}
	/// <summary>
	/// Rejects the right-up step when this cell has both right and top sticks, or when two sticks
	/// meet at the corner shared with the upper, right and upper-right neighbours.
	/// </summary>
	bool canGoRightUp(BlockManager thisBlockData){
		if ((!thisBlockData._RightStick) || (!thisBlockData._TopStick)) {
			// LeftAdjacentBlock is the cell above, TopAdjacentBlock the upper-right cell and
			// TopRightAdjacentBlock the right neighbour.
			BlockManager LeftAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID-1,thisBlockData._ColumnID);
			if(LeftAdjacentBlock!=null && LeftAdjacentBlock._RightStick && thisBlockData._RightStick){
				
				return false;
			}
			BlockManager TopAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID-1,thisBlockData._ColumnID+1);
			if(TopAdjacentBlock!=null &&  TopAdjacentBlock._BottomStick && thisBlockData._TopStick){
				
				return false;
			}
			BlockManager TopRightAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID,thisBlockData._ColumnID+1);
			if(TopRightAdjacentBlock!=null && TopRightAdjacentBlock._TopStick && TopAdjacentBlock!=null && TopAdjacentBlock._LeftStick){		
				
				return false;
			}
		} else {
			return false;
		}
		return true;
	}
	/// <summary>
	/// Ray one column right and one row down per step, guarded by canGoRightDown, always including
	/// the center.
	/// </summary>
	void   GetRightBottomElements(BlockManager currentCenterBlock,ref List<BlockManager> AllElementList,int endColumn){
		List<BlockManager>Elements=new List<BlockManager>();		Elements.Add(currentCenterBlock);
		int endRow=currentCenterBlock._RowID;
		if (canGoRightDown(currentCenterBlock)) {
			for (int i = currentCenterBlock._ColumnID; i < endColumn; i++) {
				BlockManager thisBlock = GetBlockFromIndex (endRow, i);
				
				if (thisBlock != null) {
					if (!Elements.Contains (thisBlock)) {
						Elements.Add (thisBlock);
					}
					if (!(canGoRightDown(thisBlock))){
						break;
					}
					endRow = endRow + 1;
				}
				
			}
		}
		foreach (var item in Elements) {
			if (!AllElementList.Contains (item)) {
				AllElementList.Add (item);
			}
		}
		
	}
	/// <summary>
	/// Rejects the right-down step when this cell has both right and bottom sticks, or when two
	/// sticks meet at the corner shared with the lower, right and lower-right neighbours.
	/// </summary>
	bool canGoRightDown(BlockManager thisBlockData){
		if ((!thisBlockData._RightStick) || (!thisBlockData._BottomStick)) {
			BlockManager LeftAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID+1,thisBlockData._ColumnID);
			if(LeftAdjacentBlock!=null && LeftAdjacentBlock._RightStick && thisBlockData._RightStick){
				
				return false;
			}
			BlockManager TopAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID+1,thisBlockData._ColumnID+1);
			if(TopAdjacentBlock!=null &&  TopAdjacentBlock._TopStick && thisBlockData._BottomStick){
				
				return false;
			}
			BlockManager TopRightAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID,thisBlockData._ColumnID+1);
			if(TopRightAdjacentBlock!=null && TopRightAdjacentBlock._BottomStick && TopAdjacentBlock!=null && TopAdjacentBlock._LeftStick){		
				
				return false;
			}
		} else {
			return false;
		}
		return true;
	}
	#endregion

	#region LeftLeft Stone Jam Moving
	/// <summary>
	/// Leftward side gatherer: endColumn is an exclusive limit below the source column. A fresh
	/// spread of 2 from column 5 gives endColumn 3 and scans columns 5 and 4.
	/// </summary>
	void	 GetLeftSideElements(BlockManager thisBlock, ref List<BlockManager> AllElementList ,int _spreadSize,bool isFresh=true){
		int endColumn=thisBlock._ColumnID-_spreadSize;
		List<BlockManager> leftElements=new List<BlockManager>();
		if (isFresh && _spreadSize==2) {
			leftElements=GetLeftElements(thisBlock, endColumn);
		} else {
			leftElements=GetLeftElements(thisBlock, endColumn+1);
		}
		foreach (var item in leftElements) {
			if (!AllElementList.Contains(item)) {
				AllElementList.Add(item);
			}
		}
		if (isFresh) {
			foreach (var item in leftElements) {
				GetLeftSideElements(item, ref AllElementList , _spreadSize,false);
				GetLeftTopElements(item, ref AllElementList , endColumn);
				GetLeftBottomElements(item, ref AllElementList , endColumn);
			}
		}
	}
	/// <summary>
	/// Returns the center and cells to its left in the same row, stopping after the first cell with
	/// a left stick. A center with its own left stick yields only itself.
	/// </summary>
	List<BlockManager> GetLeftElements(BlockManager currentCenterBlock,int  endColumn){ List<BlockManager>Elements=new List<BlockManager>();				 Elements.Add(currentCenterBlock);
		int endRow=currentCenterBlock._RowID;
		if (!currentCenterBlock._LeftStick) {
			for (int i = currentCenterBlock._ColumnID; i > endColumn; i--) {
				BlockManager thisBlock = GetBlockFromIndex (endRow, i);
				
				if (thisBlock != null) {
					if (!Elements.Contains (thisBlock)) {
						Elements.Add (thisBlock);
					}
					if(thisBlock._LeftStick){
						break;
					}
				}
				
			}
		}
		return Elements;
	}
	/// <summary>
	/// Ray one column left and one row up per step while the column stays above endColumn, guarded
	/// by canGoLeftUp.
	/// </summary>
	void   GetLeftTopElements(BlockManager currentCenterBlock,ref List<BlockManager> AllElementList,int endColumn){ List<BlockManager>Elements=new List<BlockManager>();			 Elements.Add(currentCenterBlock);
		int endRow=currentCenterBlock._RowID;
		if (canGoLeftUp(currentCenterBlock)) {
			for (int i = currentCenterBlock._ColumnID; i >endColumn; i--) {
				BlockManager thisBlock = GetBlockFromIndex (endRow, i);
				
				if (thisBlock != null) {
					if (!Elements.Contains (thisBlock)) {
						Elements.Add (thisBlock);
					}
					if (!(canGoLeftUp(thisBlock))){
						break;
					}
					endRow = endRow - 1;
				}
				
				
			}
		}
		foreach (var item in Elements) {
			if (!AllElementList.Contains (item)) {
				AllElementList.Add (item);
			}
		}
		
	}
	/// <summary>
	/// Rejects the left-up step when this cell has both left and top sticks, or when two sticks
	/// meet at the corner shared with the upper, left and upper-left neighbours.
	/// </summary>
	bool canGoLeftUp(BlockManager thisBlockData){
		if ((!thisBlockData._LeftStick) || (!thisBlockData._TopStick)) {
			BlockManager LeftAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID-1,thisBlockData._ColumnID);
			if(LeftAdjacentBlock!=null && LeftAdjacentBlock._LeftStick && thisBlockData._LeftStick){
				
				return false;
			}
			BlockManager TopAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID-1,thisBlockData._ColumnID-1);
			if(TopAdjacentBlock!=null &&  TopAdjacentBlock._BottomStick && thisBlockData._TopStick){
				
				return false;
			}
			BlockManager TopRightAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID,thisBlockData._ColumnID-1);
			if(TopRightAdjacentBlock!=null && TopRightAdjacentBlock._TopStick && TopAdjacentBlock!=null && TopAdjacentBlock._RightStick){		
				
				return false;
			}
		} else {
			return false;
		}
		return true;
	}
	/// <summary>
	/// Ray one column left and one row down per step, guarded by canGoLeftDown. This is the same
	/// diagonal as GetBottomLeftElements, but with a different set of stick pairings.
	/// </summary>
	void   GetLeftBottomElements(BlockManager currentCenterBlock,ref List<BlockManager> AllElementList,int endColumn){List<BlockManager>Elements=new List<BlockManager>();			 Elements.Add(currentCenterBlock);
		int endRow=currentCenterBlock._RowID;
		if (canGoLeftDown(currentCenterBlock)) {
			for (int i = currentCenterBlock._ColumnID; i >endColumn; i--) {
				BlockManager thisBlock = GetBlockFromIndex (endRow, i);
				if (thisBlock != null) {
					if (!Elements.Contains (thisBlock)) {
						Elements.Add (thisBlock);
					}
					if (!(canGoLeftDown(thisBlock))){
						break;
					}
					endRow = endRow + 1;
				}
			}
		}
		foreach (var item in Elements) {
			if (!AllElementList.Contains (item)) {
				AllElementList.Add (item);
			}
		}
	}
	/// <summary>
	/// Rejects the left-down step when this cell has both left and bottom sticks. It also rejects
	/// on the same three neighbour pairings StoneJamcanGoLeftDown uses, but without its candy and
	/// block-type filters.
	/// </summary>
	bool canGoLeftDown(BlockManager thisBlockData){
		if ((!thisBlockData._LeftStick) || (!thisBlockData._BottomStick)) {
			BlockManager LeftAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID+1,thisBlockData._ColumnID);
			if(LeftAdjacentBlock!=null && LeftAdjacentBlock._LeftStick && thisBlockData._LeftStick){
				
				return false;
			}
			BlockManager TopAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID+1,thisBlockData._ColumnID-1);
			if(TopAdjacentBlock!=null &&  TopAdjacentBlock._TopStick && thisBlockData._BottomStick){
				
				return false;
			}
			BlockManager TopRightAdjacentBlock=GetBlockFromIndex(thisBlockData._RowID,thisBlockData._ColumnID-1);
			if(TopRightAdjacentBlock!=null && TopRightAdjacentBlock._BottomStick && TopAdjacentBlock!=null && TopAdjacentBlock._RightStick){		
				
				return false;
			}
		} else {
			return false;
		}
		return true;
	}
	#endregion
	#region GamePlay Logic
	#region Data Handling
	
	/// <summary>
	/// Each board takes nine rows of _BlockList, so the valid rows are offset by
	/// (CurrentBoard-1)*9. With CurrentBoard 3 and TotalRowCount 9, rows 18 to 26 are valid. Any
	/// out-of-range row or column returns null, and every caller above treats null as "skip".
	/// </summary>
	BlockManager GetBlockFromIndex(int rowIndex, int columnIndex){
		if(rowIndex>= ((GamePlayUI.instance.CurrentBoard-1)*9) && rowIndex<(TotalRowCount+((GamePlayUI.instance.CurrentBoard-1)*9))){
			if(columnIndex>=0 && columnIndex<TotalColumnCount){
				return _BlockList[rowIndex][columnIndex];
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// True if b appears in any list of princessBlocksList; the loop does not stop early.
	/// </summary>
	bool isPrincessBlock(BlockManager b){
		bool result=false;
		foreach (List<BlockManager> item in princessBlocksList) {
			if(item.Contains(b)){
				result= true;
			}
		}
		return result;
	}

	#endregion
	
	/// <summary>
	/// Returns the given block plus every block on the active rows whose candy matches the first
	/// seven characters of its candy's name. Returns an empty list for a null block or null candy.
	/// </summary>
	List<BlockManager> GetAllSameTypedObject(BlockManager block){
		List<BlockManager> MatchFoundBlocks = new List<BlockManager>();
		if (block != null) {
			if (block._Candy != null) {
				// Setting the tag to "0" before the scan keeps the source block out of the removal
				// of tag "21" entries at the end of findAndAddSameInList.
				block._Candy.tag = "0";
				
				if (!MatchFoundBlocks.Contains (block)) {
					MatchFoundBlocks.Add (block);
				}
				
			

				// The candy name is truncated in place, so the GameObject keeps the shortened
				// name. Substring throws if the name is shorter than seven characters.
				block._Candy.name = block._Candy.name.Substring (0, 7);
				string searchString = block._Candy.name;

				findAndAddSameInList (MatchFoundBlocks, searchString);
			}
		}
		return MatchFoundBlocks;
	}
	public void OnPlusOnePower(BlockManager b){
		
		List<BlockManager> matchBlocks=GetAllSameTypedObject(b._Candy.name);
		foreach (var item in matchBlocks) {
		}
	}
	/// <summary>
	/// Coroutine that waits for the power effect on b (type 1), then disables input and records the
	/// use. After half of TimeDecreaseFactor it sends the line from GetEntireLineByBlock(b, 1) to
	/// addToMatchedBlock, then waits another half.
	/// </summary>
	public IEnumerator OnBombBlastPower(BlockManager b){

		yield return StartCoroutine(AddPowerEffectToCandy(b, 1));
		Singleton<InputController>.Instance.DisableInput ();

		if (UserProfile.instance.levelmode != UserProfile.LevelMode.Cage) {
			LevelData ld = UserProfile.instance.GetLevelData (UserProfile.CurrentLevel );
			ld.InGamePowerUsed = ld.InGamePowerUsed + 1;
			// VerticleStripe is stored as "count_used". The part after '_' is parsed and
			// incremented, then rewritten with the current count from GetPowerCount(3), so "5_2"
			// becomes "<count>_3". The string must contain '_' or indexing [1] throws.
			int usedCount = ExtentionMenthods.TryParseInt(ld.VerticleStripe.Split ('_')[1]);
			usedCount++;
			ld.VerticleStripe = UserProfile.instance.GetPowerCount (3).ToString() + "_" + usedCount.ToString();
			UserProfile.instance.UpdateLevelData(ld, true, EpisodeScreenManager.instance!= null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
		} else {
			// Cage mode keeps its stats per server date formatted as yyyy-MM-dd. If no record
			// exists for that date, nothing is recorded.
			var ccMode =
				UserProfile.instance.GetCageModeLeveldata(Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"));
			
			if (ccMode != null)
			{
				ccMode.InGamePowerUsed = ccMode.InGamePowerUsed + 1;
				int usedCount = ExtentionMenthods.TryParseInt(ccMode.VerticleStripe.Split ('_')[1]);
				usedCount++;

				ccMode.VerticleStripe = UserProfile.instance.GetPowerCount (3).ToString() + "_" + usedCount.ToString();

				UserProfile.instance.UpdateCageModeLevelData(ccMode, true);
			}
		}
		yield return new WaitForSeconds (TimeDecreaseFactor * 0.5f);
		List<BlockManager> blocksToDestroy = new List<BlockManager>();
		blocksToDestroy = GetEntireLineByBlock (b, 1);
		StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5, 0));
		addToMatchedBlock (blocksToDestroy,false,0,false);

		yield return new WaitForSeconds (TimeDecreaseFactor * 0.5f);
	}
	/// <summary>
	/// Same flow as OnBombBlastPower, but with effect type 2, the HorizontalStripe stat, power
	/// count index 4 and line type 2.
	/// </summary>
	public IEnumerator OnHorizontalStripePower(BlockManager b){

		yield return StartCoroutine(AddPowerEffectToCandy(b, 2));
		Singleton<InputController>.Instance.DisableInput ();

		if (UserProfile.instance.levelmode != UserProfile.LevelMode.Cage) {
			LevelData ld = UserProfile.instance.GetLevelData (UserProfile.CurrentLevel );
			ld.InGamePowerUsed = ld.InGamePowerUsed + 1;
			int usedCount = ExtentionMenthods.TryParseInt(ld.HorizontalStripe.Split ('_')[1]);
			usedCount++;
			ld.HorizontalStripe = UserProfile.instance.GetPowerCount (4).ToString() + "_" + usedCount.ToString();
			UserProfile.instance.UpdateLevelData(ld, true, EpisodeScreenManager.instance!= null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
		} else {
			var ccMode =
				UserProfile.instance.GetCageModeLeveldata(Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"));
			
			if (ccMode != null)
			{
				ccMode.InGamePowerUsed = ccMode.InGamePowerUsed + 1;
				int usedCount = ExtentionMenthods.TryParseInt(ccMode.HorizontalStripe.Split ('_')[1]);
				usedCount++;
				ccMode.HorizontalStripe = UserProfile.instance.GetPowerCount (4).ToString() + "_" + usedCount.ToString();
				UserProfile.instance.UpdateCageModeLevelData(ccMode, true);
			}
		}
		yield return new WaitForSeconds (TimeDecreaseFactor * 0.5f);
		List<BlockManager> blocksToDestroy = new List<BlockManager>();
		blocksToDestroy = GetEntireLineByBlock (b, 2);
		StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5, 0));
		addToMatchedBlock (blocksToDestroy,false,0,false);
		yield return new WaitForSeconds (TimeDecreaseFactor * 0.5f);
	}
	/// <summary>
	/// Scan only: unlike the BlockManager overload, no source block is added and no name is
	/// truncated.
	/// </summary>
	List<BlockManager> GetAllSameTypedObject(string name){
		List<BlockManager> MatchFoundBlocks = new List<BlockManager>();
		findAndAddSameInList (MatchFoundBlocks, name);

		return MatchFoundBlocks;

	}
	/// <summary>
	/// Appends matching blocks from the active rows to MatchFoundBlocks, then drops every entry
	/// whose candy tag is "21". Candidates go through AddToListIfValidAndMatch and AddToListIfValid
	/// with mode 1.
	/// </summary>
	private void findAndAddSameInList(List<BlockManager> MatchFoundBlocks,string name){
		if (LevelReader.instance.CheckQuestMode) {
			// In quest mode the rows scanned run from TakeBoundry.HigherBoundry up to, but not
			// including, TakeBoundry.LowerBoundry, instead of the current board's nine-row band.
			for (int i = TakeBoundry.HigherBoundry; i < TakeBoundry.LowerBoundry; i++) {
				for (int j = 0; j < TotalColumnCount; j++) {
					if (AddToListIfValidAndMatch (_BlockList [i] [j], name, 1)) {
						
						AddToListIfValid (_BlockList [i] [j], MatchFoundBlocks, 1);
					}
					
				}
			}

		} else {
			for (int i = ((GamePlayUI.instance.CurrentBoard - 1) * 9); i < TotalRowCount+((GamePlayUI.instance.CurrentBoard-1)*9); i++) {
				for (int j = 0; j < TotalColumnCount; j++) {
					if (AddToListIfValidAndMatch (_BlockList [i] [j], name, 1)) {
						AddToListIfValid (_BlockList [i] [j], MatchFoundBlocks, 1);
					}
				}
			}
		}
		// Indices are gathered first because removing entries while the foreach runs would throw.
		List<int> removeFormInt= new List<int>();
		foreach (var item in MatchFoundBlocks) {
			if(item._Candy.tag=="21"){
				removeFormInt.Add(MatchFoundBlocks.IndexOf(item));
			}
		}
		// Removing from the highest index down keeps the rest valid: with tag "21" at indices 1
		// and 3, index 3 goes first, and index 1 still points to the right entry.
		removeFormInt.Reverse();
		foreach (var item in removeFormInt) {
			MatchFoundBlocks.RemoveAt(item);
		}
	}
	#endregion
	
	#region Stone Jam Block Moving
	/// <summary>
	/// Returns true when sticks block fillingBlock from refilling emptyBlock diagonally. When
	/// BottomGenerateCandy is set, the filling comes from a lower diagonal; otherwise it comes from
	/// an upper diagonal. Any result means blocked if any one of four stick pairs around the shared
	/// corner is present.
	/// </summary>
	bool checkForStickBlock(BlockManager emptyBlock,BlockManager fillingBlock){
		bool result = false;
		if (BottomGenerateCandy) {
			if ((fillingBlock != null && emptyBlock != null)) {
				// The right-side pairings apply only to the lower-right diagonal; every other
				// fillingBlock is tested against the left-side pairings in the else-if.
				if (fillingBlock == emptyBlock._RightDownAdjacentBlock) {
					if (((emptyBlock._DownAdjacentBlock != null && emptyBlock._RightAdjacentBlock != null)
						 && emptyBlock._DownAdjacentBlock._RightStick && emptyBlock._RightAdjacentBlock._BottomStick) ||
					    (emptyBlock._BottomStick && emptyBlock._RightAdjacentBlock._BottomStick) ||
					    (emptyBlock._BottomStick && emptyBlock._RightStick) ||
					    (emptyBlock._RightStick && emptyBlock._DownAdjacentBlock._RightStick)) {
						result = true;
					}
				} else if (((emptyBlock._DownAdjacentBlock != null && emptyBlock._LeftAdjacentBlock != null)
						 && emptyBlock._DownAdjacentBlock._LeftStick && emptyBlock._LeftAdjacentBlock._BottomStick) ||
				           (emptyBlock._BottomStick && emptyBlock._LeftAdjacentBlock._BottomStick) ||
				           (emptyBlock._BottomStick && emptyBlock._LeftStick) ||
				           (emptyBlock._LeftStick && emptyBlock._DownAdjacentBlock._LeftStick)) {
					result = true;
				}
			}
		} else {
			// Upper version: refills arrive from above, so top sticks replace bottom sticks and
			// the up-adjacent cell replaces the down-adjacent one.
			if ((fillingBlock != null && emptyBlock != null)) {
				if (fillingBlock == emptyBlock._RightUpperAdjacentBlock) {
					if (((emptyBlock._UpAdjacentBlock != null && emptyBlock._RightAdjacentBlock != null)
						    && emptyBlock._UpAdjacentBlock._RightStick && emptyBlock._RightAdjacentBlock._TopStick) ||
					    (emptyBlock._TopStick && emptyBlock._RightAdjacentBlock._TopStick) ||
					    (emptyBlock._TopStick && emptyBlock._RightStick) ||
					    (emptyBlock._RightStick && emptyBlock._UpAdjacentBlock._RightStick)) {
						result = true;
					}
				} else if (((emptyBlock._UpAdjacentBlock != null && emptyBlock._LeftAdjacentBlock != null)
						    && emptyBlock._UpAdjacentBlock._LeftStick && emptyBlock._LeftAdjacentBlock._TopStick) ||
				           (emptyBlock._TopStick && emptyBlock._LeftAdjacentBlock._TopStick) ||
				           (emptyBlock._TopStick && emptyBlock._LeftStick) ||
				           (emptyBlock._LeftStick && emptyBlock._UpAdjacentBlock._LeftStick)) {
					result = true;
				}
			}
		}
		
		return result;
	}
	#endregion
	#endregion
}
