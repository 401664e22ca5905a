/*
 * Shows a modal IMGUI menu that previews an NPC model in 3D through a cloned avatar camera, lets
 * the user step through a list of NPCs and spin the model, and gives local GMs a side panel of
 * sliders that retint and retune named sky objects in the scene. Toggle opens or closes the menu,
 * and Render must be called from an OnGUI pass every frame to draw it. Setup waits on game
 * resources: TryInitialize runs on open and is retried from RenderInternal until a build has been
 * attempted. All state lives in static fields, and BuildPreview and DestroyPreview create and
 * release the preview objects.
 */
using System;
using UnityEngine;

public static class SkinPickerMenu {
    /// <summary>
    /// All five arrays are read at the same npcIndex, so they must stay the same length;
    /// npcNames.Length drives the wraparound in SwitchNpc and the "n / total" counter.
    /// </summary>
    private static readonly string[] npcNames = new string[] { "COMPUTRESS" };
    private static readonly string[] npcModels = new string[] {
        "Mob/npc_computress.kfm"
    };
    /// <summary>
    /// BuildPreview loads from this path only when the primary model path returns null.
    /// </summary>
    private static readonly string[] npcFallbackModels = new string[] {
        "Mob/npc_computress.kfm"
    };
    /// <summary>
    /// ApplyNpcMaterials picks between the main and sub texture by the name of each material.
    /// </summary>
    private static readonly string[] npcMainTextures = new string[] {
        "texture/npc_computress.dds"
    };
    private static readonly string[] npcSubTextures = new string[] {
        "texture/npc_computress.dds"
    };
    /// <summary>
    /// active gates Render. buildAttempted stops RenderInternal from calling TryInitialize again
    /// once a build has run, whether it worked or not. ready means both the preview root and the
    /// preview camera exist.
    /// </summary>
    private static bool active;
    private static bool buildAttempted;
    private static bool ready;
    /// <summary>
    /// Forced back to false in RenderInternal on any frame where the local player is not a GM.
    /// </summary>
    private static bool adminOpen;
    private static int npcIndex;
    /// <summary>
    /// Drawn in the viewer only while ready is false, so a stale value left after a successful
    /// build is never shown.
    /// </summary>
    private static string status = "LOADING COMPUTRESS...";
    /// <summary>
    /// Set to GUI.skin on open and replaced by the inventory's FFGuiSkin when TryInitialize finds
    /// one.
    /// </summary>
    private static GUISkin skin;
    private static InventoryManagerScript inventory;
    /// <summary>
    /// Only BuildPreview creates these preview objects, and only DestroyPreview destroys them and
    /// sets them to null.
    /// </summary>
    private static GameObject previewRoot;
    private static GameObject previewCameraObject;
    private static Camera previewCamera;
    private static Animation previewAnimation;
    /// <summary>
    /// animationPhase only counts upward and is taken modulo the clip cycle; nextAnimationTime is
    /// the Time.time value after which UpdateAnimation picks the next clip.
    /// </summary>
    private static int animationPhase;
    private static float nextAnimationTime;
    /// <summary>
    /// 1x1 textures that are tinted through GUI.color when drawn. EnsureOverlayTextures creates
    /// each one lazily.
    /// </summary>
    private static Texture2D cyanPixel;
    private static Texture2D bluePixel;
    private static Texture2D whitePixel;
    /// <summary>
    /// Styles stay null until TryInitialize finishes, so RenderInternal falls back to the current
    /// skin's box, button and label styles.
    /// </summary>
    private static GUIStyle panelStyle;
    private static GUIStyle innerStyle;
    private static GUIStyle closeStyle;
    private static GUIStyle leftTurnStyle;
    private static GUIStyle rightTurnStyle;
    private static GUIStyle titleStyle;
    private static GUIStyle nameStyle;
    private static GUIStyle keyStyle;
    private static GUIStyle adminButtonStyle;
    private static GUIStyle adminLabelStyle;
    private static GUIStyle adminValueStyle;
    private static GUIStyle rgbTrackStyle;
    private static GUIStyle rgbThumbStyle;
    /// <summary>
    /// The sky settings are not reset by Toggle or CloseMenu, so they carry over between openings.
    /// RESET writes back these same starting values.
    /// </summary>
    private static float skyRed = 0.48f;
    private static float skyGreen = 0.12f;
    private static float skyBlue = 0.72f;
    private static float cloudLevel = 1.0f;
    private static float starLevel = 1.0f;
    private static float particleLevel = 1.0f;
    private static float motionLevel = 1.0f;
    /// <summary>
    /// Cached result of finding the sky root. DrawAdminPanel compares it with a fresh lookup every
    /// frame.
    /// </summary>
    private static GameObject controlledSkyRoot;
    private static string skyStatus = "ENTER ZONE 16.0 TO LINK";

    /// <summary>
    /// A call while the menu is open closes it. Opening resets the flags and the NPC index, hides
    /// the parent's nano menu, frees the mouse and tries setup at once; if resources are missing,
    /// RenderInternal keeps retrying.
    /// </summary>
    public static void Toggle(priteLioNanocom source) {
        bool wasActive = active;
        if (wasActive) {
            CloseMenu();
            return;
        }

        skin = GUI.skin;
        active = true;
        adminOpen = false;
        buildAttempted = false;
        ready = false;
        npcIndex = 0;
        status = "LOADING COMPUTRESS...";
        // The parent is told to hide its own menu only when one exists, so a null source or a
        // parentless source just skips this step.
        if (source != null && source.transform.parent != null) {
            ((Component)source.transform.parent).SendMessage("ShowNanoMenu", false);
        }
        Helpers.GuiHelper.SetMouseFree(true);
        SoundUtil.Playsound("Open_Screen");
        TryInitialize();
    }

