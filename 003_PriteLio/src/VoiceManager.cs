using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Client voice chat. The audio itself is handled by a local bridge app that
/// this class talks to through Application.ExternalCall. What stays in the
/// game is push-to-talk input, who is talking and who is speaking now, the
/// device menu, and the little microphone over a talking player's avatar.
/// </summary>
public static class VoiceManager
{
    /// <summary>The push-to-talk key used until the player picks another:
    /// Right Ctrl, away from the movement keys.</summary>
    public const KeyCode DefaultPushToTalkKey = KeyCode.RightControl;

    /// <summary>
    /// The key is saved as the enum's integer value, so a stored value outside the KeyCode enum is
    /// still cast and used as is.
    /// </summary>
    private const string PrefPttKey = "voice_ptt_key";
    private static bool     ms_pttKeyLoaded;
    private static KeyCode  ms_pttKey = DefaultPushToTalkKey;

    /// <summary>The key currently set as push-to-talk (loads the saved choice
    /// the first time it is asked for).</summary>
    public static KeyCode PushToTalkKey
    {
        get
        {
            if (!ms_pttKeyLoaded)
            {
                // Set before reading so the PlayerPrefs lookup happens once per run; a later
                // SetPushToTalkKey overwrites the cache without a reload.
                ms_pttKeyLoaded = true;
                ms_pttKey = (KeyCode)PlayerPrefs.GetInt(PrefPttKey, (int)DefaultPushToTalkKey);
            }
            return ms_pttKey;
        }
    }

    /// <summary>The key's in-game name, for settings and tutorial text.</summary>
    public static string PushToTalkKeyName { get { return PushToTalkKey.ToString(); } }

    /// <summary>Change push-to-talk. The new key is remembered for next time.
    /// Any in-progress burst is let go of first, so swapping keys mid-talk
    /// never leaves the server thinking the old key is still held.</summary>
    public static void SetPushToTalkKey(KeyCode kc)
    {
        // Marking it loaded stops the getter from later replacing the new key with the saved
        // value.
        ms_pttKeyLoaded = true;
        ms_pttKey = kc;
        PlayerPrefs.SetInt(PrefPttKey, (int)kc);
        // Releasing here matters because Tick compares against the new key, which is not held, and
        // would otherwise never send the release for the old one.
        if (ms_ptt)
        {
            ms_ptt = false; Send("ptt=0");
            SetTalking(Cached.localID, 0);
        }
        // A cap earned on the old key would otherwise block the first burst on the new one.
        ms_pttCapped = false;
    }

    public static bool Enabled { get { return ms_enabled; } }

    static bool ms_enabled;
    static bool ms_ptt;
    static float ms_lastPttSend;

    /// <summary>One burst of push-to-talk is held for no longer than this;
    /// after it the key has to be let go before the next burst.</summary>
    public const float MaxTalkSeconds = 30f;
    static float ms_pttStart;
    static bool ms_pttCapped;

    /// <summary>who is talking, and when we last heard it (timeout so a lost
    /// release packet cannot pin an avatar on forever)</summary>
    static readonly Dictionary<int, float> ms_talking = new Dictionary<int, float>();

    /// <summary>who is SPEAKING right now (VAD), by PC id - separate from
    /// ms_talking, which is "is the mic open" regardless of silence</summary>
    static readonly Dictionary<int, bool> ms_speakingState = new Dictionary<int, bool>();

    static string[] ms_micNames = new string[0];
    static string[] ms_outNames = new string[0];
    static int ms_micIndex = -1, ms_outIndex = -1;

