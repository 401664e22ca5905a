// The rules book (mode 30) through the start: the staff word "/rule 1" opens the data's first rules page, NEXT turns
// to the second, BACK returns to the world.
using System;
using UnityEngine;
using Xunit;

public class RuleTests : ClientRun
{
    public RuleTests() : base(new GameServer.ServerSettings { StaffAccounts = { "cy" } }) { }

    [Fact]
    public void TheRulesBookOpensOnItsPageAndTurns()
    {
        EnterWorld("cy", "Cy", "Moss");
        WindowTests.Say("/rule 1");
        Assert.Equal(30, GameFrame.Instance().iCurMode);
        Assert.True(Until("Rules of the Plaza", 10), "the first page shows");
        Assert.DoesNotContain("PREVIOUS", Host.LastFrameTexts);
        Host.Click("NEXT");
        Assert.True(Until("Rules of Trading", 10), "the second page shows");
        Assert.Contains("PREVIOUS", Host.LastFrameTexts);
        Host.Click("BACK");
        Engine.RunFrames(5);
        Assert.Equal(5, GameFrame.Instance().iCurMode);
    }
}
