using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using System;
using UnityEngine.SceneManagement;

public partial class GamePlay
{

	List<BlockManager> StoneJamGetBottomElements(BlockManager currentCenterBlock, int endRow)
	{
		List<BlockManager> elementList = new List<BlockManager>();
		elementList.Add(currentCenterBlock);

		int tempColumnID = currentCenterBlock._ColumnID;

		if (!currentCenterBlock._BottomStick)
		{
			for (int i = currentCenterBlock._RowID; i < endRow; i++)
			{
				BlockManager tempBlockData = GetBlockFromIndex(i, tempColumnID);
				if (tempBlockData != null && !elementList.Contains(tempBlockData) && !tempBlockData._TopStick)
				{
					if (tempBlockData._Candy == null || !noSpreadJamCandyTag.Contains(tempBlockData._Candy.tag))
					{
						if (!noSpreadJamBlockType.Contains(tempBlockData._BlockType))
						{
							elementList.Add(tempBlockData);
						}
					}
				}
			}

		}
		return elementList;
	}

	void StoneJamGetBottomLeftElements(BlockManager currentCenterBlock, ref List<BlockManager> StoneJamAllElementList, int endRow)
	{
		List<BlockManager> elementList = new List<BlockManager>();
		elementList.Add(currentCenterBlock);

		int tempColumnID = currentCenterBlock._ColumnID;

		bool canGoLeft = true;
		BlockManager leftCheck = GetBlockFromIndex(currentCenterBlock._RowID, currentCenterBlock._ColumnID - 1);
		BlockManager bottomCheck = GetBlockFromIndex(currentCenterBlock._RowID + 1, currentCenterBlock._ColumnID);
		if (leftCheck != null)
		{
			if (leftCheck._Candy != null && noSpreadJamCandyTag.Contains(leftCheck._Candy.tag) || noSpreadJamBlockType.Contains(leftCheck._BlockType))
			{
				if (bottomCheck != null)
				{
					if (bottomCheck._Candy != null && noSpreadJamCandyTag.Contains(bottomCheck._Candy.tag) || noSpreadJamBlockType.Contains(bottomCheck._BlockType))
					{
						canGoLeft = false;
					}
				}
			}
		}

		if (StoneJamcanGoDownLeft(currentCenterBlock) && canGoLeft)
		{
			for (int i = currentCenterBlock._RowID; i < endRow; i++)
			{
				BlockManager tempBlockData = GetBlockFromIndex(i, tempColumnID);
				if (tempBlockData != null)
				{
					if (!elementList.Contains(tempBlockData))
					{
						if (tempBlockData._Candy == null || !noSpreadJamCandyTag.Contains(tempBlockData._Candy.tag))
						{
							if (!noSpreadJamBlockType.Contains(tempBlockData._BlockType))
							{
								elementList.Add(tempBlockData);
							}
						}
					}

					if (!StoneJamcanGoDownLeft(tempBlockData))
					{
						break;
					}
					tempColumnID--;
				}
			}
		}

		foreach (BlockManager thisBlock in elementList)
		{
			if(!StoneJamAllElementList.Contains(thisBlock))
				StoneJamAllElementList.Add(thisBlock);
		}
		
	}

