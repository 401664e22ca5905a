using System;
using System.IO;
using UnityEngine;
using Xunit;

// The client's scene as the start builds it, run through the engine stand-in's frame loop.
public class ClientStartTests : IDisposable
{
    public ClientStartTests() { Engine.Reset(); NoSocket.Forget(); }

    // A start is a new process: no socket is left from another test's connection.
    class NoSocket : csSocketManager
    {
        public static void Forget() { m_Socket = null; bConnetOut = false; }
    }
    public void Dispose() { Engine.Reset(); }

    [Fact]
    public void ClientSceneRunsFromStartUpToTheLoginForm()
    {
        StringWriter log = new StringWriter(), shown = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            ClientScene.Build();
            Program.Run(new StringReader("frames 300\nshow\n"), shown);
        }
        finally { Console.SetOut(console); }

        string[] texts = shown.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        Assert.Contains("username", texts);
        Assert.Contains("password", texts);
        Assert.Contains("login", texts);
        Assert.DoesNotContain("Could not load all assets.", texts);
        string text = log.ToString();
        int at = text.IndexOf("Exception:");
        Assert.True(at < 0, at < 0 ? "" : text.Substring(at, Math.Min(800, text.Length - at)));
        // Loaded at start-up from the FFR bundles that AssetLoader downloaded from the data folder.
        Assert.True(MusicController.mc.musicDataStorage.musicDatas.Length > 0);
        // GlobalManager's essentials: the tables' text from the shared bundle, parsed.
        Assert.True(Cached.NanoTable["m_pAvatarTable"]["m_pAvatarGrowData"].Count > 1);
    }
}