    /// <summary>
    /// The handshake, once the server has said the game socket is up: our
    /// per-session token (as the server sent it - opaque, we never look
    /// inside) and the UDP port. The server's enabled flag is the master
    /// switch; off server-side there is nothing here to use.
    /// </summary>
    public static void ApplyServerInfo(int enabled, int port, int[] token)
    {
        // Every later entry point checks this flag, so a disabled server leaves push-to-talk, talk
        // marks and device calls inert.
        ms_enabled = enabled != 0;
        if (!ms_enabled)
        {
            Logger.Log("[Voice] disabled by the server");
            return;
        }
        // Four ints are read below; fewer would index past the array, so the session is refused
        // instead.
        if (token == null || token.Length < 4)
        {
            Logger.LogError("[Voice] server sent a malformed token");
            ms_enabled = false;
            return;
        }
        // each int as its four little-endian bytes, two hex digits apiece
        StringBuilder tok = new StringBuilder(32);
        // Four ints of four bytes at two hex digits each give a 32-character token; an int of 1
        // becomes "01000000" on a little-endian machine.
        for (int i = 0; i < 4; i++)
        {
            byte[] le = System.BitConverter.GetBytes(token[i]);
            for (int j = 0; j < 4; j++)
                tok.Append(le[j].ToString("x2"));
        }
        ms_sessionMsg = "token=" + tok.ToString()
                      + "|port=" + port.ToString();
        // The handshake is queued before micon, devices and volume, and the outbox is first-in
        // first-out, so the bridge sees the session first.
        Send(ms_sessionMsg);
        // the local player's own choice rides with the handshake
        Send("micon=" + (cnOption.soundOption.bVoiceChat ? "1" : "0"));
        Logger.Log("[Voice] connected (UDP " + port.ToString() + "), mic "
                   + (cnOption.soundOption.bVoiceChat ? "on" : "off / listen-only"));
        ApplySavedDevices();
        ApplyPlaybackVolume();
    }

    // the handshake sent to the bridge; null until the server has given one
    static string ms_sessionMsg;

    /// <summary>
    /// The player's voice-chat volume, in the range the bridge accepts
    /// (0..100). Sent right after the handshake and again whenever it is
    /// called.
    /// </summary>
    public static void ApplyPlaybackVolume()
    {
        int level;
        // A volume of 0.5 becomes 50. Any failure reading the option falls back to full volume,
        // not silence.
        try { level = Mathf.RoundToInt(cnOption.soundOption.GetVoiceChatVolume() * 100f); }
        catch (Exception) { level = 100; }
        // Clamped because the option may return values outside 0..1.
        if (level < 0)   level = 0;
        if (level > 100) level = 100;
        Send("vol=" + level.ToString());
    }

    /// <summary>
    /// The in-game voice-chat option. Off does not disconnect: listening
    /// stays on, only the microphone goes.
    /// </summary>
    public static void SetVoiceEnabled(bool on)
    {
        // Without a handshake the bridge has no session, so nothing is queued for it.
        if (!ms_enabled || ms_sessionMsg == null) return;
        if (on)
        {
            // twice, in case the first does not get through; the bridge
            // takes a repeat as a no-op
            Send("micon=1");
            Send("micon=1");
            ApplySavedDevices();
            Logger.Log("[Voice] microphone on");
        }
        else
        {
            // The open burst is released before the mic goes, so no one is left marked as talking.
            if (ms_ptt) { ms_ptt = false; Send("ptt=0");
                          SetTalking(Cached.localID, 0); }
            ms_pttCapped = false;
            Send("micon=0");
            Send("micon=0");
            // The bridge will not report speech once the mic is off, so the flag is cleared here
            // rather than waiting for it.
            ms_selfSpeaking = false;
            Logger.Log("[Voice] microphone off (still hearing others)");
        }
    }

