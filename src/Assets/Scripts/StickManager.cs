/*
 * Builds a stick between two cells. It sets the matching side flag on each cell, picks a sprite
 * from the break count, and places the stick under the given parent.
 */
using UnityEngine;

public class StickManager {

	public GameObject _Stick;
	public BlockManager _FirstBlock;
	public BlockManager _SecondBlock;
	public bool _Breakable;
	public int _BreakCount;
	public int _Direction;

	public StickManager(BlockManager firstBlock,
	                    BlockManager secondBlock,
	                    bool breakable,
	                    Transform itsParents,
	                    int breakCount = 1)
	{
		_Stick = (GameObject)GameObject.Instantiate(GamePlayUI.instance.PrefabStick);

		string[] first = new string[2];
		string[] second = new string[2];

		// Cell names are split on '_' into row and column. For "3_4" and "3_5" the rows match, and
		// since 4 < 5 the first cell gets a right stick and the second a left stick.
		first = (firstBlock._Block.name).Split('_');
		second = (secondBlock._Block.name).Split('_');

		if(first[0] == second[0])
		{
			if(int.Parse(first[1]) < int.Parse(second[1]))
			{
				firstBlock._RightStick = true;
				secondBlock._LeftStick = true;
			}
			else
			{
				firstBlock._LeftStick = true;
				secondBlock._RightStick = true;
			}
		}
		else if (first[1] == second[1])
		{
			// When the columns match, a larger row on the first cell gives it the top stick, as
			// with "5_2" over "4_2". If neither row nor column matches, no flags are set.
			if(int.Parse(first[0]) > int.Parse(second[0]))
			{
				firstBlock._TopStick = true;
				secondBlock._BottomStick = true;
			}
			else
			{
				firstBlock._BottomStick = true;
				secondBlock._TopStick = true;
			}
		}
	
	

		if(breakable == true)
		{
			// Counts 1 and 2 have their own sprites, and any other count uses "stickBreakable". A
			// stick that is not breakable keeps the prefab's sprite.
			if(breakCount == 1)
			{ _Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable1"); }
			else if(breakCount == 2)
			{ _Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable2"); }
			else
			{ _Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable"); }
		}

		_Stick.transform.parent = itsParents;
		_Stick.transform.localScale = Vector3.one;

		// Only the depth changes, so the stick keeps its x and y.
		_Stick.transform.localPosition = 
			new Vector3(_Stick.transform.localPosition.x,
			            _Stick.transform.localPosition.y,
			            -0.77f);

		_FirstBlock = firstBlock;
		_SecondBlock = secondBlock;
		_Breakable = breakable;
		_BreakCount = breakCount;
	}


	public void setDirection(int direction)
	{
		_Direction = direction;
	}

}
