/*
 * Lowers and restores the start-color alpha of every ParticleSystem under this object. Awake
 * records each system's original alpha by object name. StartAnimation divides the current alpha by
 * four, and StopAnimation sets it back to the recorded value. The hierarchy is walked recursively
 * through nested coroutines started by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticleOpecityChange : MonoBehaviour {
	/// <summary>
	/// Keyed by transform name, so systems that share a name share the first alpha recorded.
	/// </summary>
	Dictionary <string, float> Objlist = new Dictionary<string, float>();

	void Awake () 
	{
		if(this.gameObject.activeSelf)
		{
			StartCoroutine("AddvaluesToDict",transform);
		}

	}
	public IEnumerator AddvaluesToDict (Transform obj)
	{

		foreach (Transform t in obj) 
		{
			if(t.GetComponent<ParticleSystem>()!=null && !Objlist.ContainsKey(t.name))
			{
				Objlist.Add(t.name, t.GetComponent<ParticleSystem>().main.startColor.color.a);
			}
			if(t.childCount>0)
			{
				yield return StartCoroutine("AddvaluesToDict", t);
			}
		}

	}
	public  void  StartAnimation()
	{
		if(this.gameObject.activeInHierarchy)
		{
			StartCoroutine("startOpecityDown",transform);
		}
	}
	public IEnumerator  startOpecityDown (Transform obj)
	{
		foreach (Transform t in obj) 
		{
			if(t.GetComponent<ParticleSystem>()!=null)
			{
				ParticleSystem.MainModule ma = t.GetComponent<ParticleSystem>().main;
				Color c1 = ma.startColor.color;
				// Divides the current value, not the stored one, so two calls without a restore
				// compound: 0.8 becomes 0.2, then 0.05.
				c1.a = c1.a/4f;
				ma.startColor = c1;
			}
			if(t.childCount>0)
			{
				yield return StartCoroutine("startOpecityDown", t);
			}
		}
	}
	public void  StopAnimation()
	{
		if(this.gameObject.activeInHierarchy)
		{
			StartCoroutine("StartOpecityUp",transform);
		}
	}
	 IEnumerator StartOpecityUp (Transform obj) 
	{
		foreach (Transform t in obj) 
		{
			if(t.GetComponent<ParticleSystem>()!=null)
			{
				ParticleSystem.MainModule ma = t.GetComponent<ParticleSystem>()	.main;
				Color c1 = ma.startColor.color;
				// A system not recorded in Awake keeps its current alpha.
				if(Objlist.ContainsKey(t.name))
				{
					c1.a = Objlist[t.name];
				}
				ma.startColor = c1;
			}
			if(t.childCount>0)
			{
				yield return StartCoroutine("StartOpecityUp", t);
			}
		}

	}

}
