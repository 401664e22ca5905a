// Tests of the engine stand-in's frame loop rules that the jobs rest on, and the Screenshot job under the loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EngineTests : IDisposable
{
    /// <summary>
    /// Resetting on both sides keeps the engine's static world from leaking between tests.
    /// </summary>
    public EngineTests() { Engine.Reset(); }
    public void Dispose() { Engine.Reset(); }

    /// <summary>
    /// The first run's two presses write 0001 and 0002; after a reset, the next run numbers its
    /// shot 0003 from the files already there.
    /// </summary>
    [Fact]
    public void ScreenshotKeyWritesNumberedBlankPngsAndANewRunGoesOnFromTheLast()
    {
        string old = Directory.GetCurrentDirectory();
        string dir = Path.Combine(Path.GetTempPath(), "shots" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            // A fresh temp folder is made current, as the shots are written below the current
            // directory.
            Directory.SetCurrentDirectory(dir);
            RunScreenshot("key y\nkey y\n");
            Engine.Reset();
            RunScreenshot("key y\n");
            string day = Path.Combine(dir, "Screenshots", DateTime.Now.ToString("yyyy-MM-dd"));
            // Sorted ordinally because GetFiles gives no set order.
            Assert.Equal(new[] { "Screenshot_0001.png", "Screenshot_0002.png", "Screenshot_0003.png" },
                Directory.GetFiles(day).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            byte[] png = File.ReadAllBytes(Path.Combine(day, "Screenshot_0003.png"));
            // 0x89 is the PNG signature's first byte; width and height are big-endian 4-byte IHDR
            // values at offsets 16 and 20, so 32 and 16 sit in bytes 19 and 23.
            Assert.Equal(0x89, png[0]);
            Assert.Equal(32, png[19]); // IHDR width
            Assert.Equal(16, png[23]); // IHDR height
        }
        finally
        {
            // The old directory is made current again before the temp folder is deleted.
            Directory.SetCurrentDirectory(old);
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// Plays the input lines on a scene holding the Screenshot script, with a 32 by 16 shot, and
    /// discards the output.
    /// </summary>
    private static void RunScreenshot(string input)
    {
        GameObject camera = Program.ScriptScene("Screenshot");
        Screenshot shot = camera.GetComponent<Screenshot>();
        shot.shotWidth = 32;
        shot.shotHeight = 16;
        Program.Run(new StringReader(input), TextWriter.Null);
    }

    /// <summary>
    /// Logs engine messages into the static Calls list, which all tests share, so each test clears
    /// it before reading; other, items and table are copy targets for the Instantiate test.
    /// </summary>
    public class Recorder : MonoBehaviour
    {
        public static List<string> Calls = new List<string>();
        public GameObject other;
        public List<int> items = new List<int>();
        private Dictionary<string, int> table = new Dictionary<string, int> { { "a", 1 } };
        public Dictionary<string, int> Table { get { return table; } }
        void Awake() { Calls.Add("Awake"); }
        void OnEnable() { Calls.Add("OnEnable"); }
        void Start() { Calls.Add("Start"); }
        void Update() { Calls.Add("Update"); }
        void OnDestroy() { Calls.Add("OnDestroy"); }
        void OnLevelWasLoaded(int level) { Calls.Add("Loaded " + level); }
        public IEnumerator Wait(float seconds) { yield return new WaitForSeconds(seconds); Calls.Add("Waited at " + Time.frameCount); }
    }

    /// <summary>
    /// Start waits for the first frame and runs before that frame's Update.
    /// </summary>
    [Fact]
    public void AwakeComesAtAddComponentAndStartBeforeTheFirstUpdate()
    {
        Recorder.Calls.Clear();
        new GameObject("r").AddComponent<Recorder>();
        Assert.Equal(new[] { "Awake", "OnEnable" }, Recorder.Calls);
        Engine.RunFrames(2);
        Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "Update" }, Recorder.Calls);
    }

    /// <summary>
    /// The coroutine, started after frame 1, must resume at frame 6, once 0.1 s of game time has
    /// passed; ten frames leave room for it.
    /// </summary>
    [Fact]
    public void WaitForSecondsResumesOnGameTime()
    {
        Recorder r = new GameObject("r").AddComponent<Recorder>();
        Engine.RunFrames(1);
        Recorder.Calls.Clear();
        r.StartCoroutine(r.Wait(0.1f));
        Engine.RunFrames(10);
        Assert.Contains("Waited at 6", Recorder.Calls);
    }

    [Fact]
    public void DestroyTakesEffectAtTheEndOfTheFrame()
    {
        GameObject go = new GameObject("d");
        go.AddComponent<Recorder>();
        Recorder.Calls.Clear();
        UnityEngine.Object.Destroy(go);
        // A destroyed object still compares unequal to null until the frame ends.
        Assert.True(go != null);
        Engine.RunFrames(1);
        Assert.True(go == null);
        Assert.Null(GameObject.Find("d"));
        Assert.Equal("OnDestroy", Recorder.Calls[Recorder.Calls.Count - 1]);
    }

    [Fact]
    public void LoadLevelDestroysTheSceneButKeepsDontDestroyOnLoadObjects()
    {
        GameObject kept = new GameObject("kept");
        kept.AddComponent<Recorder>();
        GameObject.DontDestroyOnLoad(kept);
        GameObject gone = new GameObject("gone");
        Recorder.Calls.Clear();
        // The load happens during the next frame, not at the call.
        Application.LoadLevel(3);
        Engine.RunFrames(1);
        Assert.True(gone == null);
        Assert.True(kept != null);
        Assert.Equal(3, Application.loadedLevel);
        Assert.Contains("Loaded 3", Recorder.Calls);
    }

    [Fact]
    public void InstantiateOfATemplateUnderAnInactiveParentWakesACloneWithItsChildren()
    {
        GameObject holder = new GameObject("templates");
        holder.SetActive(false);
        GameObject template = new GameObject("t");
        template.transform.parent = holder.transform;
        GameObject child = new GameObject("c");
        child.transform.parent = template.transform;
        Recorder.Calls.Clear();
        template.AddComponent<Recorder>().other = child;
        // The inactive parent keeps Awake from running on the template.
        Assert.Empty(Recorder.Calls);
        GameObject clone = (GameObject)UnityEngine.Object.Instantiate(template);
        Assert.Equal("t(Clone)", clone.name);
        Assert.Equal(new[] { "Awake", "OnEnable" }, Recorder.Calls);
        Recorder copy = clone.GetComponent<Recorder>();
        // The clone's reference to the template's child points at the clone's own child, its list
        // is a new one, and the private dictionary keeps its entry.
        Assert.Same(clone.transform.Find("c").gameObject, copy.other);
        Assert.NotSame(template.GetComponent<Recorder>().items, copy.items);
        Assert.Equal(1, copy.Table["a"]);
        // Find skips the inactive template, and the clone is named t(Clone).
        Assert.Null(GameObject.Find("t"));
    }
}