    /// <summary>
    /// Any exception in drawing closes the menu, so one broken frame does not throw again on every
    /// later OnGUI pass.
    /// </summary>
    public static void Render() {
        if (!active) {
            return;
        }

        try {
            RenderInternal();
        } catch (Exception ex) {
            Logger.LogError("[SkinPicker] render failed; closing safely: " + ex);
            CloseMenu();
        }
    }

    private static void RenderInternal() {
        // Retries setup each frame while resources are missing. Once TryInitialize has set
        // buildAttempted, even after a failed build, it stops retrying.
        if (!ready && !buildAttempted) TryInitialize();
        EnsureOverlayTextures();

        // The caller's skin is saved here and restored on both exit paths, the early close and the
        // normal end of the method.
        GUISkin previousSkin = GUI.skin;
        if (skin != null) GUI.skin = skin;
        GUI.depth = 4;

        GUIStyle panel = panelStyle != null ? panelStyle : GUI.skin.box;
        GUIStyle inner = innerStyle != null ? innerStyle : GUI.skin.box;
        GUIStyle closeButton = closeStyle != null ? closeStyle : GUI.skin.button;
        GUIStyle title = titleStyle != null ? titleStyle : GUI.skin.label;
        GUIStyle label = nameStyle != null ? nameStyle : title;
        GUIStyle glyph = keyStyle != null ? keyStyle : GUI.skin.button;
        GUIStyle leftArrow = leftTurnStyle != null ? leftTurnStyle : GUI.skin.button;
        GUIStyle rightArrow = rightTurnStyle != null ? rightTurnStyle : GUI.skin.button;

        // GM status is checked again each frame, so losing it closes the admin panel.
        bool gm = PriteLioChat.IsLocalGM();
        if (!gm) adminOpen = false;
        bool adminVisible = adminOpen;

        // Sizes the main panel so it and the admin panel fit side by side. At 1280 px wide: width
        // = min(660, 1280-300-28) = 660, combined = 972 and x = 154. At 900 px: adminWidth = 270,
        // width = min(660, 602) = 602, combined = 884 and x = max(8, 8) = 8.
        float adminWidth = Screen.width < 992f ? 270f : 300f;
        float width = 660f;
        if (adminVisible) {
            width = Mathf.Min(width, Screen.width - adminWidth - 28f);
            width = Mathf.Max(width, 500f);
        }
        float combinedWidth = width + (adminVisible ? adminWidth + 12f : 0f);
        float x = Mathf.Max(8f, (Screen.width - combinedWidth) * 0.5f);
        // The main frame is a fixed 630 px tall and centred vertically. The admin frame sits 12 px
        // to its right and 108 px lower.
        Rect frame = new Rect(x, (Screen.height - 630f) * 0.5f, width, 630f);
        Rect adminFrame = new Rect(frame.xMax + 12f, frame.y + 108f, adminWidth, 414f);

        // Every rect until EndGroup is relative to the frame's top-left corner.
        GUI.BeginGroup(frame, panel);
        Color previousColor = GUI.color;
        GUI.color = new Color(0.008f, 0.075f, 0.130f, 0.98f);
        GUI.DrawTexture(new Rect(10f, 6f, width - 20f, 612f), whitePixel);
        GUI.color = new Color(0.015f, 0.190f, 0.280f, 0.96f);
        GUI.DrawTexture(new Rect(12f, 8f, width - 24f, 66f), whitePixel);
        GUI.color = new Color(0.010f, 0.150f, 0.270f, 0.97f);
        GUI.DrawTexture(new Rect(12f, 529f, width - 24f, 87f), whitePixel);
        GUI.color = new Color(0.08f, 0.93f, 1.0f, 0.82f);
        GUI.DrawTexture(new Rect(12f, 73f, width - 24f, 2f), whitePixel);
        GUI.DrawTexture(new Rect(12f, 527f, width - 24f, 2f), whitePixel);
        GUI.DrawTexture(new Rect(24f, 48f, 94f, 2f), whitePixel);
        GUI.DrawTexture(new Rect(width - 118f, 48f, 82f, 2f), whitePixel);
        GUI.color = new Color(0.16f, 0.72f, 0.84f, 0.22f);
        // A faint scan line moves 24 px per second and wraps every 410 px, so it stays between y =
        // 87 and y = 497.
        GUI.DrawTexture(new Rect(18f, 87f + Mathf.Repeat(Time.time * 24f, 410f), width - 36f, 1f), whitePixel);
        GUI.color = previousColor;
        Matrix4x4 previousMatrix = GUI.matrix;
        // Scales the title 1.35x around the header's centre. A dark copy is drawn 2 px lower and
        // to the right as a shadow before the bright text, and the matrix is restored afterwards.
        GUIUtility.ScaleAroundPivot(new Vector2(1.35f, 1.35f), new Vector2(width * 0.5f, 27f));
        Color previousTextColor = GUI.color;
        GUI.color = new Color(0.0f, 0.12f, 0.2f, 0.9f);
        GUI.Label(new Rect(133f, 10f, width - 262f, 37f), "NPC SKIN COLLECTION", title);
        GUI.color = new Color(0.75f, 1.0f, 1.0f, 1f);
        GUI.Label(new Rect(131f, 8f, width - 262f, 37f), "NPC SKIN COLLECTION", title);
        GUI.color = previousTextColor;
        GUI.matrix = previousMatrix;
        // The early return skips the normal end of the method, so the group is closed and the skin
        // restored here before CloseMenu.
        if (GUI.Button(new Rect(width - 41f, 9f, 23f, 23f), "", closeButton)
            || Input.GetKeyDown(KeyCode.Escape)) {
            GUI.EndGroup();
            GUI.skin = previousSkin;
            CloseMenu();
            return;
        }

        Rect viewer = new Rect(40f, 51f, width - 80f, 470f);
        GUI.Box(viewer, "", inner);
        DrawViewerBackdrop(new Rect(50f, 61f, width - 100f, 450f));
        // UpdateAnimation runs on every GUI event that reaches this point, and its time gate keeps
        // clip changes at the intended pace.
        if (ready && previewRoot != null && previewCamera != null) {
            UpdateAnimation();
            // The camera is left disabled by BuildPreview, so the preview appears only where
            // AvatarUtil.DrawCamera draws it into this rect.
            AvatarUtil.DrawCamera(new Rect(50f, 61f, width - 100f, 450f), previewCamera, GlobalUIScaler.GUIAnchor.Center);
            DrawHologramOverlay(new Rect(50f, 61f, width - 100f, 450f));
            // The button on the left uses the right-turn style and turns the model +1 degree about
            // Y for each GUI event in which it reports being held; the right button turns it the
            // other way.
            if (GUI.RepeatButton(new Rect(68f, 418f, 43f, 78f), "", rightArrow)) {
                previewRoot.transform.Rotate(0f, 1f, 0f);
            }
            if (GUI.RepeatButton(new Rect(width - 111f, 418f, 43f, 78f), "", leftArrow)) {
                previewRoot.transform.Rotate(0f, -1f, 0f);
            }
            // A left-button drag inside the viewer turns the model by the horizontal mouse
            // movement, one degree per pixel with the sign flipped. Use() consumes the event so no
            // other control acts on it.
            Event currentEvent = Event.current;
            if (currentEvent.type == EventType.MouseDrag
                && currentEvent.button == 0
                && viewer.Contains(currentEvent.mousePosition)) {
                previewRoot.transform.Rotate(0f, -currentEvent.delta.x, 0f);
                currentEvent.Use();
            }
        } else {
            GUI.Label(new Rect(130f, 255f, 400f, 30f), status, label);
        }

        // With a single NPC, both arrows reload the same model.
        if (GUI.Button(new Rect(122f, 545f, 54f, 48f), "<", glyph)) SwitchNpc(-1);
        if (GUI.Button(new Rect(width - 176f, 545f, 54f, 48f), ">", glyph)) SwitchNpc(1);
        // The ADMIN toggle is shown only to GMs, and its background turns brighter red while the
        // panel is open.
        if (gm) {
            Color previousButtonColor = GUI.backgroundColor;
            GUI.backgroundColor = adminOpen
                ? new Color(1f, 0.22f, 0.2f, 1f)
                : new Color(0.72f, 0.08f, 0.12f, 1f);
            if (GUI.Button(new Rect(width - 112f, 545f, 82f, 48f), "ADMIN", adminButtonStyle != null ? adminButtonStyle : glyph)) {
                adminOpen = !adminOpen;
            }
            GUI.backgroundColor = previousButtonColor;
        }
        GUI.Label(new Rect((width - 290f) * 0.5f, 539f, 290f, 56f), npcNames[npcIndex], label);
        // The counter is one-based, for example "1 / 1".
        GUI.Label(new Rect((width - 290f) * 0.5f, 582f, 290f, 20f), (npcIndex + 1) + " / " + npcNames.Length, label);

        GUI.EndGroup();
        // adminVisible was read before the ADMIN button, so a panel opened this frame first
        // appears next frame, once the layout has made room for it. One closed this frame is not
        // drawn.
        if (adminVisible && adminOpen) DrawAdminPanel(adminFrame, panel);

        GUI.skin = previousSkin;
    }

