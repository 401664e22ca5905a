// The page's part for the map editor's Save (Application.ExternalCall "recv_save_overlay"): the overlay document,
// sent whole or (when large) in chunks, is written to overlays/<dong>.json of the web folder that the stand-in game
// server serves as the login host's /ff/, where the editor of a new start reads it back. The game's end ("PageOut", or
// "HomePage", the page's home that QUIT GAME and a closed connection go to) takes the player out of the page: the run ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class OverlayPage
{
    // The stand-in's web folder: stubs/GameServer/ff of the checkout the start runs from.
    public static string Folder = Path.Combine(Application.dataPath, "..", "..", "stubs", "GameServer", "ff");

    // The chunks of a large document so far, by its generation: prefix|index|total|gen|data.
    static readonly Dictionary<string, string[]> chunks = new Dictionary<string, string[]>();

    public static void Call(string function, object[] args)
    {
        if (function == "PageOut" || function == "HomePage") Application.Quit();
        if (function != "recv_save_overlay" || args.Length < 2) return;
        string first = "" + args[0], body = "" + args[1];
        // The collision sidecar is for a game server's data folder, which has none here; the voice page's device call is no overlay.
        if (first == "__SRVCOL__" || first == "__VOICE__") return;
        if (first != "__OVLTXT__") { Write(first, body); return; }
        string[] part = body.Split('|');
        string[] have;
        if (!chunks.TryGetValue(part[3], out have)) chunks[part[3]] = have = new string[int.Parse(part[2])];
        have[int.Parse(part[1])] = part[4];
        if (Array.IndexOf(have, null) < 0) { chunks.Remove(part[3]); Write(part[0], string.Concat(have)); }
    }

    static void Write(string prefix, string base64)
    {
        string folder = Path.Combine(Folder, "overlays");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, prefix + ".json"), Encoding.UTF8.GetString(Convert.FromBase64String(base64)));
    }
}
