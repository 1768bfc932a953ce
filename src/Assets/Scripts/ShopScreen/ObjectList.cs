/*
 * Pairs one reward Transform with a list of bonus Transforms, serializable so Unity can store it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObjectList
{
	public Transform RewardObject;
	public List<Transform>BonusObjects;

	public ObjectList(Transform _RewardObj, List<Transform> _BonusObjs)
	{
		RewardObject = _RewardObj;
		// Keeps the caller's list itself rather than a copy, so later changes to that list show
		// here.
		BonusObjects = _BonusObjs;
	}
}