    /// <summary>
    /// Each missing resource sets a status message and returns without setting buildAttempted, so
    /// RenderInternal tries again next frame. Once all are present it builds the styles and the
    /// preview. buildAttempted is set before BuildPreview and again in the catch, so a failed build
    /// is not retried on every frame.
    /// </summary>
    private static void TryInitialize() {
        try {
            GameObject inventoryObject = GlobalManager.GetManager(11);
            if (inventoryObject == null) {
                status = "WAITING FOR INVENTORY RESOURCES...";
                return;
            }
            inventory = inventoryObject.GetComponent(typeof(InventoryManagerScript)) as InventoryManagerScript;
            // cmOwnAvatar is required here because BuildPreview clones its GameObject as the
            // preview camera.
            if (inventory == null || inventory.cmOwnAvatar == null) {
                status = "WAITING FOR PREVIEW CAMERA...";
                return;
            }
            if (inventory.FFGuiSkin != null) skin = inventory.FFGuiSkin;
            if (skin == null) {
                status = "WAITING FOR UI SKIN...";
                return;
            }

            // The panel and button styles are the skin's own instances. The text styles below are
            // copies made with new GUIStyle, so changing their alignment and colours leaves the
            // skin's styles untouched.
            panelStyle = GetStyleSafe(skin, "invslotback", skin.box);
            innerStyle = GetStyleSafe(skin, "invslotback", skin.box);
            closeStyle = GetStyleSafe(skin, "closebut", skin.button);
            leftTurnStyle = GetStyleSafe(skin, "leftturn", skin.button);
            rightTurnStyle = GetStyleSafe(skin, "rightturn", skin.button);
            GUIStyle centered = GetStyleSafe(skin, "centerLabel", skin.label);
            titleStyle = new GUIStyle(centered);
            titleStyle.alignment = TextAnchor.MiddleCenter;
            nameStyle = new GUIStyle(centered);
            nameStyle.alignment = TextAnchor.MiddleCenter;
            keyStyle = new GUIStyle(skin.button);
            keyStyle.alignment = TextAnchor.MiddleCenter;
            adminButtonStyle = new GUIStyle(keyStyle);
            adminButtonStyle.alignment = TextAnchor.MiddleCenter;
            adminLabelStyle = new GUIStyle(centered);
            adminLabelStyle.alignment = TextAnchor.MiddleLeft;
            adminLabelStyle.normal.textColor = new Color(0.72f, 1.0f, 0.72f, 1.0f);
            adminValueStyle = new GUIStyle(centered);
            adminValueStyle.alignment = TextAnchor.MiddleRight;
            adminValueStyle.normal.textColor = new Color(0.86f, 1.0f, 0.9f, 1.0f);
            EnsureOverlayTextures();
            EnsureSliderStyles();

            buildAttempted = true;
            BuildPreview();
            // Both objects must exist, because RenderInternal uses the root for rotation and the
            // camera for drawing.
            ready = previewRoot != null && previewCamera != null;
            status = ready ? "" : npcNames[npcIndex] + " PREVIEW UNAVAILABLE";
        } catch (Exception ex) {
            buildAttempted = true;
            ready = false;
            status = npcNames[npcIndex] + " PREVIEW UNAVAILABLE";
            Logger.LogError("[SkinPicker] setup failed: " + ex);
            DestroyPreview();
        }
    }

