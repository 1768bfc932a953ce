/*
 * Holds one objective's name, counter text and status flag, and each of them can be changed after
 * construction.
 */
using UnityEngine;

public class objectiveStatus 
{
	public string objName{get; set;}

	public string objCounter{get; set;}

	public bool objStatus{get; set;}

	public objectiveStatus(string objName, string objCounter, bool objStatus)
	{
		this.objName = objName;

		this.objCounter = objCounter;

		this.objStatus = objStatus;
	}
}
