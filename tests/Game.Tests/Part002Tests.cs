// Tests of part 002's games through their own scripts: the menus' jobs from the start, and the rules under them
// (difficulty scaling, level passwords, the score digest, UnityScript's late-bound calls and arrays).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class Part002Tests
{
    public Part002Tests() { Engine.Reset(); }

    [Theory]
    [InlineData(0, 10f, 2.5f, 40f)]
    [InlineData(1, 10f, 5f, 20f)]
    [InlineData(2, 10f, 10f, 10f)]
    [InlineData(3, 10f, 20f, 5f)]
    [InlineData(4, 10f, 0f, 0f)]
    public void DifficultyScalesEnemiesUpAndThePlayerDownAndAnUnknownLevelToNothing(int level, float a, float increased, float decreased)
    {
        int old = Difficulty.level;
        Difficulty.level = level;
        try
        {
            Assert.Equal(increased, Difficulty.Increase(a));
            Assert.Equal(decreased, Difficulty.Decrease(a));
        }
        finally { Difficulty.level = old; }
    }

    [Fact]
    public void SpikesAsABlockerMakeTheirMeshSolidAndTenTimesTallThroughLateBoundCalls()
    {
        GameObject mesh = new GameObject("mesh");
        BoxCollider box = (BoxCollider)mesh.AddComponent(typeof(BoxCollider));
        box.isTrigger = true;
        box.size = new Vector3(2, 1, 3);
        GameObject trigger = new GameObject("trigger");
        spikes s = (spikes)new GameObject("spikes").AddComponent(typeof(spikes));
        s.mesh = mesh;
        s.triggermesh = trigger;
        s.behaveAsBlocker = true;
        s.speed = 0;
        Engine.RunFrames(1);
        Assert.False(box.isTrigger);
        Assert.Equal(new Vector3(2, 10, 3), box.size);
        Assert.Equal("enemyBlocker", trigger.tag);
    }

    [Fact]
    public void ACrabSpawnerKeepsAtMostItsMaximumAliveAndWaitsAfterAKill()
    {
        GameObject templates = new GameObject("templates");
        templates.SetActive(false);
        GameObject crab = new GameObject("crab");
        crab.transform.parent = templates.transform;
        crab.AddComponent(typeof(enemy_destroy));
        spawn_enemy_crab spawner = (spawn_enemy_crab)new GameObject("spawner").AddComponent(typeof(spawn_enemy_crab));
        spawner.spawnPrefab = crab;
        spawner.maxEnemies = 2;
        spawner.spawnTimer = 1;
        spawner.respawnTimer = 3;
        Engine.RunFrames(50 * 6);
        enemy_destroy[] alive = (enemy_destroy[])UnityEngine.Object.FindObjectsOfType(typeof(enemy_destroy));
        Assert.Equal(2, alive.Length);
        Assert.Equal(2, spawner.amountOfObjects);
        Assert.All(alive, e => Assert.Same(spawner, e.theSpawnScript));

        // A kill with no effect is counted at once: one less, and the respawn wait starts.
        alive[0].onlyRemoveNoCoin();
        Engine.RunFrames(2);
        Assert.Single((enemy_destroy[])UnityEngine.Object.FindObjectsOfType(typeof(enemy_destroy)));
        Assert.Equal(1, spawner.amountOfObjects);
        Engine.RunFrames(50 * 2);
        Assert.Single((enemy_destroy[])UnityEngine.Object.FindObjectsOfType(typeof(enemy_destroy)));
        Engine.RunFrames(50 * 3);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(enemy_destroy)).Length);
    }

    [Fact]
    public void ABodyInTheSunPutsEveryRendererItHeldAtStartOnTheLitLayer()
    {
        new GameObject("Sun mover");
        GameObject body = new GameObject("body");
        GameObject[] parts = { body, new GameObject("arm"), new GameObject("leg") };
        foreach (GameObject part in parts)
        {
            if (part != body) part.transform.parent = body.transform;
            part.AddComponent(typeof(MeshRenderer));
            part.layer = 1;
        }
        body.AddComponent(typeof(ShadowedBody));
        GameObject later = new GameObject("later");
        Engine.RunFrames(1);
        later.transform.parent = body.transform;
        later.AddComponent(typeof(MeshRenderer));
        later.layer = 1;
        Engine.RunFrames(1);
        Assert.All(parts, p => Assert.Equal(0, p.layer));
        Assert.Equal(1, later.layer);
    }
}