    /// <summary>
    /// Returns the fallback both when the lookup throws and when it returns null, so callers always
    /// get a usable style.
    /// </summary>
    private static GUIStyle GetStyleSafe(GUISkin source, string styleName, GUIStyle fallback) {
        try {
            GUIStyle style = source.GetStyle(styleName);
            return style != null ? style : fallback;
        } catch (Exception) {
            return fallback;
        }
    }

    /// <summary>
    /// Called every frame, but each texture is created only while its field is null. The white
    /// pixel is hidden from the hierarchy and kept out of scene saving and unused-asset unloading.
    /// </summary>
    private static void EnsureOverlayTextures() {
        if (cyanPixel == null) {
            cyanPixel = new Texture2D(1, 1);
            cyanPixel.SetPixel(0, 0, new Color(0.10f, 0.95f, 1.0f, 1f));
            cyanPixel.Apply();
        }
        if (bluePixel == null) {
            bluePixel = new Texture2D(1, 1);
            bluePixel.SetPixel(0, 0, new Color(0.01f, 0.13f, 0.25f, 1f));
            bluePixel.Apply();
        }
        if (whitePixel == null) {
            whitePixel = new Texture2D(1, 1);
            whitePixel.SetPixel(0, 0, Color.white);
            whitePixel.Apply();
            whitePixel.hideFlags = HideFlags.HideAndDontSave;
            whitePixel.wrapMode = TextureWrapMode.Clamp;
        }
    }

    /// <summary>
    /// Built once. The track uses bluePixel, so EnsureOverlayTextures must already have run;
    /// TryInitialize and RenderInternal both call it before this method.
    /// </summary>
    private static void EnsureSliderStyles() {
        if (rgbTrackStyle != null && rgbThumbStyle != null) return;
        rgbTrackStyle = new GUIStyle();
        rgbTrackStyle.normal.background = bluePixel;
        rgbTrackStyle.fixedHeight = 6;

        rgbThumbStyle = new GUIStyle();
        Texture2D sliderNormal = null;
        Texture2D sliderHover = null;
        try {
            sliderNormal = AssetLoader.LoadCustom("FFRGui/Common/sl_n.png", typeof(Texture2D), true, true) as Texture2D;
            sliderHover = AssetLoader.LoadCustom("FFRGui/Common/sl_h.png", typeof(Texture2D), true, true) as Texture2D;
        } catch (Exception) {
            sliderNormal = null;
            sliderHover = null;
        }

        // The thumb is 0.6 of the loaded texture's width (a 20 px image gives 12 px) at full
        // height. The hover and active states reuse the normal image if the hover image is
        // missing. Without any image, a 10x15 cyan block is used instead.
        if (sliderNormal != null) {
            rgbThumbStyle.normal.background = sliderNormal;
            rgbThumbStyle.hover.background = sliderHover != null ? sliderHover : sliderNormal;
            rgbThumbStyle.active.background = sliderHover != null ? sliderHover : sliderNormal;
            rgbThumbStyle.fixedWidth = sliderNormal.width * 0.6f;
            rgbThumbStyle.fixedHeight = sliderNormal.height;
        } else {
            rgbThumbStyle.normal.background = cyanPixel;
            rgbThumbStyle.hover.background = cyanPixel;
            rgbThumbStyle.active.background = cyanPixel;
            rgbThumbStyle.fixedWidth = 10;
            rgbThumbStyle.fixedHeight = 15;
        }
    }

    /// <summary>
    /// Skipped until the blue texture exists.
    /// </summary>
    private static void DrawViewerBackdrop(Rect rect) {
        if (bluePixel == null) return;
        Color previousColor = GUI.color;
        GUI.color = new Color(0.02f, 0.18f, 0.30f, 1f);
        GUI.DrawTexture(rect, bluePixel);
        GUI.color = previousColor;
    }

