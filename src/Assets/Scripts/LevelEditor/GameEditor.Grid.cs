using System;
using System.Collections.Generic;
using UnityEngine;

public partial class GameEditor : MonoBehaviour
{
	private void GenerateGrid()
	{
		int boardIndex = 0;
		for (int i = 0; i < int.Parse(this.NoOfRows); i++)
		{
			if (i > 8 && i % 9 == 0)
			{
				boardIndex++;
			}
			for (int j = 0; j < int.Parse(this.NoOfColumns); j++)
			{
				this.Block = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Block_Editor"));
				this.Block.transform.tag = "46";
				this.Block.transform.position = new Vector3(this.BlockPosition_X, this.BlockPosition_Y, 0f);
				this.Block.name = "Block_" + i + "_" + j;
				this.Block.transform.SetParent(this.BlockContainer.transform);
				if (this.baseCollection == null)
				{
					this.baseCollection = this.Block.GetComponent<tk2dSprite>().Collection;
				}
				this.Candy = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Candy_Editor"));
				this.Candy.transform.tag = "0";
				this.Candy.transform.position = new Vector3(this.BlockPosition_X, this.BlockPosition_Y, -1f);
				this.Candy.name = "Candy_" + i + "_" + j;
				this.Candy.transform.SetParent(this.CandyContainer.transform);
				if (this.stickBlock1RowId != null && this.stickBlock1RowId.Count > 0)
				{
					List<int> stickIndices = new List<int>();
					int index = 0;
					foreach (string rowId in this.stickBlock1RowId)
					{
						if (int.Parse(rowId) == i)
						{
							stickIndices.Add(index);
						}
						index++;
					}
					if (stickIndices != null && stickIndices.Count > 0)
					{
						foreach (int stickIndex in stickIndices)
						{
							if (stickIndex != -1 && int.Parse(this.stickBlock1ColId[stickIndex]) == j)
							{
								if (int.Parse(this.stickBlock2RowId[stickIndex]) > int.Parse(this.stickBlock1RowId[stickIndex]))
								{
									this.Block.transform.Find("stickH").gameObject.SetActive(true);
									if (this.isStickBreakable[stickIndex])
									{
										if (this.stickBreakCount[stickIndex] == "1")
										{
											this.Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
										}
										else if (this.stickBreakCount[stickIndex] == "2")
										{
											this.Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
										}
										else
										{
											this.Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
										}
									}
									else
									{
										this.Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stick");
									}
								}
								else if (int.Parse(this.stickBlock2ColId[stickIndex]) > int.Parse(this.stickBlock1ColId[stickIndex]))
								{
									this.Block.transform.Find("stickV").gameObject.SetActive(true);
									if (this.isStickBreakable[stickIndex])
									{
										if (this.stickBreakCount[stickIndex] == "1")
										{
											this.Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
										}
										else if (this.stickBreakCount[stickIndex] == "2")
										{
											this.Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
										}
										else
										{
											this.Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
										}
									}
									else
									{
										this.Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stick");
									}
								}
							}
						}
					}
				}
				if (this.Goalpath != null && this.Goalpath.Count >= boardIndex + 1 && this.Goalpath[boardIndex] != null && this.Goalpath[boardIndex].Count > 0)
				{
					int goalIndex = this.Goalpath[boardIndex].FindIndex((string o) => o.Split(new char[]
					{
						'_'
					})[0] == i.ToString() && o.Split(new char[]
					{
						'_'
					})[1] == j.ToString());
					if (goalIndex != -1)
					{
						this.Block.transform.Find("goalPath").gameObject.SetActive(true);
					}
					else
					{
						this.Block.transform.Find("goalPath").gameObject.SetActive(false);
					}
				}
				this.BlockPosition_X += 0.7f;
			}
			this.BlockPosition_X = -7f;
			this.BlockPosition_Y -= 0.7f;
		}
		this.BlockPosition_X = -7f;
		this.BlockPosition_Y = 1.2f;
		this.CurrentAddedColumn = int.Parse(this.NoOfColumns);
		this.CurrentAddedRow = int.Parse(this.NoOfRows);
	}

	private void GenerateInnerGrid(int BlockToCheck)
	{
		this.InnerGridID.SetActive(true);
		int startRow = (!this.MultiboardEnabled) ? 0 : (9 * (BlockToCheck - 1));
		for (int i = startRow; i < startRow + 9; i++)
		{
			for (int j = 0; j < int.Parse(this.NoOfColumns); j++)
			{
				this.Block = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Block_Editor"));
				this.Block.transform.tag = "46";
				this.Block.transform.position = new Vector3(this.InnerBlockPosition_X, this.InnerBlockPosition_Y, 0f);
				this.Block.name = "Block_" + i + "_" + j;
				this.Block.transform.SetParent(this.InnerGridContainer.transform);
				if (this.baseCollection == null)
				{
					this.baseCollection = this.Block.GetComponent<tk2dSprite>().Collection;
				}
				this.InnerBlockPosition_X += 0.7f;
			}
			this.InnerBlockPosition_X = 1.5f;
			this.InnerBlockPosition_Y -= 0.7f;
		}
		this.InnerBlockPosition_X = 1.5f;
		this.InnerBlockPosition_Y = 4.5f;
		this.resetVisualBird(BlockToCheck);
		if (this.princess)
		{
			base.StartCoroutine(this.setBirdVisually(BlockToCheck));
		}
	}

