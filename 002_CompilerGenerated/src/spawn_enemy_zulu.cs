/*
 * Spawns zulu enemies through the spawner coroutine and counts them down through the oneEnemyLess
 * coroutine. Start sets tplayer before starting spawner, so spawner's first step already sees the
 * player, while currentRespawnTimer is zeroed only after that first step. script, script2 and
 * newobj are writable references typed enemy_zulu_trigger, enemy_zulu and object. OnDrawGizmos
 * marks the spawner in the editor.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class spawn_enemy_zulu : MonoBehaviour
{
	public int spawnTimer = 10;
	public int maxEnemies = 4;
	public GameObject spawnPrefab = (GameObject)null;
	public int respawnTimer = 10;
	public bool throwSpears = false;
	private int mcurrentRespawnTimer = 10;
    internal int currentRespawnTimer{
        set{this.mcurrentRespawnTimer=value;}
        get{return this.mcurrentRespawnTimer;}
    }

	private enemy_zulu_trigger mscript = (enemy_zulu_trigger)null;
    internal enemy_zulu_trigger script{
        set{this.mscript=value;}
        get{return this.mscript;}
    }

	private enemy_zulu mscript2 = (enemy_zulu)null;
    internal enemy_zulu script2{
        set{this.mscript2=value;}
        get{return this.mscript2;}
    }

	private object mnewobj = (object)null;
    internal object newobj{
        set{this.mnewobj=value;}
        get{return this.mnewobj;}
    }

	private int mamountOfObjects = 0;
    internal int amountOfObjects{
        set{this.mamountOfObjects=value;}
        get{return this.mamountOfObjects;}
    }

	private GameObject mtplayer = (GameObject)null;
    internal GameObject tplayer{
        set{this.mtplayer=value;}
        get{return this.mtplayer;}
    }

	public spawn_enemy_zulu()
	{
	}

	public void Start()
	{
		this.tplayer = GameObject.Find("_PLAYER");
		this.StartCoroutine("spawner");
		this.currentRespawnTimer = 0;
		return;
	}

	public IEnumerator spawner()
	{
		return new CompilerGenerated.SpawnEnemyZuluSpawnerRoutine(this).GetEnumerator();
	}

	public IEnumerator oneEnemyLess(object go, object applyEffect)
	{
		return new CompilerGenerated.SpawnEnemyZuluOneEnemyLessRoutine(go, applyEffect, this).GetEnumerator();
	}

	public void OnDrawGizmos()
	{
		// An alpha of 0.5 makes the red unit cube half see-through.
		Gizmos.color = new Color((float)1, (float)0, (float)0, 0.5f);
		Gizmos.DrawCube(((Component)this).transform.position, new Vector3((float)1, (float)1, (float)1));
		return;
	}

	public void Main()
	{
		return;
	}
}
