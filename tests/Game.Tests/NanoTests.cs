// Nanos through the start, on a staff account of the stand-in: "/nano 1" makes the first nano, whose free tuning
// (mode 22, opened by the mission manager's nano-up notice) shows it and its powers; SELECT tunes it (the stand-in's
// tune reply), the client puts it in the first slot, and the slot's key summons it beside the player, the same key
// again dismisses it. Its power (the right mouse button) is answered by the stand-in: damage to the monster ahead,
// a heal of the player; the buffs the powers put on show their icons; B boosts the nano out. The NANOS tab (key p)
// shows a nano's powers; a Nano Station tunes and equips them.
using System;
using UnityEngine;
using Xunit;

public class NanoTests : ClientRun
{
    // The slime three steps ahead; the first nano's Zap (skill 1) deals 150 for 50 of its 100 stamina and slows the
    // slime (buff 8), the second's Mend (skill 4) heals 100 and speeds its user up while the nano is out (buff 1).
    public NanoTests() : base(new GameServer.ServerSettings
    {
        StaffAccounts = { "cy" },
        Npcs = { new GameServer.ServerSettings.NpcSetting { Id = 3, Type = 2, HP = 500, X = 640000, Y = 127700 } },
        NanoPowers =
        {
            new GameServer.ServerSettings.NanoPowerSetting { Skill = 1, Type = 3, Value = 150, Stamina = 50, Buff = 8 },
            new GameServer.ServerSettings.NanoPowerSetting { Skill = 4, Type = 2, Value = 100, Stamina = 50, Buff = 1 },
        },
    }) { }

    static readonly string Use = Request(0x13000107);
    static readonly string Summon = "-> 0x31000028 sP_FE2CL_REP_NANO_ACTIVE_SUCC";

    static cnOwnAvatarStatus Me() => (cnOwnAvatarStatus)GameObject.FindWithTag("Player").GetComponent(typeof(cnOwnAvatarStatus));

    // The names of the buff icons the HUD draws for the player (or the target).
    static string[] Icons(bool target) => Array.ConvertAll((target ? PriteLioSkillBuffIcon.Instance.arrIconTextureForNPC : PriteLioSkillBuffIcon.Instance.arrIconTexture).ToArray(), t => ((Texture)t).name);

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
        // A nano model's main material takes the main texture with the main spec map, as its sub material the sub one.
        var main = (Renderer)new GameObject("nano_body").AddComponent(typeof(MeshRenderer));
        main.material.name = "nano_main";
        ElementHandler.ApplyNanoMaterial(new Component[] { main }, new Texture2D(1, 1), null);
        Assert.Same(UserContainer.GetMainSpec(), main.material.GetTexture("_SpecMap"));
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
        Assert.Equal(new[] { "skillicon_08" }, Icons(true)); // the slowed slime's icon over the target panel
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

    // The key summons the nano of its slot, with the icon of the buff its power gives; pressed again it dismisses it
    // (slot -1), and the buff goes; a new start summons it again (the enter reply's bank by nano id).
    [Fact]
    public void TheSlotsKeySummonsAndDismissesTheNanoWithItsBuffAndANewStartSummonsIt()
    {
        EnterWorld("cy", "Cy", "Moss");
        MakeNano(2);
        Host.Key("1");
        Assert.True(Reached(Summon));
        Engine.RunFrames(30);
        var nanos = (NanoContainer)GameObject.FindWithTag("Player").GetComponent(typeof(NanoContainer));
        Assert.NotNull(nanos.m_pCurNano);
        Assert.Equal(new[] { "skillicon_07" }, Icons(false));
        // A cash buff update (as its packet reaches the player) with no cash buff on shows no cash icon, and the own
        // row built again still shows the nano's buff alone.
        CnEvent.SendEvent(new CnEvent(5, 9, 22) { [0] = new sP_FE2CL_PC_CASH_BUFF_UPDATE() });
        Assert.Empty(PriteLioSkillBuffIcon.Instance.arrCashIconTexture);
        PriteLioSkillBuffIcon.Instance.UpdateIconList();
        Assert.Equal(new[] { "skillicon_07" }, Icons(false));
        Engine.RunFrames(30);
        Host.Key("1");
        Assert.True(WaitCount(Summon, 2));
        Engine.RunFrames(30);
        Assert.Null(nanos.m_pCurNano);
        Assert.Empty(Icons(false));
        EndClient();
        EnterWorld("cy");
        Host.Key("1");
        Assert.True(WaitCount(Summon, 3), "the new start summons the nano tuned before");
        Engine.RunFrames(30);
        Assert.NotNull(((NanoContainer)GameObject.FindWithTag("Player").GetComponent(typeof(NanoContainer))).m_pCurNano);
    }

