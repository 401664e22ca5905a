/*
 * Plays a frame animation spread over one or more sprite-sheet textures, drawn with
 * Graphics.DrawTexture. Init loads the sheets and sizes drawRect to one frame, Play and Stop set
 * the position, Update advances it on a fixed-rate timer, and Render cuts the current frame out of
 * its sheet by UV. A frame index of -1 means nothing to show and renders a blank texture.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteSheetPlayer : CnBehaviour
{
    List<SheetInfo> sheets = new List<SheetInfo>();
    public float fps = 24f;
    bool isLooping = true;
    public Rect drawRect;

    int currentSheet;
    int currentFrame;
    float frameTimer;
    bool isPlaying;
    public bool pauseAtLastFrame = false;


    public void SetFps(int nFps)
    {
        fps = nFps;
    }

    public void SetRect(Rect dRect)
    {
        drawRect = dRect;
    }

    /// <summary>
    /// Loads sheets named &lt;sheetPath&gt;/&lt;last path segment&gt;_&lt;i&gt;.png for i from 1 to
    /// sheetCount; e.g. "fx/boom" with 3 sheets loads fx/boom/boom_1.png through boom_3.png. All
    /// sheets share the same columns and totalFrames.
    /// </summary>
    public void Init(string sheetPath, int sheetCount, int columns, int totalFrames)
    {
        float heap = Cached.GetMemoryHeap();
        string[] splitPath = sheetPath.Split('/');
        string realPath = splitPath[splitPath.Length - 1];
        // When Cached.GetMemoryHeap reports 340 or more (logged as MB), only the last sheet is
        // loaded and the player is parked on its final frame without playing; pauseAtLastFrame
        // keeps it there if Play is called later.
        if (heap >= 340)
        {
            Logger.LogWarning(string.Format("INIT LIMITED: Mem Heap high ({0} MB). Loading only last spritesheet.", heap));
            int i = sheetCount;
            SheetInfo info = new SheetInfo();
            info.columns = columns;
            info.totalFrames = totalFrames;
            info.spriteSheet = (AssetLoader.LoadCustom(sheetPath + "/" + realPath + "_" + i + ".png", typeof(Texture2D), false, true) as Texture2D);

            if (info.spriteSheet != null)
            {
                sheets.Clear();
                sheets.Add(info);
                currentSheet = 0;
                currentFrame = info.totalFrames - 1;
                pauseAtLastFrame = true;
                isPlaying = false;

                int rows = Mathf.CeilToInt((float)info.totalFrames / info.columns);
                float w = (float)info.spriteSheet.width / info.columns;
                float h = (float)info.spriteSheet.height / rows;
                drawRect = new Rect(0f, 0f, w, h);
            }
            else
            {
                Logger.LogWarning(string.Format("Failed to load fallback spritesheet: {0}/{1}_{2}.png", sheetPath, realPath, i));
            }
            return;
        }
        // Unlike the limited path, this loop appends to sheets without clearing it first.
        for (int i = 1; i <= sheetCount; i++)
        {
            SheetInfo info = new SheetInfo();
            info.columns = columns;
            info.totalFrames = totalFrames;

            info.spriteSheet = (AssetLoader.LoadCustom(sheetPath + "/" + realPath + "_" + i + ".png", typeof(Texture2D), false, true) as Texture2D);
            // Sheets that fail to load are still added; Render skips them, and the sizing below
            // skips a first one that failed.
            sheets.Add(info);
        }

        // drawRect is sized to one frame only while it is still all zero, so a rect set earlier by
        // SetRect wins. Example: a 1024×512 sheet with 8 columns and 30 frames has ceil(30/8) = 4
        // rows, so each frame is 128×128.
        if (sheets.Count > 0 && sheets[0].spriteSheet != null && drawRect.width == 0f && drawRect.height == 0f)
        {
            SheetInfo first = sheets[0];
            int rows = Mathf.CeilToInt((float)first.totalFrames / first.columns);
            float w = (float)first.spriteSheet.width / first.columns;
            float h = (float)first.spriteSheet.height / rows;
            drawRect = new Rect(0f, 0f, w, h);
        }
    }

    public override void Update()
    {
        // Accumulates time and advances one frame per elapsed frame period, several if a frame ran
        // slow: at 24 fps, a 0.1 s frame advances twice and carries about 0.0167 s over.
        if (isPlaying && fps > 0f)
        {
            frameTimer += Time.deltaTime;
            float frameTime = 1f / fps;

            while (frameTimer >= frameTime)
            {
                frameTimer -= frameTime;
                AdvanceFrame();
            }
        }
    }

    /// <summary>
    /// Steps to the next frame, rolling into the next sheet at the end of the current one. Past the
    /// last sheet it holds the final frame if pauseAtLastFrame is set, wraps to sheet 0 when
    /// looping, or otherwise calls Stop, which resets to sheet 0 and frame -1.
    /// </summary>
    void AdvanceFrame()
    {
        SheetInfo sheet = sheets[currentSheet];
        currentFrame++;

        if (currentFrame >= sheet.totalFrames)
        {
            currentFrame = 0;
            currentSheet++;

            if (currentSheet >= sheets.Count)
            {
                if (pauseAtLastFrame)
                {
                    currentSheet = sheets.Count - 1;
                    currentFrame = sheets[currentSheet].totalFrames - 1;
                    isPlaying = false;
                    return;
                }
                if (isLooping)
                {
                    currentSheet = 0;
                }
                else
                {
                    currentSheet = sheets.Count - 1;
                    currentFrame = sheets[currentSheet].totalFrames - 1;
                    Stop();
                }
            }
        }
    }

    public void Render(Rect customRect = default(Rect))
    {
        if (sheets.Count == 0)
        {
            return;
        }

        SheetInfo sheet = sheets[currentSheet];
        if (!sheet.spriteSheet)
        {
            return;
        }

        // Frame -1, set by Play and Stop, draws AssetLoader.NullTexture with an empty UV rect
        // instead of a frame.
        if (currentFrame < 0)
        {
            Graphics.DrawTexture(
                customRect == default(Rect) ? drawRect : customRect,
                AssetLoader.NullTexture(),
                new Rect(0, 0, 0, 0),
                0, 0, 0, 0
            );
            return;
        }

        int texWidth = sheet.spriteSheet.width;
        int texHeight = sheet.spriteSheet.height;

        // Rows are totalFrames / columns rounded up, the same value as Init's CeilToInt.
        int rows = sheet.totalFrames / sheet.columns;
        if (sheet.totalFrames % sheet.columns != 0)
        {
            rows++;
        }

        int frameWidth = texWidth / sheet.columns;
        int frameHeight = texHeight / rows;

        int col = currentFrame % sheet.columns;
        int row = currentFrame / sheet.columns;

        // The UV origin is bottom-left while rows count from the top, hence v = 1 −
        // (row+1)·frameHeight/texHeight. Example: 1024×512, 8 columns, 4 rows, frame 10 gives col
        // 2, row 1, 128×128 frames and uv = (0.25, 0.5, 0.125, 0.25).
        float u = (float)(col * frameWidth) / texWidth;
        float v = 1f - (float)((row + 1) * frameHeight) / texHeight;

        float uwidth = (float)frameWidth / texWidth;
        float vheight = (float)frameHeight / texHeight;

        Rect uv = new Rect(u, v, uwidth, vheight);

        // A customRect equal to the all-zero default falls back to drawRect.
        Graphics.DrawTexture(
            customRect == default(Rect) ? drawRect : customRect,
            sheet.spriteSheet,
            uv,
            0, 0, 0, 0
        );
    }

    /// <summary>
    /// Drops the texture references and resets all playback state, including isLooping back to
    /// true, then calls CnComponentManager.RemoveCnComponent for this player's GameObject.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < sheets.Count; i++)
        {
            if (sheets[i].spriteSheet != null)
            {
                sheets[i].spriteSheet = null;
            }
        }
        sheets.Clear();

        currentSheet = 0;
        currentFrame = 0;
        frameTimer = 0f;
        isPlaying = false;
        isLooping = true;
        pauseAtLastFrame = false;

        CnComponentManager.RemoveCnComponent<SpriteSheetPlayer>(GameObject);
    }

    /// <summary>
    /// A non-looping Play restarts at frame -1, so the first AdvanceFrame lands on frame 0;
    /// Play(true) resumes from the current position.
    /// </summary>
    public void Play(bool loop = false)
    {
        isLooping = loop;
        isPlaying = true;
        if (!loop)
        {
            currentSheet = 0;
            currentFrame = -1;
            frameTimer = 0f;
        }
    }

    public void Stop()
    {
        isPlaying = false;
        currentSheet = 0;
        currentFrame = -1;
    }
}
