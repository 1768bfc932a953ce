/*
 * Exposes its own transform (set in Awake) and the "ParticleSpawn" pool (set in Start) through
 * static fields.
 */
using UnityEngine;
using PathologicalGames;

public class ParticleSpawner : MonoBehaviour {
	
	public static SpawnPool ParticlePool;
	public static Transform PartiplePoolRoot;
	
	void Awake ()
	{
		PartiplePoolRoot = transform;
	}
	
	void Start ()
	{
		//--Getting the pool
		ParticlePool = PoolManager.Pools["ParticleSpawn"];
	}
}