    /// <summary>
    /// Draws a pulsing scan line, nine horizontal guide lines and a 2 px border over the preview.
    /// The pulse alpha is 0.04 + (sin+1)*0.025, which ranges from 0.04 to 0.09.
    /// </summary>
    private static void DrawHologramOverlay(Rect rect) {
        if (cyanPixel == null) return;
        Color previousColor = GUI.color;
        float pulse = 0.04f + ((Mathf.Sin(Time.time * 2.2f) + 1f) * 0.025f);
        GUI.color = new Color(0.1f, 0.9f, 1f, pulse);
        // The scan line moves 44 px per second and wraps within the rect's height.
        float scanY = rect.y + Mathf.Repeat(Time.time * 44f, rect.height);
        GUI.DrawTexture(new Rect(rect.x, scanY, rect.width, 3f), cyanPixel);
        for (int line = 0; line < 9; line++) {
            // Lines start 20 px down and are spaced 48 px apart, so the last is at +404, inside
            // the 450 px viewer.
            float y = rect.y + 20f + (line * 48f);
            GUI.DrawTexture(new Rect(rect.x + 5f, y, rect.width - 10f, 1f), cyanPixel);
        }
        GUI.color = new Color(0.3f, 1f, 1f, 0.65f);
        GUI.DrawTexture(new Rect(rect.x, rect.y, rect.width, 2f), cyanPixel);
        GUI.DrawTexture(new Rect(rect.x, rect.yMax - 2f, rect.width, 2f), cyanPixel);
        GUI.DrawTexture(new Rect(rect.x, rect.y, 2f, rect.height), cyanPixel);
        GUI.DrawTexture(new Rect(rect.xMax - 2f, rect.y, 2f, rect.height), cyanPixel);
        GUI.color = previousColor;
    }

    /// <summary>
    /// Looks up the sky root by name every frame. When the result differs from the cached one, for
    /// example when the sky appears or is replaced, the current values are pushed to it at once.
    /// </summary>
    private static void DrawAdminPanel(Rect panelRect, GUIStyle frameStyle) {
        EnsureSliderStyles();
        GameObject liveSkyRoot = GameObject.Find("NS_NebulaSkyVolume");
        if (liveSkyRoot != controlledSkyRoot) {
            controlledSkyRoot = liveSkyRoot;
            ApplySkySettings();
        }

        // Coordinates inside the group are relative to the admin frame.
        GUI.BeginGroup(panelRect, frameStyle);
        float width = panelRect.width;
        Rect panel = new Rect(0f, 0f, width, panelRect.height);
        Color previousColor = GUI.color;
        GUI.color = new Color(0.005f, 0.075f, 0.045f, 0.98f);
        GUI.DrawTexture(panel, whitePixel);
        GUI.color = new Color(0.15f, 1f, 0.40f, 0.88f);
        GUI.DrawTexture(new Rect(panel.x, panel.y, panel.width, 2f), whitePixel);
        GUI.DrawTexture(new Rect(panel.x, panel.yMax - 2f, panel.width, 2f), whitePixel);
        GUI.DrawTexture(new Rect(panel.x, panel.y, 2f, panel.height), whitePixel);
        GUI.DrawTexture(new Rect(panel.xMax - 2f, panel.y, 2f, panel.height), whitePixel);
        GUI.DrawTexture(new Rect(panel.x + 9f, panel.y + 38f, panel.width - 18f, 1f), whitePixel);
        GUI.color = new Color(0.12f, 0.50f, 0.25f, 0.23f);
        // Seven faint guide lines at y = 58 + 43k.
        for (int line = 0; line < 7; line++) {
            GUI.DrawTexture(new Rect(panel.x + 8f, panel.y + 58f + (line * 43f), panel.width - 16f, 1f), whitePixel);
        }
        GUI.color = previousColor;
        GUI.Label(new Rect(16f, 6f, width - 70f, 26f), "NEBULA CONTROL // LOCAL", adminLabelStyle != null ? adminLabelStyle : nameStyle);
        // A swatch in the corner shows the current RGB tint at full opacity.
        Color swatchColor = GUI.color;
        GUI.color = new Color(skyRed, skyGreen, skyBlue, 1f);
        GUI.DrawTexture(new Rect(width - 38f, 9f, 23f, 19f), whitePixel);
        GUI.color = swatchColor;
        GUI.Label(new Rect(16f, 32f, width - 32f, 18f), skyStatus, adminLabelStyle != null ? adminLabelStyle : nameStyle);

        // Snapshot of every value before the sliders run, used to detect a change. The 0.001
        // tolerance keeps ApplySkySettings from running on frames where nothing moved.
        float previousRed = skyRed;
        float previousGreen = skyGreen;
        float previousBlue = skyBlue;
        float previousClouds = cloudLevel;
        float previousStars = starLevel;
        float previousParticles = particleLevel;
        float previousMotion = motionLevel;

        skyRed = DrawAdminSlider(width, 61f, "R", skyRed, 0f, 1f, true);
        skyGreen = DrawAdminSlider(width, 89f, "G", skyGreen, 0f, 1f, true);
        skyBlue = DrawAdminSlider(width, 117f, "B", skyBlue, 0f, 1f, true);
        cloudLevel = DrawAdminSlider(width, 157f, "CLOUDS", cloudLevel, 0f, 1.75f, false);
        starLevel = DrawAdminSlider(width, 193f, "STARS", starLevel, 0.15f, 1.75f, false);
        particleLevel = DrawAdminSlider(width, 229f, "PARTICLES", particleLevel, 0f, 2f, false);
        motionLevel = DrawAdminSlider(width, 265f, "MOTION", motionLevel, 0.15f, 2f, false);

        bool changed = Mathf.Abs(previousRed - skyRed) > 0.001f ||
                       Mathf.Abs(previousGreen - skyGreen) > 0.001f ||
                       Mathf.Abs(previousBlue - skyBlue) > 0.001f ||
                       Mathf.Abs(previousClouds - cloudLevel) > 0.001f ||
                       Mathf.Abs(previousStars - starLevel) > 0.001f ||
                       Mathf.Abs(previousParticles - particleLevel) > 0.001f ||
                       Mathf.Abs(previousMotion - motionLevel) > 0.001f;

        Color previousButtonColor = GUI.backgroundColor;
        GUI.backgroundColor = new Color(0.12f, 0.62f, 0.25f, 1f);
        float buttonWidth = (width - 50f) * 0.5f;
        // RESET restores the field starting values and forces an apply.
        if (GUI.Button(new Rect(20f, 368f, buttonWidth, 32f), "RESET", keyStyle)) {
            skyRed = 0.48f;
            skyGreen = 0.12f;
            skyBlue = 0.72f;
            cloudLevel = 1f;
            starLevel = 1f;
            particleLevel = 1f;
            motionLevel = 1f;
            changed = true;
        }
        // CLOSE only clears the flag. The rest of the panel still finishes drawing this frame.
        if (GUI.Button(new Rect(30f + buttonWidth, 368f, buttonWidth, 32f), "CLOSE", keyStyle)) {
            adminOpen = false;
        }
        GUI.backgroundColor = previousButtonColor;

        // Applied after the buttons, so a RESET is written to the scene in the same frame.
        if (changed) ApplySkySettings();
        GUI.EndGroup();
    }

