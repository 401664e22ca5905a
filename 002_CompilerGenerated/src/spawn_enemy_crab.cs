/*
 * Spawns crab enemies through the spawner coroutine. Start launches it, then zeroes
 * currentRespawnTimer and caches the object named _PLAYER in tplayer. oneEnemyLess and
 * oneEnemyLessNoCoin are coroutines that take an enemy object and an applyEffect flag.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class spawn_enemy_crab : MonoBehaviour
{
	public int spawnTimer = 10;
	public int maxEnemies = 4;
	public GameObject spawnPrefab = (GameObject)null;
	public int amountOfObjects = 0;
	public int respawnTimer = 10;
	private int mcurrentRespawnTimer = 10;
    internal int currentRespawnTimer{
        set{this.mcurrentRespawnTimer=value;}
        get{return this.mcurrentRespawnTimer;}
    }

	private GameObject mtplayer = (GameObject)null;
    internal GameObject tplayer{
        set{this.mtplayer=value;}
        get{return this.mtplayer;}
    }

	public spawn_enemy_crab()
	{
	}

	public void Start()
	{
		// StartCoroutine runs the coroutine up to its first yield before returning. That first
		// step therefore still sees currentRespawnTimer at 10 and tplayer as null.
		this.StartCoroutine("spawner");
		this.currentRespawnTimer = 0;
		this.tplayer = GameObject.Find("_PLAYER");
		return;
	}

	public IEnumerator spawner()
	{
		return new CompilerGenerated.SpawnEnemyCrabSpawnerRoutine(this).GetEnumerator();
	}

	public IEnumerator oneEnemyLess(object go, object applyEffect)
	{
		return new CompilerGenerated.SpawnEnemyCrabOneEnemyLessRoutine(go, applyEffect, this).GetEnumerator();
	}

	public IEnumerator oneEnemyLessNoCoin(object go, object applyEffect)
	{
		return new CompilerGenerated.SpawnEnemyCrabOneEnemyLessNoCoinRoutine(go, applyEffect, this).GetEnumerator();
	}

	public void Main()
	{
		return;
	}
}
