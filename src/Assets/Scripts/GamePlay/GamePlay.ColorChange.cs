/*
 * Recolours a tile object by renaming it and swapping its tk2d sprite according to its tag, and
 * shuffles lists in place. changeCandyColor builds the new name from the first six characters of
 * the old name plus the colour number. After a successful recolour, it also updates the first
 * object in the class's _GarbageList that already carries the new name.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class GamePlay : MonoBehaviour {

    //Method for changing Fish candies type 
	public void changeCandyColor(GameObject candy, int no, bool forGarbage = false)
	{
		// Saved before any renaming so a matching garbage object can take over the old name. Names
		// shorter than seven characters make Substring throw.
		string originalName = candy.name.Substring(0, 7);
		bool done = false;
		if (candy.tag == "0")
		{
			candy.name = candy.name.Substring(0, 6) + no;
			tk2dSprite candyObjSprite = candy.GetComponent<tk2dSprite>();
			// Component.name returns the GameObject's name, so this lookup uses the name set on
			// the line above.
			candyObjSprite.spriteId = candyObjSprite.GetSpriteIdByName(candyObjSprite.name.Substring(0, 6) + no);
			done = true;
		}
		else if (candy.tag == "1")
		{
			candy.name = candy.name.Substring(0, 6) + no;
			tk2dSprite candyObjSprite = candy.GetComponent<tk2dSprite>();
			candyObjSprite.spriteId = candyObjSprite.GetSpriteIdByName(candyObjSprite.name.Substring(0, 6) + no);
			done = true;
		}
		else if (candy.tag == "2")
		{
			candy.name = candy.name.Substring(0, 6) + no;
			tk2dSprite candyObjSprite = candy.GetComponent<tk2dSprite>();
			candyObjSprite.spriteId = candyObjSprite.GetSpriteIdByName(candyObjSprite.name.Substring(0, 6) + no);
			done = true;
		}
		else if (candy.tag == "3")
		{
			candy.name = candy.name.Substring(0, 6) + no;
			tk2dSprite candyObjSprite = candy.GetComponent<tk2dSprite>();
			candyObjSprite.spriteId = candyObjSprite.GetSpriteIdByName(candyObjSprite.name.Substring(0, 6) + no);
			done = true;
		}
		else if (candy.tag == "4")
		{
			candy.name = candy.name.Substring(0, 6) + no;
			tk2dSprite candyObjSprite = candy.GetComponent<tk2dSprite>();
			// Tags 4 to 7 share the colour prefix but add a suffix to select their variant sprite.
			candyObjSprite.spriteId = candyObjSprite.GetSpriteIdByName(candyObjSprite.name.Substring(0, 6) + no + "_Fish_Wrapper");
			done = true;
		}
		else if (candy.tag == "5")
		{
			candy.name = candy.name.Substring(0, 6) + no;
			tk2dSprite candyObjSprite = candy.GetComponent<tk2dSprite>();
			candyObjSprite.spriteId = candyObjSprite.GetSpriteIdByName(candyObjSprite.name.Substring(0, 6) + no + "_Timer");
			done = true;
		}
		else if (candy.tag == "6")
		{
			candy.name = candy.name.Substring(0, 6) + no;
			tk2dSprite candyObjSprite = candy.GetComponent<tk2dSprite>();
			candyObjSprite.spriteId = candyObjSprite.GetSpriteIdByName(candyObjSprite.name.Substring(0, 6) + no + "_Fish_Time");
			done = true;
		}
		else if (candy.tag == "7")
		{
			candy.name = candy.name.Substring(0, 6) + no;
			tk2dSprite candyObjSprite = candy.GetComponent<tk2dSprite>();
			candyObjSprite.spriteId = candyObjSprite.GetSpriteIdByName(candyObjSprite.name.Substring(0, 6) + no + "_Fish_Moves");
			done = true;
		}
		else if (candy.tag == "24")
		{
			candy.name = candy.name.Substring(0, 6) + no;
			tk2dSprite candyObjSprite = candy.GetComponent<tk2dSprite>();
			// Tags 24, 28 and 29 get a fixed sprite whatever the value of no, although the name
			// still changes. For any tag not listed, done stays false and nothing is changed.
			candyObjSprite.SetSprite("flower-1");
			done = true;
		}
		else if (candy.tag == "28")
		{
			candy.name = candy.name.Substring(0, 6) + no;
			tk2dSprite candyObjSprite = candy.GetComponent<tk2dSprite>();
			candyObjSprite.SetSprite("flower-2");
			done = true;
		}
		else if (candy.tag == "29")
		{
			candy.name = candy.name.Substring(0, 6) + no;
			tk2dSprite candyObjSprite = candy.GetComponent<tk2dSprite>();
			candyObjSprite.SetSprite("water-drop");
			done = true;
		}

        //For Garbage Actors
		if(done && !forGarbage)
		{
			foreach(GameObject garbage in _GarbageList)
			{
				if(garbage.name.Equals(candy.name.Substring(0, 7)))
				{
                   garbage.name = originalName;
				   tk2dSprite garbageObjSprite = garbage.GetComponent<tk2dSprite>();
				   garbageObjSprite.spriteId = garbageObjSprite.GetSpriteIdByName(garbageObjSprite.name.Substring(0, 7));
				   break;
				}
			}
		}
	}

    //Method for ShuffleList according to their Index
	public void ShuffleGenericList<T>(List<T> list)
	{ 
	   System.Random random = new System.Random();
		
	   // Walks j down from Count-1 to 0. Each step swaps slot j with a random slot from j to the
	   // end of the list. An empty list skips the loop.
	   int j = list.Count;
	   T value;
		
	   value = default(T);
	   while(j >= 1) 
	   {
	      j--;
		  int swapIndex = random.Next(j, list.Count);
		  value = list[swapIndex];
		  list[swapIndex] = list[j];
		  list[j] = value;
	   }
	}
}
