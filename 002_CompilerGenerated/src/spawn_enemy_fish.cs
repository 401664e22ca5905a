/*
 * Spawns fish enemies through the spawner coroutine, which Start launches before zeroing
 * currentRespawnTimer and caching _PLAYER in tplayer. oneEnemyLess counts a removed fish down at
 * once, as a plain method and not a coroutine.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[Serializable]
public class spawn_enemy_fish : MonoBehaviour
{
	public int spawnTimer = 10;
	public int maxEnemies = 4;
	public GameObject spawnPrefab = (GameObject)null;
	public int amountOfObjects = 0;
	public int respawnTimer = 10;
	public GameObject waterObject = (GameObject)null;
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

	public spawn_enemy_fish()
	{
	}

	public void Start()
	{
		// spawner runs until its first yield before the next two lines, so that step sees
		// currentRespawnTimer 10 and tplayer null.
		this.StartCoroutine("spawner");
		this.currentRespawnTimer = 0;
		this.tplayer = GameObject.Find("_PLAYER");
		return;
	}

	public IEnumerator spawner()
	{
		return new CompilerGenerated.SpawnEnemyFishSpawnerRoutine(this).GetEnumerator();
	}

	/// <summary>
	/// For a go that converts to true, with applyEffect also true, starts destroyedEffect on go's
	/// enemy_destroy component. It then always lowers the count and resets the timer, and destroys
	/// go if go converts to true. For example, amountOfObjects 3 and respawnTimer 10 leave 2 and
	/// 10.
	/// </summary>
	public void oneEnemyLess(object go, object applyEffect)
	{
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(go) && Boo.Lang.Runtime.RuntimeServices.ToBool(applyEffect))
		{
			var script = Boo.Lang.Runtime.RuntimeServices.Invoke(go, "GetComponent", new object[1]{"enemy_destroy"});
			UnityRuntimeServices.Invoke(script, "StartCoroutine", new object[1]{"destroyedEffect"}, typeof(MonoBehaviour));
		}
		// checked arithmetic throws on integer overflow.
		this.amountOfObjects = checked(this.amountOfObjects - 1);
		this.currentRespawnTimer = this.respawnTimer;
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(go))
		{
			UnityEngine.Object.Destroy((UnityEngine.Object)Boo.Lang.Runtime.RuntimeServices.Coerce(go, typeof(UnityEngine.Object)));
		}
		return;
	}

	public void Main()
	{
		return;
	}
}