    public static void Tick()
    {
        // One queued message goes out per call whatever the mic state, so listen-only clients
        // still drain handshake and device traffic.
        PumpOutbox();

        // the player's setting says off: nothing to capture
        if (!ms_enabled || !cnOption.soundOption.bVoiceChat) return;

        // push-to-talk does not count while a chat line or any other input
        // field has the keyboard
        bool typing = PriteLioChat.IsInputEnabled() || Cached.AnyInputActive;
        // Typing counts as not held, so a key pressed while a field has focus also ends a burst in
        // progress.
        bool held = UnityEngine.Input.GetKey(PushToTalkKey) && !typing;
        // Checked only while a burst is open, so a burst 30 s old is forced closed on the next
        // frame below.
        if (held && ms_ptt && Time.time - ms_pttStart >= MaxTalkSeconds)
            ms_pttCapped = true;
        if (ms_pttCapped)
        {
            // the cap holds for one burst: letting go ends it, and the burst
            // after takes the key again
            if (!UnityEngine.Input.GetKey(PushToTalkKey)) ms_pttCapped = false;
            held = false;
        }
        if (held != ms_ptt)
        {
            ms_ptt = held;
            // Restarts the heartbeat clock so no repeat follows the edge message straight away.
            ms_lastPttSend = Time.time;
            if (held) ms_pttStart = Time.time;
            Send(held ? "ptt=1" : "ptt=0");
            // our own mark
            SetTalking(Cached.localID, held ? 1 : 0);
        }
        else if (ms_ptt && ms_outbox.Count == 0
                 && Time.time - ms_lastPttSend > 0.2f)
        {
            // loss insurance on an otherwise idle line: one cheap heartbeat
            // every 200 ms while the key is down
            ms_lastPttSend = Time.time;
            Send("ptt=1");
        }

        // timeouts: a talk mark not refreshed for 3 s is dropped, so a lost
        // "stopped talking" packet cannot leave it up
        if (ms_talking.Count > 0)
        {
            // Built only when needed, so idle frames allocate nothing; removal waits until the
            // loop ends because a Dictionary cannot change while it is enumerated.
            List<int> stale = null;
            foreach (KeyValuePair<int, float> kv in ms_talking)
                // never time the local player out of their own mark
                if (Time.time - kv.Value > 3.0f && kv.Key != Cached.localID)
                {
                    if (stale == null) stale = new List<int>();
                    stale.Add(kv.Key);
                }
            if (stale != null)
                foreach (int id in stale) ms_talking.Remove(id);
        }
    }

    public static void SetTalking(int pcId, int state)
    {
        // Id 0 stands for no player; IsTalking rejects it too.
        if (pcId == 0) return;
        // 0 or less: not talking; 1: mic open; 2 and up: speech heard too
        if (state <= 0)
        {
            ms_talking.Remove(pcId);
            ms_speakingState.Remove(pcId);
        }
        else
        {
            // The timestamp is what the 3 s timeout in Tick measures against; every refresh pushes
            // it back.
            ms_talking[pcId] = Time.time;
            ms_speakingState[pcId] = (state >= 2);
        }
    }

    /// <summary>The local player's own speaking state, straight from the
    /// bridge's voice activity detection. IsTalking still covers "the mic is
    /// on"; this is the narrower "is speech actually going out right now".
    /// Also counts the messages for the debug overlay: if it stays 0 while
    /// talking, the bridge is not reporting speech.</summary>
    public static int ms_selfSpeakMsgs;
    static bool ms_selfSpeaking;
    public static void SetSelfSpeaking(bool speaking)
    {
        ms_selfSpeaking = speaking;
        ms_selfSpeakMsgs++;
    }

    /// <summary>the avatar floats a microphone when this is true</summary>
    public static bool IsTalking(int pcId)
    {
        // Marks received before the server enabled voice, or after it disabled it, are ignored
        // here.
        if (!ms_enabled || pcId == 0 || ms_talking.Count == 0) return false;
        return ms_talking.ContainsKey(pcId);
    }

    /// <summary>whether speech from this player is being heard right now;
    /// for the local player this is the bridge's own report, not the mic
    /// flag.</summary>
    public static bool IsSpeaking(int pcId)
    {
        // The local player is answered from the bridge report, never from ms_speakingState.
        if (pcId == Cached.localID) return ms_selfSpeaking;
        bool s; return ms_speakingState.TryGetValue(pcId, out s) && s;
    }

    // ---------------------------------------------------------------- devices

    public static string[] MicNames { get { return ms_micNames; } }
    public static string[] OutNames { get { return ms_outNames; } }
    public static int MicIndex { get { return ms_micIndex; } }
    public static int OutIndex { get { return ms_outIndex; } }

    /// <summary>ask the bridge to re-enumerate - cheap, so the menu runs on it</summary>
    public static void RequestDeviceList() { Send("devices=1"); }