    /// <summary>
    /// Draws a label, a slider and a readout, and returns the slider's new value. RGB sliders show
    /// value*255 rounded (0.48 shows 122); the others show a percentage (1.75 shows 175%).
    /// </summary>
    private static float DrawAdminSlider(float panelWidth, float y, string label, float value, float minimum, float maximum, bool rgbValue) {
        GUI.Label(new Rect(17f, y - 3f, 62f, 20f), label, adminLabelStyle != null ? adminLabelStyle : nameStyle);
        float next = GUI.HorizontalSlider(new Rect(82f, y + 2f, panelWidth - 142f, 14f), value, minimum, maximum, rgbTrackStyle, rgbThumbStyle);
        string text = rgbValue ? Mathf.RoundToInt(next * 255f).ToString() : Mathf.RoundToInt(next * 100f).ToString() + "%";
        GUI.Label(new Rect(panelWidth - 57f, y - 3f, 42f, 20f), text, adminValueStyle != null ? adminValueStyle : nameStyle);
        return next;
    }

    /// <summary>
    /// Without a sky root it only sets the status and returns. With one, it sets cloud alphas from
    /// cloudLevel, star colours from starLevel, the drift speed from motionLevel and particle rates
    /// from particleLevel. Child objects are found by name across the whole scene, and any missing
    /// ones are skipped.
    /// </summary>
    private static void ApplySkySettings() {
        if (controlledSkyRoot == null) controlledSkyRoot = GameObject.Find("NS_NebulaSkyVolume");
        if (controlledSkyRoot == null) {
            skyStatus = "ENTER ZONE 16.0 TO LINK";
            return;
        }

        // Cloud alpha is the base times cloudLevel, for example 0.24*1.75 = 0.42. SkyColor clamps
        // every channel to 0..1.
        SetSkyTint("NS_CloudLayer_A", SkyColor(0.8f, 0.72f, 0.86f, 0.24f * cloudLevel));
        SetSkyTint("NS_CloudLayer_B", SkyColor(0.42f, 1.35f, 0.82f, 0.20f * cloudLevel));
        SetSkyTint("NS_CloudLayer_C", SkyColor(1.12f, 0.55f, 0.60f, 0.16f * cloudLevel));
        SetSkyTint("NS_CloudLayer_D", SkyColor(0.72f, 1.10f, 0.88f, 0.13f * cloudLevel));
        SetSkyTint("NS_WispParticles_Violet", SkyColor(1.00f, 0.75f, 1.05f, 0.34f * cloudLevel));
        SetSkyTint("NS_WispParticles_Cyan", SkyColor(0.42f, 1.65f, 1.00f, 0.26f * cloudLevel));

        // Stars stay close to white: red with the default 0.48 becomes 0.48 + 0.52*0.72 ≈ 0.854.
        // Alpha is 0.72*starLevel clamped, so a level of 1.75 gives 1.26, which is clamped to 1.
        Color white = new Color(
            Mathf.Lerp(skyRed, 1f, 0.72f),
            Mathf.Lerp(skyGreen, 1f, 0.82f),
            Mathf.Lerp(skyBlue, 1f, 0.62f),
            Mathf.Clamp01(0.72f * starLevel));
        SetSkyTint("NS_HighResolutionStarShell", white);
        SetSkyTint("NS_TwinkleLayer_A", new Color(white.r, white.g, white.b, Mathf.Clamp01(0.54f * starLevel)));
        SetSkyTint("NS_TwinkleLayer_B", SkyColor(1.15f, 1.4f, 1.05f, 0.42f * starLevel));
        SetSkyTint("NS_StarParticles_Deep", SkyColor(1.05f, 1.35f, 1.10f, 0.58f * starLevel));
        SetSkyTint("NS_StarParticles_Near", white);

        // Only the named drift clip's speed follows motionLevel. Play() with no argument then
        // plays the Animation's default clip.
        Animation animation = controlledSkyRoot.GetComponent(typeof(Animation)) as Animation;
        if (animation != null) {
            AnimationState state = animation["NS_NebulaCloudDrift_LegacyLoop"];
            if (state != null) state.speed = motionLevel;
            animation.Play();
        }

        // One gradient object is shared by all five particle layers.
        FFRParticleColorGradient gradient = BuildParticleGradient();
        // Emission is the base rate times particleLevel and turbulence the base times motionLevel;
        // comet trails have a base turbulence of 0, so theirs stays 0.
        SetParticleLayer("NS_RebornFX_MagicDust", 6f, 0.18f, gradient);
        SetParticleLayer("NS_RebornFX_AuroraSparks", 3.5f, 0.28f, gradient);
        SetParticleLayer("NS_RebornFX_CometTrails", 0.16f, 0f, gradient);
        SetParticleLayer("NS_RebornFX_CraterDust", 1.4f, 0.12f, gradient);
        SetParticleLayer("NS_RebornFX_HorizonFireflies", 1.2f, 0.08f, gradient);

        skyStatus = "ZONE 16.0 LINKED // LIVE PREVIEW";
    }

