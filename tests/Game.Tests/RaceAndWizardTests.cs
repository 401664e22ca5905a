// Tests of the patch wizard and the light-cycle race under the engine stand-in's loop, and of their rules.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RaceAndWizardTests : IDisposable
{
    private readonly string workingFolder = Directory.GetCurrentDirectory();
    private readonly string folder = Path.Combine(Path.GetTempPath(), "wizard" + Guid.NewGuid().ToString("N"));

    public RaceAndWizardTests()
    {
        Engine.Reset();
        Directory.CreateDirectory(folder);
        // OSDetect keeps the first answer for the program's life; each test is a new player.
        typeof(OSDetect).GetField("detected", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(workingFolder);
        Application.platform = RuntimePlatform.LinuxPlayer;
        Directory.Delete(folder, true);
    }

    private string RunWizard(string input, bool installOldVersion)
    {
        GameObject camera = Program.ScriptScene("Wizard");
        if (installOldVersion) WizardScene.InstallOldVersion(folder, Application.dataPath);
        WizardScene.Build(camera, folder);
        StringWriter output = new StringWriter();
        Program.Run(new StringReader(input), output);
        return output.ToString();
    }

    private string Bundle(string file) { return Path.Combine(folder, Patcher.appName + ".app", file); }

    [Fact]
    public void WizardPatchesTheOldVersionPageByPage()
    {
        string shown = RunWizard("show\nclick Update\nframes 40\nshow\n", true);
        Assert.Contains("This will update " + Patcher.appName + " from version 1.0 (download version) to version 1.2.", shown);
        Assert.Contains("Update complete.", shown);
        Assert.Contains("version=1.2", File.ReadAllText(Bundle("StreamingAssets/settings.txt")));
        Assert.Contains("walls 14", File.ReadAllText(Bundle("StreamingAssets/Levels/level1.txt")));
        Assert.Contains("level 5", File.ReadAllText(Bundle("StreamingAssets/Levels/level5.txt")));
        Assert.Contains("#e0e0a0", File.ReadAllText(Bundle("Texture2D/palette.txt")));
        Assert.Empty(Directory.GetFiles(folder, "*.new", SearchOption.AllDirectories));
    }

    [Fact]
    public void WizardInAFolderWithoutTheProgramEndsOnTheErrorPage()
    {
        string shown = RunWizard("click Update\nframes 20\nshow\n", false);
        Assert.Contains("Error: \"" + Patcher.appName + "\" was not found.", shown);
        Assert.DoesNotContain("Update complete.", shown);
    }

    [Fact]
    public void AnotherVersionsFileFailsItsPatchAndStopsTheRest()
    {
        WizardScene.InstallOldVersion(folder, Application.dataPath);
        File.WriteAllText(Bundle("StreamingAssets/settings.txt"), "version=0.9\nlanguage=de\nlevels=3\nfullscreen=0\n");
        string shown = RunWizard("click Update\nframes 40\nshow\n", false);
        Assert.Contains("Error: Patch failed. Could not patch file \"" + Patcher.appName + ".app/StreamingAssets/settings.txt\".", shown);
        Assert.Equal("version=0.9\nlanguage=de\nlevels=3\nfullscreen=0\n", File.ReadAllText(Bundle("StreamingAssets/settings.txt")));
        Assert.Contains("#c04040", File.ReadAllText(Bundle("Texture2D/palette.txt")));
    }

    [Fact]
    public void OnAWindowsPlayerAFailedSearchAsksForTheFolderAndKeepsWhatWasTyped()
    {
        GameObject camera = Program.ScriptScene("Wizard");
        WizardScene.Build(camera, folder);
        Application.platform = RuntimePlatform.WindowsPlayer;
        Directory.CreateDirectory(Path.Combine(folder, "game"));
        string typed = Path.Combine(folder, "game") + "/";
        StringWriter output = new StringWriter();
        Program.Run(new StringReader("click Update\nframes 10\ntype " + typed + "\nclick Update\nframes 20\nshow\n"), output);
        string shown = output.ToString();
        Assert.Contains("Please enter the location of your game folder:\n" + typed + "\n", shown);
        Assert.DoesNotContain("Error:", shown);
    }

    [Fact]
    public void MD5HasherGivesLowercaseHexAndVerifiesIgnoringCaseButNotWhitespace()
    {
        string file = Path.Combine(folder, "abc.bin");
        File.WriteAllText(file, "abc");
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Hasher.Compute(file));
        File.WriteAllText(file + ".md5", "900150983CD24FB0D6963F7D28E17F72");
        Assert.True(MD5Hasher.Verify(file, file + ".md5"));
        File.WriteAllText(file + ".md5", "900150983cd24fb0d6963f7d28e17f72\n");
        Assert.False(MD5Hasher.Verify(file, file + ".md5"));
    }
}
