/*
 * Builds IMGUI transform matrices that scale the UI around a screen anchor, with the screen size
 * clamped to no less than a 1020×638 reference. ApplyUIScale derives the scale from the uiSize
 * display option, or uses 1 below the reference size, while ToggleOverrideScale pins the scale
 * instead. On each Update while the UI is scaled up, the background textures of every GUISkin
 * style are switched to point filtering. Their original filter modes are recorded so they can be
 * restored when scaling ends. The remaining helpers convert points, rects and mouse positions
 * between scaled and unscaled GUI coordinates.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalUIScaler : CnBehaviour
{
    public enum GUIAnchor { Center, Left, Right, Top, Bottom, TopCenter, TopLeft, TopRight, BottomCenter, BottomLeft, BottomRight }

    /// <summary>
    /// The base that SetScaleFactor multiplies. Nothing in this class changes it from 1.
    /// </summary>
    private float baseCustomScaleFactor = 1f;

    public float customScaleFactor = 1f;
    /// <summary>
    /// Minimum layout size. UpdateScreenSize never lets screenWidth or screenHeight drop below
    /// these values, and below them ApplyUIScale and the sharpness sweep treat the UI as unscaled.
    /// </summary>
    public float referenceWidth = 1020f;
    public float referenceHeight = 638f;
    /// <summary>
    /// Overwritten with clamped values by UpdateScreenSize. GetAnchoredPivot and GetScaledRect read
    /// whatever was stored last.
    /// </summary>
    public float screenWidth = Screen.width;
    public float screenHeight = Screen.height;

    /// <summary>
    /// When true, ApplyUIScale keeps the factor set by ToggleOverrideScale, and the sharpness sweep
    /// stays off.
    /// </summary>
    public bool overrideCustomScale = false;

    // ── Sharp-scaling state ──────────────────────────────────────────────
    // When enabled, all UI textures are forced to FilterMode.Point (pixel-perfect, no blur).
    private int sharpScanFrame = -1000;

    // Keyed by texture → original filter mode so we can restore it
    private readonly Dictionary<Texture2D, FilterMode> originalFilter = new Dictionary<Texture2D, FilterMode>();
    // GUISkin instance IDs already processed this session
    private readonly Dictionary<int, bool> processedSkins = new Dictionary<int, bool>();
    /// <summary>
    /// Set once a sweep has run. It gates the 90-frame wait and tells UpdateUISharpness that
    /// filters need restoring when sharp mode turns off.
    /// </summary>
    private bool sharpModeApplied = false;
    // ────────────────────────────────────────────────────────────────────

    public Vector2 GetAnchoredPivot(GUIAnchor guiAnchor)
    {
        // GUI coordinates put y = 0 at the top, so Top anchors use y 0 and Bottom anchors use
        // screenHeight. Left and Right keep y at 0, and Top and Bottom have no case, so they give
        // (0, 0).
        Vector2 pivot = new Vector2(0f, 0f);

        switch (guiAnchor)
        {
            case GUIAnchor.Center:
                pivot.x = screenWidth * 0.5f;
                pivot.y = screenHeight * 0.5f;
                break;
            case GUIAnchor.Left:
                pivot.x = 0;
                break;
            case GUIAnchor.Right:
                pivot.x = screenWidth;
                break;
            case GUIAnchor.TopLeft:
                pivot.x = 0;
                pivot.y = 0;
                break;
            case GUIAnchor.TopRight:
                pivot.x = screenWidth;
                pivot.y = 0;
                break;
            case GUIAnchor.TopCenter:
                pivot.x = screenWidth * 0.5f;
                pivot.y = 0;
                break;
            case GUIAnchor.BottomLeft:
                pivot.x = 0;
                pivot.y = screenHeight;
                break;
            case GUIAnchor.BottomRight:
                pivot.x = screenWidth;
                pivot.y = screenHeight;
                break;
            case GUIAnchor.BottomCenter:
                pivot.x = screenWidth * 0.5f;
                pivot.y = screenHeight;
                break;
        }

        return pivot;
    }

    /// <summary>
    /// Each uiSize step adds 4% to the base. Example: uiSize 1 gives 1.0, 6 gives 1.2 and 26 gives
    /// 2.0, while 0 gives 0.96.
    /// </summary>
    public void SetScaleFactor(int sizeVal)
    {
        customScaleFactor = baseCustomScaleFactor * (1f + (sizeVal - 1) / 25f);
    }

    /// <summary>
    /// Clamps each axis on its own, so an 800×900 window gives 1020×900.
    /// </summary>
    private void UpdateScreenSize()
    {
        screenWidth = Screen.width < referenceWidth ? referenceWidth : Screen.width;
        screenHeight = Screen.height < referenceHeight ? referenceHeight : Screen.height;
    }

    /// <summary>
    /// Takes the smaller axis ratio so the reference layout fits both ways. Example: 1920×1080
    /// gives ratios of 1.882 and 1.693, so the result is 1.693 times customScaleFactor.
    /// </summary>
    public float GetScaleFactor()
    {
        UpdateScreenSize();
        float scaleX = screenWidth / referenceWidth;
        float scaleY = screenHeight / referenceHeight;
        float scalingFactor = Mathf.Min(scaleX, scaleY);
        return scalingFactor * customScaleFactor;
    }

    public void SetStaticUIScale(float scaleFactor = 1f)
    {
        // Wraps the scale in translations to and from (Screen.width, 0), so the top-right corner
        // stays fixed. Example: with width 1000 and scale 2, (900, 10) maps to (800, 20).
        GUI.matrix = Matrix4x4.TRS(new Vector3(Screen.width, 0, 0), Quaternion.identity, new Vector3(scaleFactor, scaleFactor, 1)) * Matrix4x4.TRS(-new Vector3(Screen.width, 0, 0), Quaternion.identity, Vector3.one);
    }

    /// <summary>
    /// The two translations cancel, so this sets GUI.matrix to identity whatever the anchor is.
    /// </summary>
    public void ResetUIScale(GUIAnchor guiAnchor = GUIAnchor.Center)
    {
        UpdateScreenSize();

        Vector2 pivot = GetAnchoredPivot(guiAnchor);
        GUI.matrix = Matrix4x4.TRS(new Vector3(pivot.x, pivot.y, 0), Quaternion.identity, Vector3.one) * Matrix4x4.TRS(-new Vector3(pivot.x, pivot.y, 0), Quaternion.identity, Vector3.one);
    }

    public void ApplyUIScale(GUIAnchor guiAnchor = GUIAnchor.Center)
    {
        UpdateScreenSize();

        if (!overrideCustomScale)
        {
            // Below reference size: use 1:1 UI (no scaling) so full content is usable.
            if (Screen.width < referenceWidth || Screen.height < referenceHeight)
            {
                customScaleFactor = 1f;
            }
            else
            {
                // Reads the current uiSize on each call, so a changed option takes effect on the
                // next draw.
                Cached.GlobalUIScaler.SetScaleFactor(cnOption.displayOption.uiSize);
            }
        }

        Vector2 pivot = GetAnchoredPivot(guiAnchor);
        // Scales about the anchor pivot, which makes the translation pivot × (1 − scale).
        Matrix4x4 m = Matrix4x4.TRS(new Vector3(pivot.x, pivot.y, 0), Quaternion.identity, new Vector3(customScaleFactor, customScaleFactor, 1)) * Matrix4x4.TRS(-new Vector3(pivot.x, pivot.y, 0), Quaternion.identity, Vector3.one);
        // Rounds the translation to whole pixels so that, with point filtering, texels land on the
        // pixel grid. Example: at 1366×768 with the Center anchor and scale 1.2, the translation
        // (−136.6, −76.8) becomes (−137, −77).
        m.m03 = Mathf.Round(m.m03);
        m.m13 = Mathf.Round(m.m13);
        GUI.matrix = m;
    }

    /// <summary>
    /// Runs the sharpness check every frame, and the 90-frame gate inside it keeps the skin sweep
    /// rare.
    /// </summary>
    public override void Update()
    {
        UpdateUISharpness();
    }

    /// <summary>
    /// Sweeps all GUISkin objects every 90 frames and forces/restores FilterMode.Point.
    /// Point (nearest-neighbor) with rounded screen coordinates gives pixel-perfect UI at integer scales.
    /// </summary>
    private void UpdateUISharpness()
    {
        // Sharp mode needs a window at least at the reference size, no override, loaded display
        // options and a uiSize above 1. These are the cases in which ApplyUIScale takes the scale
        // from uiSize and the result exceeds 1.
        bool sizeOk = Screen.width >= referenceWidth && Screen.height >= referenceHeight;
        bool wantSharp = !overrideCustomScale && cnOption.displayOption != null && cnOption.displayOption.uiSize > 1 && sizeOk;
        if (wantSharp)
        {
            // Avoid scanning every texture on every UI pass (severe slowdown).
            // Rescan at most every ~1.5s while enabled.
            if (sharpModeApplied && (Time.frameCount - sharpScanFrame) < 90)
                return;

            sharpScanFrame = Time.frameCount;
            ApplySkinFilter(FilterMode.Point);
            sharpModeApplied = true;
        }
        else
        {
            // RestoreFilters also clears both caches, so turning sharp mode on again sweeps every
            // skin anew. originalFilter.Count is checked as well, so recorded textures are
            // restored even when sharpModeApplied is false.
            if (sharpModeApplied || originalFilter.Count > 0)
            {
                RestoreFilters();
                sharpModeApplied = false;
            }
        }
    }

    /// <summary>
    /// Finds every GUISkin object, including inactive objects and assets, and processes each skin
    /// once until RestoreFilters clears processedSkins. Later sweeps therefore only touch skins
    /// that have appeared since.
    /// </summary>
    private void ApplySkinFilter(FilterMode mode)
    {
        UnityEngine.Object[] skins = GameObject.FindObjectsOfTypeAll(typeof(GUISkin));
        foreach (UnityEngine.Object o in skins)
        {
            GUISkin skin = o as GUISkin;
            if (skin == null)
                continue;
            int id = skin.GetInstanceID();
            if (processedSkins.ContainsKey(id))
                continue;
            processedSkins[id] = true;
            ProcessStyle(skin.box, mode);
            ProcessStyle(skin.button, mode);
            ProcessStyle(skin.toggle, mode);
            ProcessStyle(skin.label, mode);
            ProcessStyle(skin.textField, mode);
            ProcessStyle(skin.textArea, mode);
            ProcessStyle(skin.window, mode);
            ProcessStyle(skin.horizontalSlider, mode);
            ProcessStyle(skin.horizontalSliderThumb, mode);
            ProcessStyle(skin.verticalSlider, mode);
            ProcessStyle(skin.verticalSliderThumb, mode);
            ProcessStyle(skin.scrollView, mode);
            GUIStyle[] customStyles = skin.customStyles;
            if (customStyles != null)
            {
                for (int i = 0; i < customStyles.Length; i++)
                    ProcessStyle(customStyles[i], mode);
            }
        }
    }

    private void ProcessStyle(GUIStyle style, FilterMode mode)
    {
        if (style == null) return;
        ProcessState(style.normal, mode);
        ProcessState(style.hover, mode);
        ProcessState(style.active, mode);
        ProcessState(style.focused, mode);
        ProcessState(style.onNormal, mode);
        ProcessState(style.onHover, mode);
        ProcessState(style.onActive, mode);
        ProcessState(style.onFocused, mode);
    }

    /// <summary>
    /// Records a texture's filter mode only the first time it is seen, so a later sweep never
    /// stores Point as the original mode. A texture shared by several styles is recorded once.
    /// </summary>
    private void ProcessState(GUIStyleState state, FilterMode mode)
    {
        if (state == null) return;
        Texture2D tex = state.background;
        if (tex == null) return;
        if (!originalFilter.ContainsKey(tex))
            originalFilter[tex] = tex.filterMode;
        tex.filterMode = mode;
    }

    private void RestoreFilters()
    {
        foreach (KeyValuePair<Texture2D, FilterMode> kvp in originalFilter)
        {
            // Unity's null check skips textures that have been destroyed since they were recorded.
            if (kvp.Key != null)
                kvp.Key.filterMode = kvp.Value;
        }
        originalFilter.Clear();
        processedSkins.Clear();
    }

    /// <summary>
    /// Undoes the scale about the screen centre, not the anchor pivot. Example: on a 1000×800
    /// screen with scale 2, mouse (700, 400) maps to (600, 400). The centre uses integer division,
    /// so an odd width of 1365 gives 682.
    /// </summary>
    public Vector2 PositionMouseAtCustomScale(Vector2 mousePosition)
    {
        // so when the scale factor is 2 then the point should be middle of the Screen...
        float invCustomScaleFactor = 1f / customScaleFactor;
        Vector2 focalPoint = new Vector2(Screen.width / 2, Screen.height / 2);
        float x = (mousePosition.x - focalPoint.x) * invCustomScaleFactor + focalPoint.x;
        float y = (mousePosition.y - focalPoint.y) * invCustomScaleFactor + focalPoint.y;
        return new Vector2(x, y);
    }

    /// <summary>
    /// With matrixOnly, the current GUI.matrix is applied directly. Otherwise the point is lifted
    /// out of the current GUI clip space, transformed, and clipped back, so it stays in the
    /// coordinates of the enclosing group. The rect has zero size, so only its corner matters.
    /// </summary>
    public Vector2 GetScaledPoint(Vector2 curPoint, bool matrixOnly = false)
    {
        Rect pos = new Rect(curPoint.x, curPoint.y, 0, 0);

        if (matrixOnly)
            return GUI.matrix.MultiplyPoint3x4(curPoint);

        // Unclip
        pos = GUIClip.Unclip(pos);

        // Rescale
        Vector2 minPoint = GUI.matrix.MultiplyPoint3x4(new Vector2(pos.x, pos.y));
        Vector2 maxPoint = GUI.matrix.MultiplyPoint3x4(new Vector2(pos.x + pos.width, pos.y + pos.height));
        pos = new Rect(minPoint.x, minPoint.y, maxPoint.x - minPoint.x, maxPoint.y - minPoint.y);

        // Reclip
        pos = GUIClip.Clip(pos);

        return new Vector2(pos.x, pos.y);
    }

    /// <summary>
    /// Scales about the rect's centre using customScaleFactor. Unlike ApplyUIScale, the translation
    /// here is not rounded.
    /// </summary>
    public void SetScaledRect(Rect rect)
    {
        // Calculate the pivot point based on the rect's center
        Vector2 pivot = new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2);
        GUI.matrix = Matrix4x4.TRS(new Vector3(pivot.x, pivot.y, 0), Quaternion.identity, new Vector3(customScaleFactor, customScaleFactor, 1)) * Matrix4x4.TRS(-new Vector3(pivot.x, pivot.y, 0), Quaternion.identity, Vector3.one);
    }

    /// <summary>
    /// Reads screen size and scale from Cached.GlobalUIScaler, while the pivot comes from this
    /// instance's fields. The y value is flipped from GUI's top-down axis to a bottom-up one.
    /// Example: rect (100, 50, 200, 100) with TopLeft, scale 2 and height 1080 gives x 200, y 1080
    /// − 300 = 780 and a size of 400×200.
    /// </summary>
    public Rect GetScaledRect(Rect rect, GUIAnchor guiAnchor)
    {
        float sw = Cached.GlobalUIScaler.screenWidth;
        float sh = Cached.GlobalUIScaler.screenHeight;
        float scale = Cached.GlobalUIScaler.customScaleFactor;

        // Get the pivot point based on the anchor
        Vector2 pivot = GetAnchoredPivot(guiAnchor);

        // Apply scaling directly to the x and y positions relative to the pivot
        float x = (rect.xMin - pivot.x) * scale + pivot.x;
        float y = sh - ((rect.yMax - pivot.y) * scale + pivot.y);

        // Scale the width and height around the pivot point
        float width = rect.width * scale;
        float height = rect.height * scale;

        return new Rect(x, y, width, height);
    }

    public static Rect GetAnchoredRect(Rect rect, GUIAnchor anchor)
    {
        float x = GetRelativeX(rect.width, rect.x, anchor);
        float y = GetRelativeY(rect.height, rect.y, anchor);
        return new Rect(x, y, rect.width, rect.height);
    }

    /// <summary>
    /// Only Right is handled separately, and every other anchor returns half of the same sum. For
    /// Right with a positive width, the result is Screen.width + width − additionalPos. A width of
    /// 0 or less adds additionalPos instead.
    /// </summary>
    public static float GetRelativeX(float width = 0f, float additionalPos = 0, GUIAnchor guiAnchor = GUIAnchor.Center)
    {
        if (guiAnchor == GUIAnchor.Right)
        {
            if (width <= 0)
                return (Screen.width + additionalPos);
            else
                return (Screen.width + (width - additionalPos));
        }

        if (width <= 0)
            return (Screen.width + additionalPos) / 2f;

        return (Screen.width + (width - additionalPos)) / 2f;
    }

    /// <summary>
    /// The anchor is not read. With Screen.height 1080, height 100 and additionalPos 0, the result
    /// is (1080 − 100) / 2 = 490, which centres the rect vertically.
    /// </summary>
    public static float GetRelativeY(float height = 0f, float additionalPos = 0, GUIAnchor guiAnchor = GUIAnchor.Center)
    {
        if (height <= 0)
            return (Screen.height - additionalPos) / 2f;
        else
            return (Screen.height - (height - additionalPos)) / 2f;
    }

    /// <summary>
    /// Turning the override on pins the scale at 0.1 and stops ApplyUIScale and the sharpness sweep
    /// from using uiSize. Turning it off sets the scale to 1 until the next ApplyUIScale recomputes
    /// it.
    /// </summary>
    public void ToggleOverrideScale()
    {
        overrideCustomScale = !overrideCustomScale;

        if (overrideCustomScale)
        {
            customScaleFactor = 0.1f;
            Logger.LogWarning("[GlobalUIScaler] Override ON → customScaleFactor = 0.1f");
        }
        else
        {
            customScaleFactor = 1f;
            Logger.LogWarning("[GlobalUIScaler] Override OFF → customScaleFactor reset to normal");
        }
    }
}