    /// <summary>
    /// Each channel is the slider value times a scale, clamped. With the default sky, green*1.35 =
    /// 0.162 and blue*1.65 = 1.188, which is clamped to 1.
    /// </summary>
    private static Color SkyColor(float redScale, float greenScale, float blueScale, float alpha) {
        return new Color(
            Mathf.Clamp01(skyRed * redScale),
            Mathf.Clamp01(skyGreen * greenScale),
            Mathf.Clamp01(skyBlue * blueScale),
            Mathf.Clamp01(alpha));
    }

    /// <summary>
    /// Writing through renderer.material gives the object its own material instance, so the shared
    /// material asset keeps its tint.
    /// </summary>
    private static void SetSkyTint(string objectName, Color color) {
        GameObject target = GameObject.Find(objectName);
        if (target == null) return;
        Renderer renderer = target.GetComponent(typeof(Renderer)) as Renderer;
        if (renderer != null && renderer.material != null) renderer.material.SetColor("_TintColor", color);
    }

    /// <summary>
    /// The first and last stops have zero alpha, so particles fade in and out. The middle stop is
    /// pulled toward white like the star colour.
    /// </summary>
    private static FFRParticleColorGradient BuildParticleGradient() {
        return new FFRParticleColorGradient {
            color1 = SkyColor(0.28f, 0.24f, 0.32f, 0f),
            color2 = SkyColor(0.95f, 0.90f, 1.00f, 0.48f),
            color3 = new Color(Mathf.Lerp(skyRed, 1f, 0.68f), Mathf.Lerp(skyGreen, 1f, 0.78f), Mathf.Lerp(skyBlue, 1f, 0.58f), 0.94f),
            color4 = SkyColor(0.55f, 1.70f, 1.12f, 0.44f),
            color5 = SkyColor(0.20f, 0.18f, 0.28f, 0f)
        };
    }

    /// <summary>
    /// Skips any object that lacks the proxy or whose wrapped component is not an
    /// FFRParticleSystem. Only the comet-trail layer also gets the gradient as its trail colour.
    /// </summary>
    private static void SetParticleLayer(string objectName, float baseRate, float baseTurbulence, FFRParticleColorGradient gradient) {
        GameObject target = GameObject.Find(objectName);
        if (target == null) return;
        CnComponentProxy proxy = target.GetComponent(typeof(CnComponentProxy)) as CnComponentProxy;
        FFRParticleSystem particles = proxy != null ? proxy.GetCnComponent() as FFRParticleSystem : null;
        if (particles == null) return;
        particles.emissionRate = baseRate * particleLevel;
        particles.turbulenceStrength = baseTurbulence * motionLevel;
        particles.colorGradient = gradient;
        if (objectName == "NS_RebornFX_CometTrails") particles.trailColor = gradient;
    }

    /// <summary>
    /// Wraps the index at both ends and rebuilds the preview right away. If the build throws,
    /// including when inventory has not been found yet, the preview is destroyed and marked
    /// unavailable.
    /// </summary>
    private static void SwitchNpc(int direction) {
        npcIndex += direction;
        if (npcIndex < 0) npcIndex = npcNames.Length - 1;
        if (npcIndex >= npcNames.Length) npcIndex = 0;
        ready = false;
        status = "LOADING " + npcNames[npcIndex] + "...";
        SoundUtil.Playsound("Button_Click");
        try {
            BuildPreview();
            ready = previewRoot != null && previewCamera != null;
        } catch (Exception ex) {
            ready = false;
            status = npcNames[npcIndex] + " PREVIEW UNAVAILABLE";
            Logger.LogError("[SkinPicker] NPC switch failed: " + ex);
            DestroyPreview();
        }
    }

    /// <summary>
    /// Always destroys the previous preview first. It throws on any missing model or camera part
    /// and leaves cleanup to the caller's catch. The root is placed at y = -3000, away from the
    /// scene, and its layer is copied onto every child of the model.
    /// </summary>
    private static void BuildPreview() {
        DestroyPreview();

        previewRoot = new GameObject("SkinPicker" + npcNames[npcIndex] + "Root");
        previewRoot.layer = LayerMask.NameToLayer("OwnUser");
        previewRoot.transform.position = new Vector3(0f, -3000f, 0f);
        previewRoot.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

        Transform prefab = AssetLoader.Load(npcModels[npcIndex], typeof(Transform), true, false, true) as Transform;
        if (prefab == null) prefab = AssetLoader.Load(npcFallbackModels[npcIndex], typeof(Transform), true, false, true) as Transform;
        if (prefab == null) {
            throw new Exception(npcNames[npcIndex] + " preview model was not found");
        }

        // The model is instantiated at the root's position, then parented with zeroed local
        // position and rotation so it sits exactly on the root.
        Transform model = UnityEngine.Object.Instantiate(prefab, previewRoot.transform.position, Quaternion.identity) as Transform;
        if (model == null) throw new Exception(npcNames[npcIndex] + " preview model could not be instantiated");
        model.parent = previewRoot.transform;
        model.localPosition = Vector3.zero;
        model.localRotation = Quaternion.identity;
        AvatarUtil.SetChildLayer(model, previewRoot.layer);
        ApplyNpcMaterials(model);
        FindAnimation(model);

        // Cloned from the inventory's avatar camera and activated recursively. The clone's
        // controller is aimed at the preview root at a fixed distance, height and pan.
        previewCameraObject = UnityEngine.Object.Instantiate(((Component)inventory.cmOwnAvatar).gameObject) as GameObject;
        if (previewCameraObject == null) throw new Exception("preview camera could not be cloned");
        previewCameraObject.name = "SkinPickerPreviewCamera";
        previewCameraObject.SetActiveRecursively(true);
        previewCamera = previewCameraObject.GetComponent(typeof(Camera)) as Camera;
        cnSimpleCharRenderCamera cameraController = previewCameraObject.GetComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
        if (previewCamera == null || cameraController == null) throw new Exception("preview camera components are missing");
        cameraController.Distance = 1.72f;
        cameraController.fHeight = 0.86f;
        cameraController.panOffset = new Vector3(0f, 0.2f, 0f);
        cameraController.SetAvatar(previewRoot.transform);
        previewCamera.clearFlags = CameraClearFlags.SolidColor;
        previewCamera.backgroundColor = new Color(0.015f, 0.13f, 0.22f, 1f);
        // Disabled so it does not render on its own; RenderInternal draws it through
        // AvatarUtil.DrawCamera.
        previewCamera.enabled = false;
    }