	bool StoneJamcanGoDownLeft(BlockManager thisBlockData)
	{
		if (!thisBlockData._LeftStick || !thisBlockData._BottomStick)
		{
			if (thisBlockData._Candy == null || !noSpreadJamCandyTag.Contains(thisBlockData._Candy.tag))
			{
				if (!noSpreadJamBlockType.Contains(thisBlockData._BlockType))
				{
					BlockManager tempBlockData1 = GetBlockFromIndex(thisBlockData._RowID, thisBlockData._ColumnID - 1);
					if (tempBlockData1 != null && tempBlockData1._BottomStick && thisBlockData._BottomStick)
					{
						return false;
					}

					BlockManager tempBlockData2 = GetBlockFromIndex(thisBlockData._RowID + 1, thisBlockData._ColumnID - 1);
					if (tempBlockData2 != null && tempBlockData2._RightStick && thisBlockData._LeftStick)
					{
						return false;
					}

					BlockManager tempBlockData3 = GetBlockFromIndex(thisBlockData._RowID + 1, thisBlockData._ColumnID);
					if (tempBlockData3 != null && tempBlockData3._LeftStick && tempBlockData2 != null && tempBlockData2._TopStick)
					{
						return false;
					}


				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}

		return true;
	}

	void StoneJamGetBottomRightElements(BlockManager currentCenterBlock, ref List<BlockManager> StoneJamAllElementList, int endRow)
	{
		List<BlockManager> elementList = new List<BlockManager>();
		if (currentCenterBlock._Candy == null || !noSpreadJamCandyTag.Contains(currentCenterBlock._Candy.tag))
		{
			if (!noSpreadJamBlockType.Contains(currentCenterBlock._BlockType))
			{
				elementList.Add(currentCenterBlock);
			}
		}

		int tempColumnID = currentCenterBlock._ColumnID;

		bool canGoRight = true;
		BlockManager rightCheck = GetBlockFromIndex(currentCenterBlock._RowID, currentCenterBlock._ColumnID + 1);
		BlockManager bottomCheck = GetBlockFromIndex(currentCenterBlock._RowID + 1, currentCenterBlock._ColumnID);
		if (rightCheck != null)
		{
			if (rightCheck._Candy != null && noSpreadJamCandyTag.Contains(rightCheck._Candy.tag) || noSpreadJamBlockType.Contains(rightCheck._BlockType))
			{
				if (bottomCheck != null)
				{
					if (bottomCheck._Candy != null && noSpreadJamCandyTag.Contains(bottomCheck._Candy.tag) || noSpreadJamBlockType.Contains(bottomCheck._BlockType))
					{
						canGoRight = false;
					}
				}
			}
		}

		if (StoneJamcanGoDownRight(currentCenterBlock) && canGoRight)
		{
			for (int i = currentCenterBlock._RowID; i < endRow; i++)
			{
				BlockManager tempBlockData = GetBlockFromIndex(i, tempColumnID);
				if (tempBlockData != null)
				{
					if (!elementList.Contains(tempBlockData))
					{
						if (tempBlockData._Candy == null || !noSpreadJamCandyTag.Contains(tempBlockData._Candy.tag))
						{
							if (!noSpreadJamBlockType.Contains(tempBlockData._BlockType))
							{
								elementList.Add(tempBlockData);
							}
						}
					}

					if (!StoneJamcanGoDownRight(tempBlockData))
					{
						break;
					}
					tempColumnID++;
				}
			}
		}

		foreach (BlockManager thisBlock in elementList)
		{
			if(!StoneJamAllElementList.Contains(thisBlock))
				StoneJamAllElementList.Add(thisBlock);
		}
	}

	bool StoneJamcanGoDownRight(BlockManager thisBlockData)
	{
		if (!thisBlockData._RightStick || !thisBlockData._BottomStick)
		{
			if (thisBlockData._Candy == null || !noSpreadJamCandyTag.Contains(thisBlockData._Candy.tag))
			{
				if (!noSpreadJamBlockType.Contains(thisBlockData._BlockType))
				{
					BlockManager tempBlockData1 = GetBlockFromIndex(thisBlockData._RowID, thisBlockData._ColumnID + 1);
					if (tempBlockData1 != null && tempBlockData1._BottomStick && thisBlockData._BottomStick)
					{
						return false;
					}

					BlockManager tempBlockData2 = GetBlockFromIndex(thisBlockData._RowID + 1, thisBlockData._ColumnID + 1);
					if (tempBlockData2 != null && tempBlockData2._LeftStick && thisBlockData._RightStick)
					{
						return false;
					}

					BlockManager tempBlockData3 = GetBlockFromIndex(thisBlockData._RowID + 1, thisBlockData._ColumnID);
					if (tempBlockData3 != null && tempBlockData3._RightStick && tempBlockData2 != null && tempBlockData2._TopStick)
					{
						return false;
					}


				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}

		return true;
	}

	void StoneJamGetTopSideElements(BlockManager thisBlock, ref List<BlockManager> StoneJamAllElementList, int _spreadSize, bool isFresh = true)
	{
		int endRow = thisBlock._RowID - _spreadSize;

		List<BlockManager> elementList = new List<BlockManager>();

		if (thisBlock._Candy == null || !noSpreadJamCandyTag.Contains(thisBlock._Candy.tag))
		{
			if (!noSpreadJamBlockType.Contains(thisBlock._BlockType))
			{
				if (isFresh && _spreadSize == 2)
				{
					elementList = StoneJamGetTopElements(thisBlock, endRow);
				}
                else
				{
					elementList = StoneJamGetTopElements(thisBlock, endRow + 1);
				}
				

				foreach (BlockManager thisBlocks in elementList)
				{
					if (!StoneJamAllElementList.Contains(thisBlocks))
						StoneJamAllElementList.Add(thisBlocks);
				}

				if(isFresh)
				foreach (BlockManager thisBlocks in elementList)
				{
					StoneJamGetTopSideElements(thisBlocks, ref StoneJamAllElementList, _spreadSize, false);

					StoneJamGetTopLeftElements(thisBlocks, ref StoneJamAllElementList, endRow);
					StoneJamGetTopRightElements(thisBlocks, ref StoneJamAllElementList, endRow);
				}
			}
		}
	}

	List<BlockManager> StoneJamGetTopElements(BlockManager currentCenterBlock, int endRow)
	{
		List<BlockManager> elementList = new List<BlockManager>();
		elementList.Add(currentCenterBlock);

		int tempColumnID = currentCenterBlock._ColumnID;

		if (!currentCenterBlock._TopStick)
		{
			for (int i = currentCenterBlock._RowID; i > endRow; i--)
			{
				BlockManager tempBlockData = GetBlockFromIndex(i, tempColumnID);
				if (tempBlockData != null && !elementList.Contains(tempBlockData) && !tempBlockData._BottomStick)
				{
					if (tempBlockData._Candy == null || !noSpreadJamCandyTag.Contains(tempBlockData._Candy.tag))
					{
						if (!noSpreadJamBlockType.Contains(tempBlockData._BlockType))
						{
							elementList.Add(tempBlockData);
						}
					}
				}
			}

		}
		return elementList;
	}

	void StoneJamGetTopLeftElements(BlockManager currentCenterBlock, ref List<BlockManager> StoneJamAllElementList, int endRow)
	{
		List<BlockManager> elementList = new List<BlockManager>();
		elementList.Add(currentCenterBlock);

		int tempColumnID = currentCenterBlock._ColumnID;

		bool canGoLeft = true;
		BlockManager leftCheck = GetBlockFromIndex(currentCenterBlock._RowID, currentCenterBlock._ColumnID - 1);
		BlockManager upCheck = GetBlockFromIndex(currentCenterBlock._RowID - 1, currentCenterBlock._ColumnID);
		if (leftCheck != null)
		{
			if (leftCheck._Candy != null && noSpreadJamCandyTag.Contains(leftCheck._Candy.tag) || noSpreadJamBlockType.Contains(leftCheck._BlockType))
			{
				if (upCheck != null)
				{
					if (upCheck._Candy != null && noSpreadJamCandyTag.Contains(upCheck._Candy.tag) || noSpreadJamBlockType.Contains(upCheck._BlockType))
					{
						canGoLeft = false;
					}
				}
			}
		}

		if (StoneJamcanGoUpLeft(currentCenterBlock) && canGoLeft)
		{
			for (int i = currentCenterBlock._RowID; i > endRow; i--)
			{
				BlockManager tempBlockData = GetBlockFromIndex(i, tempColumnID);
				if (tempBlockData != null)
				{
					if (!elementList.Contains(tempBlockData))
					{
						if (tempBlockData._Candy == null || !noSpreadJamCandyTag.Contains(tempBlockData._Candy.tag))
						{
							if (!noSpreadJamBlockType.Contains(tempBlockData._BlockType))
							{
								elementList.Add(tempBlockData);
							}
						}
					}

					if (!StoneJamcanGoUpLeft(tempBlockData))
					{
						break;
					}
					tempColumnID--;
				}
			}
		}

		foreach (BlockManager thisBlock in elementList)
		{
			if(!StoneJamAllElementList.Contains(thisBlock))
				StoneJamAllElementList.Add(thisBlock);
		}
		
	}

	bool StoneJamcanGoUpLeft(BlockManager thisBlockData)
	{
		if (!thisBlockData._LeftStick || !thisBlockData._TopStick)
		{
			if (thisBlockData._Candy == null || !noSpreadJamCandyTag.Contains(thisBlockData._Candy.tag))
			{
				if (!noSpreadJamBlockType.Contains(thisBlockData._BlockType))
				{
					BlockManager tempBlockData1 = GetBlockFromIndex(thisBlockData._RowID, thisBlockData._ColumnID - 1);
					if (tempBlockData1 != null && (tempBlockData1._Candy == null || !noSpreadJamCandyTag.Contains(tempBlockData1._Candy.tag)))
					{
						if (!noSpreadJamBlockType.Contains(tempBlockData1._BlockType))
						{
							if (tempBlockData1 != null && tempBlockData1._TopStick && thisBlockData._TopStick)
							{
								return false;
							}
						}
					}

					BlockManager tempBlockData2 = GetBlockFromIndex(thisBlockData._RowID - 1, thisBlockData._ColumnID - 1);
					if (tempBlockData2 != null && tempBlockData2._RightStick && thisBlockData._LeftStick)
					{
						return false;
					}

					BlockManager tempBlockData3 = GetBlockFromIndex(thisBlockData._RowID - 1, thisBlockData._ColumnID);
					if (tempBlockData3 != null && tempBlockData3._LeftStick && tempBlockData2 != null && tempBlockData2._BottomStick)
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}

		return true;
	}

	void StoneJamGetTopRightElements(BlockManager currentCenterBlock, ref List<BlockManager> StoneJamAllElementList, int endRow)
	{
		List<BlockManager> elementList = new List<BlockManager>();
		elementList.Add(currentCenterBlock);

		int tempColumnID = currentCenterBlock._ColumnID;

		bool canGoRight = true;
		BlockManager rightCheck = GetBlockFromIndex(currentCenterBlock._RowID, currentCenterBlock._ColumnID + 1);
		BlockManager upCheck = GetBlockFromIndex(currentCenterBlock._RowID - 1, currentCenterBlock._ColumnID);
		if (rightCheck != null)
		{
			if (rightCheck._Candy != null && noSpreadJamCandyTag.Contains(rightCheck._Candy.tag) || noSpreadJamBlockType.Contains(rightCheck._BlockType))
			{
				if (upCheck != null)
				{
					if (upCheck._Candy != null && noSpreadJamCandyTag.Contains(upCheck._Candy.tag) || noSpreadJamBlockType.Contains(upCheck._BlockType))
					{
						canGoRight = false;
					}
				}
			}
		}

		if (StoneJamcanGoUpRight(currentCenterBlock) && canGoRight)
		{
			for (int i = currentCenterBlock._RowID; i > endRow; i--)
			{
				BlockManager tempBlockData = GetBlockFromIndex(i, tempColumnID);
				if (tempBlockData != null)
				{
					if (!elementList.Contains(tempBlockData))
					{
						if (tempBlockData._Candy == null || !noSpreadJamCandyTag.Contains(tempBlockData._Candy.tag))
						{
							if (!noSpreadJamBlockType.Contains(tempBlockData._BlockType))
							{
								elementList.Add(tempBlockData);
							}
						}
					}

					if (!StoneJamcanGoUpRight(tempBlockData))
					{
						break;
					}
					tempColumnID++;
				}
			}
		}

		foreach (BlockManager thisBlock in elementList)
		{
			if(!StoneJamAllElementList.Contains(thisBlock))
				StoneJamAllElementList.Add(thisBlock);
		}
	}

	bool StoneJamcanGoUpRight(BlockManager thisBlockData)
	{
		if (!thisBlockData._RightStick || !thisBlockData._TopStick)
		{
			if (thisBlockData._Candy == null || !noSpreadJamCandyTag.Contains(thisBlockData._Candy.tag))
			{
				if (!noSpreadJamBlockType.Contains(thisBlockData._BlockType))
				{
					BlockManager tempBlockData1 = GetBlockFromIndex(thisBlockData._RowID, thisBlockData._ColumnID + 1);
					if (tempBlockData1 != null && tempBlockData1._TopStick && thisBlockData._TopStick)
					{
						return false;
					}

					BlockManager tempBlockData2 = GetBlockFromIndex(thisBlockData._RowID - 1, thisBlockData._ColumnID + 1);
					if (tempBlockData2 != null && tempBlockData2._LeftStick && thisBlockData._RightStick)
					{
						return false;
					}

					BlockManager tempBlockData3 = GetBlockFromIndex(thisBlockData._RowID - 1, thisBlockData._ColumnID);
					if (tempBlockData3 != null && tempBlockData3._RightStick && tempBlockData2 != null && tempBlockData2._BottomStick)
					{
						return false;
					}


				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}

		return true;
	}

	void StoneJamGetRightSideElements(BlockManager thisBlock, ref List<BlockManager> StoneJamAllElementList, int _spreadSize, bool isFresh = true)
	{
		int endColumn = thisBlock._ColumnID + _spreadSize;

		List<BlockManager> elementList = new List<BlockManager>();

		if (thisBlock._Candy == null || !noSpreadJamCandyTag.Contains(thisBlock._Candy.tag))
		{
			if (!noSpreadJamBlockType.Contains(thisBlock._BlockType))
			{
				if (isFresh && _spreadSize == 2)
				{
					elementList = StoneJamGetRightElements(thisBlock, endColumn);
				}
				else
				{
					elementList = StoneJamGetRightElements(thisBlock, endColumn - 1);
				}
				

				foreach (BlockManager thisBlocks in elementList)
				{
					if (!StoneJamAllElementList.Contains(thisBlocks))
						StoneJamAllElementList.Add(thisBlocks);
				}

				if(isFresh)
				foreach (BlockManager thisBlocks in elementList)
				{
					StoneJamGetRightSideElements(thisBlocks, ref StoneJamAllElementList, _spreadSize, false);

					StoneJamGetRightTopElements(thisBlocks, ref StoneJamAllElementList, endColumn);
					StoneJamGetRightBottomElements(thisBlocks, ref StoneJamAllElementList, endColumn);
				}
			}
		}
	}

	List<BlockManager> StoneJamGetRightElements(BlockManager currentCenterBlock, int endColumn)
	{
		List<BlockManager> elementList = new List<BlockManager>();
		elementList.Add(currentCenterBlock);

		int tempRowID = currentCenterBlock._RowID;

		if (!currentCenterBlock._RightStick)
		{
			for (int i = currentCenterBlock._ColumnID; i < endColumn; i++)
			{
				BlockManager tempBlockData = GetBlockFromIndex(tempRowID, i);
				if (tempBlockData != null)
				{
					if (!elementList.Contains(tempBlockData) && !tempBlockData._LeftStick)
					{
						if (tempBlockData._Candy == null || !noSpreadJamCandyTag.Contains(tempBlockData._Candy.tag))
						{
							if (!noSpreadJamBlockType.Contains(tempBlockData._BlockType))
							{
								elementList.Add(tempBlockData);
							}
						}
					}
					if (tempBlockData._RightStick)
					{
						break;
					}
				}
			}

		}
		return elementList;
	}

	void StoneJamGetRightTopElements(BlockManager currentCenterBlock, ref List<BlockManager> StoneJamAllElementList, int endColumn)
	{
		List<BlockManager> elementList = new List<BlockManager>();
		elementList.Add(currentCenterBlock);

		int tempRowID = currentCenterBlock._RowID;

		bool canGoUp = true;
		BlockManager upCheck = GetBlockFromIndex(currentCenterBlock._RowID, currentCenterBlock._ColumnID + 1);
		BlockManager rightCheck = GetBlockFromIndex(currentCenterBlock._RowID - 1, currentCenterBlock._ColumnID);
		if (upCheck != null)
		{
			if (upCheck._Candy != null && noSpreadJamCandyTag.Contains(upCheck._Candy.tag) || noSpreadJamBlockType.Contains(upCheck._BlockType))
			{
				if (rightCheck != null)
				{
					if (rightCheck._Candy != null && noSpreadJamCandyTag.Contains(rightCheck._Candy.tag) || noSpreadJamBlockType.Contains(rightCheck._BlockType))
					{
						canGoUp = false;
					}
				}
			}
		}

		if (StoneJamcanGoRightUp(currentCenterBlock) && canGoUp)
		{
			for (int i = currentCenterBlock._ColumnID; i < endColumn; i++)
			{
				BlockManager tempBlockData = GetBlockFromIndex(tempRowID, i);
				if (tempBlockData != null)
				{
					if (!elementList.Contains(tempBlockData))
					{
						if (tempBlockData._Candy == null || !noSpreadJamCandyTag.Contains(tempBlockData._Candy.tag))
						{
							if (!noSpreadJamBlockType.Contains(tempBlockData._BlockType))
							{
								elementList.Add(tempBlockData);
							}
						}
					}

					if (!StoneJamcanGoRightUp(tempBlockData))
					{
						break;
					}
					tempRowID--;
				}
			}
		}

		foreach (BlockManager thisBlock in elementList)
		{
			if(!StoneJamAllElementList.Contains(thisBlock))
				StoneJamAllElementList.Add(thisBlock);
		}
	}

	bool StoneJamcanGoRightUp(BlockManager thisBlockData)
	{
		if (!thisBlockData._RightStick || !thisBlockData._TopStick)
		{
			if (thisBlockData._Candy == null || !noSpreadJamCandyTag.Contains(thisBlockData._Candy.tag))
			{
				if (!noSpreadJamBlockType.Contains(thisBlockData._BlockType))
				{
					BlockManager tempBlockData1 = GetBlockFromIndex(thisBlockData._RowID - 1, thisBlockData._ColumnID);
					if (tempBlockData1 != null && tempBlockData1._RightStick && thisBlockData._RightStick)
					{
						return false;
					}

					BlockManager tempBlockData2 = GetBlockFromIndex(thisBlockData._RowID - 1, thisBlockData._ColumnID + 1);
					if (tempBlockData2 != null && tempBlockData2._BottomStick && thisBlockData._TopStick)
					{
						return false;
					}

					BlockManager tempBlockData3 = GetBlockFromIndex(thisBlockData._RowID, thisBlockData._ColumnID + 1);
					if (tempBlockData3 != null && tempBlockData3._TopStick && tempBlockData2 != null && tempBlockData2._LeftStick)
					{
						return false;
					}


				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}

		return true;
	}

	void StoneJamGetRightBottomElements(BlockManager currentCenterBlock, ref List<BlockManager> StoneJamAllElementList, int endColumn)
	{
		List<BlockManager> elementList = new List<BlockManager>();
		elementList.Add(currentCenterBlock);

		int tempRowID = currentCenterBlock._RowID;

		bool canGoDown = true;
		BlockManager downCheck = GetBlockFromIndex(currentCenterBlock._RowID, currentCenterBlock._ColumnID + 1);
		BlockManager rightCheck = GetBlockFromIndex(currentCenterBlock._RowID + 1, currentCenterBlock._ColumnID);
		if (downCheck != null)
		{
			if (downCheck._Candy != null && noSpreadJamCandyTag.Contains(downCheck._Candy.tag) || noSpreadJamBlockType.Contains(downCheck._BlockType))
			{
				if (rightCheck != null)
				{
					if (rightCheck._Candy != null && noSpreadJamCandyTag.Contains(rightCheck._Candy.tag) || noSpreadJamBlockType.Contains(rightCheck._BlockType))
					{
						canGoDown = false;
					}
				}
			}
		}

		if (StoneJamcanGoRightDown(currentCenterBlock) && canGoDown)
		{
			for (int i = currentCenterBlock._ColumnID; i < endColumn; i++)
			{
				BlockManager tempBlockData = GetBlockFromIndex(tempRowID, i);
				if (tempBlockData != null)
				{
					if (!elementList.Contains(tempBlockData))
					{
						if (tempBlockData._Candy == null || !noSpreadJamCandyTag.Contains(tempBlockData._Candy.tag))
						{
							if (!noSpreadJamBlockType.Contains(tempBlockData._BlockType))
							{
								elementList.Add(tempBlockData);
							}
						}
					}

					if (!StoneJamcanGoRightDown(tempBlockData))
					{
						break;
					}
					tempRowID++;
				}
			}
		}

		foreach (BlockManager thisBlock in elementList)
		{
			if(!StoneJamAllElementList.Contains(thisBlock))
				StoneJamAllElementList.Add(thisBlock);
		}
	}

	bool StoneJamcanGoRightDown(BlockManager thisBlockData)
	{
		if (!thisBlockData._RightStick || !thisBlockData._BottomStick)
		{
			if (thisBlockData._Candy == null || !noSpreadJamCandyTag.Contains(thisBlockData._Candy.tag))
			{
				if (!noSpreadJamBlockType.Contains(thisBlockData._BlockType))
				{
					BlockManager tempBlockData1 = GetBlockFromIndex(thisBlockData._RowID + 1, thisBlockData._ColumnID);
					if (tempBlockData1 != null && tempBlockData1._RightStick && thisBlockData._RightStick)
					{
						return false;
					}

					BlockManager tempBlockData2 = GetBlockFromIndex(thisBlockData._RowID + 1, thisBlockData._ColumnID + 1);
					if (tempBlockData2 != null && tempBlockData2._TopStick && thisBlockData._BottomStick)
					{
						return false;
					}

					BlockManager tempBlockData3 = GetBlockFromIndex(thisBlockData._RowID, thisBlockData._ColumnID + 1);
					if (tempBlockData3 != null && tempBlockData3._BottomStick && tempBlockData2 != null && tempBlockData2._LeftStick)
					{
						return false;
					}


				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}

		return true;
	}

	void StoneJamGetLeftSideElements(BlockManager thisBlock, ref List<BlockManager> StoneJamAllElementList, int _spreadSize, bool isFresh = true)
	{
		int endColumn = thisBlock._ColumnID - _spreadSize;

		List<BlockManager> elementList = new List<BlockManager>();

		if (thisBlock._Candy == null || !noSpreadJamCandyTag.Contains(thisBlock._Candy.tag))
		{
			if (!noSpreadJamBlockType.Contains(thisBlock._BlockType))
			{
				if (isFresh && _spreadSize == 2)
				{
					elementList = StoneJamGetLeftElements(thisBlock, endColumn);
				}
				else
				{
					elementList = StoneJamGetLeftElements(thisBlock, endColumn + 1);
				}
				

				foreach (BlockManager thisBlocks in elementList)
				{
					if (!StoneJamAllElementList.Contains(thisBlocks))
						StoneJamAllElementList.Add(thisBlocks);
				}

				if(isFresh)
				foreach (BlockManager thisBlocks in elementList)
				{
					StoneJamGetLeftSideElements(thisBlocks, ref StoneJamAllElementList, _spreadSize, false);

					StoneJamGetLeftTopElements(thisBlocks, ref StoneJamAllElementList, endColumn);
					StoneJamGetLeftBottomElements(thisBlocks, ref StoneJamAllElementList,   endColumn);
				}
			}
		}
	}

	List<BlockManager> StoneJamGetLeftElements(BlockManager currentCenterBlock, int endColumn)
	{
		List<BlockManager> elementList = new List<BlockManager>();
		elementList.Add(currentCenterBlock);

		int tempRowID = currentCenterBlock._RowID;

		if (!currentCenterBlock._LeftStick)
		{
			for (int i = currentCenterBlock._ColumnID; i > endColumn; i--)
			{
				BlockManager tempBlockData = GetBlockFromIndex(tempRowID, i);
				if (tempBlockData != null)
				{
					if (!elementList.Contains(tempBlockData) && !tempBlockData._RightStick)
					{
						if (tempBlockData._Candy == null || !noSpreadJamCandyTag.Contains(tempBlockData._Candy.tag))
						{
							if (!noSpreadJamBlockType.Contains(tempBlockData._BlockType))
							{
								elementList.Add(tempBlockData);
							}
						}
					}
					if (tempBlockData._LeftStick)
					{
						break;
					}
				}
			}

		}
		return elementList;
	}

	void StoneJamGetLeftTopElements(BlockManager currentCenterBlock, ref List<BlockManager> StoneJamAllElementList, int endColumn)
	{
		List<BlockManager> elementList = new List<BlockManager>();
		elementList.Add(currentCenterBlock);

		int tempRowID = currentCenterBlock._RowID;

		bool canGoLeft = true;
		BlockManager leftCheck = GetBlockFromIndex(currentCenterBlock._RowID, currentCenterBlock._ColumnID - 1);
		BlockManager upCheck = GetBlockFromIndex(currentCenterBlock._RowID - 1, currentCenterBlock._ColumnID);
		if (leftCheck != null)
		{
			if (leftCheck._Candy != null && noSpreadJamCandyTag.Contains(leftCheck._Candy.tag) || noSpreadJamBlockType.Contains(leftCheck._BlockType))
			{
				if (upCheck != null)
				{
					if (upCheck._Candy != null && noSpreadJamCandyTag.Contains(upCheck._Candy.tag) || noSpreadJamBlockType.Contains(upCheck._BlockType))
					{
						canGoLeft = false;
					}
				}
			}
		}

		if (StoneJamcanGoLeftUp(currentCenterBlock) && canGoLeft)
		{
			for (int i = currentCenterBlock._ColumnID; i > endColumn; i--)
			{
				BlockManager tempBlockData = GetBlockFromIndex(tempRowID, i);
				if (tempBlockData != null)
				{
					if (!elementList.Contains(tempBlockData))
					{
						if (tempBlockData._Candy == null || !noSpreadJamCandyTag.Contains(tempBlockData._Candy.tag))
						{
							if (!noSpreadJamBlockType.Contains(tempBlockData._BlockType))
							{
								elementList.Add(tempBlockData);
							}
						}
					}

					if (!StoneJamcanGoLeftUp(tempBlockData))
					{
						break;
					}
					tempRowID--;
				}
			}
		}

		foreach (BlockManager thisBlock in elementList)
		{
			if(!StoneJamAllElementList.Contains(thisBlock))
				StoneJamAllElementList.Add(thisBlock);
		}
	}

	bool StoneJamcanGoLeftUp(BlockManager thisBlockData)
	{
		if (!thisBlockData._LeftStick || !thisBlockData._TopStick)
		{
			if (thisBlockData._Candy == null || !noSpreadJamCandyTag.Contains(thisBlockData._Candy.tag))
			{
				if (!noSpreadJamBlockType.Contains(thisBlockData._BlockType))
				{
					BlockManager tempBlockData1 = GetBlockFromIndex(thisBlockData._RowID - 1, thisBlockData._ColumnID);
					if (tempBlockData1 != null && tempBlockData1._LeftStick && thisBlockData._LeftStick)
					{
						return false;
					}

					BlockManager tempBlockData2 = GetBlockFromIndex(thisBlockData._RowID - 1, thisBlockData._ColumnID - 1);
					if (tempBlockData2 != null && tempBlockData2._BottomStick && thisBlockData._TopStick)
					{
						return false;
					}

					BlockManager tempBlockData3 = GetBlockFromIndex(thisBlockData._RowID, thisBlockData._ColumnID - 1);
					if (tempBlockData3 != null && tempBlockData3._TopStick && tempBlockData2 != null && tempBlockData2._RightStick)
					{
						return false;
					}


				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}

		return true;
	}

	void StoneJamGetLeftBottomElements(BlockManager currentCenterBlock, ref List<BlockManager> StoneJamAllElementList, int endColumn)
	{
		List<BlockManager> elementList = new List<BlockManager>();
		elementList.Add(currentCenterBlock);

		int tempRowID = currentCenterBlock._RowID;

		bool canGoDown = true;
		BlockManager downCheck = GetBlockFromIndex(currentCenterBlock._RowID, currentCenterBlock._ColumnID - 1);
		BlockManager rightCheck = GetBlockFromIndex(currentCenterBlock._RowID + 1, currentCenterBlock._ColumnID);
		if (downCheck != null)
		{
			if (downCheck._Candy != null && noSpreadJamCandyTag.Contains(downCheck._Candy.tag) || noSpreadJamBlockType.Contains(downCheck._BlockType))
			{
				if (rightCheck != null)
				{
					if (rightCheck._Candy != null && noSpreadJamCandyTag.Contains(rightCheck._Candy.tag) || noSpreadJamBlockType.Contains(rightCheck._BlockType))
					{
						canGoDown = false;
					}
				}
			}
		}

		if (StoneJamcanGoLeftDown(currentCenterBlock) && canGoDown)
		{
			for (int i = currentCenterBlock._ColumnID; i > endColumn; i--)
			{
				BlockManager tempBlockData = GetBlockFromIndex(tempRowID, i);
				if (tempBlockData != null)
				{
					if (!elementList.Contains(tempBlockData))
					{
						if (tempBlockData._Candy == null || !noSpreadJamCandyTag.Contains(tempBlockData._Candy.tag))
						{
							if (!noSpreadJamBlockType.Contains(tempBlockData._BlockType))
							{
								elementList.Add(tempBlockData);
							}
						}
					}

					if (!StoneJamcanGoLeftDown(tempBlockData))
					{
						break;
					}
					tempRowID++;
				}
			}
		}

		foreach (BlockManager thisBlock in elementList)
		{
			if(!StoneJamAllElementList.Contains(thisBlock))
				StoneJamAllElementList.Add(thisBlock);
		}
	}
	
}