    // B (a boost, with nano battery) gives the nano out its stamina back for 20 of the battery.
    [Fact]
    public void TheBoostRefillsTheNanosStaminaForItsBattery()
    {
        EnterWorld("cy", "Cy", "Moss");
        MakeNano(1);
        WindowTests.Say("/batteryN 100");
        Host.Key("1");
        Assert.True(Reached(Summon));
        Engine.RunFrames(30);
        Host.Key("mouse 1");
        Assert.True(Reached("-> 0x3100002B"));
        Engine.RunFrames(10);
        var nano = (Status)((NanoContainer)GameObject.FindWithTag("Player").GetComponent(typeof(NanoContainer))).m_pCurNano.GetComponent(typeof(Status));
        Assert.Equal(50, nano.iCurHP);
        Host.Key("b");
        Assert.True(Reached("-> 0x31000032 sP_FE2CL_REP_CHARGE_NANO_STAMINA"));
        Engine.RunFrames(10);
        Assert.Equal(100, nano.iCurHP);
        Assert.Equal(80, Me().iBatteryNano);
    }

    // The NANOS tab (key p): a click on the nano held shows its powers, on one not held the mission that gives it.
    [Fact]
    public void TheNanosTabShowsAHeldNanosPowersAndTheMissionOfOneNotHeld()
    {
        EnterWorld("cy", "Cy", "Moss");
        MakeNano(1);
        foreach (var (slot, shows) in new[] { ("WorldNano_Slot", "Zap"), ("WORLD", "FIND THE RELATED MISSION") })
        {
            Engine.RunFrames(30);
            Host.Key("p");
            for (int i = 0; i < 100 && GameFrame.Instance().iCurMode != 6; i++) Engine.Frame();
            Engine.RunFrames(60);
            Host.ModifierClick(null, slot); // Spark's slot, the first drawn; then the group named on Breeze's, not held
            QuickSlotAndItemTests.Point();
            Assert.True(Until(shows, 30));
            Host.Key("escape");
            for (int i = 0; i < 100 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        }
    }

    // Runs frames until the server logged the line the times; false when it never did.
    internal bool WaitCount(string line, int times)
    {
        for (int i = 0; i < 100 && Count(line) < times; i++) Engine.Frame();
        return Count(line) >= times;
    }
}

// A Nano Station (NPC type 103, the data's row 11) three steps ahead: its ring opens My Stuff on the nano tuner; the
// held nano's popup there activates its second power (fusion matter and a Battery in the bag) and unequips it, and
// the nano not equipped is equipped in slot 3; the stand-in answers each.
public class NanoStationTests : ClientRun
{
    public NanoStationTests() : base(new GameServer.ServerSettings
    {
        StaffAccounts = { "cy" },
        Npcs = { new GameServer.ServerSettings.NpcSetting { Id = 18, Type = 11, HP = 100, X = 640000, Y = 127700 } },
    }) { }

    [Fact]
    public void TheStationActivatesAPowerUnequipsAndEquipsTheNano()
    {
        EnterWorld("cy", "Cy", "Moss");
        TuneTheFirstNano();
        WindowTests.Say("/fusionmatter 100");
        WindowTests.Say("/itemN 7 2 1");
        NpcServiceRun.Talk(" NANO STATION");
        for (int i = 0; i < 100 && GameFrame.Instance().iCurMode != 6; i++) Engine.Frame();
        Engine.RunFrames(60);
        var me = (cnOwnAvatarStatus)GameObject.FindWithTag("Player").GetComponent(typeof(cnOwnAvatarStatus));
        foreach (var (button, reply) in new[] { ("ACTIVATE", "-> 0x31000029 sP_FE2CL_REP_NANO_TUNE_SUCC"), ("UNEQUIP", "-> 0x31000027 sP_FE2CL_REP_NANO_UNEQUIP_SUCC"), ("NANO 3", "-> 0x31000026 sP_FE2CL_REP_NANO_EQUIP_SUCC") })
        {
            Host.ModifierClick(null, "WorldNano_Slot");
            QuickSlotAndItemTests.Point();
            Assert.True(Until(button, 30), "the station's popup offers " + button);
            Host.Click(button);
            Assert.True(Reached(reply), button + " is answered");
            Engine.RunFrames(10);
        }
        Assert.Equal(2, me.aNanoBank[1].iSkillID);
        Assert.Equal(new[] { 0, 0, 1 }, me.iNanoSlot);
    }
}