    /// <summary>"mics||outs" sent by the bridge, names separated by '|'</summary>
    public static void SetDeviceList(string payload)
    {
        if (payload == null) return;
        // "a|b||c" gives mics a, b and out c; with no "||" everything counts as microphones and
        // the output list is empty.
        int split = payload.IndexOf("||");
        string mics = (split >= 0) ? payload.Substring(0, split) : payload;
        string outs = (split >= 0) ? payload.Substring(split + 2) : "";
        // An empty part gives an empty list rather than one blank name from Split.
        ms_micNames = mics.Length > 0 ? mics.Split('|') : new string[0];
        ms_outNames = outs.Length > 0 ? outs.Split('|') : new string[0];
        // Indices are recomputed from saved names on every list, because device order can change
        // between enumerations.
        ms_micIndex = IndexOfSaved(ms_micNames, PrefMic);
        ms_outIndex = IndexOfSaved(ms_outNames, PrefOut);

        // Saved devices are pushed only once, on the list that answers ApplySavedDevices, not on
        // every menu refresh.
        if (ms_applySaved)
        {
            ms_applySaved = false;
            if (ms_micIndex >= 0) Send("mic=" + ms_micIndex.ToString());
            if (ms_outIndex >= 0) Send("out=" + ms_outIndex.ToString());
        }
    }

    static int IndexOfSaved(string[] names, string pref)
    {
        string want = PlayerPrefs.GetString(pref, "");
        // No saved name means the default device, shown as -1.
        if (want.Length == 0) return -1;
        for (int i = 0; i < names.Length; i++)
        {
            if (names[i] == want) return i;
        }
        return -1; // saved choice is not plugged in -> default device
    }

    public static void SelectMic(int index)
    {
        ms_micIndex = index;
        // An out-of-range index clears the saved name, but the index is still sent to the bridge
        // as is.
        PlayerPrefs.SetString(PrefMic, (index >= 0 && index < ms_micNames.Length) ? ms_micNames[index] : "");
        Send("mic=" + index.ToString());
    }

    public static void SelectOut(int index)
    {
        ms_outIndex = index;
        PlayerPrefs.SetString(PrefOut, (index >= 0 && index < ms_outNames.Length) ? ms_outNames[index] : "");
        Send("out=" + index.ToString());
    }

    const string PrefMic = "voice_mic_name";
    const string PrefOut = "voice_out_name";

    /// <summary>after a (re)connect, put the saved devices back</summary>
    public static void ApplySavedDevices()
    {
        string m = PlayerPrefs.GetString(PrefMic, "");
        string o = PlayerPrefs.GetString(PrefOut, "");
        // With nothing saved there is no need to wait for a device list.
        if (m.Length == 0 && o.Length == 0) return;
        ms_applySaved = true;
        RequestDeviceList();
    }
    static bool ms_applySaved;

    public static bool DebugOverlay;
    static readonly List<int> ms_dbgAvatars = new List<int>();

    /// <summary>the local settings flag, read fault-tolerantly</summary>
    public static bool BubbleOptionOn()
    {
        // Any failure reading the option defaults the bubble to on.
        try { return cnOption.displayOption.bMicBubble; }
        catch (Exception) { return true; /* option class missing: bubble on */ }
    }

    /// <summary>notes an avatar that drew its bubble, for the overlay</summary>
    public static void DebugNoteAvatar(int id)
    {
        if (!DebugOverlay || id == 0) return;
        // Duplicate ids are skipped; the list is emptied after each overlay draw, so it holds only
        // the avatars since the last one.
        if (!ms_dbgAvatars.Contains(id)) ms_dbgAvatars.Add(id);
    }