	private void ClearInnerGrid()
	{
		this.InnerGridID.SetActive(false);
		foreach (Transform transform in this.InnerGridContainer.transform)
		{
			UnityEngine.Object.Destroy(transform.gameObject);
		}
	}

	private void ClearGrid()
	{
		foreach (Transform transform in this.BlockContainer.transform)
		{
			UnityEngine.Object.Destroy(transform.gameObject);
		}
		foreach (Transform transform2 in this.CandyContainer.transform)
		{
			UnityEngine.Object.Destroy(transform2.gameObject);
		}
		foreach (Transform transform3 in this.ExtraContainer.transform)
		{
			UnityEngine.Object.Destroy(transform3.gameObject);
		}
	}

	private void AddColumn()
	{
		this.BlockPosition_X += (float)this.CurrentAddedColumn * 0.7f;
		for (int i = 0; i < this.CurrentAddedRow; i++)
		{
			this.Block = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Block_Editor"));
			this.Block.transform.tag = "46";
			this.Block.transform.position = new Vector3(this.BlockPosition_X, this.BlockPosition_Y, 0f);
			this.Block.name = string.Concat(new string[]
			{
				"Block_",
				i.ToString(),
				"_",
				this.CurrentAddedColumn.ToString()
			});
			this.Block.transform.SetParent(this.BlockContainer.transform);
			this.Candy = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Candy_Editor"));
			this.Candy.transform.tag = "0";
			this.Candy.transform.position = new Vector3(this.BlockPosition_X, this.BlockPosition_Y, -1f);
			this.Candy.name = string.Concat(new string[]
			{
				"Candy_",
				i.ToString(),
				"_",
				this.CurrentAddedColumn.ToString()
			});
			this.Candy.transform.SetParent(this.CandyContainer.transform);
			this.BlockPosition_Y -= 0.7f;
		}
		this.NoOfColumns = (int.Parse(this.NoOfColumns) + 1).ToString();
		this.CurrentAddedColumn++;
		this.BlockPosition_X = -7f;
		this.BlockPosition_Y = 1.2f;
	}

	private void SpaceRemoveRow()
	{
		int boardStart = this.CurrentDisplayBoard * 9 - 9;
		int boardEnd = boardStart + 9;
		for (int i = boardStart; i < boardEnd - this.CurrentAddedSpaceColumn; i++)
		{
			this.BlockContainer.transform.Find(string.Concat(new string[]
			{
				"Block_",
				(boardEnd - this.CurrentAddedSpaceRow).ToString(),
				"_",
				(i - (this.CurrentDisplayBoard * 9 - 9)).ToString()
			})).GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
			this.BlockContainer.transform.Find(string.Concat(new string[]
			{
				"Block_",
				(boardEnd - this.CurrentAddedSpaceRow).ToString(),
				"_",
				(i - (this.CurrentDisplayBoard * 9 - 9)).ToString()
			})).GetComponent<tk2dSprite>().SetSprite("window");
			this.BlockContainer.transform.Find(string.Concat(new string[]
			{
				"Block_",
				(boardEnd - this.CurrentAddedSpaceRow).ToString(),
				"_",
				(i - (this.CurrentDisplayBoard * 9 - 9)).ToString()
			})).tag = "46";
		}
		this.CurrentAddedSpaceRow--;
	}

	private void SpaceAddRow()
	{
		int boardStart = this.CurrentDisplayBoard * 9 - 9;
		int boardEnd = boardStart + 9;
		for (int i = boardStart; i < boardEnd; i++)
		{
			this.BlockContainer.transform.Find(string.Concat(new string[]
			{
				"Block_",
				(boardEnd - this.CurrentAddedSpaceRow - 1).ToString(),
				"_",
				(i - (this.CurrentDisplayBoard * 9 - 9)).ToString()
			})).GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
			this.BlockContainer.transform.Find(string.Concat(new string[]
			{
				"Block_",
				(boardEnd - this.CurrentAddedSpaceRow - 1).ToString(),
				"_",
				(i - (this.CurrentDisplayBoard * 9 - 9)).ToString()
			})).GetComponent<tk2dSprite>().SetSprite("case0");
			this.BlockContainer.transform.Find(string.Concat(new string[]
			{
				"Block_",
				(boardEnd - this.CurrentAddedSpaceRow - 1).ToString(),
				"_",
				(i - (this.CurrentDisplayBoard * 9 - 9)).ToString()
			})).tag = "0";
		}
		this.CurrentAddedSpaceRow++;
	}

