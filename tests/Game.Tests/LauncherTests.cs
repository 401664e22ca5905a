// The launcher (mode 13) through the start: the start's dong holds one three steps behind the start; walked into (its
// trigger box, the stand-in's trigger rule), the attack button uses it; the mouse aims, the skill key held sets the
// power and its release throws the player along the aim (the stand-in keeps the landing place).
using System;
using UnityEngine;
using Xunit;

public class LauncherTests : ClientRun
{
    [Fact]
    public void TheLauncherBehindTheStartAimsAndThrowsThePlayer()
    {
        EnterWorld("cy", "Cy", "Moss");
        GameObject me = GameObject.FindWithTag("Player");
        MissionTests.Hold("down", 45);
        Engine.RunFrames(10);
        Host.Key("mouse 0");
        Engine.RunFrames(20);
        Assert.Equal(13, GameFrame.Instance().iCurMode);
        Assert.Contains("HOLD SPACE BAR TO SET POWER AND RELEASE TO FIRE", Host.LastFrameTexts);
        Vector3 from = me.transform.position;
        for (int i = 0; i < 10; i++) { Host.MoveMouse(2f, 0f); Engine.Frame(); } // aimed a little to the left
        MissionTests.Hold("g", 25);
        Assert.True(Reached(Request(0x13000117)), "the launch is sent");
        Assert.Equal(5, GameFrame.Instance().iCurMode);
        Engine.RunFrames(60);
        Vector3 to = me.transform.position;
        Assert.True(from.z - to.z > 10f, "thrown ahead: " + from + " to " + to);
        Assert.True(to.x < from.x, "along the aim: " + from + " to " + to);
    }
}
