// Nanos through the start, on a staff account of the stand-in: "/nano 1" makes the first nano, whose free tuning
// (mode 22, opened by the mission manager's nano-up notice) shows it and its powers; SELECT tunes it (the stand-in's
// tune reply), the client puts it in the first slot, and the slot's key summons it beside the player.
using System;
using UnityEngine;
using Xunit;

public class NanoTests : ClientRun
{
    public NanoTests() : base(new GameServer.ServerSettings { StaffAccounts = { "cy" } }) { }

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
}