	private void SpaceRemoveColumn()
	{
		int boardStart = this.CurrentDisplayBoard * 9 - 9;
		int boardEnd = boardStart + 9;
		for (int i = boardStart; i < boardEnd - this.CurrentAddedSpaceRow; i++)
		{
			this.BlockContainer.transform.Find(string.Concat(new string[]
			{
				"Block_",
				i.ToString(),
				"_",
				(9 - this.CurrentAddedSpaceColumn).ToString()
			})).GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
			this.BlockContainer.transform.Find(string.Concat(new string[]
			{
				"Block_",
				i.ToString(),
				"_",
				(9 - this.CurrentAddedSpaceColumn).ToString()
			})).GetComponent<tk2dSprite>().SetSprite("window");
			this.BlockContainer.transform.Find(string.Concat(new string[]
			{
				"Block_",
				i.ToString(),
				"_",
				(9 - this.CurrentAddedSpaceColumn).ToString()
			})).tag = "46";
		}
		this.CurrentAddedSpaceColumn--;
	}

	private void SpaceAddColumn()
	{
		int boardStart = this.CurrentDisplayBoard * 9 - 9;
		int boardEnd = boardStart + 9;
		for (int i = boardStart; i < boardEnd; i++)
		{
			this.BlockContainer.transform.Find(string.Concat(new string[]
			{
				"Block_",
				i.ToString(),
				"_",
				(8 - this.CurrentAddedSpaceColumn).ToString()
			})).GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
			this.BlockContainer.transform.Find(string.Concat(new string[]
			{
				"Block_",
				i.ToString(),
				"_",
				(8 - this.CurrentAddedSpaceColumn).ToString()
			})).GetComponent<tk2dSprite>().SetSprite("case0");
			this.BlockContainer.transform.Find(string.Concat(new string[]
			{
				"Block_",
				i.ToString(),
				"_",
				(8 - this.CurrentAddedSpaceColumn).ToString()
			})).tag = "0";
		}
		this.CurrentAddedSpaceColumn++;
	}

	private void RemoveColumn()
	{
		for (int i = 0; i < this.CurrentAddedRow; i++)
		{
			UnityEngine.Object.Destroy(this.BlockContainer.transform.Find(string.Concat(new string[]
			{
				"Block_",
				i.ToString(),
				"_",
				(this.CurrentAddedColumn - 1).ToString()
			})).gameObject);
			UnityEngine.Object.Destroy(this.CandyContainer.transform.Find(string.Concat(new string[]
			{
				"Candy_",
				i.ToString(),
				"_",
				(this.CurrentAddedColumn - 1).ToString()
			})).gameObject);
		}
		this.NoOfColumns = (int.Parse(this.NoOfColumns) - 1).ToString();
		this.CurrentAddedColumn--;
	}

	private void AddRow()
	{
		this.BlockPosition_Y -= (float)this.CurrentAddedRow * 0.7f;
		for (int i = 0; i < this.CurrentAddedColumn; i++)
		{
			this.Block = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Block_Editor"));
			this.Block.transform.tag = "46";
			this.Block.transform.position = new Vector3(this.BlockPosition_X, this.BlockPosition_Y, 0f);
			this.Block.name = string.Concat(new string[]
			{
				"Block_",
				this.CurrentAddedRow.ToString(),
				"_",
				i.ToString()
			});
			this.Block.transform.SetParent(this.BlockContainer.transform);
			this.Candy = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Candy_Editor"));
			this.Candy.transform.tag = "0";
			this.Candy.transform.position = new Vector3(this.BlockPosition_X, this.BlockPosition_Y, -1f);
			this.Candy.name = string.Concat(new string[]
			{
				"Candy_",
				this.CurrentAddedRow.ToString(),
				"_",
				i.ToString()
			});
			this.Candy.transform.SetParent(this.CandyContainer.transform);
			this.BlockPosition_X += 0.7f;
		}
		this.NoOfRows = (int.Parse(this.NoOfRows) + 1).ToString();
		this.CurrentAddedRow++;
		this.BlockPosition_X = -7f;
		this.BlockPosition_Y = 1.2f;
	}

	private void RemoveRow()
	{
		for (int i = 0; i < this.CurrentAddedColumn; i++)
		{
			UnityEngine.Object.Destroy(this.BlockContainer.transform.Find(string.Concat(new string[]
			{
				"Block_",
				(this.CurrentAddedRow - 1).ToString(),
				"_",
				i.ToString()
			})).gameObject);
			UnityEngine.Object.Destroy(this.CandyContainer.transform.Find(string.Concat(new string[]
			{
				"Candy_",
				(this.CurrentAddedRow - 1).ToString(),
				"_",
				i.ToString()
			})).gameObject);
		}
		this.NoOfRows = (int.Parse(this.NoOfRows) - 1).ToString();
		this.CurrentAddedRow--;
	}
}
