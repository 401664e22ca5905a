// Missions through the start: the guide behind the players' start offers its missions (a step back brings it into
// view; talked to with the attack button), the journal lists the one accepted, a new start shows it on the HUD, the
// slime ahead killed counts for it (the stand-in's kill-quest reply), the guide's reward ends it; another mission taken is abandoned from the journal.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MissionTests : ClientRun
{
    // The guide (NPC type 1) a step and a half behind and to the right of the start (as the stand-in's setting file
    // has it), the slime (type 2) three steps ahead, falling
    // to two hits; the tasks of the data's two missions (task 1: one slime, task 2: five), each rewarded with 100 taros,
    // 50 fusion matter and a Supply Crate.
    public MissionTests() : base(new GameServer.ServerSettings
    {
        Npcs =
        {
            new GameServer.ServerSettings.NpcSetting { Id = 5, Type = 1, HP = 400, X = 640150, Y = 128150 },
            new GameServer.ServerSettings.NpcSetting { Id = 3, Type = 2, HP = 400, X = 640000, Y = 127700 },
        },
        Tasks =
        {
            Task(1, 1),
            Task(2, 5),
        },
    }) { }

    static GameServer.ServerSettings.TaskSetting Task(int id, int kills) => new GameServer.ServerSettings.TaskSetting
    {
        Id = id, EnemyType = 2, Kills = kills, Taros = 100, FusionMatter = 50,
        Items = { new GameServer.ServerSettings.ItemSetting { Type = 9, Id = 1, Opt = 1 } },
    };

    static cnOwnAvatarStatus Me() => (cnOwnAvatarStatus)GameObject.FindWithTag("Player").GetComponent(typeof(cnOwnAvatarStatus));

    // The key held down for the frames.
    internal static void Hold(string key, int frames)
    {
        for (int i = 0; i < frames; i++) { Host.Key(key); Engine.Frame(); }
    }

    // The attack button pressed until the NPC dialog (mode 10) opens.
    static void TalkToTheGuide()
    {
        for (int i = 0; i < 30 && GameFrame.Instance().iCurMode != 10; i++) { Host.Key("mouse 0"); Engine.RunFrames(5); }
        Assert.Equal(10, GameFrame.Instance().iCurMode);
    }

    [Fact]
    public void TheGuidesMissionIsAcceptedKeptInANewStartTheSlimeKilledAndTheRewardGivenAnotherAbandoned()
    {
        EnterWorld("cy", "Cy", "Moss");
        for (int i = 0; i < 300 && NpcContainer.SearchNpc(5) == null; i++) Engine.Frame();
        Hold("down", 20);
        TalkToTheGuide();
        Assert.True(Until(" First Steps", 30), "the guide offers the mission");
        Host.Click(" First Steps");
        Assert.True(Until("ACCEPT MISSION", 30), "the offer shows");
        Assert.Contains("Supply Crate", Host.LastFrameTexts);
        Host.Click("ACCEPT MISSION");
        Assert.True(Reached("-> 0x3100001C sP_FE2CL_REP_PC_TASK_START_SUCC"));
        Assert.True(Until(" CLOSE", 30));
        Host.Click(" CLOSE");
        Engine.RunFrames(20);
        // The start ended and a new one begun: the task in play is on the HUD again (the enter reply's running quests).
        EndClient();
        EnterWorld("cy");
        Assert.True(WindowTests.Shows("Slime : 0/1", 30), "the new start's HUD shows the task in play");
        // A step forward leaves the guide out of view; the slime ahead is shot down.
        Hold("up", 10);
        Engine.RunFrames(30);
        Hold("mouse 0", 60);
        Assert.True(Reached("-> 0x31000034 sP_FE2CL_REP_PC_KILL_QUEST_NPCs_SUCC"));
        Assert.True(WindowTests.Shows("Slime : 1/1", 30), "the NanoCom counts the kill");
        Assert.True(Reached(Request(0x13000034), 1000), "the fight is over"); // a friendly NPC is not talked to in combat
        Hold("down", 20);
        TalkToTheGuide();
        Assert.True(Until(" First Steps", 30), "the guide takes the mission back");
        Host.Click(" First Steps");
        Assert.True(Until("COMPLETE MISSION", 30), "the reward shows");
        Host.Click("COMPLETE MISSION");
        Assert.True(Reached("-> 0x3100001E sP_FE2CL_REP_PC_TASK_END_SUCC"));
        Assert.True(Until("+100 Taros", 30), "the reward given shows");
        var inventory = (InventoryManagerScript)GlobalManager.GetManager(11).GetComponent(typeof(InventoryManagerScript));
        Assert.Contains(inventory.PlayerInventoryList, item => item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest && item.iID == 1);
        // The other mission taken, then given up from the journal.
        Host.Click(" Slime Patrol");
        Assert.True(Until("ACCEPT MISSION", 30));
        Host.Click("ACCEPT MISSION");
        Assert.True(Reached("-> 0x3100001C sP_FE2CL_REP_PC_TASK_START_SUCC", 200));
        Assert.True(Until(" CLOSE", 30));
        Host.Click(" CLOSE");
        Engine.RunFrames(60); // the dialog has slid out
        Host.Key("j");
        Assert.True(WindowTests.Shows("Slime : 0/5", 30), "the journal lists the mission");
        Host.Click("DELETE MISSION");
        Assert.True(Until("This mission will no longer appear in your mission journal,", 30));
        Host.Click("DELETE MISSION");
        Assert.True(Reached("-> 0x3100002D sP_FE2CL_REP_PC_TASK_STOP_SUCC"));
        Assert.True(Until("0/4", 30), "no world mission left in play");
    }

    // The guide's mission and the world mission (Slime Patrol) are held together; the journal's MAKE CURRENT MISSION
    // moves the HUD's tracker to the guide's.
    [Fact]
    public void AWorldMissionBesideTheGuidesIsHeldAndTheJournalMakesTheOtherCurrent()
    {
        EnterWorld("cy", "Cy", "Moss");
        for (int i = 0; i < 300 && NpcContainer.SearchNpc(5) == null; i++) Engine.Frame();
        Hold("down", 20);
        foreach (string mission in new[] { " First Steps", " Slime Patrol" })
        {
            TalkToTheGuide();
            Assert.True(Until(mission, 30));
            Host.Click(mission);
            Assert.True(Until("ACCEPT MISSION", 30));
            Host.Click("ACCEPT MISSION");
            Assert.True(Until(" CLOSE", 30));
            Host.Click(" CLOSE");
            Engine.RunFrames(60);
        }
        Assert.Equal(2, Count("-> 0x3100001C sP_FE2CL_REP_PC_TASK_START_SUCC"));
        Assert.True(WindowTests.Shows("Slime : 0/5"), "the HUD tracks the mission taken last");
        Host.Key("j");
        Assert.True(Until("First Steps", 30));
        Host.Click("First Steps");
        Assert.True(Until("MAKE CURRENT MISSION", 30));
        Host.Click("MAKE CURRENT MISSION");
        Engine.RunFrames(10);
        Host.Key("escape");
        Engine.RunFrames(60);
        Assert.True(WindowTests.Shows("Slime : 0/1"), "the HUD tracks the guide's mission");
        Assert.DoesNotContain(Host.LastFrameTexts, t => t.Contains("0/5"));
    }
}
