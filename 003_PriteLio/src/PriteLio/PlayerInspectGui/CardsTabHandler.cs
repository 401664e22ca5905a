/*
 * Builds and draws a scrolling grid of monster cards for an inspect window, each with a live 3D
 * preview of the mob, plus a popup showing the chosen card's kill requirement and stats.
 * EnsureCards builds one MobCard from the card and NPC tables for each entry and lays out a
 * matching CardsArea cloned from the tab's first template area. RenderGrid then queues visible
 * cards for a single coroutine worker that loads models one at a time, animates hover and tilt,
 * and draws each card body. Models are instantiated far from the world, darkened while locked, and
 * rendered by a hidden orthographic camera framed on their accumulated bounds. DestroyCards bumps
 * loadGeneration so that loads still in flight drop their results; it runs on disable and after
 * two seconds without a grid render.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CustomXDT;
using CustomXDT.Tables;


namespace PriteLio.PlayerInspectGui
{
    public class CardsTabHandler : CnBehaviour
    {
        public PlayerInspectGui PlayerInspectGui;

        /// <summary>
        /// The tab whose CardsAreaList is cleared and refilled with one area per card, and whose
        /// popup labels, button rects and background EnsureCards, OpenCardPopup and UpdateLabels
        /// overwrite.
        /// </summary>
        public CardsTab CardsTab;

        /// <summary>
        /// Each preview model is placed at this point plus PREVIEW_SPACING times its card index
        /// along x. For example, index 3 sits at x = -4000 + 360 = -3640, which keeps the
        /// instantiated mobs apart from each other.
        /// </summary>
        private static readonly Vector3 PreviewBase = new Vector3(-4000f, -7000f, -4000f);
        /// <summary>
        /// Multiplies each RGB channel of a material's _Color and _Emission while the card is
        /// locked. An original red of 1.0 becomes 0.16, and alpha is kept.
        /// </summary>
        private static readonly Color LockedTint = new Color(0.16f, 0.16f, 0.18f);
        /// <summary>
        /// Cards per row. The row count is the ceiling of count / 4, so 10 cards give (10 + 3) / 4
        /// = 3 rows.
        /// </summary>
        private const int COLUMNS = 4;
        /// <summary>
        /// Used both as the horizontal gap between columns and the vertical gap between rows.
        /// </summary>
        private const float ROW_GAP = 6f;
        /// <summary>
        /// Width taken off the visible area so that the scroll content and the grid centering leave
        /// room for the vertical scrollbar.
        /// </summary>
        private const float SCROLLBAR_W = 18f;

        /// <summary>
        /// Per-card state: the table rows it came from, the loaded preview model, saved material
        /// colours for the lock tint, the hover spring, the smoothed tilt, and the framing bounds
        /// built up while the idle animation plays.
        /// </summary>
        private class MobCard
        {
            public MonsterCardElement Def;
            public int NpcType;
            public int Index;
            public NpcTableElement Table;
            public MeshNameElement Mesh;
            public string Name;
            public GameObject Model;
            public Animation Anim;
            public Bounds Bounds;
            /// <summary>
            /// Loading is set when the card is queued. Loaded ends true even when no model could be
            /// found, so a card is queued at most once per build.
            /// </summary>
            public bool Loading;
            public bool Loaded;
            /// <summary>
            /// The tint state last written to the materials. ApplyLockTint compares it with the
            /// wanted state so that it writes colours only when the lock state changes.
            /// </summary>
            public bool Tinted;
            /// <summary>
            /// These four lists are parallel and indexed together. They are filled once from the
            /// model's instanced materials, before the first tint is applied.
            /// </summary>
            public List<Material> TintMats;
            public List<Color> TintOrigColors;
            public List<bool> TintHadEmission;
            public List<Color> TintOrigEmissions;
            public float HoverT;              // 0=sakin .. 1=tam hover
            public float HoverVel;            // hover hizi
            public float TiltX;               // yumusatilmis yatay egim (-1..1)
            public float TiltY;               // yumusatilmis dikey egim (-1..1)
            /// <summary>
            /// Set by FitTitle when the upper-cased name had to be cut short. Only cards with this
            /// flag get the full-name tooltip on hover.
            /// </summary>
            public bool TitleTruncated;
            /// <summary>
            /// BoundsInit marks that the first live bounds were taken. BoundsFrozen stops further
            /// growth once the realtime clock passes BoundsUntil. InitialBounds caps how far the
            /// accumulated bounds may grow.
            /// </summary>
            public bool BoundsInit;
            public bool BoundsFrozen;     // framing bounds donduruldu
            public float BoundsUntil;
            public Bounds InitialBounds;
        }

        /// <summary>
        /// False until EnsureCards finishes. DestroyCards resets it, so the next grid render
        /// rebuilds everything.
        /// </summary>
        private bool cardsBuilt;
        private Camera previewCamera;
        private List<MobCard> mobCards = new List<MobCard>();
        private Vector2 scrollPos = Vector2.zero;
        // --- Asenkron yukleme: gorunen kartlar siraya alinir ---
        private List<MobCard> loadQueue = new List<MobCard>();
        /// <summary>
        /// Guards against starting a second LoadQueueWorker while one is already draining
        /// loadQueue.
        /// </summary>
        private bool loaderRunning;
        /// <summary>
        /// The first area the tab supplied, captured before CardsAreaList is cleared. All slot
        /// rects, styles and textures for every card are copied from it and offset per slot.
        /// </summary>
        private CardsTab.CardsArea templateArea;
        /// <summary>
        /// Snapshotted into each LoadMobModel call. A mismatch after the load's yields means the
        /// cards were rebuilt, so the loaded model is dropped.
        /// </summary>
        private int loadGeneration;
        /// <summary>
        /// Realtime of the last RenderGrid call. Update destroys the cards once it is more than two
        /// seconds old.
        /// </summary>
        private float lastRenderTime;
        private const float PREVIEW_SPACING = 120f;
        /// <summary>
        /// Card indices to draw in a second pass with pivot scaling. They are sorted by HoverT so
        /// the most hovered card is drawn last and ends up on top. The list is emptied every frame.
        /// </summary>
        private List<int> deferredTilted = new List<int>();
        private GUIStyle nameStyle, popupTextStyle, popupTitleStyle, popupBgStyle;
        private GUIStyle cardBgStyle, gradientStyle, topGradientStyle, progressBgStyle, texStyle;
        /// <summary>
        /// Title mask textures keyed by TitleKey. A null value marks a title whose capture failed
        /// or measured empty, so it is never retried and falls back to GUI labels.
        /// </summary>
        private Dictionary<string, Texture2D> titleTexCache = new Dictionary<string, Texture2D>();
        private Dictionary<string, Vector2> titleTexSize = new Dictionary<string, Vector2>();
        private GUIStyle titleCaptureStyle;
        private Texture2D whitePixel;
        /// <summary>
        /// Gray, bright and gray-bright copies made by GetProcessed, keyed by the source texture. A
        /// null entry records a failed conversion.
        /// </summary>
        private Dictionary<Texture2D, Texture2D> grayCache = new Dictionary<Texture2D, Texture2D>();
        private Dictionary<Texture2D, Texture2D> brightCache = new Dictionary<Texture2D, Texture2D>();
        private Dictionary<Texture2D, Texture2D> grayBrightCache = new Dictionary<Texture2D, Texture2D>();
        /// <summary>
        /// Index into mobCards of the card whose popup is open, or -1 when none is open.
        /// </summary>
        private int selectedCard = -1;
        private const float HOVER_ZOOM = 0.1f;  // hovered kart yakina gelme
        private const float HOVER_GLOW = 0.85f; // parlaklik
        private const float GLOW_BRIGHTNESS = 1.45f;
        private const float TILT_YAW = 6f;
        private const float TILT_PITCH = 4f;
        private const float TILT_BG_SHIFT = 3f;
        private const float TILT_MAX_ANG = 24f;
        private const float TILT_POP = 0.08f;    // hover'da hafif buyume
        private const float MOB_ROT_FOLLOW = 0.5f;// mob, kartin aksine yarim oraninda doner
        private const float MOB_DEFORM_EXAG = 1.25f;
        private Material glMat;
        private MonsterCardElement currentDef;
        private string mobName = "";
        private bool buttonsWired;
        /// <summary>
        /// Time.time when the popup opened. The initial -1 keeps ApplyIntroInternal inactive.
        /// </summary>
        private float showTime = -1f;
        private const float BUMP_DUR = 0.25f;
        private const float BUMP_DIST = 18f;

        /// <summary>
        /// Set once the tab's original unlock and close button rects are saved, so UpdateLabels
        /// always offsets from the untouched originals.
        /// </summary>
        private bool btnRectsCaptured;
        private Rect origUnlockRect;
        private Rect origCloseRect;

        /// <summary>
        /// Draws the whole grid inside a scroll view. Visible cards that are not yet loaded are
        /// queued, hover and tilt are stepped on repaint, a click opens a popup, and a tooltip is
        /// drawn after the scroll view ends.
        /// </summary>
        private void RenderGrid()
        {
            // Returning here also skips the lastRenderTime refresh, so an unready tab lets Update
            // tear the cards down after two seconds.
            if (CardsTab == null || CardsTab.GuiLoadingStep < 2) return;
            // Refreshed before EnsureCards so that a grid still waiting for bundles or tables is
            // not torn down by Update in the meantime.
            lastRenderTime = Time.realtimeSinceStartup;
            EnsureCards();
            if (!cardsBuilt || mobCards.Count == 0) return;

            // Only one uncaptured title is turned into a texture per repaint. ReadPixels needs the
            // text to have just been drawn into the framebuffer.
            if (Event.current.type == EventType.Repaint) CaptureNextTitleTex();

            Rect areaRect = CardsTab.BlackbgRect;
            // Content height is rows times stride minus the trailing gap. For example, a slot
            // height of 200 with 10 cards gives 3 rows × 206 − 6 = 612.
            float rowStride = templateArea.CardSlotBgRect.height + ROW_GAP;
            int rows = (mobCards.Count + COLUMNS - 1) / COLUMNS;
            Rect contentRect = new Rect(0f, 0f, areaRect.width - SCROLLBAR_W, rows * rowStride - ROW_GAP);

            // Range-checked because selectedCard can outlive a rebuild that changed the number of
            // cards.
            bool popupOpen = selectedCard >= 0 && selectedCard < mobCards.Count;

            GUISkin oldSkin = GUI.skin;
            // The inventory skin is used for the scroll view when it exists, and the previous skin
            // is restored after EndScrollView.
            GUISkin skin = Cached.InventoryManagerScript != null ? Cached.InventoryManagerScript.FFGuiSkin : null;
            if (skin != null) GUI.skin = skin;

            scrollPos = PriteLioScrollWheel.Begin(areaRect, scrollPos, contentRect, false, false);
            // The visible window in content coordinates. Card rects are content-local because
            // EnsureCards laid them out from the content origin.
            Rect visLocal = new Rect(scrollPos.x, scrollPos.y, areaRect.width, areaRect.height);
            int hoveredMob = -1;

            for (int i = 0; i < mobCards.Count && i < CardsTab.CardsAreaList.Count; i++)
            {
                CardsTab.CardsArea area = CardsTab.CardsAreaList[i];
                if (!area.Enabled) continue;
                Rect r = area.CardSlotBgRect;
                // Cards entirely above or below the visible window are skipped. They are neither
                // drawn nor queued, so models load only as the user scrolls to them.
                if (r.yMax < visLocal.yMin || r.yMin > visLocal.yMax) continue;

                MobCard card = mobCards[i];
                // A card enters loadQueue only once. The worker is started only if none is
                // running, and it keeps draining cards added while it runs.
                if (!card.Loading && !card.Loaded)
                {
                    card.Loading = true;
                    loadQueue.Add(card);
                    if (!loaderRunning)
                    {
                        loaderRunning = true;
                        Cached.MonoBehaviour.StartCoroutine(LoadQueueWorker());
                    }
                }

                // Hover is ignored while a popup is open, so cards behind the popup neither
                // animate nor react.
                bool hovered = !popupOpen && r.Contains(Event.current.mousePosition);
                if (hovered && card.TitleTruncated) hoveredMob = i;

                // The spring and tilt are stepped only on Repaint, so they advance once per frame
                // rather than once per IMGUI event.
                if (Event.current.type == EventType.Repaint)
                {
                    // Clamping dt to 0.05 keeps a long frame from throwing the spring far past its
                    // target.
                    float dt = Mathf.Min(Time.deltaTime, 0.05f);
                    float hoverTarget = hovered ? 1f : 0f;
                    // A damped spring: acceleration is 420 × (target − HoverT), and velocity is
                    // scaled by 1 − 12·dt. At dt 0.016, starting from rest toward 1, velocity
                    // becomes 6.72 × 0.808 ≈ 5.43 and HoverT becomes about 0.087. The clamp to
                    // −0.3..1.5 leaves room for overshoot.
                    card.HoverVel += (hoverTarget - card.HoverT) * 420f * dt;
                    card.HoverVel *= Mathf.Clamp01(1f - 12f * dt);
                    card.HoverT = Mathf.Clamp(card.HoverT + card.HoverVel * dt, -0.3f, 1.5f);
                    // hedef tilt: mouse kart icinde degilse 0 (usulca don)
                    float tx = 0f, ty = 0f;
                    if (hovered)
                    {
                        Vector2 m = Event.current.mousePosition;
                        float ccx = r.x + r.width * 0.5f;
                        float ccy = r.y + r.height * 0.5f;
                        // The mouse offset from the card centre, normalised to −1 at the left or
                        // top edge and 1 at the right or bottom edge.
                        tx = Mathf.Clamp((m.x - ccx) / (r.width * 0.5f), -1f, 1f);
                        ty = Mathf.Clamp((m.y - ccy) / (r.height * 0.5f), -1f, 1f);
                    }
                    // Exponential smoothing toward the target tilt. At 60 fps the factor is about
                    // 0.16 per frame, and clamping keeps it at 1 or below for large dt.
                    float t = Mathf.Clamp01(10f * dt);
                    card.TiltX = Mathf.Lerp(card.TiltX, tx, t);
                    card.TiltY = Mathf.Lerp(card.TiltY, ty, t);
                }
                if (!popupOpen)
                {
                    Event ev = Event.current;
                    // A left click on a card opens its popup. Using the event stops later cards
                    // and controls in this pass from handling the same click.
                    if (ev.type == EventType.MouseDown && ev.button == 0 && r.Contains(ev.mousePosition))
                    {
                        SoundUtil.ButtonSound();
                        selectedCard = i;
                        popupOpen = true;
                        OpenCardPopup(card);
                        ev.Use();
                    }
                }

                bool unlocked = MonsterCardManager.IsInspectUnlocked(card.Def.m_iCardID);
                // Called every pass. ApplyLockTint returns at once unless the lock state differs
                // from what was last applied.
                ApplyLockTint(card, !unlocked);
                // HoverT can overshoot below 0 or above 1, so it is clamped before it drives glow
                // and tilt amounts.
                float amt = Mathf.Clamp01(Mathf.Max(0f, card.HoverT));
                // A zero pivot, unit scale and zero shift make every ScaleShift call return its
                // rect unchanged.
                DrawCardBody(area, card, unlocked, amt, visLocal, Vector2.zero, 1f, Vector2.zero);
            }

            // ertelenen kartlar hover sirasiyla cizilir: en cok hover'lanan en onde
            if (deferredTilted.Count > 0)
            {
                // CompareDeferredByHover sorts ascending, so the highest HoverT is drawn last.
                if (deferredTilted.Count > 1) deferredTilted.Sort(CompareDeferredByHover);
                for (int i = 0; i < deferredTilted.Count; i++)
                {
                    int idx = deferredTilted[i];
                    // Indices are rechecked because the deferred list holds raw ints that may not
                    // match the current card lists.
                    if (idx < 0 || idx >= mobCards.Count || idx >= CardsTab.CardsAreaList.Count) continue;
                    CardsTab.CardsArea area = CardsTab.CardsAreaList[idx];
                    MobCard card = mobCards[idx];
                    bool unlocked = MonsterCardManager.IsInspectUnlocked(card.Def.m_iCardID);
                    float amt = Mathf.Clamp01(Mathf.Max(0f, card.HoverT));
                    Rect cr = area.CardSlotBgRect;
                    Vector2 pivot = new Vector2(cr.x + cr.width * 0.5f, cr.y + cr.height * 0.5f);
                    // At full hover the card grows by 8% about its centre and moves up to 9 px
                    // toward the tilt direction. TiltX 0.5 at amt 1 shifts it 4.5 px.
                    float scale = 1f + TILT_POP * amt;
                    float shift = 9f * amt;
                    Vector2 sh = new Vector2(card.TiltX * shift, card.TiltY * shift);
                    DrawCardBody(area, card, unlocked, amt, visLocal, pivot, scale, sh);
                }
                deferredTilted.Clear();
            }

            GUI.EndScrollView();
            GUI.skin = oldSkin;

            // hover tooltip (tam ad)
            if (hoveredMob >= 0 && nameStyle != null)
            {
                MobCard hc = mobCards[hoveredMob];
                Rect hr = CardsTab.CardsAreaList[hoveredMob].CardSlotBgRect;
                // The tooltip is 18 px wider than the text, centred above the hovered slot, and
                // moved from content space to window space by adding the area origin and
                // subtracting the scroll offset. It is then kept 2 px inside the content width and
                // the top edge.
                float tw = nameStyle.CalcSize(new GUIContent(hc.Name)).x + 18f;
                Rect tip = new Rect(areaRect.x + hr.x - scrollPos.x + (hr.width - tw) * 0.5f,
                                     areaRect.y + hr.y - scrollPos.y - 22f, tw, 22f);
                if (tip.x < 2f) tip.x = 2f;
                if (tip.xMax > CardsTab.ContentBgRect.width - 2f) tip.x = CardsTab.ContentBgRect.width - 2f - tip.width;
                if (tip.y < 2f) tip.y = 2f;
                if (popupBgStyle != null) GUI.Label(tip, GUIContent.none, popupBgStyle);
                GUI.Label(tip, hc.Name, nameStyle);
            }
        }

        // GUI-space rect'i pivot etrafinda scale et + shift ekle
        private static Rect ScaleShift(Rect r, Vector2 pivot, float scale, Vector2 shift)
        {
            // Fast path for the untransformed grid pass. Otherwise each corner is scaled about the
            // pivot and shifted. With x 100, pivot 150, scale 1.08 and shift 5, x becomes 150 − 54
            // + 5 = 101.
            if (scale == 1f && shift.x == 0f && shift.y == 0f) return r;
            float x = pivot.x + (r.x - pivot.x) * scale + shift.x;
            float y = pivot.y + (r.y - pivot.y) * scale + shift.y;
            return new Rect(x, y, r.width * scale, r.height * scale);
        }

        // Kart icerigi (bg, dong, model, gradient, ikon, progress, title) - scale+shift ile
        private void DrawCardBody(CardsTab.CardsArea area, MobCard card, bool unlocked, float tiltAmt,
            Rect visRect, Vector2 pivot, float scale, Vector2 shift)
        {
            // Every layer rect goes through the same pivot, scale and shift so the layers stay
            // aligned while the card pops.
            Rect cr = ScaleShift(area.CardSlotBgRect, pivot, scale, shift);
            if (area.RenderCardSlotBg && cardBgStyle != null)
                GUI.Label(cr, GUIContent.none, cardBgStyle);

            if (area.RenderCardSlotDongBg && area.CardSlotDongBg != null && texStyle != null)
            {
                Texture2D baseTex = area.CardSlotDongBg;
                Texture2D tex = baseTex;
                bool hasTex = false;
                // A locked card uses a gray copy. If the conversion fails, the colour original is
                // kept, hasTex is set, and a dark bluish GUI.color tint stands in for the gray.
                if (!unlocked)
                {
                    Texture2D g = GetProcessed(baseTex, true, false);
                    if (g != null)
                        tex = g;
                    else
                        hasTex = true;
                }
                Rect dr = ScaleShift(area.CardSlotDongBgRect, pivot, scale, shift);
                Color origCol = GUI.color;
                if (hasTex)
                    GUI.color = new Color(0.42f, 0.42f, 0.47f, origCol.a);
                // texStyle is shared across all layers, so its background is reassigned before
                // every label that uses it.
                texStyle.normal.background = tex;
                GUI.Label(dr, GUIContent.none, texStyle);
                GUI.color = origCol;
                // Glow alpha is hover × 0.85 and is skipped below 0.01. Locked cards glow with the
                // gray-bright copy and unlocked cards with the bright copy.
                float gh = Mathf.Clamp01(tiltAmt * HOVER_GLOW);
                if (gh > 0.01f)
                {
                    // When the gray copy already failed, no bright copy is attempted, and a white
                    // pixel at 18% of the glow alpha brightens the area instead.
                    Texture2D bright = hasTex ? null : GetProcessed(baseTex, !unlocked, true);
                    GUI.color = new Color(1f, 1f, 1f, gh);
                    if (bright != null)
                    {
                        texStyle.normal.background = bright;
                        GUI.Label(dr, GUIContent.none, texStyle);
                    }
                    else if (whitePixel != null)
                    {
                        GUI.color = new Color(1f, 1f, 1f, 0.18f * gh);
                        texStyle.normal.background = whitePixel;
                        GUI.Label(dr, GUIContent.none, texStyle);
                    }
                    GUI.color = origCol;
                }
            }
            // A card that finished loading without a model shows its name in the card rect in
            // place of a preview.
            if (area.RenderCamArea && card.Loaded && card.Model != null)
            {
                DrawCardModel(card, ScaleShift(area.CamAreaRect, pivot, scale, shift), visRect);
            }
            else if (card.Loaded && card.Model == null && nameStyle != null)
                GUI.Label(cr, card.Name, nameStyle);

            if ((area.RenderCardSlotGradient && gradientStyle != null) || (area.RenderCardSlotTopGradient && topGradientStyle != null))
            {
                Color gradCol = GUI.color;
                // The gradients are drawn with a black tint that keeps the current alpha,
                // darkening the card edges over the model.
                GUI.color = new Color(0f, 0f, 0f, gradCol.a);
                if (area.RenderCardSlotGradient && gradientStyle != null)
                    GUI.Label(ScaleShift(area.CardSlotGradientRect, pivot, scale, shift), GUIContent.none, gradientStyle);
                if (area.RenderCardSlotTopGradient && topGradientStyle != null)
                    GUI.Label(ScaleShift(area.CardSlotTopGradientRect, pivot, scale, shift), GUIContent.none, topGradientStyle);
                GUI.color = gradCol;
            }

            if (area.RenderCardSlotTypeIcon && area.CardSlotTypeIcon != null && texStyle != null)
            {
                texStyle.normal.background = area.CardSlotTypeIcon;
                GUI.Label(ScaleShift(area.CardSlotTypeIconRect, pivot, scale, shift), GUIContent.none, texStyle);
            }

            if (area.RenderCardSlotProgressBg && progressBgStyle != null)
                GUI.Label(ScaleShift(area.CardSlotProgressBgRect, pivot, scale, shift), GUIContent.none, progressBgStyle);
            if (area.RenderCardSlotProgressFill && area.CardSlotProgressFill != null && texStyle != null)
            {
                // A locked card's bar shows kills over requirement. For example, 30 kills of 120
                // gives 0.25. A requirement of 0 leaves the bar full.
                float frac = 1f; // unlocked olunca bar tam dolu; locked ise kill progress
                if (!unlocked && card.Def.m_iKillsRequired > 0)
                    frac = Mathf.Clamp01((float)MonsterCardManager.GetInspectKills(card.Def.m_iCardID) / card.Def.m_iKillsRequired);
                if (frac > 0f)
                {
                    Rect fr = area.CardSlotProgressFillRect;
                    // Only the width shrinks, from the left edge, so the bar fills left to right.
                    fr.width *= frac;
                    texStyle.normal.background = area.CardSlotProgressFill;
                    GUI.Label(ScaleShift(fr, pivot, scale, shift), GUIContent.none, texStyle);
                }
            }

            // The back title is drawn before the front title so the front text sits on top of it.
            if (area.RenderCardSlotTitleBack && area.CardSlotTitleBackStyle != null)
                GUI.Label(ScaleShift(area.CardSlotTitleBackRect, pivot, scale, shift), area.CardSlotTitleBack, area.CardSlotTitleBackStyle);
            if (area.RenderCardSlotTitleFront && area.CardSlotTitleFrontStyle != null)
                GUI.Label(ScaleShift(area.CardSlotTitleFrontRect, pivot, scale, shift), area.CardSlotTitleFront, area.CardSlotTitleFrontStyle);
        }

        /// <summary>
        /// Sets the popup's card and intro start time, then points the tab's popup background and
        /// area name at the mob's most-used spawn grid. A missing background or empty name leaves
        /// the tab's previous value.
        /// </summary>
        private void OpenCardPopup(MobCard card)
        {
            if (card == null || card.Def == null) return;
            currentDef = card.Def;
            mobName = card.Name ?? "";
            showTime = Time.time;
            if (CardsTab != null)
            {
                Texture2D bg = LoadDongBg(card.NpcType);
                string dongName = GetDongName(card.NpcType);
                if (bg != null) CardsTab.CardSlotDongBg = bg;
                if (!string.IsNullOrEmpty(dongName)) CardsTab.MonsterDongName = dongName;
            }
            UpdateLabels();
        }

        public void CloseCardPopup()
        {
            // Clearing currentDef is what makes RenderPopup and ApplyIntroInternal return early.
            selectedCard = -1;
            currentDef = null;
        }

        // gri/bright kopyalari texture bazli cache
        private Texture2D GetProcessed(Texture2D src, bool gray, bool bright)
        {
            if (src == null) return null;
            Dictionary<Texture2D, Texture2D> cache =
                gray ? (bright ? grayBrightCache : grayCache)
                     : (bright ? brightCache : null);
            if (cache == null) return src;
            Texture2D r;
            if (cache.TryGetValue(src, out r)) return r;
            try
            {
                // Bright copies scale each channel by 1.45, clamped to 1.
                float brightV = bright ? GLOW_BRIGHTNESS : 1f;
                Color[] px = src.GetPixels();
                for (int p = 0; p < px.Length; p++)
                {
                    if (gray)
                    {
                        // Gray uses the Rec. 601 luma weights before brightening. Pure red (1, 0,
                        // 0) becomes 0.299, or 0.434 in a bright copy.
                        float v = (px[p].r * 0.299f + px[p].g * 0.587f + px[p].b * 0.114f) * brightV;
                        v = Mathf.Clamp01(v);
                        px[p] = new Color(v, v, v, px[p].a);
                    }
                    else
                    {
                        px[p] = new Color(Mathf.Clamp01(px[p].r * brightV),
                                          Mathf.Clamp01(px[p].g * brightV),
                                          Mathf.Clamp01(px[p].b * brightV), px[p].a);
                    }
                }
                r = new Texture2D(src.width, src.height, TextureFormat.ARGB32, false);
                r.SetPixels(px); r.Apply();
            }
            catch (Exception) { r = null; }
            // A failed conversion, such as a texture whose pixels cannot be read, caches null so
            // the work is not retried every frame. Callers then fall back to tinting.
            cache[src] = r;
            return r;
        }

        // Mob materyallerini kilit renginde / orijinal renkte tutar.
        private void ApplyLockTint(MobCard card, bool locked)
        {
            // Nothing to do before the model loads or when the wanted state is already applied.
            if (card.Model == null || card.Tinted == locked) return;
            // Original colours are snapshotted on the first call, before any tint is applied, so
            // unlocking restores them exactly.
            if (card.TintMats == null)
            {
                card.TintMats = new List<Material>();
                card.TintOrigColors = new List<Color>();
                card.TintHadEmission = new List<bool>();
                card.TintOrigEmissions = new List<Color>();
                foreach (Renderer r in card.Model.GetComponentsInChildren(typeof(Renderer)))
                {
                    if (r == null) continue;
                    // Renderer.materials returns per-renderer instances, so tinting one preview
                    // does not affect other mobs sharing the same material.
                    foreach (Material m in r.materials)
                    {
                        if (m == null || !m.HasProperty("_Color")) continue;
                        card.TintMats.Add(m);
                        card.TintOrigColors.Add(m.GetColor("_Color"));
                        bool hadEm = m.HasProperty("_Emission");
                        card.TintHadEmission.Add(hadEm);
                        card.TintOrigEmissions.Add(hadEm ? m.GetColor("_Emission") : Color.black);
                    }
                }
            }
            for (int i = 0; i < card.TintMats.Count; ++i)
            {
                Material m = card.TintMats[i];
                if (m == null) continue;
                if (locked)
                {
                    Color oc = card.TintOrigColors[i];
                    // Each channel is multiplied by LockedTint, so (1.0, 0.5, 0.2) becomes (0.16,
                    // 0.08, 0.036), and alpha is kept.
                    m.SetColor("_Color", new Color(oc.r * LockedTint.r, oc.g * LockedTint.g, oc.b * LockedTint.b, oc.a));
                    if (card.TintHadEmission[i])
                    {
                        Color oe = card.TintOrigEmissions[i];
                        m.SetColor("_Emission", new Color(oe.r * LockedTint.r, oe.g * LockedTint.g, oe.b * LockedTint.b, oe.a));
                    }
                }
                else
                {
                    m.SetColor("_Color", card.TintOrigColors[i]);
                    if (card.TintHadEmission[i]) m.SetColor("_Emission", card.TintOrigEmissions[i]);
                }
            }
            card.Tinted = locked;
        }

        private static Rect OffsetRect(Rect rect, Vector2 off)
        {
            return new Rect(rect.x + off.x, rect.y + off.y, rect.width, rect.height);
        }

        private static Rect InflateRect(Rect rect, float x, float y)
        {
            // Grows the rect by x on the left and right and y on the top and bottom, so 10×10
            // inflated by (2, 3) becomes 14×16.
            return new Rect(rect.x - x, rect.y - y, rect.width + 2f * x, rect.height + 2f * y);
        }

        private int CompareDeferredByHover(int a, int b)
        {
            // An index outside mobCards counts as HoverT 0, so it sorts among the least hovered.
            float ha = a >= 0 && a < mobCards.Count ? mobCards[a].HoverT : 0f;
            float hb = b >= 0 && b < mobCards.Count ? mobCards[b].HoverT : 0f;
            return ha.CompareTo(hb);
        }

        /// <summary>Local-GUI rect'ini pixel-space'ine tasir.</summary>
        private bool LocalToPixel(Rect local, out Rect pixel)
        {
            // Unclip turns the scroll-view-local rect into window GUI coordinates before the move
            // to pixel space.
            Rect clip = GUIClip.Unclip(local);
            if (Screen.width <= Cached.GlobalUIScaler.referenceWidth || Screen.height <= Cached.GlobalUIScaler.referenceHeight)
            {
                // Unscaled: GUI y -> GL y flip (top-down -> bottom-up).
                pixel = new Rect(clip.xMin, Screen.height - clip.yMax, clip.width, clip.height);
            }
            else
                pixel = Cached.GlobalUIScaler.GetScaledRect(clip, GlobalUIScaler.GUIAnchor.Center);
            // Callers skip rendering when the result is smaller than one pixel in either
            // direction.
            return pixel.width >= 1f && pixel.height >= 1f;
        }

        // Tilted kart: tum kart GL geometrisi olarak (LoadPixelMatrix + GL.QUADS) perspektifle cizilir.
        private void DrawCardTilted(CardsTab.CardsArea area, MobCard card, bool unlocked, float tiltAmt,
            Rect visRect)
        {
            Rect pa;
            if (!LocalToPixel(area.CardSlotBgRect, out pa)) return;

            Rect LR = area.CardSlotBgRect;
            // Pixels per local GUI unit, used to carry local offsets from the card centre into
            // pixel space.
            float scale = pa.width / LR.width;
            float pcx = pa.x + pa.width * 0.5f, pcy = pa.y + pa.height * 0.5f;
            float lcx = LR.x + LR.width * 0.5f, lcy = LR.y + LR.height * 0.5f;
            // Pitch comes from the vertical tilt and yaw from the horizontal tilt, each up to 24°
            // scaled by the hover amount.
            Quaternion rot = Quaternion.Euler(card.TiltY * TILT_MAX_ANG * tiltAmt, card.TiltX * TILT_MAX_ANG * tiltAmt, 0f);
            // A focal length of three card widths gives mild perspective. A point pushed back by z
            // = 0.1·focal is scaled by 1 / 1.1 ≈ 0.91.
            float focal = pa.width * 3f;
            float pop = 1f + TILT_POP * tiltAmt;

            // Maps a local GUI point with depth d to pixel space. It centres on the card, scales
            // with pop, flips y to point up, rotates, and divides by the perspective factor.
            Vector2 Project(float lx, float ly, float d)
            {
                Vector3 cam = rot * new Vector3((lx - lcx) * scale * pop,
                                                -(ly - lcy) * scale * pop,
                                                d * scale);
                float h = focal / (focal + cam.z);
                return new Vector2(pcx + cam.x * h, pcy + cam.y * h);
            }

            // Draws one quad with glMat for the given texture and colour. Corners are emitted
            // bottom-left, bottom-right, top-right, top-left, with the requested UV range.
            void Quad(Texture tex, Rect lr, float u0, float u1, float vTop, float vBottom, float d, Color color)
            {
                if (tex == null || lr.width <= 0f || lr.height <= 0f) return;
                glMat.SetTexture("_MainTex", tex); glMat.SetColor("_Color", color);
                glMat.SetPass(0);
                Vector2 tL = Project(lr.xMin, lr.yMin, d), tR = Project(lr.xMax, lr.yMin, d),
                        bR = Project(lr.xMax, lr.yMax, d), bL = Project(lr.xMin, lr.yMax, d);
                GL.Begin(GL.QUADS);
                GL.Color(color);
                GL.TexCoord2(u0, vBottom); GL.Vertex3(bL.x, bL.y, 0f);
                GL.TexCoord2(u1, vBottom); GL.Vertex3(bR.x, bR.y, 0f);
                GL.TexCoord2(u1, vTop);    GL.Vertex3(tR.x, tR.y, 0f);
                GL.TexCoord2(u0, vTop);    GL.Vertex3(tL.x, tL.y, 0f);
                GL.End();
            }

            void TexQuad(Texture tex, Rect lr, float d, Color color)
            {
                // Maps the whole texture, with v = 1 at the top edge since texture v runs upward.
                Quad(tex, lr, 0f, 1f, 1f, 0f, d, color);
            }

            // Nine-slice drawing: the borders keep their local size and the centre stretches. With
            // 10-unit borders on a 64-pixel texture, the u stops are 0, 0.156, 0.844 and 1.
            void SlicedQuad(SlicedTexture2D sliced, Rect lr, float d, Color color)
            {
                if (sliced == null) return;
                Texture2D tex = sliced.GetTexture();
                if (tex == null) return;
                float bl = sliced.borderLeft, br = sliced.borderRight, bt = sliced.borderTop, bb = sliced.borderBottom;
                float[] X = new float[] { lr.xMin, lr.xMin + bl, lr.xMax - br, lr.xMax };
                float[] Y = new float[] { lr.yMin, lr.yMin + bt, lr.yMax - bb, lr.yMax };
                float[] uS = new float[] { 0f, bl / tex.width,  1f - br / tex.width, 1f };
                float[] vS = new float[] { 1f, 1f - bt / tex.height,  bb / tex.height,  0f };
                for (int yi = 0; yi < 3; yi++)
                    for (int xi = 0; xi < 3; xi++)
                    {
                        Rect slot = new Rect(X[xi], Y[yi], X[xi+1] - X[xi], Y[yi+1] - Y[yi]);
                        Quad(tex, slot, uS[xi], uS[xi+1], vS[yi], vS[yi+1], d, color);
                    }
            }

            // LoadPixelMatrix makes GL vertex coordinates screen pixels with the origin at the
            // bottom left, matching Project's output.
            GL.PushMatrix(); GL.LoadPixelMatrix();
            // 1) bg
            if (area.RenderCardSlotBg)
            {
                SlicedQuad(area.CardSlotBg, area.CardSlotBgRect, 0f, Color.white);
            }

            // 2) dongBg (+ glow)
            if (area.RenderCardSlotDongBg && area.CardSlotDongBg != null)
            {
                Texture2D baseTex = area.CardSlotDongBg, tex = baseTex;
                bool hasTex = false;
                if (!unlocked)
                {
                    Texture2D g = GetProcessed(baseTex, true, false);
                    if (g != null) tex = g; else hasTex = true;
                }
                // Mirrors DrawCardBody: a failed gray conversion is replaced by a dark tint on the
                // colour texture.
                Color tint = hasTex ? new Color(0.42f, 0.42f, 0.47f, 1f) : Color.white;
                TexQuad(tex, area.CardSlotDongBgRect, 0f, tint);
                float gh = Mathf.Clamp01(tiltAmt * HOVER_GLOW);
                if (gh > 0.01f)
                {
                    Texture2D bright = hasTex ? null : GetProcessed(baseTex, !unlocked, true);
                    if (bright != null)
                        TexQuad(bright, area.CardSlotDongBgRect, 0f, new Color(1f, 1f, 1f, gh));
                    else if (whitePixel != null)
                        TexQuad(whitePixel, area.CardSlotDongBgRect, 0f, new Color(1f, 1f, 1f, 0.18f * gh));
                }
            }
            // The pixel matrix is popped before the model is rendered and pushed again for the
            // overlays drawn after it.
            GL.PopMatrix();

            // 3) Model: projelenen cam alani ile kartin ic alaninin kesisimine render edilir
            Rect camA = area.CamAreaRect;
            if (area.RenderCamArea && card.Loaded && card.Model != null)
            {
                Vector2 mTL = Project(camA.xMin, camA.yMin, 0f), mTR = Project(camA.xMax, camA.yMin, 0f),
                        mBL = Project(camA.xMin, camA.yMax, 0f), mBR = Project(camA.xMax, camA.yMax, 0f);
                Vector2 visMid = (mTL + mBL) * 0.5f, visBot = (mTR + mBR) * 0.5f;
                Vector2 visMidH = (mTL + mTR) * 0.5f, visBotH = (mBL + mBR) * 0.5f;
                // Multiplying the sum of the four projected corners by BUMP_DUR, whose value is
                // 0.25, gives their average, which is the projected centre.
                Vector2 camCN = (mTL + mTR + mBL + mBR) * BUMP_DUR;
                float visW = (visBot - visMid).magnitude;
                float visH = (visBotH - visMidH).magnitude;
                float bCx = camA.x + camA.width * 0.5f, bCy = camA.y + camA.height * 0.5f;
                // tCam and its size are where the camera area would sit with the card popped but
                // not rotated. They are the reference point for exaggerating the deformation.
                Vector2 tCam = new Vector2(pcx + (bCx - lcx) * scale * pop, pcy - (bCy - lcy) * scale * pop);
                float tCamW = camA.width * scale * pop, tCamH = camA.height * scale * pop;
                // display = hedef + (canli - hedef) * EXAG
                camCN = tCam + (camCN - tCam) * MOB_DEFORM_EXAG;
                visW = tCamW + (visW - tCamW) * MOB_DEFORM_EXAG;
                visH = tCamH + (visH - tCamH) * MOB_DEFORM_EXAG;
                Rect visR = new Rect(camCN.x - visW * 0.5f, camCN.y - visH * 0.5f, visW, visH);

                Rect cardExt = area.CardSlotBgRect;
                Vector2 cTL = Project(cardExt.xMin, cardExt.yMin, 0f);
                Vector2 cTR = Project(cardExt.xMax, cardExt.yMin, 0f);
                Vector2 cBL = Project(cardExt.xMin, cardExt.yMax, 0f);
                Vector2 cBR = Project(cardExt.xMax, cardExt.yMax, 0f);
                Vector2 cardCN = (cTL + cTR + cBL + cBR) * BUMP_DUR;
                float cardW = ((cTR + cBR) * 0.5f - (cTL + cBL) * 0.5f).magnitude;
                float cardH = ((cBL + cBR) * 0.5f - (cTL + cTR) * 0.5f).magnitude;
                // The projected card, shrunk by 2 px on each side, masks the model so it never
                // draws over the frame border.
                Rect maskCardI = new Rect(cardCN.x - cardW * 0.5f + 2f, cardCN.y - cardH * 0.5f + 2f,
                                           cardW - 4f, cardH - 4f);
                float innerX0 = Mathf.Max(visR.xMin, maskCardI.xMin), innerX1 = Mathf.Min(visR.xMax, maskCardI.xMax);
                float innerY0 = Mathf.Max(visR.yMin, maskCardI.yMin), innerY1 = Mathf.Min(visR.yMax, maskCardI.yMax);
                if (innerX1 - innerX0 >= 1f && innerY1 - innerY0 >= 1f && visR.width >= 1f && visR.height >= 1f)
                {
                    Rect rend = new Rect(innerX0, innerY0, innerX1 - innerX0, innerY1 - innerY0);
                    // The rendered sub-rect is expressed as fractions of visR. fy is measured from
                    // the top, which is yMax in pixel space, matching how RenderMobToPixelRect
                    // reads fy0 and fy1.
                    float fx0 = (rend.xMin - visR.xMin) / visR.width, fx1 = (rend.xMax - visR.xMin) / visR.width;
                    float fy0 = (visR.yMax - rend.yMax) / visR.height, fy1 = (visR.yMax - rend.yMin) / visR.height;
                    RenderMobToPixelRect(card, rend, camA.width / camA.height, fx0, fx1, fy0, fy1);
                }
            }
            else if (card.Loaded && card.Model == null && nameStyle != null)
                GUI.Label(area.CardSlotBgRect, card.Name, nameStyle);

            // 4) GRADIENT + ikon + progress + title
            GL.PushMatrix(); GL.LoadPixelMatrix();
            // The gradient and overlay layers use small negative depths, so Project moves them
            // slightly relative to the depth-0 base layers when tilted.
            if (area.RenderCardSlotGradient) SlicedQuad(area.CardSlotGradient, area.CardSlotGradientRect, -2f, new Color(0f,0f,0f,1f));
            if (area.RenderCardSlotTopGradient) SlicedQuad(area.CardSlotTopGradient, area.CardSlotTopGradientRect, -2f, new Color(0f,0f,0f,1f));
            if (area.RenderCardSlotTypeIcon && area.CardSlotTypeIcon != null)
                TexQuad(area.CardSlotTypeIcon, area.CardSlotTypeIconRect, -3f, Color.white);
            if (area.RenderCardSlotProgressBg) SlicedQuad(area.CardSlotProgressBg, area.CardSlotProgressBgRect, -3f, Color.white);
            if (area.RenderCardSlotProgressFill && area.CardSlotProgressFill != null)
            {
                float frac = 1f;
                if (!unlocked && card.Def.m_iKillsRequired > 0)
                    frac = Mathf.Clamp01((float)MonsterCardManager.GetInspectKills(card.Def.m_iCardID) / card.Def.m_iKillsRequired);
                if (frac > 0f)
                {
                    Rect fr = area.CardSlotProgressFillRect; fr.width *= frac;
                    // The u range stops at frac, so the fill texture is cropped rather than
                    // squeezed into the shorter bar.
                    Quad(area.CardSlotProgressFill, fr, 0f, frac, 1f, 0f, -3f, Color.white);
                }
            }
            GL.PopMatrix();

            // title: yakalanmis title texture'i varsa GL ile, yoksa OnGUI Label
            if (area.CardSlotTitleFront != null
                && titleTexCache.TryGetValue(TitleKey(area.CardSlotTitleFront), out Texture2D titleTex)
                && titleTex != null
                && titleTexSize.TryGetValue(TitleKey(area.CardSlotTitleFront), out Vector2 titleSize))
            {
                GL.PushMatrix(); GL.LoadPixelMatrix();
                Rect ftr2 = area.CardSlotTitleFrontRect;
                Rect tr = new Rect(ftr2.x + (ftr2.width - titleSize.x) * 0.5f, ftr2.y + (ftr2.height - titleSize.y) * 0.5f,
                    titleSize.x, titleSize.y);
                if (area.RenderCardSlotTitleBack && area.CardSlotTitleBackStyle != null)
                {
                    // The back copy is offset by the same amount the back title rect sits from the
                    // front one, and tinted with the back style's text colour.
                    Vector2 off = new Vector2(
                        area.CardSlotTitleBackRect.x - ftr2.x,
                        area.CardSlotTitleBackRect.y - ftr2.y);
                    TexQuad(titleTex, OffsetRect(tr, off), -3f, area.CardSlotTitleBackStyle.normal.textColor);
                }
                if (area.RenderCardSlotTitleFront && area.CardSlotTitleFrontStyle != null)
                    TexQuad(titleTex, tr, -3f, area.CardSlotTitleFrontStyle.normal.textColor);
                GL.PopMatrix();
                return;
            }
            {
                if (area.RenderCardSlotTitleBack && area.CardSlotTitleBackStyle != null)
                    GUI.Label(area.CardSlotTitleBackRect, area.CardSlotTitleBack, area.CardSlotTitleBackStyle);
                if (area.RenderCardSlotTitleFront && area.CardSlotTitleFrontStyle != null)
                    GUI.Label(area.CardSlotTitleFrontRect, area.CardSlotTitleFront, area.CardSlotTitleFrontStyle);
            }
        }

        // title tex key: text + UI olcek faktoru -> olcek degisince re-capture.
        private string TitleKey(string text)
        {
            // The UI scale is part of the key, so "ORC" at 1.25 becomes "ORC|1.25", and a scale
            // change forces a new capture.
            float h = Cached.GlobalUIScaler != null? Cached.GlobalUIScaler.customScaleFactor : 1f;
            return text + "|" + h.ToString("0.00");
        }

        // Henuz yakalanmamis ilk title'i siyah zemin + beyaz text olarak cizip ReadPixels ile alfa texture'a cevirir.
        private void CaptureNextTitleTex()
        {
            if (templateArea == null || templateArea.CardSlotTitleFrontStyle == null) return;
            if (whitePixel == null || texStyle == null) return;

            string text = null;
            for (int k = 0; k < CardsTab.CardsAreaList.Count; k++)
            {
                string s = CardsTab.CardsAreaList[k].CardSlotTitleFront;
                if (string.IsNullOrEmpty(s) || titleTexCache.ContainsKey(TitleKey(s))) continue;
                text = s; break;
            }
            if (text == null) return;

            try
            {
                if (titleCaptureStyle == null)
                {
                    titleCaptureStyle = new GUIStyle(templateArea.CardSlotTitleFrontStyle);
                    titleCaptureStyle.normal.textColor = Color.white;
                    titleCaptureStyle.alignment = TextAnchor.MiddleCenter;
                }
                Vector2 sz = titleCaptureStyle.CalcSize(new GUIContent(text));
                // Text that measures smaller than one unit is cached as null so it is not measured
                // again.
                if (sz.x < 1f || sz.y < 1f) { titleTexCache[TitleKey(text)] = null; return; }

                int bgPad = 2;
                // The capture box is the text size plus padding, 2 px inside the black background
                // area.
                Rect capL = new Rect(CardsTab.BlackbgRect.x + bgPad, CardsTab.BlackbgRect.y + bgPad, sz.x + bgPad * 3, sz.y + bgPad * 2);
                Rect capG;
                if (!LocalToPixel(capL, out capG)) return;
                Color oldC = GUI.color; GUI.color = Color.black;
                texStyle.normal.background = whitePixel;
                GUI.Label(capL, GUIContent.none, texStyle);
                GUI.color = oldC;
                GUI.Label(capL, text, titleCaptureStyle);

                // pixel-space yakala
                int tw = Mathf.Max(1, (int)capG.width), th = Mathf.Max(1, (int)capG.height);
                Texture2D tt = new Texture2D(tw, th, TextureFormat.ARGB32, false);
                // ReadPixels copies from the current render target at the pixel rect where the
                // text was just drawn this repaint.
                tt.ReadPixels(new Rect(capG.x, capG.y, tw, th), 0, 0, false);
                Color[] px = tt.GetPixels();
                for (int p = 0; p < px.Length; ++p)
                {
                    // The brightest channel becomes alpha, so white text gives alpha 1, the black
                    // box gives 0, and antialiased edges fall in between.
                    float lum = Mathf.Max(px[p].r, Mathf.Max(px[p].g, px[p].b));
                    px[p] = new Color(1f, 1f, 1f, lum);
                }
                tt.SetPixels(px); tt.Apply();
                titleTexCache[TitleKey(text)] = tt;
                // The stored size is the local capture rect, not the pixel size, so the mask is
                // drawn back at the same local dimensions.
                titleTexSize[TitleKey(text)] = new Vector2(capL.width, capL.height);

                GUI.color = Color.black;
                texStyle.normal.background = whitePixel;
                GUI.Label(capL, GUIContent.none, texStyle);
                GUI.color = oldC;
            }
            catch (Exception e) { Logger.LogError("MonsterCards title capture ERR: " + e); titleTexCache[TitleKey(text)] = null; }
        }


        /// <summary>
        /// Edges are rounded rather than the size, so neighbouring rects keep shared edges. x 10.4
        /// with width 20.3 becomes 10 and 21.
        /// </summary>
        private static Rect SnapRect(Rect r)
        {
            float x0 = Mathf.Round(r.xMin), y0 = Mathf.Round(r.yMin);
            float x1 = Mathf.Round(r.xMax), y1 = Mathf.Round(r.yMax);
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }

        /// <summary>
        /// Intersects r with b. A rect outside b collapses to zero size at the clamped corner
        /// instead of getting a negative size.
        /// </summary>
        private static Rect ClampInside(Rect r, Rect b)
        {
            float x0 = Mathf.Max(r.xMin, b.xMin), y0 = Mathf.Max(r.yMin, b.yMin);
            float x1 = Mathf.Min(r.xMax, b.xMax), y1 = Mathf.Min(r.yMax, b.yMax);
            if (x1 < x0) x1 = x0;
            if (y1 < y0) y1 = y0;
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }

        // Mob adi bg icine sigmiyorsa ".." ile kes (hover'da tooltip ile tam ad).
        private static string FitTitle(string name, GUIStyle style, float width, out bool truncated)
        {
            truncated = false;
            string s = (name ?? "").ToUpper();
            // With no style or a width of 4 units or less, the name is returned upper-cased but
            // untrimmed and not flagged as truncated.
            if (style == null || width <= 4f) return s;
            if (style.CalcSize(new GUIContent(s)).x <= width) return s;
            truncated = true;
            string c = s;
            while (c.Length > 1 && style.CalcSize(new GUIContent(c + "..")).x > width)
                c = c.Substring(0, c.Length - 1);
            return c + "..";
        }

        private static GUIStyle MakeSlicedStyle(SlicedTexture2D sliced)
        {
            if (sliced == null || sliced.GetTexture() == null) return null;
            // The slice borders become the style's border, so GUI.Label draws the texture
            // nine-sliced like the GL path.
            GUIStyle s = new GUIStyle { normal = { background = sliced.GetTexture() } };
            s.border = new RectOffset((int)sliced.borderLeft, (int)sliced.borderRight, (int)sliced.borderTop, (int)sliced.borderBottom);
            return s;
        }

        // Mob spawn'larinin en yogun oldugu grid'in monstercardbg_XX_YY.png'i; yoksa 00_00.
        private Texture2D LoadDongBg(int npcType)
        {
            int gx = 0, gy = 0;
            WorldDataContainer wdc = WorldDataContainer.ms_worldDataContainer;
            List<Vector3> spawns;
            if (wdc != null && wdc.MobPosByType != null && wdc.MobPosByType.TryGetValue(npcType, out spawns) && spawns.Count > 0)
            {
                Dictionary<int, int> grid = new Dictionary<int, int>();
                int bestGrid = -1;
                int bestCount = 0;
                for (int i = 0; i < spawns.Count; ++i)
                {
                    // World x and z are divided by the grid size and floored. Cells outside 0..15
                    // are ignored.
                    int gridX = Mathf.FloorToInt(spawns[i].x / DongLoader.GridSize);
                    int gridY = Mathf.FloorToInt(spawns[i].z / DongLoader.GridSize);
                    if (gridX < 0 || gridY < 0 || gridX > 15 || gridY > 15) continue;
                    // The cell is packed as gy × 16 + gx. Cell (3, 5) becomes key 83, and % 16
                    // with / 16 recovers 3 and 5.
                    int gridKey = gridY * 16 + gridX;
                    int gc = 0;
                    grid.TryGetValue(gridKey, out gc);
                    gc++;
                    grid[gridKey] = gc;
                    // The strict comparison means that on a tie, the first cell to reach the top
                    // count wins.
                    if (gc > bestCount)
                    {
                        bestCount = gc;
                        bestGrid = gridKey;
                    }
                }
                if (bestGrid >= 0)
                {
                    gx = bestGrid % 16;
                    gy = bestGrid / 16;
                }
            }
            // The file name uses two-digit cell numbers, such as monstercardbg_03_05.png.
            Texture2D tex = LoadDongBgCached(string.Format("FFRGui/MonsterCards/monstercardbg_{0:00}_{1:00}.png", gx, gy));
            if (tex == null) tex = LoadDongBgCached("FFRGui/MonsterCards/monstercardbg_00_00.png");
            return tex;
        }

        // Kartin spawn dong'u (en yogun grid'deki spawn noktasini iceren dong adi)
        private string GetDongName(int npcType)
        {
            WorldDataContainer wdc = WorldDataContainer.ms_worldDataContainer;
            if (wdc == null || wdc.MobPosByType == null || wdc.WorldNameData == null
                || wdc.WorldNameData.m_pWorldNameData == null) return "";
            List<Vector3> spawns;
            if (!wdc.MobPosByType.TryGetValue(npcType, out spawns) || spawns.Count == 0) return "";
            Dictionary<int, int> grid = new Dictionary<int, int>();
            int bestGrid = -1;
            int bestCount = 0;
            for (int i = 0; i < spawns.Count; ++i)
            {
                int gridX = Mathf.FloorToInt(spawns[i].x / DongLoader.GridSize);
                int gridY = Mathf.FloorToInt(spawns[i].z / DongLoader.GridSize);
                int gridKey = gridY * 16 + gridX;
                int gc = 0;
                grid.TryGetValue(gridKey, out gc);
                gc++;
                grid[gridKey] = gc;
                if (gc > bestCount)
                {
                    bestCount = gc;
                    bestGrid = gridKey;
                }
            }
            Vector3 spawn = spawns[0];
            // The first spawn whose cell matches the busiest cell is used, with the first spawn as
            // the starting value.
            for (int i = 0; i < spawns.Count; ++i)
            {
                int gridX = Mathf.FloorToInt(spawns[i].x / DongLoader.GridSize);
                int gridKey = (Mathf.FloorToInt(spawns[i].z / DongLoader.GridSize) * 16 + gridX);
                if (gridKey == bestGrid) { spawn = spawns[i]; break; }
            }
            Vector2 pos = new Vector2(spawn.x, spawn.z);
            DongNameData[] data = wdc.WorldNameData.m_pWorldNameData;
            for (int i = 0; i < data.Length; ++i)
            {
                // Areas are checked in array order against the spawn's x and z, and the first
                // containing one wins.
                if (data[i] != null && data[i].Area.Contains(pos)) return data[i].DongName;
            }
            return "";
        }

        private static Dictionary<string, Texture2D> dongBgCache = new Dictionary<string, Texture2D>();
        /// <summary>
        /// A static cache shared by all handlers. Null results are cached too, so a missing
        /// background is not requested again.
        /// </summary>
        private static Texture2D LoadDongBgCached(string path)
        {
            Texture2D t;
            if (dongBgCache.TryGetValue(path, out t)) return t;
            t = AssetLoadHandler.LoadCustomIfExists(path, typeof(Texture2D)) as Texture2D;
            dongBgCache[path] = t;
            return t;
        }

        /// <summary>
        /// Builds mobCards and a parallel CardsAreaList, index for index, then creates the shared
        /// styles, white pixel, GL material and preview camera once. It returns without building,
        /// and is retried next render, until bundles, a template area, the card table and the NPC
        /// table are all available.
        /// </summary>
        private void EnsureCards()
        {
            if (cardsBuilt) return;
            if (!Cached.BundlesReady) return;
            // The template is captured before CardsAreaList is cleared further down. It stays
            // cached across rebuilds, which is why a later rebuild still has its source layout.
            if (templateArea == null && CardsTab.CardsAreaList.Count > 0) templateArea = CardsTab.CardsAreaList[0];
            if (templateArea == null) return;
            MonsterCardElement[] elems = MonsterCardTable.Cards;
            if (elems == null || elems.Length == 0) return;
            const int TBL_NPC = 10, CELL_NPC_BASE = 0, CELL_NAME = 1, CELL_MESH = 2;
            NpcTableScript npcTable = TableContainer.GetTable(TBL_NPC) as NpcTableScript;
            if (npcTable == null) return;

            List<MobCard> list = new List<MobCard>();
            for (int i = 0; i < elems.Length; ++i)
            {
                MonsterCardElement def = elems[i]; if (def == null) continue;
                // Cards whose NPC or mesh row is missing are skipped, so a card's index can differ
                // from its position in the card table.
                NpcTableElement npc = npcTable.GetAt(CELL_NPC_BASE, def.m_iNpcType) as NpcTableElement;
                if (npc == null) continue;
                MeshNameElement mesh = npcTable.GetAt(CELL_MESH, npc.m_iMesh) as MeshNameElement;
                if (mesh == null) continue;
                MobCard mc = new MobCard();
                mc.Def = def; mc.NpcType = def.m_iNpcType; mc.Table = npc; mc.Mesh = mesh;
                StringTableElement st = npcTable.GetAt(CELL_NAME, npc.m_iNpcName) as StringTableElement;
                mc.Name = st != null ? st.m_strName : ("Mob " + def.m_iNpcType);
                list.Add(mc);
            }

            CardsTab.CardsArea t = templateArea;
            float slotW = t.CardSlotBgRect.width, slotH = t.CardSlotBgRect.height;
            float contentW = CardsTab.BlackbgRect.width - SCROLLBAR_W;
            float stride = slotW + ROW_GAP, rowStride = slotH + ROW_GAP;
            float gridW = COLUMNS * stride - ROW_GAP;
            // The grid is centred in the content width. A content width of 600, a slot width of
            // 140 and a stride of 146 give a grid width of 578 and a left offset of 11.
            float ox = Mathf.Max(0f, (contentW - gridW) * 0.5f);

            // The slice borders of the background define each card's inner rect. The background,
            // camera and gradient rects are clamped inside it so they never cover the frame.
            float br = t.CardSlotBg != null ? t.CardSlotBg.borderLeft : 0f;
            float rb = t.CardSlotBg != null ? t.CardSlotBg.borderRight : 0f;
            float tt = t.CardSlotBg != null ? t.CardSlotBg.borderTop : 0f;
            float bbo = t.CardSlotBg != null ? t.CardSlotBg.borderBottom : 0f;
            CardsTab.CardsAreaList.Clear();
            mobCards.Clear();
            for (int i = 0; i < list.Count; ++i)
            {
                int col = i % COLUMNS, row = i / COLUMNS;
                // Moves the template slot to column col and row row. Every template rect gets the
                // same offset, which keeps their relative placement.
                Vector2 off = new Vector2(ox + col * stride - t.CardSlotBgRect.x, row * rowStride - t.CardSlotBgRect.y);

                CardsTab.CardsArea a = new CardsTab.CardsArea();
                a.CardSlotBg = t.CardSlotBg;
                Rect bgLocal = SnapRect(OffsetRect(t.CardSlotBgRect, off));
                Rect cardIntBg = new Rect(bgLocal.x + br, bgLocal.y + tt, bgLocal.width - br - rb, bgLocal.height - tt - bbo);
                a.CardSlotBgRect = bgLocal;
                a.RenderCardSlotBg = t.RenderCardSlotBg;
                a.CardSlotDongBg = LoadDongBg(list[i].NpcType);
                if (a.CardSlotDongBg == null) a.CardSlotDongBg = t.CardSlotDongBg;
                a.CardSlotDongBgRect = SnapRect(ClampInside(OffsetRect(t.CardSlotDongBgRect, off), cardIntBg));
                a.RenderCardSlotDongBg = t.RenderCardSlotDongBg;
                // A template camera area narrower or shorter than one unit is replaced by the
                // background rect.
                Rect camSrc = t.CamAreaRect.width >= 1f && t.CamAreaRect.height >= 1f ? t.CamAreaRect : t.CardSlotDongBgRect;
                a.CamAreaRect = SnapRect(ClampInside(OffsetRect(camSrc, off), cardIntBg));
                a.RenderCamArea = t.RenderCamArea;
                a.CardSlotGradient = t.CardSlotGradient;
                a.CardSlotGradientRect = SnapRect(ClampInside(OffsetRect(t.CardSlotGradientRect, off), cardIntBg));
                a.RenderCardSlotGradient = t.RenderCardSlotGradient;
                a.CardSlotTopGradient = t.CardSlotTopGradient;
                a.CardSlotTopGradientRect = SnapRect(ClampInside(OffsetRect(t.CardSlotTopGradientRect, off), cardIntBg));
                a.RenderCardSlotTopGradient = t.RenderCardSlotTopGradient;
                bool trunc;
                // The title is fitted 4 units narrower than its rect to leave a small margin.
                string fitted = FitTitle(list[i].Name, t.CardSlotTitleFrontStyle, t.CardSlotTitleFrontRect.width - 4f, out trunc);
                list[i].TitleTruncated = trunc;
                a.CardSlotTitleBack = fitted;
                a.CardSlotTitleBackStyle = t.CardSlotTitleBackStyle;
                a.CardSlotTitleBackRect = OffsetRect(t.CardSlotTitleBackRect, off);
                a.RenderCardSlotTitleBack = t.RenderCardSlotTitleBack;
                a.CardSlotTitleFront = fitted;
                a.CardSlotTitleFrontStyle = t.CardSlotTitleFrontStyle;
                a.CardSlotTitleFrontRect = OffsetRect(t.CardSlotTitleFrontRect, off);
                a.RenderCardSlotTitleFront = t.RenderCardSlotTitleFront;
                a.CardSlotTypeIcon = t.CardSlotTypeIcon;
                a.CardSlotTypeIconRect = SnapRect(OffsetRect(t.CardSlotTypeIconRect, off));
                a.RenderCardSlotTypeIcon = t.RenderCardSlotTypeIcon;
                a.CardSlotProgressBg = t.CardSlotProgressBg;
                a.CardSlotProgressBgRect = SnapRect(OffsetRect(t.CardSlotProgressBgRect, off));
                a.RenderCardSlotProgressBg = t.RenderCardSlotProgressBg;
                a.CardSlotProgressFill = t.CardSlotProgressFill;
                a.CardSlotProgressFillRect = SnapRect(OffsetRect(t.CardSlotProgressFillRect, off));
                a.RenderCardSlotProgressFill = t.RenderCardSlotProgressFill;
                CardsTab.CardsAreaList.Add(a);
                // Index fixes the preview model's position and is passed to LoadMobModel.
                list[i].Index = i;
                mobCards.Add(list[i]);
            }

            if (cardBgStyle == null) cardBgStyle = MakeSlicedStyle(t.CardSlotBg);
            if (gradientStyle == null) gradientStyle = MakeSlicedStyle(t.CardSlotGradient);
            if (topGradientStyle == null) topGradientStyle = MakeSlicedStyle(t.CardSlotTopGradient);
            if (progressBgStyle == null) progressBgStyle = MakeSlicedStyle(t.CardSlotProgressBg);
            if (texStyle == null) texStyle = new GUIStyle();
            if (whitePixel == null)
            {
                // 1x1 beyaz texture
                whitePixel = new Texture2D(1, 1);
                whitePixel.SetPixel(0, 0, Color.white);
                whitePixel.Apply();
            }
            if (glMat == null)
            {
                try {
                    // A dictionary lookup on a missing key throws. The catch logs it and leaves
                    // glMat null.
                    Material src = CachedElements.Materials.Dict["SlicedTextureMaterial"];
                    if (src != null) glMat = new Material(src);
                }
                catch (Exception e) { Logger.LogError("MonsterCards glMat ERR: " + e); }
            }

            if (previewCamera == null)
            {
                Camera cam = new GameObject("cmMonsterCardsInspect").AddComponent(typeof(Camera)) as Camera;
                cam.depth = -100f;
                // Clearing only depth lets the preview draw over whatever is already in its
                // pixelRect, and the lowest depth keeps it ordered first.
                cam.clearFlags = CameraClearFlags.Depth;
                cam.orthographic = true;
                cam.nearClipPlane = HOVER_ZOOM; cam.farClipPlane = 120f;
                // The camera is disabled so it only renders when RenderMobToPixelRect calls Render
                // for a card.
                cam.enabled = false;               // Render() manuel cagrilir
                previewCamera = cam;
            }

            if (nameStyle == null)
            {
                nameStyle = CachedElements.Fonts.CreateTextStyle("InspectCardName-1", 11, new Color(0.85f, 1f, 1f), TextAnchor.MiddleCenter,
                    CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));
                popupTitleStyle = CachedElements.Fonts.CreateTextStyle("InspectCardTitle-1", 14, new Color(1f, 0.92f, 0.6f), TextAnchor.MiddleCenter,
                    CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));
                popupTextStyle = CachedElements.Fonts.CreateTextStyle("InspectCardText-1", 12, new Color(0.85f, 1f, 1f), TextAnchor.MiddleLeft,
                    CachedElements.Fonts.GetRectOffset(new Vector4(0, 0, 0, 0)));
                // The popup background is only set when this texture loads. Its 20 px border keeps
                // the corners unstretched.
                Texture2D bgTex = AssetLoader.LoadCustom("FFRGui/Common/Contentbox.png", typeof(Texture2D), true, true) as Texture2D;
                if (bgTex != null)
                {
                    popupBgStyle = new GUIStyle
                    {
                        normal = { background = bgTex }
                    };
                    popupBgStyle.border = new RectOffset(20, 20, 20, 20);
                }
            }
            cardsBuilt = true;
            Logger.LogWarning("InspectCards: " + mobCards.Count + " kart (xdt m_pMonsterCardTable)");
        }

        private IEnumerator LoadQueueWorker()
        {
            // Cards load one at a time in queue order, each awaited before the next. Cards queued
            // meanwhile are picked up by the same loop.
            while (loadQueue.Count > 0)
            {
                MobCard card = loadQueue[0];
                loadQueue.RemoveAt(0);
                // The current generation is passed so a load finishing after a rebuild can tell
                // its result is stale.
                yield return Cached.MonoBehaviour.StartCoroutine(LoadMobModel(card, loadGeneration, card.Index));
            }
            loaderRunning = false;
        }

        // Custom olmayan asset icin gerekli WWW bundle'i yuklu degilse indirir.
        private IEnumerator EnsureBundleFor(string path, int isCustom)
        {
            // Custom assets and non-WWW loading need no bundle. The same applies when the bundle
            // is already in the loaded-bundle table.
            if (isCustom != 0) yield break;
            if (!AssetLoader.UseWWW()) yield break;
            string bundleName, internalPath;
            ResourceLocator.LocateWWWResource(path, out bundleName, out internalPath);
            if (AssetLoader.m_LoadWWWClasses[bundleName] != null) yield break;         // zaten yuklu bundle
            Logger.LogWarning("InspectCards: bundle indiriliyor " + bundleName + " (" + path + ")");
            Coroutine c = AssetLoader.LoadBundleOnDemand(bundleName);
            if (c != null) yield return c;
        }

        // Asset mob bundle'inda yoksa mob'un spawn grid'lerindeki dong bundle'larinda aranir.
        private IEnumerator LoadFromSpawnDongs(MobCard card, string path, System.Type t, AssetLoader.ResultHolder rh)
        {
            // The result is cleared first, so a caller sees null whenever no bundle has the asset.
            rh.result = null;
            if (!AssetLoader.UseWWW()) yield break;
            WorldDataContainer wdc = WorldDataContainer.ms_worldDataContainer;
            if (wdc == null || wdc.MobPosByType == null) yield break;
            List<Vector3> spawns;
            if (!wdc.MobPosByType.TryGetValue(card.NpcType, out spawns)) yield break;

            Dictionary<string, bool> tried = new Dictionary<string, bool>();
            // Up to six distinct grid bundles are tried, in spawn order. Repeated cells are
            // skipped, and the search stops at the first bundle that yields the asset.
            for (int i = 0; i < spawns.Count && tried.Count < 6; ++i)
            {
                int gridX = Mathf.FloorToInt(spawns[i].x / DongLoader.GridSize);
                int gridY = Mathf.FloorToInt(spawns[i].z / DongLoader.GridSize);
                string bundleName = string.Format("DongResources_{0,2:00}_{1,2:00}.resourceFile", gridX, gridY);
                if (tried.ContainsKey(bundleName)) continue;
                tried[bundleName] = true;
                if (AssetLoader.m_LoadWWWClasses[bundleName] == null)
                {
                    Logger.LogWarning("InspectCards: dong bundle indiriliyor " + bundleName + " (" + path + ")");
                    Coroutine c = AssetLoader.LoadBundleOnDemand(bundleName);
                    if (c != null) yield return c;
                }
                AssetBundle ab = (AssetBundle)AssetLoader.m_LoadWWWClasses[bundleName];
                if (ab == null) continue;
                if (!ab.Contains(path)) continue;
                rh.result = ab.Load(path, t);
                if (rh.result != null) yield break;
            }
        }

        /// <summary>
        /// Loads the mob's model plus its optional sub and main textures, each falling back to the
        /// spawn-grid bundles for non-custom assets. It then instantiates the model at its preview
        /// slot, applies the textures and spec maps, loops the idle animation, and seeds the
        /// framing bounds.
        /// </summary>
        private IEnumerator LoadMobModel(MobCard card, int generation, int index)
        {
            string meshPath = "Mob/" + card.Mesh.m_pstrMMeshModelString + ".kfm";
            yield return Cached.MonoBehaviour.StartCoroutine(EnsureBundleFor(meshPath, card.Mesh.m_pIsCustom));
            AssetLoader.ResultHolder rh = new AssetLoader.ResultHolder();
            yield return AssetLoadHandler.RequestLoadStatic(meshPath, typeof(Transform), rh, card.Mesh.m_pIsCustom);
            Transform src = rh.result as Transform;
            // model mob bundle'inda yoksa -> spawn-grid dong bundle fallback
            if (src == null && card.Mesh.m_pIsCustom == 0)
            {
                yield return Cached.MonoBehaviour.StartCoroutine(LoadFromSpawnDongs(card, meshPath, typeof(Transform), rh));
                src = rh.result as Transform;
            }

            Texture subTex = null, texA = null;
            // A texture name of "null" means the mesh has no texture of that kind.
            if (!card.Mesh.m_pstrMTextureString2.Equals("null"))
            {
                string subPath = "texture/" + card.Mesh.m_pstrMTextureString2 + ".dds";
                yield return Cached.MonoBehaviour.StartCoroutine(EnsureBundleFor(subPath, card.Mesh.m_pIsCustom));
                // The result holder is reused, so it is reset before each texture request to avoid
                // reading the previous asset.
                rh.result = null;
                yield return AssetLoadHandler.RequestLoadStatic(subPath, typeof(Texture), rh, card.Mesh.m_pIsCustom);
                subTex = rh.result as Texture;
                if (subTex == null && card.Mesh.m_pIsCustom == 0)
                {
                    yield return Cached.MonoBehaviour.StartCoroutine(LoadFromSpawnDongs(card, subPath, typeof(Texture), rh));
                    subTex = rh.result as Texture;
                }
            }
            if (!card.Mesh.m_pstrMTextureString.Equals("null"))
            {
                string subPath = "texture/" + card.Mesh.m_pstrMTextureString + ".dds";
                yield return Cached.MonoBehaviour.StartCoroutine(EnsureBundleFor(subPath, card.Mesh.m_pIsCustom));
                rh.result = null;
                yield return AssetLoadHandler.RequestLoadStatic(subPath, typeof(Texture), rh, card.Mesh.m_pIsCustom);
                texA = rh.result as Texture;
                if (texA == null && card.Mesh.m_pIsCustom == 0)
                {
                    yield return Cached.MonoBehaviour.StartCoroutine(LoadFromSpawnDongs(card, subPath, typeof(Texture), rh));
                    texA = rh.result as Texture;
                }
            }

            // After the last yield the cards may have been rebuilt. A changed generation drops the
            // result without touching the stale card.
            if (generation != loadGeneration) yield break; // kartlar yeniden kuruldu - sonucu at
            // A missing model still marks the card loaded, so it is not queued again and shows its
            // name instead.
            if (src == null) { card.Loading = false; card.Loaded = true; Logger.LogError("InspectCards: model yok Mob/" + card.Mesh.m_pstrMMeshModelString + ".kfm"); yield break; }
            if (src.animation) src.animation.playAutomatically = false;

            Vector3 pos = PreviewBase + new Vector3(index * PREVIEW_SPACING, 0f, 0f);
            Transform inst = UnityEngine.Object.Instantiate(src, pos, Quaternion.identity) as Transform;
            if (inst == null) { card.Loading = false; card.Loaded = true; yield break; }
            if (card.Mesh.m_pIsCustom == 1)
                Cached.AssetLoadHandler.SetToonMaterial(inst.gameObject, 1.0f, "NPC", 1f);

            // The NPC table's scale is applied uniformly so the preview matches the in-game size.
            // The framing bounds then take it into account.
            inst.localScale = new Vector3(card.Table.m_fScale, card.Table.m_fScale, card.Table.m_fScale);

            // Skinned meshes keep updating their bounds even though no scene camera sees them, so
            // the framing bounds follow the animation.
            foreach (SkinnedMeshRenderer smr in inst.GetComponentsInChildren(typeof(SkinnedMeshRenderer)))
                if (smr != null) smr.updateWhenOffscreen = true;

            foreach (Renderer r in inst.GetComponentsInChildren(typeof(Renderer)))
            {
                if (r == null) continue;
                // Textures are matched by material name, "sub" before "main". The spec map depends
                // on whether the table NPC type is 0.
                if (r.material.name.Contains("sub") && subTex != null)
                {
                    r.material.SetTexture("_MainTex", subTex);
                    if (r.material.HasProperty("_SpecMap")) r.material.SetTexture("_SpecMap", UserContainer.GetSubSpec());
                }
                else if (r.material.name.Contains("main") && texA != null)
                {
                    r.material.SetTexture("_MainTex", texA);
                    if (r.material.HasProperty("_SpecMap")) r.material.SetTexture("_SpecMap", card.Table.m_iNpcType == 0 ? UserContainer.GetMainSpec() : UserContainer.GetSubSpec());
                }
                else if (r.material.HasProperty("_SpecMap")) r.material.SetTexture("_SpecMap", card.Table.m_iNpcType == 0 ? UserContainer.GetMainSpec() : UserContainer.GetSubSpec());
            }

            Animation anim = inst.animation != null ? inst.animation : inst.GetComponentInChildren(typeof(Animation)) as Animation;
            if (anim != null)
            {
                // The idle clip "stand1" is preferred. Otherwise the first state is used, set to
                // loop.
                AnimationState st = anim["stand1"];
                if (st == null) foreach (AnimationState a0 in anim) { st = a0; break; }
                if (st != null) { st.wrapMode = WrapMode.Loop; anim.Play(st.name); }
            }

            card.Model = inst.gameObject;
            card.Anim = anim;
            UpdateFramingBounds(card);
            card.Loading = false; card.Loaded = true;
        }

        // Framing bounds: ilk frame'den baslayip calan animasyon suresi boyunca birikir (ilk extent'in 1.35x'iyle sinirli), sonra dondurulur.
        private void UpdateFramingBounds(MobCard card)
        {
            if (card.Model == null || card.BoundsFrozen) return;
            Bounds live = ComputeLiveBounds(card);
            if (!card.BoundsInit)
            {
                card.Bounds = live;
                card.InitialBounds = live;
                card.BoundsInit = true;
                float freezeDur = 2f;
                if (card.Anim != null)
                {
                    foreach (AnimationState st in card.Anim) // calan ilk state
                        if (st != null && card.Anim.IsPlaying(st.name)) { freezeDur = st.length; break; }
                }
                // The clip length is clamped to 1..4 s plus 0.1 s. With no playing clip, 2 s is
                // used. A 6 s clip therefore freezes after 4.1 s.
                card.BoundsUntil = Time.realtimeSinceStartup + Mathf.Clamp(freezeDur, 1f, 4f) + 0.1f;
            }
            else
            {
                Bounds band = card.Bounds;
                band.Encapsulate(live);
                // The cap is at least 0.05 per axis. An initial y extent of 1.0 caps at 1.35, so a
                // pose reaching 1.6 is held at 1.35.
                Vector3 limit = card.InitialBounds.extents * 1.35f;
                Vector3 he = band.extents;
                he.x = Mathf.Min(he.x, Mathf.Max(limit.x, 0.05f));
                he.y = Mathf.Min(he.y, Mathf.Max(limit.y, 0.05f));
                he.z = Mathf.Min(he.z, Mathf.Max(limit.z, 0.05f));
                card.Bounds = new Bounds(band.center, he * 2f);
                if (Time.realtimeSinceStartup >= card.BoundsUntil)
                {
                    card.BoundsFrozen = true;
                }
            }
        }

        // Particle/TrailRenderer haric en buyuk Renderer referans alinir; ondan cok uzak parcalar bounds'a girmez.
        private Bounds ComputeLiveBounds(MobCard card)
        {
            Component[] rends = card.Model.GetComponentsInChildren(typeof(Renderer));
            Renderer anchor = null;
            float bestD2d = -1f;
            for (int k = 0; k < rends.Length; ++k)
            {
                Renderer r = (Renderer)rends[k];
                if (r == null || !r.enabled) continue;
                if (r is ParticleRenderer || r is TrailRenderer) continue;
                float d = r.bounds.extents.magnitude;
                if (d > bestD2d) { bestD2d = d; anchor = r; }
            }
            if (anchor == null)
                return new Bounds(card.Model.transform.position, Vector3.one * 0.5f);
            Bounds b = anchor.bounds;
            for (int k = 0; k < rends.Length; ++k)
            {
                Renderer r = (Renderer)rends[k];
                if (r == null || r == anchor || !r.enabled) continue;
                if (r is ParticleRenderer || r is TrailRenderer) continue;
                float other = r.bounds.extents.magnitude;
                // For an anchor extent of 1.0 and another renderer's extent of 0.2, any renderer
                // whose centre is more than 1.8 away is left out.
                if ((r.bounds.center - anchor.bounds.center).magnitude > (bestD2d + other) * 1.5f) continue;
                b.Encapsulate(r.bounds);
            }
            return b;
        }

        // Model alani gorunur alana kirpilir, pixel-space'e cevrilip render edilir.
        private void DrawCardModel(MobCard card, Rect imgRect, Rect visRect)
        {
            // Camera.Render draws straight into the framebuffer, so it only happens on Repaint.
            if (Event.current.type != EventType.Repaint)
                return;
            if (Cached.GlobalUIScaler == null)
                return;
            float cx0 = Mathf.Max(imgRect.xMin, visRect.xMin), cx1 = Mathf.Min(imgRect.xMax, visRect.xMax);
            float cy0 = Mathf.Max(imgRect.yMin, visRect.yMin), cy1 = Mathf.Min(imgRect.yMax, visRect.yMax);
            if (cx1 - cx0 < 1f || cy1 - cy0 < 1f) return;
            Rect local = new Rect(cx0, cy0, cx1 - cx0, cy1 - cy0);
            Rect pixelRect;
            if (!LocalToPixel(local, out pixelRect)) return;
            // The fractions place the clipped part inside the full area. If the area spans y
            // 0..100 and is visible from 40, fy0 is 0.4, and the top 40% of the view is cut away.
            float fx0 = (local.xMin - imgRect.xMin) / imgRect.width;
            float fx1 = (local.xMax - imgRect.xMin) / imgRect.width;
            float fy0 = (local.yMin - imgRect.yMin) / imgRect.height;
            float fy1 = (local.yMax - imgRect.yMin) / imgRect.height;
            RenderMobToPixelRect(card, pixelRect, imgRect.width / imgRect.height, fx0, fx1, fy0, fy1);
        }

        // Model render: orthographic kamera, bounds'u slot aspect'ine sigdirir; kirpilan kismin frustum'u alinir.
        private void RenderMobToPixelRect(MobCard card, Rect pixelRect, float slotAspect, float fx0, float fx1, float fy0, float fy1)
        {
            if (pixelRect.width < 1f || pixelRect.height < 1f) return;
            try
            {
                // Bounds keep accumulating on each render until frozen, which is how they follow
                // the idle animation while the card is visible.
                UpdateFramingBounds(card);
                Bounds bd = card.Bounds;
                float tiltAmtRend = Mathf.Clamp01(Mathf.Max(0f, card.HoverT));
                // The model turns by half the card's tilt angle, up to 12°, with pitch negated, so
                // it leans against the card's rotation.
                card.Model.transform.rotation = Quaternion.Euler(
                    -card.TiltY * TILT_MAX_ANG * MOB_ROT_FOLLOW * tiltAmtRend,
                     card.TiltX * TILT_MAX_ANG * MOB_ROT_FOLLOW * tiltAmtRend, 0f);

                // The camera direction is fixed at −10° pitch and 8° yaw. The right and up axes
                // are built from it for measuring the bounds.
                Vector3 f = (Quaternion.Euler(-10f, 8f, 0f) * Vector3.forward).normalized;
                Vector3 backDir = -f;
                Vector3 rightDir = Vector3.Cross(Vector3.up, backDir).normalized;
                Vector3 upDir = Vector3.Cross(backDir, rightDir);
                float wMaxP = 0.05f, hMaxP = 0.05f, camMinP = 0f;
                float camMaxP = 0f;
                for (int sX = -1; sX <= 1; sX += 2)
                for (int sY = -1; sY <= 1; sY += 2)
                for (int sZ = -1; sZ <= 1; sZ += 2)
                {
                    // Each of the eight box corners, relative to the centre, is measured along the
                    // right, up and back axes. The largest width and height and the depth range
                    // set the view and clip planes.
                    Vector3 cP = new Vector3(bd.extents.x * sX, bd.extents.y * sY, bd.extents.z * sZ);
                    float dP = Vector3.Dot(cP, backDir);  // derinlik
                    wMaxP = Mathf.Max(wMaxP, Mathf.Abs(Vector3.Dot(cP, rightDir)));
                    hMaxP = Mathf.Max(hMaxP, Mathf.Abs(Vector3.Dot(cP, upDir)));
                    if (dP < camMinP) camMinP = dP;
                    if (dP > camMaxP) camMaxP = dP;
                }
                // ortografik yari yukseklik: hover'da kuculur (yakina gelme)
                float halfH = Mathf.Max(Mathf.Max(hMaxP * 1.05f, wMaxP * 1.05f / 1.18f / slotAspect) * 1.15f, 0.8f)
                    / (1f + HOVER_ZOOM * Mathf.Max(0f, card.HoverT));
                // The camera sits 2 units beyond the deepest corner along f and looks back at the
                // centre. The far plane reaches past the opposite corner by 5.
                float camYP = camMaxP + 2f;
                previewCamera.transform.position = bd.center + f * camYP;
                previewCamera.transform.LookAt(bd.center);
                float nP = HOVER_ZOOM, farP = camYP - camMinP + 5f;
                float cT = halfH, cB = -halfH, cW = halfH * slotAspect, cLW = -cW;
                // Lerping the full frustum edges by the fractions crops the projection to the
                // visible part. fx0 0.5 with fx1 1 shows only the right half.
                float cL = Mathf.Lerp(cLW, cW, fx0), cR = Mathf.Lerp(cLW, cW, fx1);
                float cTop = Mathf.Lerp(cT, cB, fy0), cBottom = Mathf.Lerp(cT, cB, fy1);

                previewCamera.pixelRect = pixelRect;
                previewCamera.projectionMatrix = OrthoOffCenter(cL, cR, cBottom, cTop, nP, farP);
                previewCamera.Render();
            }
            catch (Exception e) { Logger.LogError("InspectCards DrawCardModel ERR: " + e); }
        }

        /// <summary>
        /// Builds an OpenGL-style off-centre orthographic matrix. Left −1 and right 1 give a scale
        /// of 1 and no offset on x.
        /// </summary>
        private static Matrix4x4 OrthoOffCenter(float left, float right, float bottom, float top, float near, float far)
        {
            return new Matrix4x4
            {
                [0, 0] = 2f / (right - left),
                [0, 3] = -(right + left) / (right - left),
                [1, 1] = 2f / (top - bottom),
                [1, 3] = -(top + bottom) / (top - bottom),
                [2, 2] = -2f / (far - near),
                [2, 3] = -(far + near) / (far - near),
                [3, 3] = 1f
            };
        }

        /// <summary>
        /// Bumps the generation so loads still in flight discard their results, empties the queue,
        /// destroys the preview models and camera, and resets scroll and popup state. EnsureCards
        /// rebuilds everything on the next grid render. Styles, caches and the template area are
        /// left in place.
        /// </summary>
        private void DestroyCards()
        {
            loadGeneration++;
            loadQueue.Clear();
            for (int i = 0; i < mobCards.Count; ++i)
                if (mobCards[i].Model != null) UnityEngine.Object.Destroy(mobCards[i].Model);
            mobCards.Clear();
            if (CardsTab != null) CardsTab.CardsAreaList.Clear();
            if (previewCamera != null)
            {
                UnityEngine.Object.Destroy(previewCamera.gameObject);
                previewCamera = null;
            }
            scrollPos = Vector2.zero;
            selectedCard = -1;
            currentDef = null;
            cardsBuilt = false;
        }

        /// <summary>
        /// Refreshes the popup labels, their colours and rects from the current card's kill count
        /// and stats. It also moves the unlock button off-screen and shifts and widens the close
        /// button.
        /// </summary>
        private void UpdateLabels()
        {
            CardsTab tab = CardsTab;
            if (tab == null || currentDef == null) return;
            MonsterCardElement def = currentDef;
            int kills = MonsterCardManager.GetInspectKills(def.m_iCardID);
            int required = def.m_iKillsRequired;
            bool unlocked = MonsterCardManager.IsInspectUnlocked(def.m_iCardID);

            tab.MonsterNameLabel = mobName;
            tab.CardPopupTitle = "CARD INFO";
            // The defeat line turns green once kills reach the requirement or the card is
            // unlocked. The card line turns green only when unlocked.
            bool conditionDefeatedMet = unlocked || (kills >= required);
            bool conditionCardMet = unlocked;
            // Shown kills are capped at the requirement, so 150 kills of 100 reads 100/100.
            tab.RequiredDefeatLabel = mobName + " defeated " + Mathf.Min(kills, required) + "/" + required;
            tab.RequiredCardLabel = mobName + " Card to unlock " + (conditionCardMet ? "1/1" : "0/1");

            Color yellow = new Color(1f, 0.939895f, 0f);
            Color green = new Color(0.32f, 1f, 0.4f);
            if (tab.RequiredDefeatLabelStyle != null) tab.RequiredDefeatLabelStyle.normal.textColor = conditionDefeatedMet ? green : yellow;
            if (tab.RequiredCardLabelStyle != null) tab.RequiredCardLabelStyle.normal.textColor = conditionCardMet ? green : yellow;

            tab.CardTotalDefeatLabel = "total defeat: " + kills;
            tab.CardStatPointDamageLabel = def.m_iPointDamage.ToString();
            tab.CardStatGroupDamageLabel = def.m_iGroupDamage.ToString();
            tab.CardStatDefenseLabel = def.m_iDefense.ToString();
            tab.CardStatHealthLabel = def.m_iHealth.ToString();

            tab.RequiredDefeatLabelRect = new Rect(193f, 276f, 254f, 20f);
            tab.RequiredCardLabelRect = new Rect(193f, 299f, 254f, 20f);

            // The original button rects are saved once because this runs on every popup render.
            // Offsetting the already-moved close rect would push it 62 px further right each time.
            if (!btnRectsCaptured) { origUnlockRect = tab.CardUnlockbtnRect; origCloseRect = tab.CardCloseBtnRect; btnRectsCaptured = true; }
            // Unlock btn ekran disina alinir, close btn saga kaydirilip genisletilir.
            tab.CardUnlockbtnRect = new Rect(-2000f, -2000f, 1f, 1f);
            tab.CardCloseBtnRect = new Rect(origCloseRect.x + 62f, origCloseRect.y, 150f, origCloseRect.height);
        }

        /// <summary>
        /// Draws the popup's dynamic parts. Labels are refreshed each call so kill counts stay
        /// current, and the card's overlay icon is drawn scaled to fit the background rect on
        /// repaint.
        /// </summary>
        private void RenderPopup()
        {
            CardsTab tab = CardsTab;
            if (tab == null || currentDef == null) return;
            WireButtons();
            UpdateLabels();

            MonsterCardElement def = currentDef;
            Texture2D iconBg = MonsterCardManager.GetMobOverlayIcon(def.m_iItemType, def.m_iItemID);
            if (iconBg != null && Event.current.type == EventType.Repaint)
                GUI.DrawTexture(tab.CardSlotDongBgRect, iconBg, ScaleMode.ScaleToFit);
        }

        private void WireButtons()
        {
            // Wiring happens once. While either close button is missing, it is retried on the next
            // popup render.
            if (buttonsWired) return;
            CardsTab tab = CardsTab;
            if (tab == null || tab.CardCloseBtn == null || tab.CloseBtn == null) return;

            tab.CardCloseBtn.OnClicked(new ButtonClickHandler(OnCloseClicked));
            tab.CloseBtn.OnClicked(new ButtonClickHandler(OnCloseClicked));
            buttonsWired = true;
        }

        private void OnCloseClicked()
        {
            CloseCardPopup();
        }

        // popup acilinca BUMP_DUR boyunca asagidan yukari kayarak gelir.
        private void ApplyIntroInternal()
        {
            if (currentDef == null || showTime < 0f) return;
            float t = (Time.time - showTime) / BUMP_DUR;
            if (t < 0f || t >= 1f) return;
            // A cubic ease-out. At t 0.5, e is 0.875, so the offset is 18 × 0.125 = 2.25 px below
            // its final place.
            float e = 1f - Mathf.Pow(1f - t, 3f);  // ease-out
            float dy = BUMP_DIST * (1f - e);
            GUI.matrix = GUI.matrix * Matrix4x4.TRS(new Vector3(0f, dy, 0f), Quaternion.identity, Vector3.one);
        }

        public override void Update()
        {
            // When the grid has not been drawn for two seconds, the models and camera are
            // released. Showing the grid again rebuilds them.
            if (cardsBuilt && Time.realtimeSinceStartup - lastRenderTime > 2f)
                DestroyCards();
        }

        public override void OnDisable()
        {
            DestroyCards();
        }

        /// <summary>
        /// Range-checked like RenderGrid, so a stale selection after a rebuild reads as closed.
        /// </summary>
        public bool PopupOpen { get { return selectedCard >= 0 && selectedCard < mobCards.Count; } }

        /// <summary>
        /// Public entry points for the tab. Clearing and disabling both go through DestroyCards.
        /// </summary>
        public void RenderGridHandler() { RenderGrid(); }
        public void RenderPopupHandler() { RenderPopup(); }
        public void ApplyIntroTransform() { ApplyIntroInternal(); }
        public void ClearHandler() { DestroyCards(); }

        public void OnHandlerStart() { }
        public void OnHandlerEnable() { }
        public void OnHandlerDisable() { DestroyCards(); }
    }
}
