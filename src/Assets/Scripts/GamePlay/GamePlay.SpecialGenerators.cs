/*
 * Turns an ordinary candy GameObject into one of the board's special pieces, and runs two per-turn
 * board behaviours: spreading infected blocks and stepping moving robots. Most Generate methods
 * follow one pattern. They may pick a random colour from GameProcess.instance.ColorComb, recolour
 * the candy, and set its tk2d sprite and its tag, which serves as a type code that the checks here
 * compare as strings. They then hide the candy's own renderer and parent a prefab visual under it.
 * Some register the candy in shared lists (colorBlastContainer, ingList, movingUpObjectList,
 * movingDownObjectList) or consume queued level data (topCounter, ColorBlastCountList,
 * movingObjectOnBoardReverse), so call order decides which queued value each candy receives.
 * InfectBlocks and MoveMovingObject are coroutines that rewrite _BlockList entries and block
 * types, and they time their steps with TimeDecreaseFactor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LannoLin.Controllers;
using LannoLin;
using UnityEngine.UI;
using DG.Tweening;

public partial class GamePlay : MonoBehaviour  {

	/// <summary>
	/// Builds a colour-blast piece whose counter text comes from one of four sources, in priority
	/// order: the topCounter queue when spawned from the top, an explicit counter string, the head
	/// of ColorBlastCountList, or a default of "5". The counter is then copied into two hidden
	/// children named "hide" and "total". The visible text is parented to the blast prefab, which
	/// replaces the candy's own renderer.
	/// </summary>
	public void GenerateColorBlastCandy(GameObject Candy, int candyNo = 0, bool fromTop = false, string counter = "-1", bool addInContainer = true){
		// candyNo 0 means "no colour given", so a random entry of ColorComb is used; passing a
		// colour keeps refills and level data deterministic.
		if (candyNo == 0) {
			candyNo = GameProcess.instance.ColorComb [UnityEngine.Random.Range (0, GameProcess.instance.ColorComb.Count)];
		}
		changeCandyColor (Candy, candyNo);
		tk2dSprite Candy_Sprite = Candy.GetComponent<tk2dSprite> ();

		GameObject TopText = Instantiate (GamePlayUI.instance.PrefabTextContainer) as GameObject;
		if (fromTop) {
			// topCounterId and topCounter are parallel lists keyed by 11 plus the candy colour, so
			// colour 3 looks for id 14; a colour without an entry falls back to "5".
			if (topCounterId.Contains (11 + candyNo)) { //11 + candy id
				int index = topCounterId.IndexOf (11 + candyNo);
				List<int> counterList = new List<int> ();
				// A stored string longer than two characters is a slash-separated queue. For
				// "7/3/5", the text becomes "7" and the first value plus its slash is cut off,
				// leaving "3/5" for the next top spawn. Shorter strings such as "12" are used
				// whole and not consumed, so every later spawn of that colour reuses them.
				if (topCounter [index].ToString ().Length > 2) {
					counterList = topCounter [index].Split ('/').Select (Int32.Parse).ToArray ().ToList ();
					TopText.GetComponent<TextMesh> ().text = counterList [0].ToString ();
					topCounter [index] = topCounter [index].Remove (0, counterList [0].ToString ().Length + 1);

				} else {
					TopText.GetComponent<TextMesh> ().text = topCounter[index].ToString();
				}
			} else {
				TopText.GetComponent<TextMesh> ().text  = "5";
			}
		} else if (counter != "-1") {
			TopText.GetComponent<TextMesh> ().text  = counter;
		} else if (ColorBlastCountList.Count > 0) {
			TopText.GetComponent<TextMesh>().text = ColorBlastCountList [0].ToString ();
			ColorBlastCountList.RemoveAt (0);

		} else {
			TopText.GetComponent<TextMesh>().text = "5";
		}

		TextMesh tk2dText = TopText.GetComponent<TextMesh>();
		// Reads the seventh character of the candy name, the colour digit in names like "Candy_3"
		// set by changeCandyColor. Digits 1 to 7 pick a text colour, and any other digit leaves
		// the prefab's colour. The name must have at least seven characters or Substring throws.
		int index1 = int.Parse(Candy.name.Substring(6, 1));
		if (index1 == 1) 
		{
			tk2dText.color = new Color(fValue(0f),fValue(84f),fValue(127f), 1f);
		}
		else if (index1 == 2) 
		{
			tk2dText.color = new Color(fValue(134f),fValue(40f),fValue(1f), 1f);
		}
		else if (index1 == 3) 
		{
			tk2dText.color = new Color(fValue(103f),fValue(31f),fValue(137f), 1f);
		}
		else if (index1 == 4) 
		{
			tk2dText.color = new Color(fValue(120f),fValue(77f),fValue(9f), 1f);
		}
		else if (index1 == 5) 
		{
			tk2dText.color = new Color(fValue(0f),fValue(100f),fValue(0f), 1f);
		}
		else if (index1 == 6) 
		{
			tk2dText.color = new Color(fValue(118f), fValue(11f), fValue(11f), 1f);
		}
		else if (index1 == 7) 
		{
			tk2dText.color = new Color(fValue(117f), fValue(0f),fValue(87f), 1f);
		}

		// The "hide" and "total" children start with the same count as the visible text and stay
		// inactive. "total" is additionally tagged "0", which gives later code a way to tell the
		// two apart beyond their names.
		GameObject hiddenText = Instantiate (GamePlayUI.instance.PrefabTextContainer) as GameObject;
		hiddenText.name = "hide";
		hiddenText.GetComponent<TextMesh> ().text = TopText.GetComponent<TextMesh> ().text;
		hiddenText.transform.SetParent (Candy.transform);
		hiddenText.SetActive (false);

		GameObject totalText = Instantiate (GamePlayUI.instance.PrefabTextContainer) as GameObject;
		totalText.name = "total";
		totalText.GetComponent<TextMesh> ().text = TopText.GetComponent<TextMesh> ().text;
		totalText.tag = "0";
		totalText.transform.SetParent (Candy.transform);
		totalText.SetActive (false);

		Candy_Sprite.spriteId = Candy_Sprite.GetSpriteIdByName (Candy.name);

		// Tag "13" marks the candy as a colour blast. addInContainer lets a caller rebuild the
		// visual without registering the same candy twice in colorBlastContainer.
		Candy.tag = "13"; //ColorBlast
		if(addInContainer)
			colorBlastContainer.Add (Candy);

		string Type = Candy.name.Substring (6, 1);
		Candy.GetComponent<Renderer>().enabled = false;
		// The blast prefab is chosen by the same colour digit. SetParent with worldPositionStays
		// false keeps its local offset, which is then set to (0, -0.35, 0) under the candy.
		GameObject colorBlast  = StackManager.Instance.SpawnPrefabFromResources("Gameplay/Candy_"+Type+"_Blast",true);
        colorBlast.transform.localPosition = Vector3.zero;
        colorBlast.transform.SetParent(Candy.transform,false);
		colorBlast.transform.localPosition = new Vector3 (0, -0.35f, 0);

		// The visible counter is parented to the blast visual rather than to the candy, so it
		// moves and scales with that prefab, at half size and slightly in front (z -0.002).
		TopText.name = "main";
		TopText.transform.SetParent (colorBlast.transform);
        TopText.transform.localScale = new Vector3(0.5f,0.5f,1f);
		TopText.transform.localPosition = new Vector3(0f,0.23f,-0.002f);
	}

	/// <summary>
	/// Produces a plain coloured candy: recolours it, sets the "Candy_&lt;colour&gt;" sprite and
	/// resets the tag to "0", the ordinary-candy tag that InfectBlocks treats as replaceable.
	/// </summary>
	public void GenerateBunchOfCandys(GameObject Candy, int candyNo = 0){
		if (candyNo == 0) {
			candyNo = GameProcess.instance.ColorComb [UnityEngine.Random.Range (0, GameProcess.instance.ColorComb.Count)];
		}
		changeCandyColor (Candy, candyNo);
		tk2dSprite Candy_Sprite = Candy.GetComponent<tk2dSprite>();
		Candy_Sprite.spriteId = Candy_Sprite.GetSpriteIdByName("Candy_" + candyNo);
		Candy.tag = "0";
	}

	/// <summary>
	/// Replaces the candy on the given block with a Ghost prefab under Board/_CandyRoot at the
	/// block's local position, records the block in GetGhost.ghost, and moves MaskObject to a fixed
	/// local position. The block argument is not read.
	/// </summary>
	public void GenerateGhostCandy(BlockManager GhostPosition, BlockManager block = null){

		GetGhost.ghost = GhostPosition;

		Destroy (GhostPosition._Candy);
		Ghost = Instantiate (Resources.Load("Prefabs/GamePlay/Ghost")) as GameObject;
		Ghost.transform.SetParent (transform.Find ("Board").Find("_CandyRoot"));
		Ghost.transform.localPosition = new Vector3 (GhostPosition._Block.localPosition.x, GhostPosition._Block.localPosition.y, GhostPosition._Block.localPosition.z);


		transform.Find ("MaskObject").localPosition = new Vector3 (0, 2.01f, 0.1f);
	}

	/// <summary>
	/// Marks a candy as an ingredient by appending ",Ing" to its name, setting tag "16", adding it
	/// to ingList and showing the "ingredient" sprite. Calling it twice on one candy adds it to
	/// ingList twice.
	/// </summary>
	public void GenerateIng(GameObject Candy, BlockManager block = null){
		Candy.name = Candy.name + ",Ing";
		Candy.tag = "16";
		ingList.Add (Candy);

		tk2dSprite Candy_Sprite = Candy.GetComponent<tk2dSprite>();
		Candy_Sprite.spriteId = Candy_Sprite.GetSpriteIdByName("ingredient");

	}

	/// <summary>
	/// Scans every block row by row and returns true as soon as any candy carries tag "12". Empty
	/// blocks are skipped, and an empty board returns false.
	/// </summary>
	public bool checkForGiftOnBoard(){
		foreach (List<BlockManager> RowBlocks in _BlockList) {
			foreach (BlockManager item in RowBlocks) {
				if (item._Candy != null) {
					if (item._Candy.tag == "12") {//12 Gift candy
						return true;
					}
				}
			}
		}
		return false;
	}
     
	/// <summary>
	/// Builds a tag "21" piece: picks the colour sprite "Candy_&lt;n&gt;_ObjB", then hides the
	/// candy renderer behind a "wobble_&lt;n&gt;" prefab placed slightly in front (z -0.01). That
	/// prefab must exist under Resources for every colour that ColorComb can return.
	/// </summary>
	public void GenerateObjB(GameObject Candy, int candyNo = 0){
		if (candyNo == 0) {
			candyNo = GameProcess.instance.ColorComb [UnityEngine.Random.Range (0, GameProcess.instance.ColorComb.Count)];
		}
		changeCandyColor (Candy, candyNo);
		tk2dSprite Candy_Sprite = Candy.GetComponent<tk2dSprite>();
		Candy_Sprite.spriteId = Candy_Sprite.GetSpriteIdByName("Candy_" + candyNo + "_ObjB");
		Candy.tag = "21";


		Candy.GetComponent<Renderer>().enabled = false;
		GameObject wobble  = (GameObject)Instantiate (Resources.Load("GamePlay/wobble_"+candyNo));
		wobble.transform.SetParent(Candy.transform);
		wobble.transform.localScale = Vector3.one;
		wobble.transform.localPosition = new Vector3 (0f, 0, -0.01f);
		wobble.name = "wobble_" + candyNo;


	}

	/// <summary>
	/// Turns the candy into a licorice obstacle (tag "8"). The name keeps only its first seven
	/// characters, so "Candy_3" becomes "Candy_3,Licorice". The hit count is stored as text in an
	/// invisible child named "type" (alpha 0): 1 normally, or 2 with the "Licorice2" sprite when
	/// DoubleLayer is set.
	/// </summary>
	public void GenerateObjectBreak(GameObject Candy, bool DoubleLayer = false){
		tk2dSprite Candy_Sprite = Candy.GetComponent<tk2dSprite>();
		Candy_Sprite.spriteId = Candy_Sprite.GetSpriteIdByName("Licorice");
		Candy_Sprite.name = Candy_Sprite.name.Substring(0, 7) + ",Licorice";
		Candy.tag = "8"; //Objects

		GameObject requiredCount = Instantiate (GamePlayUI.instance.PrefabTextContainer) as GameObject;
		requiredCount.name = "type";
		requiredCount.GetComponent<TextMesh> ().text = "1";
		requiredCount.transform.SetParent (Candy.transform);
		requiredCount.transform.localPosition = Vector3.zero;
		requiredCount.transform.GetComponent<TextMesh>().color = new Color(1f,1f,1f,0);

		if (DoubleLayer) {
			Candy_Sprite.spriteId = Candy_Sprite.GetSpriteIdByName ("Licorice2");
			requiredCount.GetComponent<TextMesh> ().text = "2";
		}
	}

	/// <summary>
	/// Tags the candy as collectible "31" with the generic "Collectible" sprite. Unlike
	/// GenerateCollectible, it adds no prefab visual and leaves the renderer enabled.
	/// </summary>
	public void GenerateCollectible1(GameObject Candy){
		tk2dSprite Candy_Sprite = Candy.GetComponent<tk2dSprite>();
		Candy_Sprite.spriteId = Candy_Sprite.GetSpriteIdByName("Collectible");
		Candy_Sprite.name = Candy_Sprite.name + ",Collectible";
		Candy.tag = "31"; //Collactible
	}

	/// <summary>
	/// Tag "35" piece whose visual is the strawberry prefab, placed well in front of the candy (z
	/// -1.11). The prefab is named "soda idle", the same child name the collectible visuals use.
	/// </summary>
	public void GenerateStrawberry(GameObject Candy){
		tk2dSprite Candy_Sprite = Candy.GetComponent<tk2dSprite>();
		Candy_Sprite.name = Candy_Sprite.name + ",Strawberry";
		Candy.tag = "35"; //Ing Collectible

		Candy.GetComponent<Renderer>().enabled = false;
		GameObject strawberry  = (GameObject)Instantiate (Resources.Load("GamePlay/strawberry"));
		strawberry.transform.SetParent(Candy.transform);
		strawberry.transform.localScale = Vector3.one;
		strawberry.transform.localPosition = new Vector3 (0, 0, -1.11f);
		strawberry.name = "soda idle";
	}

	/// <summary>
	/// Builds the tag "36" machine and adjusts its visible gumballs to match the order count for
	/// order id 52. The machine's "gumball_machine" child is assumed to start with exactly seven
	/// ball children.
	/// </summary>
	public void GenerateStrawberryCollect(GameObject Candy){
		tk2dSprite Candy_Sprite = Candy.GetComponent<tk2dSprite>();
		Candy_Sprite.name = Candy_Sprite.name + ",StrawberryCollect";
		Candy.tag = "36"; //gumballmachine

		Candy.GetComponent<Renderer>().enabled = false;
		GameObject strawberryCollect  = (GameObject)Instantiate (Resources.Load("GamePlay/gumball_machine"));
		strawberryCollect.transform.SetParent (Candy.transform);
		strawberryCollect.transform.localScale = Vector3.one;
		strawberryCollect.transform.localPosition = new Vector3 (0, -0.3f, -0.01f);
        strawberryCollect.name = "soda idle";

        Transform gumBallMachine = strawberryCollect.transform.Find("gumball_machine");
        // Only the first entry of order id 52 is used; break stops after it, and with no such
        // order the machine keeps its seven balls.
        for (int i = 0; i < orderNo.Count; i++)
        {
            if (orderNo[i] == 52)
            {
                int index = orderNo.IndexOf(52);
                // Example: an order count of 4 gives 7 - 4 = 3, so children 0 to 2 are destroyed.
                // Destroy takes effect at the end of the frame, so GetChild(j) still sees the
                // original order during the loop.
                int totalCountToRemove = 7 - orderCounts[index];
                if (totalCountToRemove > 0)
                {
                    for (int j = 0; j < totalCountToRemove; j++)
                    {
                        Destroy(gumBallMachine.GetChild(j).gameObject);
                    }
                }
                else if (totalCountToRemove != 0)
                {
                    // For a count above 7, such as 9, two clones of the ball at index 6 are added.
                    // Each clone is moved to the front of the sibling list, so index 6 refers to a
                    // different ball after every insertion.
                    totalCountToRemove = orderCounts[index] - 7;
                    for (int j = 0; j < totalCountToRemove; j++)
                    {
                        GameObject gumBall = Instantiate(gumBallMachine.GetChild(6).gameObject) as GameObject;
                        gumBall.transform.SetParent(gumBallMachine);
                        gumBall.transform.localScale = new Vector3(0.5f,0.5f,1f);
                        gumBall.transform.localPosition = gumBallMachine.GetChild(6).localPosition;
                        gumBall.name = gumBallMachine.GetChild(6).name;
                        gumBall.transform.SetAsFirstSibling();
                    }
                }
                break;
            }
        }




	}

	/// <summary>
	/// Builds a mold (tag "40") from the "bucket&lt;moldShapeId&gt;" prefab. moldShapeId doubles as
	/// the number of colour slots, and the prefab must contain children "sprite1" to
	/// "sprite&lt;moldShapeId&gt;". The slot colours are stored in an added MoldData component,
	/// each slot starting with a status of false.
	/// </summary>
	public void GenerateMold(GameObject Candy, int moldShapeId, string candyIds){
		tk2dSprite Candy_Sprite = Candy.GetComponent<tk2dSprite>();
		Candy_Sprite.name = Candy_Sprite.name + ",Mold";
		Candy.tag = "40";

		Candy.GetComponent<Renderer>().enabled = false;
		GameObject mold = (GameObject)Instantiate (Resources.Load("GamePlay/bucket"+moldShapeId));
		mold.transform.SetParent(Candy.transform);
		mold.transform.localScale = Vector3.one;
		mold.transform.localPosition = new Vector3 (0, 0, -0.01f);
		mold.name = "mold";

		mold.GetComponent<Animator> ().enabled = true;

		List<string> candyIdArray = candyIds.Split (',').ToList ();
		MoldData data = mold.AddComponent<MoldData> ();
		List<string> colors = new List<string> ();
		List<bool> colorsStatus = new List<bool>();
		// Each slot takes its colour from the comma list when present and in the range 1 to 7;
		// otherwise a random ColorComb colour is used. Example: shape 3 with "2,9" gives slot 1
		// colour 2, and random colours for slot 2 (9 is out of range) and slot 3 (no entry).
		for (int i = 0; i < moldShapeId; i++) {
			string id = "0";
			if (candyIdArray.Count > i) {
				int candyId = candyIdArray [i].TryParseInt ();
				if (candyId < 1 || candyId > 7) {
					candyId = GameProcess.instance.ColorComb [UnityEngine.Random.Range (0, GameProcess.instance.ColorComb.Count)];
				}
				id = candyId.ToString ();
			} else {
				id = GameProcess.instance.ColorComb [UnityEngine.Random.Range (0, GameProcess.instance.ColorComb.Count)].ToString ();
			}
			colors.Add (id);
			colorsStatus.Add (false);
			Transform sprite  = mold.transform.Find("sprite" + (i+1));
			sprite.gameObject.SetActive (true);
			sprite.gameObject.GetComponent<tk2dSprite> ().SetSprite ("bucket" + moldShapeId + "_" + id);
		}
		data.colors = colors;
		data.colorsStatus = colorsStatus;
	}

	/// <summary>
	/// Creates a moving robot (tag "45") and files it in the up or down list, which decides both
	/// its prefab and the direction MoveMovingObject moves it. Extra spawns take their direction
	/// from reverseDirectionForExtra. Board spawns consume movingObjectOnBoardReverse front first,
	/// where 1 means up; with an empty queue the robot moves down.
	/// </summary>
	public void GenerateMovingObj(GameObject Candy, int candyNo = 0, bool fromExtra = false, bool reverseDirectionForExtra = false){
		if (candyNo == 0) {
			candyNo = GameProcess.instance.ColorComb [UnityEngine.Random.Range (0, GameProcess.instance.ColorComb.Count)];
		}
		changeCandyColor (Candy, candyNo);
        Candy.GetComponent<Renderer>().enabled = false;
        Candy.tag = "45"; //Moving Object

		if (fromExtra) {
			if (reverseDirectionForExtra) {
				movingUpObjectList.Add (Candy);
			} else {
				movingDownObjectList.Add (Candy);
			}
		} else {
			if (movingObjectOnBoardReverse.Count > 0) {
				if (movingObjectOnBoardReverse [0] == 1) {
					movingUpObjectList.Add (Candy);
				} else {
					movingDownObjectList.Add (Candy);
				}
				movingObjectOnBoardReverse.RemoveAt (0);
			} else {
				movingDownObjectList.Add (Candy);
			}

		}

		// The prefab is chosen by list membership after registration, so "robotDown<n>" and
		// "robotUp<n>" must both exist for every colour in use.
		GameObject robot = null;
		if (movingDownObjectList.Contains (Candy)) {
			robot = (GameObject)Instantiate (Resources.Load("Gameplay/robotDown"+candyNo));
		} else {
			robot = (GameObject)Instantiate (Resources.Load("Gameplay/robotUp"+candyNo));		
		}
		robot.name = "MovingObject";
		robot.transform.SetParent (Candy.transform, false);
		robot.transform.localScale = Vector3.one;

	}

	/// <summary>
	/// Builds a rock-candy collectible. With candyNo1 0 it is a single-colour collectible (tag
	/// "31"). With candyNo1 above 0 it is a two-colour collectible (tag "34"), whose second colour
	/// is appended to the name as ";Candy_&lt;n&gt;". A negative candyNo1 only recolours and
	/// rescales the candy.
	/// </summary>
	public void GenerateCollectible(GameObject Candy, int candyNo = 0, int candyNo1 = 0){
		if (candyNo == 0) {
			candyNo = GameProcess.instance.ColorComb [UnityEngine.Random.Range (0, GameProcess.instance.ColorComb.Count)];
		}
		changeCandyColor (Candy, candyNo);

        Candy.transform.localScale = Vector3.one;
		tk2dSprite Candy_Sprite = Candy.GetComponent<tk2dSprite>();

		if (candyNo1 == 0) {	//normal collectible
			Candy_Sprite.spriteId = Candy_Sprite.GetSpriteIdByName ("Candy_" + candyNo + "_Collectible");
			Candy.tag = "31"; //And it is a collectible Candy
			Candy.GetComponent<Renderer> ().enabled = false;
			GameObject soda_bottle = (GameObject)Instantiate (Resources.Load ("GamePlay/rock_candy"));
			// Both branches reuse the same rock_candy prefab and swap the sprite of its
			// "Candy_1_Collectible" child for the frame named after the colour or colours.
			soda_bottle.transform.Find ("Candy_1_Collectible").GetComponent<SpriteRenderer> ().sprite = SpriteLoader.GetSpriteFromSheet ("rock_candy_sprite", "Candy_" + candyNo + "_Collectible");
			soda_bottle.transform.SetParent (Candy.transform);
			soda_bottle.transform.localScale = Vector3.one;
            soda_bottle.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			soda_bottle.name = "soda idle";
		} else if(candyNo1 > 0){	//new collectible
			Candy.GetComponent<Renderer> ().enabled = false;
			Candy_Sprite.spriteId = Candy_Sprite.GetSpriteIdByName ("Collectible_" + candyNo + "_" + candyNo1);
			Candy_Sprite.name = Candy_Sprite.name + ";Candy_" + candyNo1;
			Candy.tag = "34"; //And it is a collectible Candy


			GameObject soda_bottle = (GameObject)Instantiate (Resources.Load ("GamePlay/rock_candy"));
			soda_bottle.transform.Find ("Candy_1_Collectible").GetComponent<SpriteRenderer> ().sprite = SpriteLoader.GetSpriteFromSheet ("rock_candy_sprite", "Collectible_" + candyNo + "_" + candyNo1);
			soda_bottle.transform.SetParent (Candy.transform);
			soda_bottle.transform.localScale = Vector3.one;
            soda_bottle.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			soda_bottle.name = "soda idle";
		}
	}


    /// <summary>
    /// Depth-first flood fill over adjacency: every reachable neighbour with a block type from 36
    /// to 38 is appended and then explored. The list also serves as the visited set, which stops
    /// cycles. The caller adds the starting block itself.
    /// </summary>
    private void FindInfectBlocks(BlockManager block, List<BlockManager> InfectBlockList)
    {
        foreach (BlockManager item in block._AdjacentBlocks)
        {
            if(item != null)
            {
                if (item._BlockType > 35 && item._BlockType < 39)
                {
                    if (InfectBlockList.Contains(item) == false)
                    {
                        InfectBlockList.Add(item);
                        FindInfectBlocks(item, InfectBlockList);
                    }
                }
            }
        }
    }

	/// <summary>
	/// Each call, every connected group of infected blocks spreads to at most one neighbouring
	/// block with a type from 42 to 51. Shuffling first randomises both the group order and which
	/// member of a group tries first.
	/// </summary>
	public IEnumerator InfectBlocks () {
        BlockManager infectedBlock = null;
        this.ShuffleGenericList(this.InfectedBlocks);
        List<List<BlockManager>> InfectedBlocksGroups = new List<List<BlockManager>>();
        // Splits InfectedBlocks into connected groups: a block already found in an earlier group
        // is skipped, otherwise it seeds a new flood fill.
        foreach (BlockManager item in InfectedBlocks)
        {
            List<BlockManager> block = new List<BlockManager>();
            bool alreadyAdded = false;
            foreach (List<BlockManager> added in InfectedBlocksGroups)
            {
                if (added.Contains(item))
                {
                    alreadyAdded = true;
                }
            }
            if (!alreadyAdded)
            {
                block.Add(item);
                FindInfectBlocks(item, block);
                InfectedBlocksGroups.Add(block);
            }
        }

        foreach (List<BlockManager> InfectedBlockList in InfectedBlocksGroups)
        {
            bool hasGotInfected = false;
            
            foreach (BlockManager item in InfectedBlockList)
            {
                // Randomises which neighbour is tried first, so spread direction varies between
                // turns.
                this.ShuffleGenericList<BlockManager>(item._AdjacentBlocks);
                // In help stage 3, the spread is scripted. The group's first member ends the
                // search, and it has a fixed target only if it sits at one of three board cells,
                // such as row 4, column 7 spreading to row 3, column 7.
                if (Constants.showHelp && helpMatchBoss3Stage == 3)
                {
                    if (item == _BlockList[4][7])
                    {
                        infectedBlock = _BlockList[3][7];
                    }
                    else if (item == _BlockList[1][4])
                    {
                        infectedBlock = _BlockList[1][3];
                    }
                    else if (item == _BlockList[2][7])
                    {
                        infectedBlock = _BlockList[2][8];
                    }
                    hasGotInfected = true;
                }
                else
                {
                    foreach (BlockManager NeibbourBlock in item._AdjacentBlocks)
                    {
                        // A neighbour qualifies if it is empty or holds a plain tag "0" candy, so
                        // special pieces block the spread.
                        if (NeibbourBlock != null && NeibbourBlock._BlockType > 41 && NeibbourBlock._BlockType < 52)
                        {
                            if (NeibbourBlock._Candy != null)
                            {
                                if (NeibbourBlock._Candy.tag == "0")
                                {
                                    infectedBlock = NeibbourBlock;
                                    hasGotInfected = true;
                                    break;
                                }
                            }
                            else
                            {
                                infectedBlock = NeibbourBlock;
                                hasGotInfected = true;
                                break;
                            }
                        }
                    }
                }

                if (hasGotInfected)
                {
                    break;
                }
            }

            if (infectedBlock != null)
            {
                // Blocks that are already infected are skipped, so a group never re-infects a
                // block. Blocks added here are not part of the groups built above, so they do not
                // spread again during this call.
                if (InfectedBlocks.Contains(infectedBlock) == false)
                {
                    // Plays the growth sound and a spread particle just in front of the block (z
                    // -0.9), then waits 0.3 × TimeDecreaseFactor before the block visibly changes.
                    StartCoroutine(PlayClip(GamePlaySounds.instance.LicoriceGrothSound, 0));
                    Transform licorise_bird = ParticleSpawner.ParticlePool.Spawn("licorise_Spread");
                    licorise_bird.position = new Vector3(infectedBlock._Block.position.x, infectedBlock._Block.position.y, infectedBlock._Block.position.z - 0.9f);
                    yield return new WaitForSeconds(TimeDecreaseFactor * 0.3f);

                    infectedBlock._BlockOuterSprite.spriteId = infectedBlock._BlockOuterSprite.GetSpriteIdByName("chocolate");
                    infectedBlock._BlockOuterSprite.color = new Color(1, 1, 1, 1);
                    infectedBlock._BlockOuterSprite.gameObject.SetActive(true);

                    // The candy is detached from the block before it is recycled, so nothing else
                    // on the board keeps a reference to it while the recycle coroutine runs.
                    GameObject _candy = infectedBlock._Candy;
                    if (infectedBlock._Candy != null)
                    {
                        infectedBlock._Candy = null;
                        if (_candy != null)
                        {
                            StartCoroutine(RecycleThisCandy(_candy, false));
                        }
                    }

                    // Converts the block's type to an infected type: 42 and 44 become 36, 43 and
                    // 45 become 37, and 46 and 47 become 38. Types 48 to 51 keep their value even
                    // though they can be infected.
                    switch (infectedBlock._BlockType)
                    {
                        case 42:
                            infectedBlock._BlockType = 36;
                            break;
                        case 43:
                            infectedBlock._BlockType = 37;
                            break;
                        case 44:
                            infectedBlock._BlockType = 36;
                            break;
                        case 45:
                            infectedBlock._BlockType = 37;
                            break;
                        case 46:
                            infectedBlock._BlockType = 38;
                            break;
                        case 47:
                            infectedBlock._BlockType = 38;
                            break;
                    }

                    InfectedBlocks.Add(infectedBlock);

                    yield return new WaitForSeconds(TimeDecreaseFactor * 0.0f);
                }
            }
        }
	}
		
	/// <summary>
	/// Moves every robot on the board one step by swapping it with the candy in the block it moves
	/// into. If any robot moved, it waits and then runs match and column updates.
	/// </summary>
	public IEnumerator MoveMovingObject() {
		List<BlockManager> movingObjBlocks = new List<BlockManager> ();
		List<BlockManager> movingObjBlocksUp = new List<BlockManager> ();
			
		// Scans from the last row and column backwards. Down movers stay in scan order; up movers
		// are reversed so they run from the lowest row index up. Down movers are all handled
		// before up movers.
		for (int row = TotalRowCount - 1 ; row >= 0 ; row --)
		{		
			for (int column = TotalColumnCount - 1; column >= 0; column --)
			{
				BlockManager item = _BlockList[row][column];
					if(item._Candy != null){
						if (item._Candy.tag == "45" && item._BlockType > 41 && item._BlockType < 52) {
							if (movingDownObjectList.Contains (item._Candy)) {
								movingObjBlocks.Add (item);
							} else {
								movingObjBlocksUp.Add (item);
							}

						}
					}
			}
		}

		movingObjBlocksUp.Reverse ();
		movingObjBlocks.AddRange (movingObjBlocksUp);
			
			
        if (movingObjBlocks.Count > 0)
		{

                bool affected = false;
                List<GameObject> doneMovingObj = new List<GameObject>();
               		List<GameObject> robotsToLaugh = new List<GameObject> ();
			foreach (BlockManager b in movingObjBlocks) {
                    // doneMovingObj records both swapped objects, so a robot moves at most once
                    // per call, and a candy already pushed aside is not moved again in the same
                    // pass.
                    if (!doneMovingObj.Contains(b._Candy))
                    {
                        BlockManager Candy = b;
                        BlockManager nextBlock = null;
					
						bool willLaugh = false;
						if (movingDownObjectList.Contains (b._Candy)) {
							// getBlockToReplaceMovingObj is passed 0 for down movers and 1 for up
							// movers. A null result means the robot stays where it is.
							nextBlock = getBlockToReplaceMovingObj (b, 0);
							if (nextBlock != null) {
								// Looks up to three rows past the target block, in the direction
								// of travel, for a block holding a "robotSaucer" child, stopping
								// at the board edge; a hit adds the robot to robotsToLaugh.
								for (int row = 0; row < 3; row++) {
									if (nextBlock._RowID + row < TotalRowCount) {
										BlockManager checkingBlock = _BlockList [nextBlock._RowID + row] [nextBlock._ColumnID];
										if (checkingBlock._Block.Find ("robotSaucer") != null) {
											willLaugh = true;
											break;
										}
									} else {
										break;
									}
								}

							}
						} else {
							nextBlock = getBlockToReplaceMovingObj (b, 1);
							if (nextBlock != null) {
								for (int row = 0; row < 3; row++) {
									if (nextBlock._RowID - row >= 0) {
										BlockManager checkingBlock = _BlockList [nextBlock._RowID - row] [nextBlock._ColumnID];
										if (checkingBlock._Block.Find ("robotSaucer") != null) {
											willLaugh = true;
											break;
										}
									} else {
										break;
									}
								}
							}
						}
						if (willLaugh) {
							robotsToLaugh.Add (Candy._Candy);
						}

                        if (nextBlock != null)
                        {
                            if (!doneMovingObj.Contains(Candy._Candy))
                            {
                                doneMovingObj.Add(Candy._Candy);
                            }

                            if (!doneMovingObj.Contains(nextBlock._Candy))
                            {
                                doneMovingObj.Add(nextBlock._Candy);
                            }

                            // Shifting the robot 0.1 toward the camera draws it over the candy it
                            // swaps with while both tweens run.
                            Candy._Candy.transform.position = new Vector3(Candy._Candy.transform.position.x, Candy._Candy.transform.position.y, Candy._Candy.transform.position.z - 0.1f);
                            // Down movers use a 0.3 move after a 0.5 delay; up movers use a 0.4
                            // move after a 0.3 delay. Both end before setRobotPosition snaps the
                            // pieces at 0.9.
                            if (movingDownObjectList.Contains (b._Candy)) {
                            	SetObjectInBlock (Candy._Candy, nextBlock, 0.3f,0.5f);

                            	SetObjectInBlock (nextBlock._Candy, Candy, 0.3f,0.5f);
                            } else {
                            	SetObjectInBlock (Candy._Candy, nextBlock,0.4f,0.3f);

                            	SetObjectInBlock (nextBlock._Candy, Candy,0.4f,0.3f);
                            }
							StartCoroutine (setRobotPosition (Candy));
							StartCoroutine (setRobotPosition (nextBlock));
							// The block references swap only after the tweens are started, because
							// SetObjectInBlock reads each object from its original block.
							GameObject temp = Candy._Candy;
							Candy._Candy = nextBlock._Candy;
							nextBlock._Candy = temp;
                            affected = true;
                            // Both blocks go into affectedBlockTemp, without duplicates, so the
                            // follow-up match and column checks cover the cells that changed.
                            if (!affectedBlockTemp.Contains(Candy))
                            {
                                affectedBlockTemp.Add(Candy);
                            }

                            if (!affectedBlockTemp.Contains(nextBlock))
                            {
                                affectedBlockTemp.Add(nextBlock);
                            }		
                        }
                }
            }

                if (affected)
                {
                    yield return new WaitForSeconds(TimeDecreaseFactor*0.5f);
					yield return StartCoroutine (UpdateMatchBlocks (0,false,0,0,false,true,false));
					yield return StartCoroutine(CheckAllAffectedColumns(true));
                }
            }
	}
           
	/// <summary>
	/// Starts a linear local-space iTween from the object's current position to the target block,
	/// with time and delay scaled by TimeDecreaseFactor. Moving into a block of type 44, 45 or 47
	/// turns it into 42, 43 or 46. A null object leaves the block untouched.
	/// </summary>
	void SetObjectInBlock(GameObject _Object, BlockManager targetBlock, float moveTime, float Delay)
	{
		if (_Object != null) {
			Vector3 nextPosition = _Object.transform.localPosition;
			Vector3 targetPosition =targetBlock._Block.localPosition;
			_Object.transform.localPosition = nextPosition;
			iTween.MoveTo(_Object, iTween.Hash("position", targetPosition, "easeType", iTween.EaseType.linear, "delay", TimeDecreaseFactor*Delay, "time", TimeDecreaseFactor*moveTime, "isLocal", true));

			if (targetBlock._BlockType == 44) {
				targetBlock._BlockType = 42;
			} else if (targetBlock._BlockType == 45) {
				targetBlock._BlockType = 43;
			} else if (targetBlock._BlockType == 47) {
				targetBlock._BlockType = 46;
			}
		}
	}

	/// <summary>
	/// After 0.9 × TimeDecreaseFactor, longer than either tween (0.5 + 0.3 or 0.3 + 0.4), this
	/// snaps whatever candy the block now holds onto the block's x and y and keeps its z,
	/// correcting any drift from the tween.
	/// </summary>
	IEnumerator setRobotPosition(BlockManager b) {
		yield return new WaitForSeconds (TimeDecreaseFactor*0.9f);
		if (b._Candy != null) {
			b._Candy.transform.position = new Vector3 (b._Block.position.x, b._Block.position.y, b._Candy.transform.position.z);
		}
	}
}
