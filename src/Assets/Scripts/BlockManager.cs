/*
 * Holds the state of one grid cell: its transform, candy object, row and column, jelly sprites,
 * type, the side flags for sticks, and links to neighbouring cells. The init methods fill the
 * eight neighbour slots. The four straight neighbours also go into _AdjacentBlocks, and all eight
 * go into _AllAdjacentBlocks.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockManager {

	public List<int> _PossibleMoves = new List<int>();

	public List<BlockManager> _AllAdjacentBlocks = new List<BlockManager>();
	
	/// <summary>
	/// Filled only by the up, down, left and right init methods, in the order they are called, so
	/// it never holds diagonals.
	/// </summary>
	public List<BlockManager> _AdjacentBlocks = new List<BlockManager>();

	public BlockManager _LeftDownAdjacentBlock;

	public BlockManager _LeftUpperAdjacentBlock;

	public BlockManager _RightUpperAdjacentBlock;

	public BlockManager _RightDownAdjacentBlock;

	public BlockManager _UpAdjacentBlock;

	public BlockManager _DownAdjacentBlock;

	public BlockManager _RightAdjacentBlock;

	public BlockManager _LeftAdjacentBlock;

	public int _CurrentTurn;

	public GameObject _Candy;

	public Transform _Block;

	public int _RowID;

	public int _ColumnID;

	public tk2dSprite _BlockOuterSprite;

	public tk2dSprite _BlockInnerSprite;

	public int _BlockType;

	/// <summary>
	/// Set to true by the StickManager constructor when a stick joins this cell to the neighbour on
	/// that side.
	/// </summary>
	public bool _LeftStick;
	public bool _RightStick;
	public bool _TopStick;
	public bool _BottomStick;

	public BlockManager()
	{
		
	}
	
	public BlockManager(Transform Block, GameObject Candy, int RowId, int ColumnId, tk2dSprite BlockOuterJelly, tk2dSprite BlockInnerJelly, int BlockType)
	{
		_Block = Block;
		_Candy = Candy;
		_RowID = RowId;
		_BlockOuterSprite = BlockOuterJelly;
		_BlockInnerSprite = BlockInnerJelly;
		_ColumnID = ColumnId;
		_BlockType = BlockType;
		// The int overload of Random.Range excludes its upper bound, so the start turn is 0 or 1.
		_CurrentTurn = Random.Range(0,2);
	}

	#region Particle Effect

	public void AddParticleEffect()
	{
		// Each child of the "DetroyEffect" object has a ParticleEmitter, and each one emits a
		// single burst.
		foreach (Transform child in _Block.Find("DetroyEffect"))
		{
			child.GetComponent<ParticleEmitter>().Emit();
		}
	}

	#endregion
	
	public void initUpAdjacentBlock(BlockManager b)
	{
		_UpAdjacentBlock = b;
		// Nothing checks for repeats, so calling the same init method twice adds that neighbour to
		// both lists twice.
		_AdjacentBlocks.Add(b);
		_AllAdjacentBlocks.Add(b);
	}
	
	public void initDownAdjacentBlock(BlockManager b)
	{
		_DownAdjacentBlock = b;
		_AdjacentBlocks.Add(b);
		_AllAdjacentBlocks.Add(b);
	}
	
	public void initLeftAdjacentBlock(BlockManager b)
	{
		_LeftAdjacentBlock = b;
		_AdjacentBlocks.Add(b);
		_AllAdjacentBlocks.Add(b);
	}
	
	public void initRightAdjacentBlock(BlockManager b)
	{
		_RightAdjacentBlock = b;
		_AdjacentBlocks.Add(b);
		_AllAdjacentBlocks.Add(b);
	}
	
	/// <summary>
	/// The diagonal init methods set their slot and add to _AllAdjacentBlocks only, leaving
	/// _AdjacentBlocks unchanged.
	/// </summary>
	public void initLeftDownAdjacentBlock(BlockManager b)
	{
		_LeftDownAdjacentBlock = b;
		_AllAdjacentBlocks.Add(b);
	}
	
	public void initRightDownAdjacentBlock(BlockManager b)
	{
		_RightDownAdjacentBlock = b;
		_AllAdjacentBlocks.Add(b);
	}
	
	public void initLeftUpperAdjacentBlock(BlockManager b)
	{
		_LeftUpperAdjacentBlock = b;
		_AllAdjacentBlocks.Add(b);
	}
	
	public void initRightUpperAdjacentBlock(BlockManager b)
	{
		_RightUpperAdjacentBlock = b;
		_AllAdjacentBlocks.Add(b);
	}
}
