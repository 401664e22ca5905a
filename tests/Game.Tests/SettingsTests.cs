// The Settings window (key o) as a player uses it through the start: its tabs, its switches, sliders and close button
// clicked where they are drawn, a key rebound; the settings kept for the next start; QUIT GAME ending the run.
using System;
using UnityEngine;
using Xunit;

public class SettingsTests : ClientRun
{
    // The window open (at (2, 65) of the 1024x768 screen, its tab's page at (22, 125)), and past the saved settings'
    // re-apply a second after it opens (GameFrame's ReApplySettings).
    void OpenSettings()
    {
        Host.Key("o");
        Assert.True(Until("   GRAPHICS & SOUND", 30), "the Settings window");
        Engine.RunFrames(60);
    }

    // TOON SHADING's Off (page 260, 277), MASTER VOLUME's slider four fifths along (page 723, 117, 170 wide), the
    // voice page (its device call is no overlay: nothing written, nothing thrown), DO NOT DISTURB's Yes (page 260,
    // 449; the stand-in is told), APPLY CHANGE and the window's X (987, 0), which closes it.
    [Fact]
    public void TheOptionsSwitchesSliderAndCloseButtonTakeAClickWhereDrawn()
    {
        EnterWorld("cy", "Cy", "Moss");
        OpenSettings();
        Assert.True(cnOption.graphicOption.bToonShading);
        ClickAt("290 410");
        Assert.False(cnOption.graphicOption.bToonShading);
        ClickAt("881 250");
        Assert.Equal(0.8f, cnOption.soundOption.fMasterVolume, 2);
        Host.Click("VOICE CHAT");
        Engine.RunFrames(5);
        Assert.DoesNotContain("FormatException", Log.ToString());
        Host.Click("SOCIAL");
        Engine.RunFrames(5);
        ClickAt("290 580");
        Assert.True(cnOption.socialOption.bDoNotDisturb);
        Assert.True(Reached(Request((uint)PACKETID.ID_CL2FE_REQ_PC_SET_DND)), "the stand-in is told");
        Host.Click("APPLY CHANGE");
        Engine.RunFrames(2);
        ClickAt("1000 75");
        for (int i = 0; i < 30 && GameFrame.Instance().iCurMode != 5; i++) Engine.Frame();
        Assert.Equal(5, GameFrame.Instance().iCurMode);
        Assert.False(cnOption.graphicOption.bToonShading);
    }

    // The start's lines: the CONTROLS tab (its label ends in three spaces, which the line keeps), Forward's W clicked
    // and S pressed refused (Backward's key: the box says why), W clicked again and T pressed bind T, TOON SHADING
    // switched off where drawn, SAVE AND EXIT, and T walks. The input's end ends the run, the bindings and the switch
    // saved (PlayerPrefs, kept in a file), and a new start loads them again.
    [Fact]
    public void AReboundKeyWalksAndTheSettingsComeBackInANewStart()
    {
        EnterWorld("cy", "Cy", "Moss");
        int moves = Count(Request(0x13000118));
        Program.Run(new System.IO.StringReader("key o\nframes 60\nclick CONTROLS   \nframes 10\nclick W\nkey s\nframes 5\nshow\nclick OKAY\nframes 5\nclick W\nkey t\nshow\n"
            + "click    GRAPHICS & SOUND\nclickat 290 410\nclick SAVE AND EXIT\nframes 30\nhold t 30\nframes 10\n"), Log);
        Assert.Contains("KEY MAPPING", Log.ToString());
        Assert.Contains("That key is already used by another action.", Log.ToString());
        Assert.Equal("T", ConfigurableInput.GetKeyName(ConfigurableInput.Key.Forward));
        Assert.False(cnOption.graphicOption.bToonShading);
        Assert.True(Count(Request(0x13000118)) > moves, "T walks");

        // A new process's classes start from the defaults: the bindings read as ConfigurableInput's class loads, the
        // options as the client's scene starts.
        EndClient();
        ConfigurableInput.ResetMappings();
        cnOption.graphicOption.bToonShading = true;
        ConfigurableInput.LoadMappings();
        StartClient();
        Assert.Equal("T", ConfigurableInput.GetKeyName(ConfigurableInput.Key.Forward));
        Assert.False(cnOption.graphicOption.bToonShading);
    }

    // The exit menu's QUIT GAME hands the player to the page's home page, which ends the run.
    [Fact]
    public void QuitGameEndsTheRun()
    {
        EnterWorld("cy", "Cy", "Moss");
        Host.Key("escape");
        Assert.True(Until("QUIT GAME AND LOG OUT", 20));
        Host.Click("QUIT GAME");
        for (int i = 0; i < 100 && !Engine.QuitRequested; i++) Engine.Frame();
        Assert.True(Engine.QuitRequested);
    }
}