    /// <summary>the F11 overlay box: what every gate thinks right now, so a
    /// talk mark with no bubble has a visible reason</summary>
    public static void DrawDebug()
    {
        string talking = "";
        foreach (KeyValuePair<int, float> kv in ms_talking) talking += kv.Key.ToString() + " ";
        string avatars = "";
        for (int i = 0; i < ms_dbgAvatars.Count; i++) avatars += ms_dbgAvatars[i].ToString() + " ";

        string art;
        if (!ms_bubbleTried) art = "not loaded yet";
        else if (ms_bubble != null && ms_bubble[0] != null) art = "png ok";
        else art = "png MISSING (box fallback)";

        string text =
            "VOICE DEBUG (F11)\n" +
            "server enabled: " + ms_enabled + "\n" +
            "player setting: " + cnOption.soundOption.bVoiceChat + "\n" +
            "bubble option:  " + BubbleOptionOn() + "\n" +
            "ptt down:       " + ms_ptt + "\n" +
            "  key held:     " + Input.GetKey(PushToTalkKey) + "\n" +
            "  chat input:   " + PriteLioChat.IsInputEnabled() + "\n" +
            "  any input:    " + Cached.AnyInputActive + "\n" +
            "  kbdControl:   " + GUIUtility.keyboardControl + " (informational)\n" +
            "my id:          " + Cached.localID + "\n" +
            "talking ids:    " + (talking.Length > 0 ? talking : "(none)") + "\n" +
            "avatars drawn:  " + (avatars.Length > 0 ? avatars : "(none)") + "\n" +
            "bubble art:     " + art + "\n" +
            "self speaking:  " + ms_selfSpeaking + "  (VAD msgs: " + ms_selfSpeakMsgs + ")\n" +
            "queued msgs:    " + ms_outbox.Count + "\n" +
            "mic devices:    " + ms_micNames.Length + "\n" +
            "out devices:    " + ms_outNames.Length + "\n" +
            "  (VAD msgs 0 -> old ffrunner or bridge dead)";
        GUI.depth = 0;
        GUI.color = Color.white;
        GUI.Box(new Rect(10f, 100f, 330f, 340f), text);
        // Cleared here so the next overlay lists only avatars that drew in between.
        ms_dbgAvatars.Clear();
    }

    // ------------------------------------------------------------ little icon

    static Texture2D[] ms_bubble;
    static bool ms_bubbleTried;

    // The mic-over-avatar icon: three frames, loaded once. The animation
    // advances with time rather than with the frame count, so it runs at the
    // same rate however many fps the scene manages.
    const float FRAME_SECS = 0.35f;
    public static Texture2D CurrentBubble(bool pulse)
    {
        if (!ms_bubbleTried)
        {
            // Set before loading so a missing file is logged once, not every frame.
            ms_bubbleTried = true;
            ms_bubble = new Texture2D[3];
            for (int i = 0; i < 3; i++)
            {
                ms_bubble[i] = AssetLoader.LoadCustom(
                    "FFRGui/Common/bubble_mic_" + (i + 1).ToString() + ".png",
                    typeof(Texture2D), true, true) as Texture2D;
                if (ms_bubble[i] == null)
                    Logger.LogError("[Voice] missing bubble_mic_"
                        + (i + 1).ToString() + ".png");
            }
        }
        // The pulse argument is not used here; this always returns the first frame.
        if (ms_bubble == null) return null;
        return ms_bubble[0];
    }

    /// <summary>Time-driven frames for the microphone icon: a is the current
    /// frame, b the next, and blend how far b is faded in over a, so the
    /// transitions cross-fade instead of snapping.</summary>
    public static void GetPulseFrames(bool pulse, out Texture2D a, out Texture2D b,
                                      out float blend)
    {
        a = null; b = null; blend = 0f;
        CurrentBubble(false);           // loads the three frames once
        if (ms_bubble == null) return;
        if (!pulse) { a = ms_bubble[0]; return; }
        // With 0.35 s frames, Time.time 1.0 gives t 2.857: frame 2 fading into frame 0 at about
        // 0.86.
        float t = Time.time / FRAME_SECS;
        int i = ((int)t) % 3;
        int next = (i + 1) % 3;
        a = ms_bubble[i];
        b = ms_bubble[next];
        blend = t - Mathf.Floor(t);
    }

    // ---------------------------------------------------------------- plumbing

    // messages to the bridge queue up and go out one per frame
    static readonly Queue<string> ms_outbox = new Queue<string>();

    static void Send(string msg)
    {
        // Nothing is sent immediately; at one message per frame, several Sends in a row take that
        // many frames to arrive.
        ms_outbox.Enqueue(msg);
    }

    static void PumpOutbox()
    {
        if (ms_outbox.Count == 0) return;
        string m = ms_outbox.Dequeue();
        try
        {
            // A throw loses only this message; the rest of the queue still goes out on later
            // frames.
            Application.ExternalCall("recv_save_overlay", "__VOICE__", m, "");
        }
        catch (Exception e)
        {
            Logger.LogError("[Voice] bridge send failed: " + e);
        }
    }
}
