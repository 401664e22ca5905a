// Nanos through the start, on a staff account of the stand-in: "/nano 1" makes the first nano, whose free tuning
// (mode 22, opened by the mission manager's nano-up notice) shows it and its powers; SELECT tunes it (the stand-in's
// tune reply), the client puts it in the first slot, and the slot's key summons it beside the player. Its power (the
// right mouse button) is answered by the stand-in: damage to the monster ahead, a heal of the player.
using System;
using UnityEngine;
using Xunit;

public class NanoTests : ClientRun
{
    // The slime three steps ahead; the first nano's Zap (skill 1) deals 150 for 50 of its 100 stamina, the second's
    // Mend (skill 4) heals 100.
    public NanoTests() : base(new GameServer.ServerSettings
    {
        StaffAccounts = { "cy" },
        Npcs = { new GameServer.ServerSettings.NpcSetting { Id = 3, Type = 2, HP = 500, X = 640000, Y = 127700 } },
        NanoPowers =
        {
            new GameServer.ServerSettings.NanoPowerSetting { Skill = 1, Type = 3, Value = 150, Stamina = 50 },
            new GameServer.ServerSettings.NanoPowerSetting { Skill = 4, Type = 2, Value = 100, Stamina = 50 },
        },
    }) { }

    static readonly string Use = Request(0x13000107);

    // "/nano N" makes the nano, whose free tuning takes its first power; the client puts it in the first free slot.
    void MakeNano(int id)
    {
        WindowTests.Say("/nano " + id);
        Assert.True(Until("SELECT A POWER", 300), "free tuning shows the new nano");
        Host.Click("SELECT");
        Assert.True(Reached("-> 0x31000026 sP_FE2CL_REP_NANO_EQUIP_SUCC", 200));
        for (int i = 0; i < 100 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Equal(5, GameFrame.Instance().iCurMode);
    }

    [Fact]
    public void ANewNanoIsTunedInFreeTuningThenSummoned()
    {
        EnterWorld("cy", "Cy", "Moss");
        WindowTests.Say("/nano 1");
        Assert.True(Until("SELECT A POWER", 300), "free tuning shows the new nano");
        Assert.Equal(22, GameFrame.Instance().iCurMode);
        Assert.Contains(" Spark ", Host.LastFrameTexts);
        Host.Click("SELECT");
        Assert.True(Reached("-> 0x31000029 sP_FE2CL_REP_NANO_TUNE_SUCC"));
        Assert.True(Reached("-> 0x31000026 sP_FE2CL_REP_NANO_EQUIP_SUCC"));
        for (int i = 0; i < 100 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Equal(5, GameFrame.Instance().iCurMode);
        Host.Key("1");
        Assert.True(Reached("-> 0x31000028 sP_FE2CL_REP_NANO_ACTIVE_SUCC"));
        Engine.RunFrames(30);
        var nanos = (NanoContainer)GameObject.FindWithTag("Player").GetComponent(typeof(NanoContainer));
        Assert.NotNull(nanos.m_pCurNano);
        Assert.Contains("Spark", Host.LastFrameTexts);
    }

    // Zap on the slime ahead lowers its HP by the stand-in's result; a second press within the power's cooldown sends
    // nothing (the client's check); the next use empties the nano's stamina and it goes; Mend then heals the player.
    [Fact]
    public void NanoPowersDamageTheMonsterAndHealThePlayerAsTheStandInAnswers()
    {
        EnterWorld("cy", "Cy", "Moss");
        MakeNano(1);
        Host.Key("1");
        Assert.True(Reached("-> 0x31000028 sP_FE2CL_REP_NANO_ACTIVE_SUCC"));
        Engine.RunFrames(30);
        Host.Key("mouse 1");
        Assert.True(Reached("-> 0x3100002B"), "the power is answered");
        Host.Key("mouse 1");
        Engine.RunFrames(10);
        Assert.Equal(1, Count(Use));
        var slime = (Status)NpcContainer.SearchNpc(3).GetComponent(typeof(Status));
        Assert.Equal(350, slime.iCurHP);
        Assert.Equal(350, Server.NpcHP(3));
        Engine.RunFrames(110); // the cooldown (2 s) is over
        Host.Key("mouse 1");
        Assert.True(WaitCount("-> 0x3100002B", 2));
        Engine.RunFrames(10);
        Assert.Equal(200, slime.iCurHP);
        var me = GameObject.FindWithTag("Player");
        Assert.Equal(-1, ((cnAvatarStatus)me.GetComponent(typeof(cnAvatarStatus))).iCurActiveNanoSlot); // no stamina left: the nano went
        Engine.RunFrames(110);
        Host.Key("mouse 1");
        Engine.RunFrames(10);
        Assert.Equal(2, Count(Use));
        // The second nano's Mend on the player, hurt to 200.
        MakeNano(2);
        Host.Key("2");
        Assert.True(WaitCount("-> 0x31000028 sP_FE2CL_REP_NANO_ACTIVE_SUCC", 2));
        WindowTests.Say("/health 200");
        Host.Key("mouse 1");
        Assert.True(WaitCount("-> 0x3100002B", 3));
        Engine.RunFrames(10);
        Assert.Equal(300, ((Status)me.GetComponent(typeof(Status))).iCurHP);
    }

    // Runs frames until the server logged the line the times; false when it never did.
    bool WaitCount(string line, int times)
    {
        for (int i = 0; i < 100 && Count(line) < times; i++) Engine.Frame();
        return Count(line) >= times;
    }
}
