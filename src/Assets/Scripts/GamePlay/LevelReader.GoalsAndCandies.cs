/*
 * Builds level-setup pieces for the LevelReader MonoBehaviour from singleton game state. It lays
 * out the objective icons, and it assembles goal-path boards into one group. It places the cat and
 * fish on goal paths, fills a per-cell candy seed array, and loads a level XML from persistent
 * storage. SetObjectives and the goal-path methods only move and create scene objects.
 * RandomCandyCheck writes RandomCandySeed: fixed index lists first, then random combo picks, then
 * garbage-list draws for every other cell. isAvailableInGarbaseRoot moves matching candies into
 * _Temp, and RandomCandyCheck destroys _Temp's children at its end.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using System;

using System.IO;


public partial class LevelReader : MonoBehaviour
{

#region Set Objectives
	/// <summary>
	/// Lays out the first one, two or three active children of ObjectiveRoot with fixed scales and
	/// anchored positions. Inactive children are skipped and not counted. Any other totalObjectives
	/// value only toggles the background pieces.
	/// </summary>
	public void SetObjectives(int totalObjectives)
	{
		Transform objBoard = GamePlayUI.instance.ObjectiveRoot.transform.parent.Find("img-objective-back");
		// Boss1, Boss2 and Boss3 levels use the "big" three-objective positions.
		bool bigObjective = false;
		if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Boss1 ||
			GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Boss2 ||
			GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Boss3)
		{
			bigObjective = true;
		}

        (objBoard.GetComponent<Image>()).enabled = (totalObjectives == 3 ? (bigObjective ? true : false) : true);
        if (objBoard.Find ("img-obj-3") != null) {
            (objBoard.Find ("img-obj-3")).gameObject.SetActive (totalObjectives == 3 ? (
                bigObjective ? false : true
            ) : false);
        }
		
		if(totalObjectives == 1){
			foreach(Transform child in GamePlayUI.instance.ObjectiveRoot.transform){
				if(child.gameObject.activeSelf){
					child.localScale = new Vector3(0.9f, 0.9f, 0.9f);
					child.GetComponent<RectTransform>().anchoredPosition = new Vector2(90, -7);
					// The single-objective case copies the image's current preferred size into the
					// LayoutElement without calling SetNativeSize first, unlike the two- and
					// three-objective cases.
					child.Find("img-objective").GetComponent<LayoutElement>().preferredWidth = child.Find("img-objective").GetComponent<Image>().preferredWidth;
					child.Find("img-objective").GetComponent<LayoutElement>().preferredHeight = child.Find("img-objective").GetComponent<Image>().preferredHeight;
					break;
				}
			}
		}
		else if(totalObjectives == 2){
			// i counts active children only. The first active child goes to (61,0) and the second
			// to (113,-30), then the loop stops, so any further active children are left
			// untouched.
			int i = 1;
			foreach(Transform child in GamePlayUI.instance.ObjectiveRoot.transform){
				if(child.gameObject.activeSelf){
					if(i == 1){
						
						child.localScale = new Vector3(0.9f, 0.9f, 1);
						child.GetComponent<RectTransform>().anchoredPosition = new Vector2(61, 0);
						child.Find("img-objective").GetComponent<Image>().SetNativeSize();
						child.Find("img-objective").GetComponent<LayoutElement>().preferredWidth = child.Find("img-objective").GetComponent<Image>().preferredWidth;
						child.Find("img-objective").GetComponent<LayoutElement>().preferredHeight = child.Find("img-objective").GetComponent<Image>().preferredHeight;
					}
					else{
						child.localScale = new Vector3(0.9f, 0.9f, 1);
						child.GetComponent<RectTransform>().anchoredPosition = new Vector2(113, -30);
						child.Find("img-objective").GetComponent<Image>().SetNativeSize();
						child.Find("img-objective").GetComponent<LayoutElement>().preferredWidth = child.Find("img-objective").GetComponent<Image>().preferredWidth;
						child.Find("img-objective").GetComponent<LayoutElement>().preferredHeight = child.Find("img-objective").GetComponent<Image>().preferredHeight;
						break;
					}
					i++;
				}
			}
		}
		else if(totalObjectives == 3){
			// All three active children get native-sized images and 0.8 scale. Their positions are
			// picked by order and by bigObjective, for example the second child sits at (95,21) on
			// a boss level and at (66,-15) otherwise.
			int i = 1;
			foreach(Transform child in GamePlayUI.instance.ObjectiveRoot.transform){
				if(child.gameObject.activeSelf){
					LayoutElement layOut = child.Find("img-objective").GetComponent<LayoutElement>();
					layOut.transform.GetComponent<Image>().SetNativeSize();
					layOut.preferredWidth = layOut.transform.GetComponent<Image>().preferredWidth;
					layOut.preferredHeight = layOut.transform.GetComponent<Image>().preferredHeight;
					
					child.localScale = new Vector3(0.8f, 0.8f, 1);
					if(i == 1){
 						child.GetComponent<RectTransform>().anchoredPosition = bigObjective ? new Vector2(67, -24) : new Vector2(16, 0);
 					}
					else if(i == 2){
						child.GetComponent<RectTransform>().anchoredPosition = bigObjective ? new Vector2(95, 21) : new Vector2(66, -15);
					}
					else{
 						child.GetComponent<RectTransform>().anchoredPosition = bigObjective ? new Vector2(119, -24) : new Vector2(118, 0);
						break;
					}
					i++;
				}
			}
		}
	}
	#endregion

	#region Goal Path
	/// <summary>
	/// Horizontal is an alias of Horizontal_forward, value 0. Horizontal_backward then continues
	/// from it as 1, and the vertical values are 2 and 3. ToString on 0 can therefore return either
	/// name.
	/// </summary>
	public enum GoalPathDirectionDetais
	{
		Horizontal_forward,
		Horizontal = Horizontal_forward,
        Horizontal_backward,
		Verticle_forward,
		Verticle_backward
	}
	void DisplayLastBoardForGoalPath(BlockManager StartBlockCandy, Vector3 StartBlockCandyPosition)
	{
		// Groups "Board", Board_2..Board_N and any Path_1..Path_(N-1) under a temporary parent,
		// where N is TotalBoard. It shifts the group by moving that parent, because SetParent
		// keeps world positions by default. It ends with every piece parented to "MainBoardPath",
		// whose pivot sits on the first board, and then starts the board intro.
		GameObject Nmain_empty = new GameObject();
		Nmain_empty.name = "MainBoardPath";
		Nmain_empty.transform.SetParent(GameProcess.instance.transform);
		Nmain_empty.transform.localScale = Vector3.one;
		
		if (GameProcess.instance.transform.Find("Board_" + GamePlayUI.instance.TotalBoard) != null)
			Nmain_empty.transform.position = GameProcess.instance.transform.Find("Board_" + GamePlayUI.instance.TotalBoard).position;
		
		List<Transform> apalist = new List<Transform>();
		
		// "Board" must be found before it is reparented, since Find only searches direct children
		// of GameProcess.
		apalist.Add(GameProcess.instance.transform.Find("Board"));
		Transform FirstBoard = GameProcess.instance.transform.Find("Board");
		GameProcess.instance.transform.Find("Board").SetParent(Nmain_empty.transform);
	
		Transform ChildBoard = null, ChildPath = null;
		// Every Board_k from 2 to TotalBoard must exist here, because ChildBoard is not
		// null-checked. Path objects are optional.
		for (int i = 1; i < GamePlayUI.instance.TotalBoard; i++)
		{
			ChildBoard = GameProcess.instance.transform.Find("Board_" + (i + 1));
			apalist.Add(ChildBoard);
			ChildBoard.gameObject.SetActive(true);
			ChildBoard.SetParent(Nmain_empty.transform);
			
			ChildPath = GameProcess.instance.transform.Find("Path_" + i);
			if (ChildPath != null)
			{
				apalist.Add(ChildPath);
				ChildPath.gameObject.SetActive(true);
				ChildPath.SetParent(Nmain_empty.transform);
			}
			
			ChildPath = null;
			ChildBoard = null;
		}
		
		// Shows the candy on the last block of the last board's goal path. This requires
		// NewGoalPathBlockList to already hold a non-empty list for that board.
		GamePlay.instance.NewGoalPathBlockList[GamePlayUI.instance.TotalBoard - 1][GamePlay.instance.NewGoalPathBlockList[GamePlayUI.instance.TotalBoard - 1].Count - 1]._Candy.gameObject.SetActive(true);
		
		// Reversing and then removing index 0 drops the point that was originally last.
		// PathPointsForBoard then shares this same list object, so later edits to either are
		// visible through both.
		PathDrawPoints.Reverse();
		
		Vector3 point = Vector3.zero;
		if (GamePlayUI.instance.BoardPosition.ContainsKey("Board_" + GamePlayUI.instance.TotalBoard))
		{
            point = GamePlayUI.instance.BoardPosition["Board_" + GamePlayUI.instance.TotalBoard];
		}
	    // With the parent still on Board_N's pivot, setting its local x and y to the stored
	    // BoardPosition carries the whole group along. Board_N ends at that stored point, or at
	    // local x,y 0 when no entry exists.
	    Nmain_empty.transform.localPosition = new Vector3(point.x, point.y, Nmain_empty.transform.localPosition.z);
		
		// Children are detached before the parent is moved so that the move does not drag them
		// along.
		foreach (Transform a in apalist)
		{
			a.SetParent(GameProcess.instance.transform);
		}
	
		PathDrawPoints.RemoveAt(0);
        GamePlayUI.instance.PathPointsForBoard = PathDrawPoints;
	
		if (GameProcess.instance.transform.Find("Board_" + GamePlayUI.instance.TotalBoard) != null)
		{
			Nmain_empty.transform.position = GameProcess.instance.transform.Find("Board_" + GamePlayUI.instance.TotalBoard).position;
			
			foreach (Transform a in apalist)
			{
				a.SetParent(Nmain_empty.transform);
			}
			
			// Second shift: the parent is placed on Board_N, the group is reattached, and then the
			// parent is moved to local (0,-1.2,0). This puts Board_N's pivot at that spot under
			// GameProcess.
			Nmain_empty.transform.localPosition = new Vector3(0, -1.2f, 0);
			
			foreach (Transform a in apalist)
			{
				a.SetParent(GameProcess.instance.transform);
			}
			
			// Re-pivots on the first board: the parent moves while empty, then everything is
			// attached to it again without moving.
			Nmain_empty.transform.position = GameProcess.instance.transform.Find("Board").position;
			foreach (Transform a in apalist)
			{
				a.SetParent(Nmain_empty.transform);
			}
		}
		else
		{
			Nmain_empty.transform.position = GameProcess.instance.transform.Find("Board").position;
			foreach (Transform a in apalist)
			{
				a.SetParent(Nmain_empty.transform);
			}
		}

		GamePlayUI.instance.CallBoardIntro(StartBlockCandy, StartBlockCandyPosition);
	}

	 /// <summary>
	 /// Walks each goal path of "a_b" block names in NewGoalPathList. It marks the start candy,
	 /// creates the cat once, and puts a plate and fish on the end block. It records each path's
	 /// blocks in NewGoalPathBlockList at the same index. It returns the start block only when the
	 /// cat is created during this call, and otherwise returns null.
	 /// </summary>
	 BlockManager GenerateGoalPathobj()
	{
		BlockManager CatStartBlock = null;

		if (GamePlay.instance.ReachGoalEnabled && GamePlay.instance.NewGoalPathList.Count > 0)
		{
			int FishPipeIndex = 1;
			foreach (List<string> apa in GamePlay.instance.NewGoalPathList)
			{
				// Paths that are empty or start with an empty name are skipped. Every other path
				// needs at least two entries, because apa[Count-2] is read next.
				if (apa.Count > 0 && apa[0] != string.Empty)
				{
					string start = apa[0];
					string cat = apa[apa.Count - 1], tempCat = apa[apa.Count - 2];
					BlockManager startblock = GamePlay.instance._BlockList[(start.Split('_')[0]).TryParseInt(0)][(start.Split('_')[1]).TryParseInt(0)];
					BlockManager catblock = GamePlay.instance._BlockList[(cat.Split('_')[0]).TryParseInt(0)][(cat.Split('_')[1]).TryParseInt(0)];
					BlockManager temp_catblock_1 = GamePlay.instance._BlockList[(tempCat.Split('_')[0]).TryParseInt(0)][(tempCat.Split('_')[1]).TryParseInt(0)];
					
					if (GamePlayUI.instance.CatCharacter == null)
					{
                        // The cat side is chosen only before the cat exists, by comparing the
                        // second part of the start block's name with half the column count using
                        // integer division. With 9 columns the half is 4: part 5 gives false, and
                        // part 4 gives true.
                        if (int.Parse(startblock._Block.name.Split('_')[1]) > GamePlay.instance.TotalColumnCount / 2)
						{
							GamePlay.instance.CatPathLeftRight = false;
						}
						else
						{
							GamePlay.instance.CatPathLeftRight = true;
						}
					}
					
					if (startblock._Candy != null)
					{
						tk2dSprite CandySprite = startblock._Candy.GetComponent<tk2dSprite>();
						// Setting a component's name renames its GameObject. The candy keeps its
						// first seven characters plus ",goalpath", so its name must be at least
						// seven characters long.
						CandySprite.name = startblock._Candy.name.Substring(0, 7) + ",goalpath";
						startblock._Candy.tag = "32";
						
						if (GamePlayUI.instance.CatCharacter == null)
						{
							GamePlayUI.instance.CatCharacter = Instantiate(Resources.Load("Cat")) as GameObject;
							GamePlayUI.instance.CatCharacter.name = "Cat";
							
							startblock._Candy.GetComponent<MeshRenderer>().enabled = false;
							if (GamePlay.instance.CatPathLeftRight == false)
							{
								GamePlayUI.instance.CatCharacter.transform.localScale = Vector3.one * 0.23f;
								GamePlayUI.instance.CatCharacter.transform.position = new Vector3(9.23f, -1.58f, -2.0f);
							}
							else
							{
								GamePlayUI.instance.CatCharacter.transform.localScale = new Vector3(-0.23f, 0.23f, 0.23f);
								GamePlayUI.instance.CatCharacter.transform.position = new Vector3(-9.9f, -0.47f, -5f);
							}
							CatStartBlock = startblock;
							
							if (GamePlay.instance.ReachGoalEnabled && GamePlay.instance.MultiGoalEnable == false)
							{
								// Single-goal levels drop the cat with a delay that grows with the
								// first path's length. For example, a path of 10 entries gives
								// 10*0.15+0.5 = 2.0.
								CatAnimationController.instance.DropCatOnBoard(startblock, startblock._Block.position, (GamePlay.instance.NewGoalPathList[0].Count * 0.15f) + 0.5f);
							}
						}
						startblock._Candy.GetComponent<MeshRenderer>().enabled = false;
					}
					
					if (catblock._Candy != null)
					{
						// FishPipeIndex counts only paths that passed the check above. With
						// multi-goal on, only the path whose count equals the list total gets a
						// plate and fish; with multi-goal off, every path gets one.
						if (FishPipeIndex == GamePlay.instance.NewGoalPathList.Count || GamePlay.instance.MultiGoalEnable == false)
						{
							catblock._Candy.tag = "15";
							
							GameObject pipe = Instantiate(Resources.Load("Prefabs/GamePlay/goalpath_plate")) as GameObject;
							pipe.name = "goalpath_plate";
							
							pipe.transform.SetParent(catblock._Block.transform);
							pipe.transform.localPosition = new Vector3(0f, 0f, -0.0011f);
							pipe.transform.localScale = Vector3.one;
							pipe.gameObject.SetActive(true);
							
							GamePlayUI.instance.FishCharacter.Add(Instantiate(Resources.Load("Fish")) as GameObject);
							GamePlayUI.instance.FishCharacter[GamePlayUI.instance.FishCharacter.Count - 1].name = "Fish";
							GamePlayUI.instance.FishCharacter[GamePlayUI.instance.FishCharacter.Count - 1].transform.SetParent(catblock._Candy.transform);
							GamePlayUI.instance.FishCharacter[GamePlayUI.instance.FishCharacter.Count - 1].transform.localPosition = new Vector3(0.01f, -0.28f, -0.2f);
							
                            // The fish is mirrored when the end block's second name part is
                            // smaller than that of the block before it on the path.
                            if (int.Parse(catblock._Block.name.Split('_')[1]) < int.Parse(temp_catblock_1._Block.name.Split('_')[1]))
							{
								GamePlayUI.instance.FishCharacter[GamePlayUI.instance.FishCharacter.Count - 1].transform.localScale = new Vector3(-0.23f, 0.23f, 0.23f);
							}
							else
							{
								GamePlayUI.instance.FishCharacter[GamePlayUI.instance.FishCharacter.Count - 1].transform.localScale = new Vector3(0.23f, 0.23f, 0.23f);
							}
							
							catblock._Candy.GetComponent<MeshRenderer>().enabled = false;
						}
					}
					
					FishPipeIndex++;
					
					foreach (string blockname in apa)
					{
						BlockManager MainNewGoalpath = GamePlay.instance._BlockList[(blockname.Split('_')[0]).TryParseInt(0)][(blockname.Split('_')[1]).TryParseInt(0)];
						
						// List<string> compares by reference, so IndexOf finds this exact path
						// list. The Contains check keeps the first occurrence of a block and
						// preserves path order. NewGoalPathBlockList must already have an entry at
						// that index.
						int index = GamePlay.instance.NewGoalPathList.IndexOf(apa);
						
						if (index != -1 && !GamePlay.instance.NewGoalPathBlockList[index].Contains(MainNewGoalpath))
						{
							GamePlay.instance.NewGoalPathBlockList[index].Add(MainNewGoalpath);
						}
					}

					if (GamePlay.instance.ReachGoalEnabled && GamePlay.instance.MultiGoalEnable == false)
					{
						GamePlay.instance.NewGoalPathBlockList[0][GamePlay.instance.NewGoalPathBlockList[0].Count - 1]._Candy.gameObject.SetActive(true);
					}
				}
			}
		}
		return CatStartBlock;
	}
#endregion

	/// <summary>
	/// Fills RandomCandySeed with one candy number per cell across all boards. Fixed lists
	/// candy1..candy7 give values 1..7, and the sameCandy lists take values from
	/// ColorCombButterfly. Every remaining cell is drawn from a garbage list.
	/// </summary>
	void RandomCandyCheck()
	{
		RandomCandySeed = new int[GamePlay.instance.TotalColumnCount * (GamePlay.instance.TotalRowCount * GamePlayUI.instance.TotalBoard)];
		
		foreach (int c in candy1)
		{
			// The seed value is the same on both branches. The call itself matters, because it
			// moves one matching candy out of the garbage root and the garbage list into _Temp.
			if (isAvailableInGarbaseRoot("1"))
			{
                RandomCandySeed[c] = 1;
			}
			else
			{
				RandomCandySeed[c] = 1;
			}
		}
		
		foreach (int c in candy2)
		{
			if (isAvailableInGarbaseRoot("2"))
			{
				RandomCandySeed[c] = 2;
			}
			else
			{
                RandomCandySeed[c] = 2;
			}
		}
		
		foreach (int c in candy3)
		{
			if (isAvailableInGarbaseRoot("3"))
			{
				RandomCandySeed[c] = 3;
			}
			else
			{
				RandomCandySeed[c] = 3;
			}
		}
		
		foreach (int c in candy4)
		{
			if (isAvailableInGarbaseRoot("4"))
			{
				RandomCandySeed[c] = 4;
			}
			else
			{
				RandomCandySeed[c] = 4;
			}
		}
		
		foreach (int c in candy5)
		{
			if (isAvailableInGarbaseRoot("5"))
			{
				RandomCandySeed[c] = 5;
			}
			else
			{
				RandomCandySeed[c] = 5;
			}
		}
		
		foreach (int c in candy6)
		{
			if (isAvailableInGarbaseRoot("6"))
			{
				RandomCandySeed[c] = 6;
			}
			else
			{
				RandomCandySeed[c] = 6;
			}
		}
		
		foreach (int c in candy7)
		{
			if (isAvailableInGarbaseRoot("7"))
			{
				RandomCandySeed[c] = 7;
			}
			else
			{
				RandomCandySeed[c] = 7;
			}
		}
		
		
		// The groups are deep-copied so the picks below can remove entries without changing
		// ColorCombButterfly.
		List<List<int>> ColorCombFishDublicateFormat = new List<List<int>>();
		foreach (List<int> ElementGroup in GameProcess.instance.ColorCombButterfly)
		{
			List<int> DuplicateElements = new List<int>();
			foreach (int e in ElementGroup)
			{
				DuplicateElements.Add(e);
			}
			ColorCombFishDublicateFormat.Add(DuplicateElements);
		}
		
		int randoIndex = 0;
		int value = 0;
		
		List<int> temp1 = new List<int>();
		List<int> temp2 = new List<int>();
		List<int> temp3 = new List<int>();
		// For each group, up to three distinct random entries are drawn into temp1, temp2 and
		// temp3. Once a group runs out, the group's first entry is reused. For example, group
		// {2,5} yields one value each for temp1 and temp2, and 2 for temp3. An empty group throws
		// on the first pick.
		for (int i = 0; i < GameProcess.instance.ColorCombButterfly.Count; i++)
		{
			randoIndex = UnityEngine.Random.Range(0, ColorCombFishDublicateFormat[i].Count);
			value = ColorCombFishDublicateFormat[i][randoIndex];
			ColorCombFishDublicateFormat[i].RemoveAt(randoIndex);
			temp1.Add(value);
			
			if (ColorCombFishDublicateFormat[i].Count > 0)
			{
				randoIndex = UnityEngine.Random.Range(0, ColorCombFishDublicateFormat[i].Count);
				value = ColorCombFishDublicateFormat[i][randoIndex];
				ColorCombFishDublicateFormat[i].RemoveAt(randoIndex);
				temp2.Add(value);
			}
			else
			{
				temp2.Add(GameProcess.instance.ColorCombButterfly[i][0]);
			}
			
			if (ColorCombFishDublicateFormat[i].Count > 0)
			{
				randoIndex = UnityEngine.Random.Range(0, ColorCombFishDublicateFormat[i].Count);
				value = ColorCombFishDublicateFormat[i][randoIndex];
				ColorCombFishDublicateFormat[i].RemoveAt(randoIndex);
				temp3.Add(value);
			}
			else
			{
				temp3.Add(GameProcess.instance.ColorCombButterfly[i][0]);
			}
		}
		
		foreach (int c in sameCandy1)
		{
			if (CheckQuestMode)
			{
				if (isAvailableInGarbaseRoot(temp1[0].ToString()))
				{
					RandomCandySeed[c] = temp1[0];
				}
				else
				{
					RandomCandySeed[c] = temp1[0];
				}
			}
			else if (isAvailableInGarbaseRoot(temp1[Mathf.CeilToInt(c / 81)].ToString()))
			{
                RandomCandySeed[c] = temp1[Mathf.CeilToInt(c / 81)];
			}
			else
			{
				RandomCandySeed[c] = temp1[Mathf.CeilToInt(c / 81)];
			}
		}
		
		foreach (int c in sameCandy2)
		{
			if (CheckQuestMode)
			{
				if (isAvailableInGarbaseRoot(temp2[0].ToString()))
				{
					RandomCandySeed[c] = temp2[0];
				}
				else
				{
					RandomCandySeed[c] = temp2[0];
				}
			}
			else if (isAvailableInGarbaseRoot(temp2[Mathf.CeilToInt(c / 81)].ToString()))
			{
				RandomCandySeed[c] = temp2[Mathf.CeilToInt(c / 81)];
			}
			else
			{
                RandomCandySeed[c] = temp2[Mathf.CeilToInt(c / 81)];
			}
		}
		
		foreach (int c in sameCandy3)
		{
			if (CheckQuestMode)
			{
				if (isAvailableInGarbaseRoot(temp3[0].ToString()))
				{
					RandomCandySeed[c] = temp3[0];
				}
				else
				{
					RandomCandySeed[c] = temp3[0];
				}
			}
			else if (isAvailableInGarbaseRoot(temp3[Mathf.CeilToInt(c / 81)].ToString()))
			{
				RandomCandySeed[c] = temp3[Mathf.CeilToInt(c / 81)];
			}
			else
			{
                RandomCandySeed[c] = temp3[Mathf.CeilToInt(c / 81)];
			}
		}
		
		// Any index not listed in a fixed or same-colour list gets a garbage-list candy.
		for (int i = 0; i < GamePlay.instance.TotalColumnCount * (GamePlay.instance.TotalRowCount * GamePlayUI.instance.TotalBoard); i++)
		{
			if (!candy1.Contains(i) &&
				!candy2.Contains(i) &&
				!candy3.Contains(i) &&
				!candy4.Contains(i) &&
				!candy5.Contains(i) &&
				!candy6.Contains(i) &&
				!candy7.Contains(i) &&
				!sameCandy1.Contains(i) &&
				!sameCandy2.Contains(i) &&
				!sameCandy3.Contains(i))
			{
				AssignCandyAtBlockIndex(i);
			}
		}
		
		// Destroy is deferred to the end of the frame, so the children can be iterated while being
		// destroyed. These are the candies that isAvailableInGarbaseRoot moved here.
		foreach (Transform t in GameProcess.instance._Temp)
		{
			Destroy(t.gameObject);
		}
	}

	void AssignCandyAtBlockIndex(int i)
	{
		// With one garbage root, board 1 is always used and _GarbageList is kept as is. Otherwise
		// the cell index picks a board in steps of 81: for example, 90 gives board 2 and 700 gives
		// board 9.
		int BoardIndex = 1;
		
		if (GameProcess.instance.GarbaseRootNo > 1)
		{
			if (i <= 80)
			{
				BoardIndex = 1;
			}
			else if (i > 80 && i <= 161)
			{
				BoardIndex = 2;
			}
			else if (i > 161 && i <= 242)
			{
				BoardIndex = 3;
			}
			else if (i > 242 && i <= 323)
			{
				BoardIndex = 4;
			}
			else if (i > 323 && i <= 404)
			{
				BoardIndex = 5;
			}
			else if (i > 404 && i <= 485)
			{
				BoardIndex = 6;
			}
			else if (i > 485 && i <= 566)
			{
				BoardIndex = 7;
			}
			else if (i > 566 && i <= 647)
			{
				BoardIndex = 8;
			}
			else if (i > 647)
			{
				BoardIndex = 9;
			}
		}
		
		if (BoardIndex == 2)
		{
			GamePlay.instance._GarbageList.Clear();
			GamePlay.instance._GarbageList.AddRange(GamePlay.instance._GarbageList2);
		}
		else if (BoardIndex == 3)
		{
			GamePlay.instance._GarbageList.Clear();
			GamePlay.instance._GarbageList.AddRange(GamePlay.instance._GarbageList3);
		}
		else if (BoardIndex == 4)
		{
			GamePlay.instance._GarbageList.Clear();
			GamePlay.instance._GarbageList.AddRange(GamePlay.instance._GarbageList4);
		}
		else if (BoardIndex == 5)
		{
			GamePlay.instance._GarbageList.Clear();
			GamePlay.instance._GarbageList.AddRange(GamePlay.instance._GarbageList5);
		}
		else if (BoardIndex == 6)
		{
			GamePlay.instance._GarbageList.Clear();
			GamePlay.instance._GarbageList.AddRange(GamePlay.instance._GarbageList6);
		}
		else if (BoardIndex == 7)
		{
			GamePlay.instance._GarbageList.Clear();
			GamePlay.instance._GarbageList.AddRange(GamePlay.instance._GarbageList7);
		}
		else if (BoardIndex == 8)
		{
			GamePlay.instance._GarbageList.Clear();
			GamePlay.instance._GarbageList.AddRange(GamePlay.instance._GarbageList8);
		}
		else if (BoardIndex == 9)
		{
			GamePlay.instance._GarbageList.Clear();
			GamePlay.instance._GarbageList.AddRange(GamePlay.instance._GarbageList9);
		}
		
		// The list is copied before shuffling, so _GarbageList keeps its order.
		List<GameObject> garbageListObj = new List<GameObject>(GamePlay.instance._GarbageList);
		GamePlay.instance.ShuffleGenericList(garbageListObj);
		
		
		// index is a field shared across calls. It increments until Count-2 and then wraps to 0,
		// so with five entries it yields 1, 2, 3, 0, 1 and so on. The list needs at least one
		// entry.
		if(index < garbageListObj.Count - 2)
		{
			index++;
		}
		else
		{
			index = 0;
		}
		// The seventh character of the candy's name, right after the "Candy_" prefix, is parsed as
		// the candy number. int.Parse throws FormatException if that character is not a digit.
		int randomCandyIndex = int.Parse(garbageListObj[index].name.Substring(6, 1));
		RandomCandySeed[i] = randomCandyIndex;
	}
	
	bool isAvailableInGarbaseRoot(string no)
	{
		bool isAvailable = false;
		// The board's _GarbaseRoot is looked up again only when GarbaseRootNo is above 1 and
		// differs from the cached GarbaseRootNoflag.
		if (GameProcess.instance.GarbaseRootNo > 1 && GameProcess.instance.GarbaseRootNo != GarbaseRootNoflag)
		{
			GarbaseRootNoflag = GameProcess.instance.GarbaseRootNo;
			GameProcess.instance._GarbaseRoot = GamePlayUI.instance.GamePlayRootPanel.transform.Find("Board_" + GameProcess.instance.GarbaseRootNo + "/_GarbaseRoot");
		}
		
		for (int i = 0; i < GameProcess.instance._GarbaseRoot.childCount; i++)
		{
			// Only the first child whose name starts with "Candy_" plus no is taken. Every child
			// name it checks must be at least seven characters long, or Substring throws.
			if (GameProcess.instance._GarbaseRoot.GetChild(i).name.Substring(0, 7).Equals("Candy_" + no))
			{
				GamePlay.instance._GarbageList.Remove(GameProcess.instance._GarbaseRoot.GetChild(i).gameObject);
				GameProcess.instance._GarbaseRoot.GetChild(i).SetParent(GameProcess.instance._Temp);
				isAvailable = true;
				break;
			}
		}
		return isAvailable;
	}

	XDocument GetLevelXML(bool loadAlternate=false)
	{
		XDocument levelXML = null;
		// Returns null unless creator mode is on, a level name is set, and "Level-<name>.xml"
		// exists in persistentDataPath. Callers must handle null.
		if (GamePlayUI.withCreator && UserProfile.LevelName != string.Empty && File.Exists(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + ".xml"))
		{
			levelXML = XDocument.Load(Application.persistentDataPath + "/Level-" + UserProfile.LevelName + ".xml");
		}
		return levelXML;
	}


	/// <summary>
	/// This enum signifies from where to load the level xml file.
	/// </summary>
	public enum LevelLoadFom
	{
		Persistent,
		/// <summary>
		/// Server is an alias of Persistent, value 0. Runtime is 1 and Resource is 2.
		/// </summary>
		Server = Persistent,
		Runtime,
		Resource
	};
}