    /// <summary>
    /// Materials whose lower-cased name contains "sub", "glass" or "ppp" (for example "Body_Sub")
    /// get the sub texture and sub spec map. All others get the main pair. If the sub texture
    /// failed to load, those materials fall through to the main branch; if that is also null, they
    /// are left as they are.
    /// </summary>
    private static void ApplyNpcMaterials(Transform model) {
        Texture mainTexture = AssetLoader.Load(npcMainTextures[npcIndex], typeof(Texture), true, false, true) as Texture;
        Texture subTexture = AssetLoader.Load(npcSubTextures[npcIndex], typeof(Texture), true, false, true) as Texture;
        Component[] renderers = ((Component)model).GetComponentsInChildren(typeof(Renderer));
        for (int rendererIndex = 0; rendererIndex < renderers.Length; rendererIndex++) {
            Renderer renderer = renderers[rendererIndex] as Renderer;
            if (renderer == null || renderer.material == null) continue;
            string materialName = renderer.material.name.ToLower();
            if ((materialName.IndexOf("sub") >= 0 || materialName.IndexOf("glass") >= 0 || materialName.IndexOf("ppp") >= 0) && subTexture != null) {
                renderer.material.SetTexture("_MainTex", subTexture);
                renderer.material.SetTexture("_SpecMap", UserContainer.GetSubSpec());
            } else if (mainTexture != null) {
                renderer.material.SetTexture("_MainTex", mainTexture);
                renderer.material.SetTexture("_SpecMap", UserContainer.GetMainSpec());
            }
        }
    }

    /// <summary>
    /// Picks the first Animation that has a stand, idle or melee clip, or else the first Animation
    /// found. It then resets the cycle and starts playing at once, because nextAnimationTime is 0.
    /// </summary>
    private static void FindAnimation(Transform model) {
        previewAnimation = null;
        Animation fallback = null;
        Component[] animations = ((Component)model).GetComponentsInChildren(typeof(Animation));
        for (int index = 0; index < animations.Length; index++) {
            Animation candidate = animations[index] as Animation;
            if (candidate == null) continue;
            if (fallback == null) fallback = candidate;
            if (candidate["stand1"] != null || candidate["idle"] != null || candidate["melee1event"] != null) {
                previewAnimation = candidate;
                break;
            }
        }
        if (previewAnimation == null) previewAnimation = fallback;
        animationPhase = 0;
        nextAnimationTime = 0f;
        UpdateAnimation();
    }

    /// <summary>
    /// Once the wait has passed, plays the next clip in the cycle that exists, skipping missing
    /// ones, with up to four tries. Looping clips hold for 3.25 s; one-shot clips hold for their
    /// length + 0.35 s. With only stand1 and hello, the order is stand1, hello, stand1 and so on.
    /// With none of the four, the default clip loops and is checked again after 4 s.
    /// </summary>
    private static void UpdateAnimation() {
        if (previewAnimation == null || Time.time < nextAnimationTime) return;
        string[] cycle = new string[] { "stand1", "idle", "hello", "agree" };
        for (int attempts = 0; attempts < cycle.Length; attempts++) {
            string name = cycle[animationPhase % cycle.Length];
            animationPhase++;
            AnimationState state = previewAnimation[name];
            if (state == null) continue;
            bool looping = name == "stand1" || name == "idle" || name == "ready";
            state.wrapMode = looping ? WrapMode.Loop : WrapMode.Once;
            previewAnimation.Play(name);
            nextAnimationTime = Time.time + (looping ? 3.25f : state.length + 0.35f);
            return;
        }
        previewAnimation.wrapMode = WrapMode.Loop;
        previewAnimation.Play();
        nextAnimationTime = Time.time + 4f;
    }

    /// <summary>
    /// Clearing the flags makes the next Toggle rebuild from scratch. The sky settings and the
    /// cached styles are kept.
    /// </summary>
    private static void CloseMenu() {
        active = false;
        adminOpen = false;
        ready = false;
        buildAttempted = false;
        DestroyPreview();
        Helpers.GuiHelper.SetMouseFree(false);
        SoundUtil.Playsound("Close_Screen");
    }

    /// <summary>
    /// Object.Destroy takes effect later in the frame, but the fields are cleared now so the ready
    /// checks stop using the objects. The model is a child of the root, so it is destroyed along
    /// with the root.
    /// </summary>
    private static void DestroyPreview() {
        if (previewCameraObject != null) UnityEngine.Object.Destroy(previewCameraObject);
        if (previewRoot != null) UnityEngine.Object.Destroy(previewRoot);
        previewCameraObject = null;
        previewRoot = null;
        previewCamera = null;
        previewAnimation = null;
    }
}
