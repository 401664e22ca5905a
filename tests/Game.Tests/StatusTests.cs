// The character's own values through the start, on a staff account of the stand-in: the health it starts with, the
// staff words that set a value (the stand-in's set-value reply), and defeat and revival (mode 14, the revive request).
using System;
using UnityEngine;
using Xunit;

public class StatusTests : ClientRun
{
    public StatusTests() : base(new GameServer.ServerSettings { StaffAccounts = { "cy" } }) { }

    // My Stuff, as the key opens it, shows the character's health and taros.
    static string MyStuff()
    {
        Host.Key("i");
        Engine.RunFrames(30);
        Assert.Equal(6, GameFrame.Instance().iCurMode);
        string shown = VendorTests.Shown();
        HudTests.BackToTheWorld();
        return shown;
    }

    [Fact]
    public void ANewCharacterHasTheLevelsFullHealth()
    {
        EnterWorld("cy", "Cy", "Moss");
        Assert.Contains("|450/450|", MyStuff());
    }

    // "/taros 500" sets the taros; "/health 5000" (above the level's most) gives full health only.
    [Fact]
    public void TheStaffSetValueWordsChangeWhatMyStuffShows()
    {
        EnterWorld("cy", "Cy", "Moss");
        WindowTests.Say("/taros 500");
        Assert.True(Reached("-> 0x310000C5 sP_FE2CL_GM_REP_PC_SET_VALUE"));
        WindowTests.Say("/health 5000");
        Assert.Equal(2, Count("-> 0x310000C5 sP_FE2CL_GM_REP_PC_SET_VALUE"));
        string shown = MyStuff();
        Assert.Contains("|0|0|0|0|0|0|5|0|0|", shown);
        Assert.Contains("|450/450|", shown);
    }

    // "/health 0" defeats the character: the defeat screen (mode 14); GO asks the stand-in to revive it, and it stands
    // again with full health.
    [Fact]
    public void ADefeatedCharacterIsRevivedByGo()
    {
        EnterWorld("cy", "Cy", "Moss");
        WindowTests.Say("/health 0");
        Assert.True(Until("You have been defeated!", 30), "the defeat screen shows");
        Assert.Equal(14, GameFrame.Instance().iCurMode);
        Assert.True(Until("GO", 30));
        Host.Click("GO");
        Assert.True(Reached("-> 0x31000017 sP_FE2CL_REP_PC_REGEN_SUCC"));
        for (int i = 0; i < 60 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Equal(5, GameFrame.Instance().iCurMode);
        var me = (Status)GameObject.FindWithTag("Player").GetComponent(typeof(Status));
        Assert.Equal(450, me.iCurHP);
    }
}
