/*
 * Runs an IMGUI dye panel for the player's costume pieces. On enable it collects the dyeable worn
 * and bag items, counts dye kits, preloads dye textures for worn pieces and builds a separate
 * try-on avatar with its own camera. Each frame RenderHandler draws the item grid, preset chips,
 * RGB and intensity sliders, kit stock, confirmation text, preview and hex field. Selecting a
 * piece loads its stored colour into the shared curR/curG/curB/curIntensity state. The preset,
 * slider and hex paths each write that state, sync the hex field and re-dye the preview. Confirm
 * checks the selection, the kit stock and whether the colour changed before handing the request to
 * DyeManager.
 */
using System;
using System.Collections.Generic;
using CustomXDT.Tables;
using Helpers;
using UnityEngine;

namespace PriteLio.DyeCostumeGui
{
    /// <summary>
    /// Per-panel controller driven by the handler callbacks at the end of the class; all drawing
    /// happens inside RenderHandler during IMGUI events.
    /// </summary>
    public class ContentHandler : CnBehaviour
    {
        /// <summary>
        /// One selectable grid item; built by MakeEntry from either a worn equip slot or a bag
        /// cell.
        /// </summary>
        private class DyeEntry
        {
            /// <summary>
            /// 0 means a worn piece whose slotNum is the equip-slot index; 1 means a bag item whose
            /// slotNum is its bag column. StoredColorOf, DressPreview and ApplyPreviewColor branch
            /// on this value.
            /// </summary>
            public int slotType;
            public int slotNum;
            /// <summary>
            /// Appearance id used for the icon, the name, the dyeability check and the preview
            /// model.
            /// </summary>
            public int itemType;
            public int itemId;
            /// <summary>
            /// For worn pieces this comes from iEquipAttri, or equals itemId when that array is too
            /// short; for bag items it is the base table id before DyeManager.AppearanceId maps it.
            /// </summary>
            public int realId;
            public int itemOpt;
            public Texture2D icon;
            public bool equipped;
            public string name = "";
        }

        private List<DyeEntry> entries = new List<DyeEntry>();
        /// <summary>
        /// Index into entries, with -1 meaning no selection. Selected() returns null for any
        /// out-of-range value, which greys out the chips and sliders.
        /// </summary>
        private int selected = -1;

        /// <summary>
        /// Each value is 0xRRGGBB and is split with shifts; for example 0xD93636 gives R=217, G=54,
        /// B=54.
        /// </summary>
        private static readonly int[] PremadeColors = new int[]
        {
            0xFFFFFF, 0x1A1A1A, 0xD93636, 0xE8791E, 0xF2D338,
            0x3FBF4F, 0x35C6D6, 0x3A6BD9, 0x8B4FD1, 0xE86AB0
        };
        /// <summary>
        /// Mid-grey channel value used when a piece has no stored colour and after ResetAll.
        /// </summary>
        private const int DEFAULT_CHANNEL = 125;

        public DyeCostumeGui DyeCostumeGui;
        public Content Content;

        /// <summary>
        /// Working colour shared by every editor, the preview and Confirm; each channel stays
        /// within 0–255.
        /// </summary>
        private int curR = 125, curG = 125, curB = 125;
        /// <summary>
        /// Brightness multiplier packed together with the RGB values; the slider keeps it within
        /// 0.3–2.5 in 1/32 steps.
        /// </summary>
        private float curIntensity = 1f;
        private Vector2 scrollPos = new Vector2();

        // Dye-kit stock, refreshed periodically and checked before a dye request is sent.
        private int kitCount;
        /// <summary>
        /// Id of the kit whose icon and name are loaded; they are reloaded only when DyeManager
        /// reports a different non-zero id.
        /// </summary>
        private int kitItemId;
        private string kitName = "Costume Dye";
        private Texture2D kitIcon;
        /// <summary>
        /// Time.time of the next unforced recount. Confirm sets it to 0 so the next frame recounts
        /// after a kit is spent.
        /// </summary>
        private float kitNextRefresh;

        /// <summary>
        /// Try-on avatar created by BuildPreview and destroyed by ClearPreview; the rotate buttons
        /// and left-drag turn it.
        /// </summary>
        private GameObject OwnAvatar;
        private cnAvatarStatus tryOnStatus;
        /// <summary>
        /// Created once and reused on later openings; only its cnSimpleCharRenderCamera component
        /// is added and destroyed per preview.
        /// </summary>
        private Camera cmOwnAvatar;
        private cnSimpleCharRenderCamera previewCam;
        /// <summary>
        /// Filled by DrawCameraHQ through ref and released in OnHandlerDisable.
        /// </summary>
        private RenderTexture previewRT;
        private CnInputField hexField;
        // Frames left before the preview dye is re-applied once.
        private int previewHealFrames;

        // ------------------------------------------------------------------ styles and wiring

        private GUIStyle rgbTrack;
        private GUIStyle rgbThumb;
        private GUIStyle labelStyle;
        private GUIStyle valueStyle;
        private GUIStyle wornStyle;
        private GUIStyle countStyle;
        private Texture2D whiteTex;
        /// <summary>
        /// Set before the styles are built, so a failure partway is logged by RenderHandler and not
        /// retried every frame.
        /// </summary>
        private bool stylesReady;
        /// <summary>
        /// WireButtons is reached from both OnHandlerStart and OnHandlerEnable; this flag stops the
        /// button delegates from being registered twice.
        /// </summary>
        private bool buttonsWired;

        private const int SlotSize = 62;
        private const int SlotsPerRow = 4;
        /// <summary>
        /// Milliseconds spent loading icons in MakeEntry during one BuildEntries pass, reported by
        /// ResetAll.
        /// </summary>
        private int dbgIconMs;

        /// <summary>
        /// A 1x1 texture that GUI.DrawTexture stretches over any rect; HideAndDontSave keeps it out
        /// of the hierarchy and out of saving.
        /// </summary>
        private static Texture2D MakeSolidTex(Color c)
        {
            Texture2D tex = new Texture2D(1, 1);
            tex.SetPixel(0, 0, c);
            tex.Apply();
            tex.hideFlags = HideFlags.HideAndDontSave;
            tex.wrapMode = TextureWrapMode.Clamp;
            return tex;
        }

        /// <summary>
        /// Lazy one-time setup of the slider, label and hex-field styles, called from
        /// OnHandlerEnable and from every RenderHandler.
        /// </summary>
        private void EnsureStyles()
        {
            if (stylesReady) return;
            stylesReady = true;

            whiteTex = MakeSolidTex(Color.white);

            rgbTrack = new GUIStyle();
            rgbTrack.normal.background = MakeSolidTex(new Color(0.06f, 0.1f, 0.16f, 1f));
            rgbTrack.fixedHeight = 6f;

            rgbThumb = new GUIStyle();
            Texture2D sliderNormalTexture = null, sliderHoverTexture = null;
            // If either thumb texture fails to load, the solid-colour thumb below is used.
            try
            {
                sliderNormalTexture = AssetLoader.LoadCustom("FFRGui/Common/sl_n.png", typeof(Texture2D), true, true) as Texture2D;
                sliderHoverTexture = AssetLoader.LoadCustom("FFRGui/Common/sl_h.png", typeof(Texture2D), true, true) as Texture2D;
            }
            catch { sliderNormalTexture = null; sliderHoverTexture = null; }
            if (sliderNormalTexture != null)
            {
                rgbThumb.normal.background = sliderNormalTexture;
                // The hover and active states reuse the normal texture when the hover one is
                // missing.
                rgbThumb.hover.background = sliderHoverTexture != null ? sliderHoverTexture : sliderNormalTexture;
                rgbThumb.active.background = sliderHoverTexture != null ? sliderHoverTexture : sliderNormalTexture;
                // The thumb is drawn at 60% of the texture's width and its full height.
                rgbThumb.fixedWidth = sliderNormalTexture.width * 0.6f;
                rgbThumb.fixedHeight = sliderNormalTexture.height;
            }
            else
            {
                rgbThumb.normal.background = MakeSolidTex(new Color(0.3f, 0.7f, 1f, 1f));
                rgbThumb.active.background = rgbThumb.normal.background;
                rgbThumb.hover.background = rgbThumb.normal.background;
                rgbThumb.fixedWidth = 10f;
                rgbThumb.fixedHeight = 15f;
            }

            labelStyle = CachedElements.Fonts.CreateTextStyle("DyeCostumeGui-lbl", 10, new Color(1, 1, 1), TextAnchor.MiddleLeft,
                CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));
            valueStyle = CachedElements.Fonts.CreateTextStyle("DyeCostumeGui-val", 9, new Color(0.847f, 1f, 1f), TextAnchor.MiddleRight,
                CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));
            wornStyle = CachedElements.Fonts.CreateTextStyle("DyeCostumeGui-worn", 10, new Color(0.35f, 1f, 0.35f), TextAnchor.MiddleCenter,
                CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));
            wornStyle.wordWrap = false;   wornStyle.clipping = TextClipping.Overflow;
            // Dye-kit stock, bottom-right of the kit box.
            countStyle = CachedElements.Fonts.CreateTextStyle("DyeCostumeGui-cnt", 10, new Color32(255, 255, 255, 255), TextAnchor.LowerRight,
                CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));
            countStyle.clipping = TextClipping.Overflow;

            var hexStyle = CachedElements.Buttons.CreateButtonStyle("DyeCostumeGui-hexfield",
                "FFRGui/Common/bluebgbox.png", "FFRGui/Common/bluebgbox_h.png", "FFRGui/Common/bluebgbox_s.png",
                9, new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f),
                new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(1f, 1f, 1f),
                TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));
            hexField = new CnInputField(hexStyle, new Rect(5, 5, 5, 5), "#RRGGBB");
            // Seven characters fit '#' plus six hex digits. Submitting goes through ApplyHex, the
            // same path as the apply button.
            hexField.MaxLength = 7;
            hexField.OnSubmit(delegate(string txt) { ApplyHex(txt); });
        }

        private void WireButtons()
        {
            if (buttonsWired) return;
            buttonsWired = true;

            // OnHolding repeats while held, turning the avatar by one degree per callback; left is
            // +Y and right is −Y.
            Content.avatarRotLeftBtn.OnHolding(delegate
            {
                if (OwnAvatar != null) OwnAvatar.transform.Rotate(0f, 1f, 0f);
            });
            Content.avatarRotRightBtn.OnHolding(delegate
            {
                if (OwnAvatar != null) OwnAvatar.transform.Rotate(0f, -1f, 0f);
            });
            Content.TryOnResetBtn.OnClicked(delegate { ResetAll(); });
            Content.ConfirmBtn.OnClicked(delegate { Confirm(); });
            // Reads the field's current text so clicking apply matches pressing submit.
            Content.HexApplyBtn.OnClicked(delegate { if (hexField != null) ApplyHex(hexField.GetText()); });
        }

        // ------------------------------------------------------------------ data

        private void BuildEntries()
        {
            // Rebuilds from scratch: worn pieces first, in slot order, then bag items in bag
            // order, which sets the grid order.
            dbgIconMs = 0;
            entries.Clear();
            try
            {
                cnAvatarStatus own = OwnStatus();
                if (own != null)
                {
                    // Equip slots 0, 7 and 8 are not scanned, so those slots never appear in the
                    // grid.
                    int[] slots = new int[] { 1, 2, 3, 4, 5, 6, 9, 10, 11 };
                    foreach (int s in slots)
                    {
                        int itemType = DyeManager.DyeItemTypeOf(s);
                        // A missing array or a slot beyond its length reads as 0 and is skipped
                        // like an empty slot.
                        int id = own.iEquipSlot != null && s < own.iEquipSlot.Length ? own.iEquipSlot[s] : 0;
                        if (id == 0 || !DyeableItemTable.IsDyeable(itemType, id)) continue;
                        int realId = own.iEquipAttri != null && s < own.iEquipAttri.Length ? own.iEquipAttri[s] : id;
                        int opt = own.iEquipOpt != null && s < own.iEquipOpt.Length ? own.iEquipOpt[s] : 0;
                        entries.Add(MakeEntry(0, s, itemType, id, realId, opt, true));
                    }
                }

                // The bag is fetched synchronously: SendEvent fills the event, and its first value
                // is read back as the slot array.
                CnEvent ev = new CnEvent(CnEvent.ItemOptType.Bag, CnEvent.ItemOptCommand.Request, 1);
                CnEvent.SendEvent(ev, new object[] { 1, 0 });
                OCSlotEntity[] bag = (OCSlotEntity[])ev[0];
                if (bag != null)
                {
                    for (int i = 0; i < bag.Length; i++)
                    {
                        if (bag[i] == null || bag[i].Empty) continue;
                        int itemType = bag[i].Item.iItemType;
                        int baseId = bag[i].Item.iItemTableID;
                        int opt = bag[i].Item.iItemOpt;
                        // Bag items are tested by their appearance id, so for bag entries itemId
                        // is the appearance and realId is the base id.
                        int appearance = DyeManager.AppearanceId(baseId, opt);
                        if (!DyeableItemTable.IsDyeable(itemType, appearance)) continue;
                        // The bag column becomes slotNum; StoredColorOf passes it to
                        // DyeManager.GetBagDye.
                        entries.Add(MakeEntry(1, bag[i].Colum, itemType, appearance, baseId, opt, false));
                    }
                }
            }
            catch (Exception ex) { Logger.LogError("DyeCostumeGui BuildEntries ERR: " + ex); }
        }

        private DyeEntry MakeEntry(int slotType, int slotNum, int itemType, int itemId,
            int realId, int itemOpt, bool equipped)
        {
            DyeEntry e = new DyeEntry();
            e.slotType = slotType; e.slotNum = slotNum; e.itemType = itemType; e.itemId = itemId;
            e.realId = realId; e.itemOpt = itemOpt; e.equipped = equipped;
            try
            {
                // Environment.TickCount gives milliseconds, so each icon's load time adds to
                // dbgIconMs.
                int t0 = Environment.TickCount;
                e.icon = AvatarUtil.GetIconTexture(ItemHelper.GetIconElement(itemType, itemId), 0);
                dbgIconMs += Environment.TickCount - t0;
                StringTableElement str = ItemHelper.GetStringElement(itemType, itemId);
                if (str != null) e.name = str.m_strName;
            }
            catch (Exception iex) { Logger.LogWarning("DyeCostumeGui MakeEntry icon/name ERR: " + iex); }
            return e;
        }

        /// <summary>
        /// Returns the packed colour already stored for the piece, or 0 for a null entry;
        /// SelectEntry treats 0 as undyed.
        /// </summary>
        private int StoredColorOf(DyeEntry e)
        {
            if (e == null) return 0;
            return e.slotType != 0 ? DyeManager.GetBagDye(e.slotNum) : DyeManager.GetEquipDye(e.slotNum);
        }

        private DyeEntry Selected()
        {
            return (selected >= 0 && selected < entries.Count) ? entries[selected] : null;
        }

        // ------------------------------------------------------------------ panels

        private void RenderItemList()
        {
            // Lays entries in 4 columns of 64-unit cells (62 slot plus 2 gap) inside a viewport
            // inset 6 on each side. For 9 entries, rows = ceil(2.25) = 3 and the content height is
            // 192; an empty list still gets one row.
            Rect front = Content.ItemsContentFrontBgRect;
            Rect viewport = new Rect(front.x + 6, front.y + 6, front.width - 12, front.height - 12);
            int rows = Mathf.CeilToInt(entries.Count / 4f);
            if (rows < 1) rows = 1;
            Rect contentRect = new Rect(0, 0, 256f, rows * 64f);

            // The inventory skin styles the scroll view and is put back after EndScrollView.
            GUISkin savedSkin = GUI.skin;
            GUI.skin = Cached.InventoryManagerScript.FFGuiSkin;
            scrollPos = PriteLioScrollWheel.Begin(viewport, scrollPos, contentRect, false, false);
            GUIStyle ffSlot = Cached.InventoryManagerScript.FFSlot;   // grab the game's slot style (spritesheet)
            // Read inside the scroll view, so the mouse is in content coordinates, the same space
            // as slotRect.
            Vector2 ioMouse = Event.current.mousePosition;
            for (int i = 0; i < entries.Count; i++)
            {
                DyeEntry e = entries[i];
                int col = i % 4, row = i / 4;
                Rect slotRect = new Rect(col * 64f, row * 64f, 62f, 62f);
                // Selection on mouse up; the mouse down is consumed so the scroll view doesn't claim it.
                if (slotRect.Contains(ioMouse) && Event.current.button == 0)
                {
                    if (Event.current.type == EventType.MouseDown) Event.current.Use();
                    else if (Event.current.type == EventType.MouseUp)
                    {
                        SelectEntry(i);
                        // Clearing hotControl releases any control that took the press, so the
                        // next drag is not stuck on it.
                        GUIUtility.hotControl = 0;
                        Event.current.Use();
                    }
                }
                // Paint only.
                if (Event.current.type != EventType.Repaint) continue;
                    ffSlot.Draw(slotRect, new GUIContent(e.icon), slotRect.Contains(ioMouse), false, false, false);
                    // The badge shows the stored colour, not the colour being edited.
                    DyeManager.DrawBadgeColor(slotRect, StoredColorOf(e));
                    if (e.equipped)
                        GUI.Label(new Rect(slotRect.x, slotRect.yMax - 15f, slotRect.width, 15f), "worn", wornStyle);
                    if (i == selected)
                    {
                        GUI.color = new Color(0.30f, 0.85f, 1f, 1f);
                        // The visible part of the content is scrollPos plus the viewport size, so
                        // a partly scrolled-out slot's outline does not spill past the list.
                        DrawOutline(slotRect, 2f, new Rect(scrollPos.x, scrollPos.y, viewport.width, viewport.height));
                        GUI.color = Color.white;
                    }
            }
            GUI.EndScrollView();
            GUI.skin = savedSkin;
        }

        // Each stroke clipped to the given rect (for the list, its visible viewport).
        private void DrawOutline(Rect r, float w)
        {
            // A 2,000,000-unit clip rect around the origin leaves the outline effectively
            // unclipped.
            DrawOutline(r, w, new Rect(-1000000, -1000000, 2000000, 2000000));
        }

        private void DrawOutline(Rect r, float w, Rect clip)
        {
            // Top, bottom, left and right strips, each w thick, drawn with whiteTex, so the
            // caller's GUI.color sets the outline colour.
            DrawTexClipped(new Rect(r.x, r.y, r.width, w), clip);
            DrawTexClipped(new Rect(r.x, r.yMax - w, r.width, w), clip);
            DrawTexClipped(new Rect(r.x, r.y, w, r.height), clip);
            DrawTexClipped(new Rect(r.xMax - w, r.y, w, r.height), clip);
        }

        private void DrawTexClipped(Rect r, Rect clip)
        {
            // Intersects r with clip. For r = (0,-5,62,2) and clip starting at y = 0, y0 = 0 and
            // y1 = -3, so nothing is drawn.
            float x0 = Mathf.Max(r.x, clip.x), y0 = Mathf.Max(r.y, clip.y);
            float x1 = Mathf.Min(r.xMax, clip.xMax), y1 = Mathf.Min(r.yMax, clip.yMax);
            if (x1 <= x0 || y1 <= y0) return;
            GUI.DrawTexture(new Rect(x0, y0, x1 - x0, y1 - y0), whiteTex);
        }

        // Swatch styles borrowed from the character-creation skin ('ColorOutline'/'ColorInside'),
        // looked up once at paint time and kept as stretchable copies.
        private GUIStyle swatchOutline, swatchInside;
        private bool swatchStylesTried;

        /// <summary>
        /// Runs its lookup only once, even when it fails; null styles make RenderPremadeColors use
        /// plain chips.
        /// </summary>
        private void EnsureSwatchStyles()
        {
            if (swatchStylesTried) return;
            swatchStylesTried = true;
            try
            {
                // The character-creation component is looked for on the game-mode object at index
                // 3.
                GameObject cc = GameFrame.Instance().GameModes[3];
                if (cc == null) return;
                PriteLioCharCreation charComp = cc.GetComponent(typeof(PriteLioCharCreation)) as PriteLioCharCreation;
                if (charComp == null || charComp.skinCurSkin == null) return;
                GUIStyle o = charComp.skinCurSkin.GetStyle("ColorOutline");
                GUIStyle i = charComp.skinCurSkin.GetStyle("ColorInside");
                if (o == null || i == null) return;
                // The copies clear fixed sizes and stretch, so the styles fill whatever chip rect
                // they are given.
                swatchOutline = new GUIStyle(o); swatchOutline.fixedWidth = 0; swatchOutline.fixedHeight = 0; swatchOutline.stretchWidth = true; swatchOutline.stretchHeight = true;
                swatchInside = new GUIStyle(i);  swatchInside.fixedWidth = 0;  swatchInside.fixedHeight = 0;  swatchInside.stretchWidth = true;  swatchInside.stretchHeight = true;
            }
            catch (Exception e) { Logger.LogWarning("DyeCostumeGui: character-creation swatch styles unavailable: " + e.Message); swatchOutline = null; swatchInside = null; }
        }

        /// <summary>
        /// Lays the chips in one row. step = (width − 10)/n and sz = height − 10, capped at step −
        /// 2. For width 310, height 30 and 10 colours: step 30, sz 20, so the chips stay square and
        /// height-driven.
        /// </summary>
        private void RenderPremadeColors()
        {
            EnsureSwatchStyles();
            Rect area = Content.PremadeColorsBgRect;
            bool enabled = Selected() != null;
            int n = PremadeColors.Length;
            float pad = 5f;
            // Height-driven: chips stay square and are centered vertically.
            float sz = area.height - pad * 2f;
            float step = (area.width - pad * 2f) / n;
            if (sz > step - 2f) sz = step - 2f;
            for (int i = 0; i < n; i++)
            {
                Rect r = new Rect(area.x + pad + i * step, area.y + (area.height - sz) * 0.5f, sz, sz);
                int hex = PremadeColors[i];
                // Chips fade to alpha 0.45 while nothing is selected.
                Color swatch = new Color(((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f,
                    (hex & 0xFF) / 255f, enabled ? 1f : 0.45f);
                // Character-creation swatch look (ColorOutline + ColorInside) when available.
                if (swatchOutline != null && swatchInside != null)
                {
                    // The outline is drawn first, then the inside button tinted by GUI.color on
                    // top of it.
                    GUI.Label(r, "", swatchOutline);
                    GUI.color = swatch;
                    bool clicked = GUI.Button(r, "", swatchInside);
                    GUI.color = Color.white;
                    // Without a selection the button still takes the click, but no colour is
                    // picked.
                    if (clicked && enabled) PickPremade(i);
                }
                else
                {
                    // Plain chips handle the click themselves on mouse up and paint only on
                    // Repaint.
                    if (enabled && Event.current.type == EventType.MouseUp && Event.current.button == 0
                        && r.Contains(Event.current.mousePosition))
                    {
                        PickPremade(i);
                        Event.current.Use();
                    }
                    // Paint only: 1px black border and a solid colour chip.
                    if (Event.current.type == EventType.Repaint)
                    {
                        GUI.color = new Color(0, 0, 0);
                        DrawOutline(new Rect(r.x - 1, r.y - 1, r.width + 2, r.height + 2), 1f);
                        GUI.color = swatch;
                        GUI.DrawTexture(r, whiteTex);
                        GUI.color = Color.white;
                    }
                }
            }
        }

        private void PickPremade(int i)
        {
            // Sets only R, G and B; the current intensity is kept.
            if (i < 0 || i >= PremadeColors.Length) return;
            int hex = PremadeColors[i];
            curR = (hex >> 16) & 0xFF; curG = (hex >> 8) & 0xFF; curB = hex & 0xFF;
            SyncHexField();
            SoundUtil.Playsound("Select_Color");
            ApplyPreviewColor();
        }

        /// <summary>
        /// Layout per row: letter label at x+8, track starting 26 in, 44 reserved on the right for
        /// the value label at xMax−40, with rows 22 apart.
        /// </summary>
        private void RenderColorSliders()
        {
            Rect area = Content.RGBColorSlidersRect;
            DyeEntry sel = Selected();
            bool prevEnabled = GUI.enabled;
            // The sliders are disabled with no selection; the caller's GUI.enabled is restored
            // afterwards.
            GUI.enabled = prevEnabled && sel != null;
            float lx = area.x + 8;
            float trx = area.x + 8 + 18;
            float trw = area.width - (8 + 18) - 44;
            float vx = area.xMax - 40;
            float y = area.y + 6;
            // The cast truncates, so a slider at 127.9 gives 127.
            int r2 = (int)GUI.HorizontalSlider(new Rect(trx, y + 2, trw, 14), curR, 0, 255, rgbTrack, rgbThumb);
            GUI.Label(new Rect(lx, y, 16, 16), "R", labelStyle);
            GUI.Label(new Rect(vx, y, 36, 16), curR.ToString(), valueStyle);
            y += 22;
            int g2 = (int)GUI.HorizontalSlider(new Rect(trx, y + 2, trw, 14), curG, 0, 255, rgbTrack, rgbThumb);
            GUI.Label(new Rect(lx, y, 16, 16), "G", labelStyle);
            GUI.Label(new Rect(vx, y, 36, 16), curG.ToString(), valueStyle);
            y += 22;
            int b2 = (int)GUI.HorizontalSlider(new Rect(trx, y + 2, trw, 14), curB, 0, 255, rgbTrack, rgbThumb);
            GUI.Label(new Rect(lx, y, 16, 16), "B", labelStyle);
            GUI.Label(new Rect(vx, y, 36, 16), curB.ToString(), valueStyle);
            y += 22;
            float i2 = GUI.HorizontalSlider(new Rect(trx, y + 2, trw, 14), curIntensity, 0.3f, 2.5f, rgbTrack, rgbThumb);
            // Snaps to 1/32: 1.37 → 43.84 → 44 → 1.375.
            i2 = Mathf.Round(i2 * 32f) / 32f;
            GUI.Label(new Rect(lx, y, 22, 16), "LV", labelStyle);
            // Shows curIntensity from before this frame's change; the new value is stored below.
            GUI.Label(new Rect(vx, y, 36, 16), "x" + curIntensity.ToString("0.00"), valueStyle);
            GUI.enabled = prevEnabled;

            // The state is written and the preview re-dyed only when a value actually changed, not
            // on every frame.
            if (sel != null && (r2 != curR || g2 != curG || b2 != curB || i2 != curIntensity))
            {
                curR = r2; curG = g2; curB = b2; curIntensity = i2;
                SyncHexField();
                ApplyPreviewColor();
            }
        }

        /// <summary>
        /// The chip shows each channel scaled by intensity and clamped to 1: R = 200 at x1.5 gives
        /// 200/255 × 1.5 ≈ 1.18, which clamps to 1.
        /// </summary>
        private void RenderHexRow()
        {
            Rect area = Content.RGBColorContentBgRect;
            Rect hx = Content.HexInputRect;
            Rect chip = new Rect(area.x + 8, hx.y, 22, hx.height);
            GUI.color = new Color(0f, 0f, 0f, 1f);
            DrawOutline(new Rect(chip.x - 1, chip.y - 1, chip.width + 2, chip.height + 2), 1f);
            GUI.color = new Color(Mathf.Clamp01(curR / 255f * curIntensity), Mathf.Clamp01(curG / 255f * curIntensity), Mathf.Clamp01(curB / 255f * curIntensity), 1f);
            GUI.DrawTexture(chip, whiteTex);
            GUI.color = Color.white;
            // The skin is saved and restored around the field's Draw, so whatever the field sets
            // does not leak to later panels.
            GUISkin save = GUI.skin;
            if (hexField != null) hexField.Draw(hx);
            GUI.skin = save;
        }

        private void SyncHexField()
        {
            if (hexField != null) hexField.SetText(DyeManager.ToHexString(curR, curG, curB));
        }

        private void ApplyHex(string txt)
        {
            // A selection is required first; nothing changes if none exists.
            if (Selected() == null)
            {
                cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null,
                    "Select a costume piece first.");
                return;
            }
            int hex = DyeManager.ParseHexColor(txt);
            // A negative result from ParseHexColor marks unparseable text; the working colour
            // stays as it was.
            if (hex < 0)
            {
                cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null,
                    "That is not a colour code. Use #RRGGBB, for example #3A6BD9.");
                return;
            }
            // As with presets, only RGB is replaced and the intensity is kept.
            curR = (hex >> 16) & 0xFF; curG = (hex >> 8) & 0xFF; curB = hex & 0xFF;
            SyncHexField();
            SoundUtil.Playsound("Select_Color");
            ApplyPreviewColor();
        }

        // ------------------------------------------------------------------ kit / confirm

        private void RefreshKitStock(bool force)
        {
            // Unforced calls recount at most every 0.25 s of game time, which is about four times
            // a second.
            if (!force && Time.time < kitNextRefresh) return;
            kitNextRefresh = Time.time + 0.25f;
            kitCount = DyeManager.CountDyeKits();
            int kid = DyeManager.FirstDyeKitItemId();
            // An id of 0 (no kit found) or the same id keeps the existing icon and name; the count
            // is still updated.
            if (kid != 0 && kid != kitItemId)
            {
                kitItemId = kid;
                try
                {
                    // Kit lookups use item type 7 with the kit id.
                    kitIcon = AvatarUtil.GetIconTexture(ItemHelper.GetIconElement(7, kid), 0);
                    StringTableElement str = ItemHelper.GetStringElement(7, kid);
                    if (str != null && !string.IsNullOrEmpty(str.m_strName)) kitName = str.m_strName;
                }
                catch (Exception kex) { Logger.LogWarning("DyeCostumeGui kit icon/name ERR: " + kex); }
            }
        }

        private void RenderKitSlot()
        {
            // Draws only, so it runs on Repaint and leaves other events alone.
            if (Event.current.type != EventType.Repaint) return;
            Rect slot = Content.DyeItemSlotRect;
            if (kitIcon != null)
            {
                // The icon is greyed when no kit is left.
                GUI.color = kitCount > 0 ? Color.white : new Color(0.35f, 0.35f, 0.35f, 1f);
                GUI.DrawTexture(new Rect(slot.x + 4, slot.y + 4, slot.width - 8, slot.height - 8), kitIcon);
                GUI.color = Color.white;
            }
            // Live stock readout bottom-right.
            GUI.color = kitCount > 0 ? Color.white : new Color(1f, 0.45f, 0.45f, 1f);
            GUI.Label(new Rect(slot.x, slot.y, slot.width - 4, slot.height - 2), kitCount.ToString(), countStyle);
            GUI.color = Color.white;
        }

        private void UpdateConfirmationText()
        {
            DyeEntry sel = Selected();
            if (sel == null) { Content.ConfirmationText = "Pick a costume, then a colour."; return; }
            // Kit names longer than 16 characters are cut for the confirmation line.
            string kn = kitName.Length > 16 ? kitName.Substring(0, 16) : kitName;
            string head = sel.name;
            string hex = DyeManager.ToHexString(curR, curG, curB) + "   x" + curIntensity.ToString("0.00");
            string cost;
            // A missing kit is reported before an unchanged colour, the same order Confirm checks
            // them in.
            if (kitCount <= 0) cost = "No " + kn + " - you need 1.";
            else if (DyeManager.PackColor(curR, curG, curB, curIntensity) == StoredColorOf(sel)) cost = "Already this colour.";
            else cost = "Costs 1 " + kn + " (have " + kitCount + ")";
            Content.ConfirmationText = head + "\n" + hex + "\n" + cost;
        }

        // ------------------------------------------------------------------ preview avatar

        private cnAvatarStatus OwnStatus()
        {
            // Returns null when there is no player transform or no cnAvatarStatus on it; callers
            // skip their work in that case.
            Transform player = UserContainer.GetPlayer();
            return player == null ? null : player.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
        }

        /// <summary>
        /// Tears down any earlier preview, then clones the player's look and equipment onto a new
        /// avatar; without a player status no preview exists.
        /// </summary>
        private void BuildPreview()
        {
            ClearPreview();
            cnAvatarStatus own = OwnStatus();
            if (own == null) return;

            sPCStyle look = own.GetStyle();
            OwnAvatar = new GameObject("DyeUserAvatar");
            tryOnStatus = OwnAvatar.AddComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
            tryOnStatus.bHighQualitySkin = true;
            // Takes the local player's id, so the helper calls treat the clone as the player.
            tryOnStatus.iID = Cached.localID;

            if (cmOwnAvatar == null)
            {
                GameObject cam = new GameObject("cmDyeAvatar");
                cmOwnAvatar = cam.AddComponent(typeof(Camera)) as Camera;
                // The low depth and depth-only clear mean this camera renders beneath others and
                // keeps what is already drawn.
                cmOwnAvatar.depth = -100f;
                cmOwnAvatar.clearFlags = CameraClearFlags.Depth;
            }

            // Slots 7 and 8 (weapon and shield) stay empty on the preview.
            for (int i = 0; i < 12 && i < own.iEquipSlot.Length; i++)
            {
                // Copies up to 12 slots, limited by the player's array length.
                if (i == 7 || i == 8) continue;
                tryOnStatus.iEquipSlot[i] = own.iEquipSlot[i];
                tryOnStatus.iEquipAttri[i] = own.iEquipAttri[i];
                tryOnStatus.iEquipOpt[i] = own.iEquipOpt[i];
            }
            // Zeroed after the loop, so slots 7 and 8 are empty even if the player's arrays are
            // shorter.
            tryOnStatus.iEquipSlot[7] = 0;
            tryOnStatus.iEquipSlot[8] = 0;

            tryOnStatus.SetLook(look);
            // Re-applies the stored dyes to the fresh model; HealPreviewDye repeats this a few
            // frames later.
            DyeManager.ReapplyLive(tryOnStatus);
            tryOnStatus.Model.animation.wrapMode = WrapMode.Loop;

            // Re-apply the dye once, four frames after the preview is built.
            previewHealFrames = 4;

            // A new render component is added to the reused camera each build; ClearPreview
            // destroys it.
            previewCam = cmOwnAvatar.gameObject.AddComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
            AvatarHelper.SetAvatarPosInGUI(OwnAvatar, previewCam, -2600f, 2.2f, 0.8f);
            previewCam.panOffset = Vector3.zero;
            AvatarHelper.PlayDummyAnimation(OwnAvatar, "");
        }

        private void DressPreview(DyeEntry e)
        {
            // Resets the worn slots to the player's own pieces first, so moving from one bag item
            // to another does not leave the earlier one on the avatar.
            if (tryOnStatus == null || e == null) return;
            // Restore the wearer's own costume pieces before dressing the selection.
            cnAvatarStatus own = OwnStatus();
            if (own != null)
            {
                int[] own_slots = new int[] { 1, 2, 3, 4, 5, 6, 9, 10, 11 };
                foreach (int s in own_slots)
                {
                    tryOnStatus.iEquipSlot[s] = own.iEquipSlot[s];
                    tryOnStatus.iEquipAttri[s] = own.iEquipAttri[s];
                    tryOnStatus.iEquipOpt[s] = own.iEquipOpt[s];
                }
            }
            // Worn pieces go back into their own slot; bag items use their itemType as the slot
            // index.
            int slot = e.slotType == 0 ? e.slotNum : e.itemType;
            tryOnStatus.iEquipSlot[slot] = e.itemId;
            // A realId of 0 falls back to the appearance id.
            tryOnStatus.iEquipAttri[slot] = e.realId != 0 ? e.realId : e.itemId;
            tryOnStatus.iEquipOpt[slot] = e.itemOpt;
            tryOnStatus.SetAvatarLook(true);
            AvatarHelper.PlayDummyAnimation(OwnAvatar, "");
            // The colour is applied after SetAvatarLook, so it lands on the model that was just
            // dressed.
            ApplyPreviewColor();
        }

        /// <summary>
        /// Uses the same slot rule as DressPreview and packs the current RGB and intensity into one
        /// value for DyeManager.
        /// </summary>
        private void ApplyPreviewColor()
        {
            DyeEntry sel = Selected();
            if (sel == null || tryOnStatus == null) return;
            int slot = sel.slotType == 0 ? sel.slotNum : sel.itemType;
            DyeManager.ApplyPreviewDye(tryOnStatus, slot, sel.itemType, sel.itemId,
                DyeManager.PackColor(curR, curG, curB, curIntensity));
        }

        // ------------------------------------------------------------------ actions

        private void SelectEntry(int index)
        {
            if (index < 0 || index >= entries.Count) return;
            // The ClearPreviewOverride call comes before selected changes, so no override from the
            // old piece remains.
            DyeManager.ClearPreviewOverride();  // switching pieces drops the previous preview override
            selected = index;
            DyeEntry e = entries[index];
            int stored = StoredColorOf(e);
            // A stored colour fills the editors from the packed value; 0 (undyed) restores the
            // defaults.
            if (stored != 0)
            {
                Color c = DyeManager.ToColor(stored);
                // Truncating to int can drop a channel by one when ToColor's float is just below
                // the exact value.
                curR = (int)(c.r * 255f); curG = (int)(c.g * 255f); curB = (int)(c.b * 255f);
                curIntensity = DyeManager.IntensityFromPacked(stored);
            }
            else { curR = DEFAULT_CHANNEL; curG = DEFAULT_CHANNEL; curB = DEFAULT_CHANNEL; curIntensity = 1f; }
            SyncHexField();
            SoundUtil.ButtonSound();
            DressPreview(e);
        }

        private void RenderPreview()
        {
            if (cmOwnAvatar == null) return;
            // The avatar camera renders into previewRT, which is drawn centred in the try-on area.
            AvatarUtil.DrawCameraHQ(Content.TryOnContentBgRect, cmOwnAvatar, ref previewRT, GlobalUIScaler.GUIAnchor.Center);
            Content.avatarRotLeftBtn.Draw(Content.avatarRotLeftBtnRect, "");
            Content.avatarRotRightBtn.Draw(Content.avatarRotRightBtnRect, "");
            Content.TryOnResetBtn.Draw(Content.TryOnResetBtnRect, "reset");
            // Runs after the buttons, so events they already used are not treated as drags.
            HandlePreviewMouse();
        }

        // Preview controls: left-drag rotates, middle- or right-drag pans, wheel zooms.
        private void HandlePreviewMouse()
        {
            if (OwnAvatar == null || previewCam == null) return;
            Rect area = Content.TryOnContentBgRect;
            Event ev = Event.current;
            // Only events over the preview area are handled, so drags elsewhere reach other
            // controls.
            if (!area.Contains(ev.mousePosition)) return;
            if (ev.type == EventType.MouseDrag && ev.button == 0)
            {
                // One pixel of horizontal drag turns the avatar one degree.
                OwnAvatar.transform.Rotate(0f, -ev.delta.x, 0f);
                ev.Use();
            }
            else if (ev.type == EventType.MouseDrag && (ev.button == 2 || ev.button == 1))
            {
                Vector3 p = previewCam.panOffset;
                // Pans 0.004 units per pixel of drag.
                p.x += ev.delta.x * 0.004f;
                p.y += ev.delta.y * 0.004f;
                previewCam.panOffset = p;
                ev.Use();
            }
            else if (ev.type == EventType.ScrollWheel)
            {
                // Each wheel step zooms by delta × 0.15, with the distance kept within 1.2–4.5.
                previewCam.Distance = Mathf.Clamp(previewCam.Distance + ev.delta.y * 0.15f, 1.2f, 4.5f);
                ev.Use();
            }
        }

        /// <summary>
        /// Destroys the avatar and its render component but keeps cmOwnAvatar for reuse.
        /// </summary>
        private void ClearPreview()
        {
            if (OwnAvatar != null) UnityEngine.Object.Destroy(OwnAvatar);
            OwnAvatar = null;
            if (previewCam != null) UnityEngine.Object.Destroy(previewCam);
            previewCam = null;
            tryOnStatus = null;
            DyeManager.ClearPreviewOverride();   // the overrides die with the preview avatar
        }

        /// <summary>
        /// Rebuilds everything shown when the panel opens. The order matters: WarmDyeTextures reads
        /// the entries BuildEntries just made, and BuildPreview runs last. Each step is timed.
        /// </summary>
        private void ResetAll()
        {
            selected = -1;
            curR = DEFAULT_CHANNEL; curG = DEFAULT_CHANNEL; curB = DEFAULT_CHANNEL;
            curIntensity = 1f;
            scrollPos = new Vector2();
            // The hex field starts empty until a piece is selected.
            if (hexField != null) hexField.SetText("");
            DyeManager.DbgResetTimers();
            int t0 = Environment.TickCount;
            BuildEntries();
            int tEntries = Environment.TickCount - t0;
            t0 = Environment.TickCount;
            RefreshKitStock(true);
            int tKit = Environment.TickCount - t0;
            t0 = Environment.TickCount;
            WarmDyeTextures();
            int tWarm = Environment.TickCount - t0;
            t0 = Environment.TickCount;
            BuildPreview();
            int tPreview = Environment.TickCount - t0;
            int total = tEntries + tKit + tWarm + tPreview;
            // A timing breakdown goes to chat only when opening took more than 250 ms in total.
            if (total > 250)
            {
                try
                {
                    PriteLioChat.AddEventString(1,
                        "[DYE] open " + total + "ms: entries=" + tEntries + " (icons=" + dbgIconMs
                        + ") kit=" + tKit + " warm=" + tWarm
                        + " preview=" + tPreview
                        + " | texLoad=" + DyeManager.dbgLoadMs + " texProc=" + DyeManager.dbgProcMs
                        + " n=" + DyeManager.dbgLoadCount);
                }
                catch (Exception te) { Logger.LogWarning("dye timing report failed: " + te.Message); }
            }
        }

        /// <summary>
        /// Open-time warm pass: loads the dye textures of the worn pieces.
        /// </summary>
        private void WarmDyeTextures()
        {
            for (int i = 0; i < entries.Count; i++)
            {
                DyeEntry e = entries[i];
                // Only worn entries are preloaded; bag entries load their textures when used.
                if (e == null || !e.equipped) continue;
                DyeManager.LoadDyeTexture(e.itemType, e.itemId);
            }
        }

        /// <summary>
        /// Requires a selection, a kit in stock and a found kit slot, and a colour different from
        /// the stored one, in that order; otherwise a message box explains and nothing is sent.
        /// </summary>
        private void Confirm()
        {
            DyeEntry sel = Selected();
            if (sel == null)
            {
                cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null,
                    "Select a costume to dye first.");
                return;
            }
            // A forced recount gives the check current stock instead of the throttled figure.
            RefreshKitStock(true);
            int kitSlot = DyeManager.FindDyeKitSlot();
            if (kitCount <= 0 || kitSlot < 0)
            {
                cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null,
                    "You do not have a " + kitName + ". You need 1 to dye a costume.");
                return;
            }
            int packed = DyeManager.PackColor(curR, curG, curB, curIntensity);
            if (packed == StoredColorOf(sel))
            {
                cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_Ok, null, null, null,
                    "This costume already has that colour.");
                return;
            }
            DyeManager.SendDyeRequest(sel.slotType, sel.slotNum, packed, kitSlot);
            SoundUtil.Playsound("Select_Color");
            // Zeroing the timer makes the next frame recount the kits after one is spent.
            kitNextRefresh = 0f;
        }

        // ------------------------------------------------------------------ handler

        public void RenderHandler()
        {
            // Called once per IMGUI event. Styles come first, and the kit refresh runs before the
            // kit slot and confirmation text read the count. An exception skips the remaining
            // panels for that event and is logged.
            try
            {
                EnsureStyles();
                RefreshKitStock(false);
                HealPreviewDye();
                RenderItemList();
                RenderPremadeColors();
                RenderColorSliders();
                RenderKitSlot();
                UpdateConfirmationText();
                RenderPreview();
                RenderHexRow();
            }
            catch (Exception e) { Logger.LogError("DyeCostumeGui RenderHandler ERR: " + e); }
        }

        // Counts down the frames set by BuildPreview, then re-applies the live dye and the
        // preview colour once.
        private void HealPreviewDye()
        {
            // With previewHealFrames set to 4, calls count it down to 3, 2, 1 and 0; the fourth
            // call reaches 0 and re-applies once, after which the check above stops it.
            if (previewHealFrames <= 0) return;
            previewHealFrames--;
            if (previewHealFrames > 0) return;
            if (tryOnStatus == null) return;
            DyeManager.ReapplyLive(tryOnStatus);
            ApplyPreviewColor();
        }

        public void ClearHandler()
        {
            // Drops the list and selection, resets the hex field and destroys the preview when the
            // handler is cleared.
            entries.Clear();
            selected = -1;
            if (hexField != null) hexField.Reset();
            ClearPreview();
        }

        public void OnHandlerStart()
        {
            WireButtons();
        }

        public void OnHandlerEnable()
        {
            try
            {
                EnsureStyles();
                WireButtons();
                // The main camera's render texture is turned off while the panel is open;
                // OnHandlerDisable turns it back on.
                cnPlayerCamera playerCam = Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;
                if (playerCam != null) playerCam.DisableRenderTexture();
                ResetAll();
            }
            catch (Exception e) { Logger.LogError("DyeCostumeGui OnHandlerEnable ERR: " + e); }
        }

        public void OnHandlerDisable()
        {
            try
            {
                cnPlayerCamera playerCam = Camera.main.GetComponent(typeof(cnPlayerCamera)) as cnPlayerCamera;
                if (playerCam != null) playerCam.EnableRenderTexture();
                // Frees the preview render target that DrawCameraHQ allocated.
                AvatarUtil.ReleaseRT(ref previewRT);
                CachedElements.Buttons.ClearWhiteListControls();
                // Clears the global input-active flag, which the hex field may have left set.
                Cached.AnyInputActive = false;
            }
            catch (Exception e) { Logger.LogError("DyeCostumeGui OnHandlerDisable ERR: " + e); }
        }
    }
}
