/*
 * Lays out monster cards in a scrolling three-column IMGUI grid and draws each one with a live 3D
 * preview of its mob. A disabled orthographic camera renders that preview straight into the card's
 * pixel rect. RenderHandler handles each GUI event it is called with: EnsureCards builds the card
 * list and one layout area per card from the first template area, cards that scroll into view are
 * queued for a single coroutine that loads their models, and hovered cards move on a spring and
 * are drawn last as tilted, perspective-projected GL quads. mobCards and Content.CardsAreaList
 * stay index-aligned, and budgets reset on each Repaint cap how many backgrounds and processed
 * textures are made per frame. When RenderHandler has not run for over two seconds, or the handler
 * is disabled or cleared, DestroyCards removes the models and bumps loadGeneration so loads still
 * running drop their results.
 */
using System;
using System.Collections.Generic;
using CustomXDT.Tables;
using UnityEngine;

namespace PriteLio.MonsterCardGui
{
    /// <summary>
    /// Owns the grid's state across frames; Content supplies the template area and the viewport,
    /// and CardPopup receives the detail view of a clicked card.
    /// </summary>
    public class ContentHandler : CnBehaviour
    {
        public MonsterCardGui MonsterCardGui;
        /// <summary>
        /// Layout source: entry 0 of CardsAreaList becomes templateArea, after which EnsureCards
        /// replaces the whole list with one generated area per card. BlackbgRect is the scroll
        /// viewport, and ContentBgRect's width bounds the name tooltip.
        /// </summary>
        public Content Content;
        /// <summary>
        /// Detail view: OpenCardPopup fills it and sets CanRender, while CloseCardPopup and
        /// DestroyCards clear CanRender.
        /// </summary>
        public CardPopupContent CardPopup;

        /// <summary>
        /// Index-aligned with Content.CardsAreaList: card i draws in area i, and its Index field
        /// equals i, which also sets where its preview model spawns.
        /// </summary>
        List<MobCard> mobCards = new List<MobCard>();
        /// <summary>
        /// Scroll offset in content units, fed back into the scroll view each pass and reset to
        /// zero by DestroyCards.
        /// </summary>
        Vector2 scrollPos = Vector2.zero;

        /// <summary>
        /// Sets the row count and each card's column and row; colStep in EnsureCards splits the
        /// free width into two gaps, which fits exactly three columns.
        /// </summary>
        private const int COLUMNS = 3;
        /// <summary>
        /// Preview models spawn here plus Index × PREVIEW_SPACING along x, so each card's model has
        /// its own spot, and the preview camera is aimed at that model's bounds before each render.
        /// Example: index 3 spawns at x = -4000 + 360 = -3640.
        /// </summary>
        private static readonly Vector3 PreviewBase = new Vector3(-4000f, -7000f, -4000f);
        /// <summary>
        /// Per-channel multiplier that ApplyLockTint applies to a locked model's _Color and
        /// _Emission; alpha is left unchanged.
        /// </summary>
        private static readonly Color LockedTint = new Color(0.16f, 0.16f, 0.18f);
        /// <summary>
        /// FIFO of cards waiting for their model: RenderHandler appends, LoadQueueWorker takes from
        /// the front, and DestroyCards clears it.
        /// </summary>
        private List<MobCard> loadQueue = new List<MobCard>();
        /// <summary>
        /// Filled during the card loop with the indices of tilted cards, sorted so the highest
        /// HoverT draws last, and cleared at the end of every pass.
        /// </summary>
        private List<int> deferredTilted = new List<int>();  // hover'lı kartlar (sort sonrası çizim)
        /// <summary>
        /// Vertical space between rows, added to the slot height for the row step; the last row's
        /// gap is left out of the scroll content height.
        /// </summary>
        private const float ROW_GAP = 6f;
        /// <summary>
        /// Width kept free for the vertical scrollbar, subtracted from both the content width and
        /// the column spacing.
        /// </summary>
        private const float SCROLLBAR_W = 18f;

        /// <summary>
        /// Set at the end of EnsureCards and cleared by DestroyCards; while it is false,
        /// EnsureCards retries the build on every call.
        /// </summary>
        private bool cardsBuilt = false;
        /// <summary>
        /// Created disabled by EnsureCards, so it draws only through the explicit Render call in
        /// RenderMobToPixelRect; DestroyCards destroys its GameObject.
        /// </summary>
        private Camera previewCamera;
        /// <summary>
        /// Built once in EnsureCards; when a style is null, the matching layer is skipped on the
        /// flat drawing path.
        /// </summary>
        private GUIStyle nameStyle, popupTextStyle, popupTitleStyle, popupBgStyle, cardBgStyle, gradientStyle, topGradientStyle, progressBgStyle, texStyle;
        /// <summary>
        /// Keeps a single LoadQueueWorker running. It is set when RenderHandler starts the worker
        /// and cleared when the worker finds the queue empty.
        /// </summary>
        private bool loaderRunning = false;
        /// <summary>
        /// Index into mobCards of the card whose popup is open, or -1. While it is in range, hover,
        /// tilt targets and card clicks are ignored.
        /// </summary>
        private int selectedCard = -1;
        /// <summary>
        /// The first layout area as loaded, captured before CardsAreaList is rebuilt. Its rects,
        /// styles and textures are copied into every generated area, and it survives DestroyCards,
        /// so a rebuild reuses it.
        /// </summary>
        private Content.CardsArea templateArea;
        /// <summary>
        /// Each LoadMobModel takes the current value when it starts and, after its last wait, drops
        /// its result if DestroyCards has incremented the value since.
        /// </summary>
        private int loadGeneration = 0;  // DestroyCards vs in-flight coroutine
        /// <summary>
        /// Update tears everything down once more than two seconds have passed since this value.
        /// </summary>
        private float lastRenderTime;    // GUI çizilmezken kartları serbest bırak
        /// <summary>
        /// One-entry cache for GetCardItemIcon: the card id whose icon is held in selectedItemIcon,
        /// or -1 when empty.
        /// </summary>
        private int selectedItemIconFor = -1;
        private Texture selectedItemIcon;
        /// <summary>
        /// Distance along x between neighbouring preview spawn points.
        /// </summary>
        private const float PREVIEW_SPACING = 120f;
        /// <summary>
        /// Keyed by TitleKey. A null value marks text that measured empty or failed to capture, so
        /// it is not tried again.
        /// </summary>
        private Dictionary<string, Texture2D> titleTexCache = new Dictionary<string, Texture2D>();  // başlık yazısının capture edilmiş texture'ı
        /// <summary>
        /// Local GUI size of each captured rect, keyed like titleTexCache; DrawCardTilted uses it
        /// to place and size the texture.
        /// </summary>
        private Dictionary<string, Vector2> titleTexSize = new Dictionary<string, Vector2>();
        /// <summary>
        /// Gray, bright and gray-bright copies made by GetProcessed, keyed by the source texture; a
        /// null value records a failed conversion.
        /// </summary>
        private Dictionary<Texture2D, Texture2D> grayCache = new Dictionary<Texture2D, Texture2D>();
        private Dictionary<Texture2D, Texture2D> brightCache = new Dictionary<Texture2D, Texture2D>();
        private Dictionary<Texture2D, Texture2D> grayBrightCache = new Dictionary<Texture2D, Texture2D>();
        /// <summary>
        /// Static, so every instance shares it and it outlives DestroyCards. It also stores null
        /// for paths that did not load, so a missing background is looked up only once.
        /// </summary>
        private static Dictionary<string, Texture2D> dongBgCache = new Dictionary<string, Texture2D>();
        private Texture2D whitePixel;  // düz renk tint quad'ları için
        /// <summary>
        /// Copy of the template title style, made on the first capture and set to white, centered
        /// text.
        /// </summary>
        private GUIStyle titleCaptureStyle;  // beyaz yazılı, yalnız capture için
        /// <summary>
        /// HOVER_ZOOM is how far the preview zooms in at full hover, and the same value sets the
        /// camera's near plane. HOVER_GLOW scales hover into glow alpha, so full hover gives 0.85.
        /// </summary>
        private const float HOVER_ZOOM = 0.1f, HOVER_GLOW = 0.85f;
        /// <summary>
        /// Multiplier on RGB, or on the gray level, for glow textures, clamped to 1; e.g. 0.5
        /// becomes 0.725.
        /// </summary>
        private const float GLOW_BRIGHTNESS = 1.45f;
        /// <summary>
        /// TILT_YAW × 4 gives TILT_MAX_ANG.
        /// </summary>
        private const float TILT_YAW = 6f, TILT_PITCH = 4f;
        private const float TILT_BG_SHIFT = 3f;
        private const float TILT_MAX_ANG = TILT_YAW * 4f; // max eğim (24°)
        private const float TILT_POP = 0.08f;    // kabarma: hover'da kuad ~%8 dışarı
        private const float MOB_ROT_FOLLOW = 0.5f;    // mob eğimin yarısı kadar dönsün
        private const float MOB_DEFORM_EXAG = 1.25f;  // mob eğim deformasyonu abartı
        /// <summary>
        /// Copy of a named UI material, used to draw GL quads. If it cannot be made, hovered cards
        /// stay on the flat path, because deferring a card requires it.
        /// </summary>
        private Material glMat;  // raw GL quad

        /// <summary>
        /// Maps a rect in the current GUI local space to a screen pixel rect with a bottom-left
        /// origin, the space used by Camera.pixelRect, ReadPixels and the GL pixel matrix. At or
        /// below the scaler's reference size, the unclipped GUI rect is only flipped in y; above
        /// that size, the scaler's GetScaledRect maps it. Flip example: on a 1080-high screen, a
        /// world rect from y 100 to 300 becomes y 780 with height 200. Returns false when the
        /// result is under one pixel wide or high, so callers skip drawing.
        /// </summary>
        private bool LocalToPixel(Rect local, out Rect pixel)
        {
            Rect world = GUIClip.Unclip(local);
            if (Screen.width <= Cached.GlobalUIScaler.referenceWidth || Screen.height <= Cached.GlobalUIScaler.referenceHeight)
                pixel = new Rect(world.xMin, Screen.height - world.yMax, world.width, world.height);
            else
                pixel = Cached.GlobalUIScaler.GetScaledRect(world, GlobalUIScaler.GUIAnchor.Center);
            return pixel.width >= 1f && pixel.height >= 1f;
        }

        /// Draws a hovered card as a tilted, perspective-projected set of GL quads
        /// around the card's center, with the preview model rendered into the projected area.
        private void DrawCardTilted(Content.CardsArea area, MobCard card, bool unlocked, float tiltAmt, Rect visRect)
        {
            // Draws in three GL passes split around the model render, so the model lands over the
            // card background and under the gradients, icon, progress bar and title. Every vertex
            // goes through Project, so all layers share one rotation and perspective. Called only
            // on Repaint, from the deferred list in RenderHandler.
            Rect px;
            if (!LocalToPixel(area.CardSlotBgRect, out px))
                return;
            Rect lr = area.CardSlotBgRect;
            // Pixels per local GUI unit, taken from the width and used on both axes; e.g. a
            // 120-unit slot drawn 180 pixels wide gives 1.5.
            float scale = px.width / lr.width;
            float cx = px.x + px.width * 0.5f, cy = px.y + px.height * 0.5f;
            float lcx = lr.x + lr.width * 0.5f, lcy = lr.y + lr.height * 0.5f;
            // TiltY, the vertical mouse offset, pitches about x and TiltX yaws about y. Each
            // reaches at most TILT_MAX_ANG, scaled by hover; e.g. TiltX 0.5 at full hover yaws
            // 12°.
            Quaternion rot = Quaternion.Euler(card.TiltY * TILT_MAX_ANG * tiltAmt, card.TiltX * TILT_MAX_ANG * tiltAmt, 0f);
            // Focal length for the perspective divide in Project. At three slot widths the
            // distortion stays mild: a point pushed back by a tenth of the focal length shrinks to
            // about 0.91 of its size.
            float focal = px.width * 3f;
            float pop = 1f + TILT_POP * tiltAmt;  // ortadan dışarı — hover ölçeği

            // Project local GUI point → screen (pixel) via rotation around card center × perspective.
            Vector2 Project(float lx, float ly, float depth)
            {
                // Offsets the point from the card center and scales it to pixels with the hover
                // pop. It negates y because GUI y grows downward while the pixel matrix grows
                // upward, then adds depth along z, rotates, and multiplies by focal/(focal+z).
                // Negative depths bring a layer toward the viewer (k above 1), so overlays at -2
                // and -3 shift slightly against the background for a parallax effect.
                Vector3 v = rot * new Vector3((lx - lcx) * scale * pop, -(ly - lcy) * scale * pop, depth * scale);
                float k = focal / (focal + v.z);
                return new Vector2(cx + v.x * k, cy + v.y * k);
            }

            // Draws one rect as a textured GL quad with its own UV range, its corners placed by
            // Project. Texture and color are set on glMat before SetPass so the pass binds them,
            // and vertices go bottom-left, bottom-right, top-right, top-left. An empty rect or a
            // missing texture draws nothing.
            void quad(Texture tex, Rect lr2, float u0, float u1, float vTop, float vBottom, float depth, Color color)
            {
                if (tex == null || lr2.width <= 0f || lr2.height <= 0f)
                    return;
                glMat.SetTexture("_MainTex", tex);
                glMat.SetColor("_Color", color);
                glMat.SetPass(0);
                Vector2 tl = Project(lr2.xMin, lr2.yMin, depth), tr = Project(lr2.xMax, lr2.yMin, depth);
                Vector2 br = Project(lr2.xMax, lr2.yMax, depth), bl = Project(lr2.xMin, lr2.yMax, depth);
                GL.Begin(GL.QUADS);
                GL.Color(color);
                GL.TexCoord2(u0, vBottom); GL.Vertex3(bl.x, bl.y, 0f);
                GL.TexCoord2(u1, vBottom); GL.Vertex3(br.x, br.y, 0f);
                GL.TexCoord2(u1, vTop); GL.Vertex3(tr.x, tr.y, 0f);
                GL.TexCoord2(u0, vTop); GL.Vertex3(tl.x, tl.y, 0f);
                GL.End();
            }
            // Whole texture, with v running from 1 at the rect's top to 0 at its bottom, because
            // texture v grows upward while GUI y grows downward.
            void texQuad(Texture tex, Rect lr2, float depth, Color color)
            {
                quad(tex, lr2, 0f, 1f, 1f, 0f, depth, color);
            }
            // Nine-slice drawing: the rect and the UVs are cut into a 3×3 grid at the border
            // widths, so the corners keep their size and only the middle stretches. Borders are
            // local units for geometry and texture pixels for UVs. Example: a 100-unit rect with
            // 10-unit borders on a 64-pixel texture gives x 0, 10, 90, 100 and u 0, 0.156, 0.844,
            // 1.
            void slicedQuad(SlicedTexture2D sliced, Rect lr2, float depth, Color color)
            {
                if (sliced == null)
                    return;
                Texture tex = sliced.GetTexture();
                if (tex == null)
                    return;
                float bl2 = sliced.borderLeft, br2 = sliced.borderRight, bt2 = sliced.borderTop, bb2 = sliced.borderBottom;
                float[] xs = { lr2.xMin, lr2.xMin + bl2, lr2.xMax - br2, lr2.xMax };
                float[] ys = { lr2.yMin, lr2.yMin + bt2, lr2.yMax - bb2, lr2.yMax };
                float[] us = { 0f, bl2 / tex.width, 1f - br2 / tex.width, 1f };
                float[] vs = { 1f, 1f - bt2 / tex.height, bb2 / tex.height, 0f };
                for (int sy = 0; sy < 3; sy++)
                    for (int sx = 0; sx < 3; sx++)
                    {
                        Rect seg = new Rect(xs[sx], ys[sy], xs[sx + 1] - xs[sx], ys[sy + 1] - ys[sy]);
                        quad(tex, seg, us[sx], us[sx + 1], vs[sy], vs[sy + 1], depth, color);
                    }
            }

            // Pixel matrix, so vertex x and y are screen pixels and match Project's output.
            GL.PushMatrix();
            GL.LoadPixelMatrix();
            if (area.RenderCardSlotBg)
                slicedQuad(area.CardSlotBg, area.CardSlotBgRect, 0f, Color.white);
            if (area.RenderCardSlotDongBg && area.CardSlotDongBg != null)
            {
                // Locked cards use the gray copy. When GetProcessed returns null (budget spent or
                // conversion failed), the color texture is drawn tinted gray instead, and no glow
                // texture is looked up for it.
                Texture2D colorTex = area.CardSlotDongBg, grayTex = area.CardSlotDongBg;
                bool fallback = false;
                if (!unlocked)
                {
                    Texture2D gtex = GetProcessed(area.CardSlotDongBg, true, false);
                    if (gtex != null) grayTex = gtex; else fallback = true;
                }
                Color bgColor = fallback ? new Color(0.42f, 0.42f, 0.47f, 1f) : Color.white;
                texQuad(grayTex, area.CardSlotDongBgRect, 0f, bgColor);
                // Glow alpha grows with hover; e.g. tiltAmt 0.5 gives 0.425, and below 0.01 the
                // glow layer is skipped.
                float glow = Mathf.Clamp01(tiltAmt * HOVER_GLOW);
                if (glow > 0.01f)
                {
                    // Bright copy, or gray-bright when locked, drawn over the base at glow alpha;
                    // while it is unavailable, the background rect gets a faint white wash
                    // instead.
                    Texture2D glyphTex = fallback ? null : GetProcessed(area.CardSlotDongBg, !unlocked, true);
                    if (glyphTex != null)
                        texQuad(glyphTex, area.CardSlotDongBgRect, 0f, new Color(1f, 1f, 1f, glow));
                    else if (whitePixel != null)
                        // no glow source → flat white tint at the well only
                        texQuad(whitePixel, area.CardSlotDongBgRect, 0f, new Color(1f, 1f, 1f, 0.18f * glow));
                }
            }
            // The GL matrix is popped before the camera render and pushed again after it, so the
            // model sits between the background layers and the overlays drawn below.
            GL.PopMatrix();
            // Model placement: the camera area's corners are projected. The distance between the
            // midpoints of its left and right edges gives the projected width, and the distance
            // between its top and bottom edge midpoints gives the height. These and the projected
            // center are pushed further from the untilted, popped rect by MOB_DEFORM_EXAG, so the
            // model moves and squashes more than the card. The result is axis-aligned, because the
            // camera renders into a pixel rect.
            if (area.RenderCamArea && card.Loaded && card.Model != null)
            {
                // Kamera alanının projeksiyonunu al, mob deformasyonunu abart, kart kuadının içine kırparak render et.
                Rect ca = area.CamAreaRect;
                Vector2 cornerTL = Project(ca.xMin, ca.yMin, 0f), cornerTR = Project(ca.xMax, ca.yMin, 0f);
                Vector2 cornerBL = Project(ca.xMin, ca.yMax, 0f), cornerBR = Project(ca.xMax, ca.yMax, 0f);
                Vector2 topMid = (cornerTL + cornerBL) * 0.5f, botMid = (cornerTR + cornerBR) * 0.5f;
                Vector2 leftMid = (cornerTL + cornerTR) * 0.5f, rightMid = (cornerBL + cornerBR) * 0.5f;
                Vector2 centerProj = (cornerTL + cornerTR + cornerBL + cornerBR) * 0.25f;
                float projW = (botMid - topMid).magnitude, projH = (rightMid - leftMid).magnitude;
                float gx = ca.x + ca.width * 0.5f, gy = ca.y + ca.height * 0.5f;
                // Center of the camera area with pop but without rotation, in pixels with y
                // flipped; the exaggeration is measured from this point.
                Vector2 gCenterAdj = new Vector2(cx + (gx - lcx) * scale * pop, cy - (gy - lcy) * scale * pop);
                float gW = ca.width * scale * pop, gH = ca.height * scale * pop;
                // Example: an untilted width of 100 and a projected width of 90 give 100 + (-10 ×
                // 1.25) = 87.5.
                centerProj = gCenterAdj + (centerProj - gCenterAdj) * MOB_DEFORM_EXAG;
                projW = gW + (projW - gW) * MOB_DEFORM_EXAG;
                projH = gH + (projH - gH) * MOB_DEFORM_EXAG;
                // Kart kuadının 2px içine kırp.
                Rect bg = new Rect(centerProj.x - projW * 0.5f, centerProj.y - projH * 0.5f, projW, projH);
                // The card quad's projected corners are reduced to an axis-aligned rect the same
                // way, then shrunk by 2 pixels per side. The model rect is clipped to it so the
                // model does not spill past the tilted card.
                Vector2 bqTL = Project(lr.xMin, lr.yMin, 0f), bqTR = Project(lr.xMax, lr.yMin, 0f);
                Vector2 bqBL = Project(lr.xMin, lr.yMax, 0f), bqBR = Project(lr.xMax, lr.yMax, 0f);
                Vector2 bqCenter = (bqTL + bqTR + bqBL + bqBR) * 0.25f;
                float bqW = ((bqTR + bqBR) * 0.5f - (bqTL + bqBL) * 0.5f).magnitude;
                float bqH = ((bqBL + bqBR) * 0.5f - (bqTL + bqTR) * 0.5f).magnitude;
                Rect inner = new Rect(bqCenter.x - bqW * 0.5f + 2f, bqCenter.y - bqH * 0.5f + 2f, bqW - 4f, bqH - 4f);
                // Intersection of the model rect and that inner rect; nothing is rendered when it
                // is under one pixel in either direction.
                float il = Mathf.Max(bg.xMin, inner.xMin), ir = Mathf.Min(bg.xMax, inner.xMax);
                float it = Mathf.Max(bg.yMin, inner.yMin), ib = Mathf.Min(bg.yMax, inner.yMax);
                if ((ir - il) >= 1f && (ib - it) >= 1f && bg.width >= 1f && bg.height >= 1f)
                {
                    Rect ci = new Rect(il, it, ir - il, ib - it);
                    // Fractions of the model rect that survive clipping, passed on so the camera
                    // renders only that part of its view. Pixel y grows upward, so v is measured
                    // down from yMax, the top: a model rect from y 100 to 200 clipped to 110..190
                    // gives v0 = 0.1 and v1 = 0.9.
                    float u0 = (ci.xMin - bg.xMin) / bg.width, u1 = (ci.xMax - bg.xMin) / bg.width;
                    float v0 = (bg.yMax - ci.yMax) / bg.height, v1 = (bg.yMax - ci.yMin) / bg.height;
                    // The aspect comes from the local camera area, not the warped rect, so the
                    // view keeps the flat card's framing and stretches with the warped pixel rect.
                    RenderMobToPixelRect(card, ci, ca.width / ca.height, u0, u1, v0, v1);
                }
            }
            else if (card.Loaded && card.Model == null && nameStyle != null)
                GUI.Label(area.CardSlotBgRect, card.Name, nameStyle);
            GL.PushMatrix();
            GL.LoadPixelMatrix();
            // Overlays use depths -2 and -3, so they sit in front of the background in the
            // projection; gradients are tinted black at full alpha.
            if (area.RenderCardSlotGradient)
                slicedQuad(area.CardSlotGradient, area.CardSlotGradientRect, -2f, new Color(0f, 0f, 0f, 1f));
            if (area.RenderCardSlotTopGradient)
                slicedQuad(area.CardSlotTopGradient, area.CardSlotTopGradientRect, -2f, new Color(0f, 0f, 0f, 1f));
            if (area.RenderCardSlotTypeIcon && area.CardSlotTypeIcon != null)
                texQuad(area.CardSlotTypeIcon, area.CardSlotTypeIconRect, -3f, Color.white);
            if (area.RenderCardSlotProgressBg)
                slicedQuad(area.CardSlotProgressBg, area.CardSlotProgressBgRect, -3f, Color.white);
            if (area.RenderCardSlotProgressFill && area.CardSlotProgressFill != null)
            {
                // The fill fraction is 1 for unlocked cards and for cards without a kill
                // requirement. Example: 3 kills of 10 gives 0.3, and both the rect width and the u
                // range are cut to 0.3, so the fill texture is cropped rather than squeezed.
                float prog = 1f;
                if (!unlocked && card.Def.m_iKillsRequired > 0)
                    prog = Mathf.Clamp01((float)MonsterCardManager.GetKills(card.Def.m_iCardID) / card.Def.m_iKillsRequired);
                if (prog > 0f)
                {
                    Rect fr = area.CardSlotProgressFillRect;
                    fr.width *= prog;
                    quad(area.CardSlotProgressFill, fr, 0f, prog, 1f, 0f, -3f, Color.white);
                }
            }
            GL.PopMatrix();
            Texture2D titleTex;
            Vector2 imgPx;
            // Uses the captured white title texture when one exists for this text at the current
            // scale. It is centered in the front rect at its captured size and tinted with each
            // style's text color, and the back copy is shifted by the back rect's offset from the
            // front rect. Without a capture, plain GUI.Label is used, which does not follow the
            // tilt.
            if (area.CardSlotTitleFront != null && titleTexCache.TryGetValue(TitleKey(area.CardSlotTitleFront), out titleTex) && titleTex != null && titleTexSize.TryGetValue(TitleKey(area.CardSlotTitleFront), out imgPx))
            {
                GL.PushMatrix();
                GL.LoadPixelMatrix();
                Rect fr = area.CardSlotTitleFrontRect;
                // Centering example: a front rect 100 wide holding an 80-wide capture starts at x
                // + 10.
                Rect dr = new Rect(fr.x + (fr.width - imgPx.x) * 0.5f, fr.y + (fr.height - imgPx.y) * 0.5f, imgPx.x, imgPx.y);
                if (area.RenderCardSlotTitleBack && area.CardSlotTitleBackStyle != null)
                {
                    Vector2 sh = new Vector2(area.CardSlotTitleBackRect.x - fr.x, area.CardSlotTitleBackRect.y - fr.y);
                    texQuad(titleTex, OffsetRect(dr, sh), -3f, area.CardSlotTitleBackStyle.normal.textColor);
                }
                if (area.RenderCardSlotTitleFront && area.CardSlotTitleFrontStyle != null)
                    texQuad(titleTex, dr, -3f, area.CardSlotTitleFrontStyle.normal.textColor);
                GL.PopMatrix();
            }
            else if (area.RenderCardSlotTitleBack && area.CardSlotTitleBackStyle != null)
            {
                GUI.Label(area.CardSlotTitleBackRect, area.CardSlotTitleBack, area.CardSlotTitleBackStyle);
                if (area.RenderCardSlotTitleFront && area.CardSlotTitleFrontStyle != null)
                    GUI.Label(area.CardSlotTitleFrontRect, area.CardSlotTitleFront, area.CardSlotTitleFrontStyle);
            }
            else if (area.RenderCardSlotTitleFront && area.CardSlotTitleFrontStyle != null)
                GUI.Label(area.CardSlotTitleFrontRect, area.CardSlotTitleFront, area.CardSlotTitleFrontStyle);
        }

        /// <summary>
        /// Key for the title caches; e.g. "WOLF" at scale factor 1.25 gives "WOLF|1.25". A factor
        /// of 1 is used when there is no scaler.
        /// </summary>
        private string TitleKey(string text)
        {
            // aynı string farklı ölçekte farklı piksel-boyutlu texture gerektirir → ölçek de anahtar
            float sc = (Cached.GlobalUIScaler != null ? Cached.GlobalUIScaler.customScaleFactor : 1f);
            return text + "|" + sc.ToString("0.00");
        }

        /// <summary>
        /// Makes a tintable texture for at most one uncached title per Repaint. The text is drawn
        /// in white on a black patch at the viewport's top-left corner, read back from the screen,
        /// and turned into white pixels whose alpha is the brightest channel. RenderHandler calls
        /// this before the scroll view opens, so the rect is in outer GUI space. It needs the
        /// template title style, whitePixel and texStyle, which EnsureCards creates.
        /// </summary>
        private void CaptureNextTitleTex()
        {
            if (templateArea == null || templateArea.CardSlotTitleFrontStyle == null)
                return;
            if (whitePixel == null || texStyle == null)
                return;
            // Picks the first title, in area order, without a cache entry; capturing one per frame
            // spreads the ReadPixels cost over several frames.
            string text = null;
            for (int i = 0; i < Content.CardsAreaList.Count; i++)
            {
                string t = Content.CardsAreaList[i].CardSlotTitleFront;
                if (!string.IsNullOrEmpty(t) && !titleTexCache.ContainsKey(TitleKey(t)))
                {
                    text = t;
                    break;
                }
            }
            if (text == null)
                return;
            try
            {
                if (titleCaptureStyle == null)
                {
                    titleCaptureStyle = new GUIStyle(templateArea.CardSlotTitleFrontStyle);
                    titleCaptureStyle.normal.textColor = Color.white;
                    titleCaptureStyle.alignment = TextAnchor.MiddleCenter;
                }
                Vector2 sz = titleCaptureStyle.CalcSize(new GUIContent(text));
                // Text that measures empty gets a null entry, so it is never tried again.
                if (sz.x < 1f || sz.y < 1f)
                {
                    titleTexCache[TitleKey(text)] = null;
                    return;
                }
                // The patch is the text size plus 6 by 4 units, placed 2 units in from the
                // viewport corner.
                Rect r = new Rect(Content.BlackbgRect.x + 2f, Content.BlackbgRect.y + 2f, sz.x + 6f, sz.y + 4f);
                Rect px;
                // An off-screen or sub-pixel patch returns without caching, so the next Repaint
                // tries again.
                if (!LocalToPixel(r, out px))
                    return;
                // Black backing makes the surrounding pixels read back as zero, so only the text
                // contributes to the alpha built below.
                Color saved = GUI.color;
                GUI.color = Color.black;
                texStyle.normal.background = whitePixel;
                GUI.Label(r, GUIContent.none, texStyle);
                GUI.color = saved;
                GUI.Label(r, text, titleCaptureStyle);
                int tw = Mathf.Max(1, (int)px.width);
                int th = Mathf.Max(1, (int)px.height);
                Texture2D t = new Texture2D(tw, th, TextureFormat.ARGB32, false);
                // ReadPixels copies from the current render target using the bottom-origin pixel
                // rect from LocalToPixel; what it reads is the label just drawn in this Repaint.
                t.ReadPixels(new Rect(px.x, px.y, tw, th), 0, 0, false);
                Color[] pixels = t.GetPixels();
                for (int n = 0; n < pixels.Length; n++)
                {
                    // Example: an antialiased edge pixel of (0.5, 0.5, 0.5) becomes white with
                    // alpha 0.5, and pure black becomes fully transparent, so the texture can take
                    // any tint as a GL vertex color.
                    float mx = Mathf.Max(pixels[n].r, Mathf.Max(pixels[n].g, pixels[n].b));
                    pixels[n] = new Color(1f, 1f, 1f, mx);
                }
                t.SetPixels(pixels);
                t.Apply();
                titleTexCache[TitleKey(text)] = t;
                // The size is stored in local units (the patch rect), because DrawCardTilted sizes
                // in local units and lets Project scale to pixels.
                titleTexSize[TitleKey(text)] = new Vector2(r.width, r.height);
                // clear the captured area (black-out after capture)
                GUI.color = Color.black;
                texStyle.normal.background = whitePixel;
                GUI.Label(r, GUIContent.none, texStyle);
                GUI.color = saved;
            }
            catch (Exception ex)
            {
                // A failure also stores null, so a title that throws is not retried every frame.
                Logger.LogError("MonsterCards title capture ERR: " + ex);
                titleTexCache[TitleKey(text)] = null;
            }
        }

        /// <summary>
        /// Rounds the edges rather than the position and size, so neighbouring rects that share an
        /// edge still share it; e.g. 10.4..20.6 becomes 10..21, width 11.
        /// </summary>
        private static Rect SnapRect(Rect rect)
        {
            float x1 = Mathf.Round(rect.xMin), y1 = Mathf.Round(rect.yMin), x2 = Mathf.Round(rect.xMax), y2 = Mathf.Round(rect.yMax);
            return new Rect(x1, y1, x2 - x1, y2 - y1);
        }

        /// <summary>
        /// Intersection of rect and bounds. When they do not overlap, the result collapses to zero
        /// width or height at the clamped edge instead of going negative.
        /// </summary>
        private static Rect ClampInside(Rect rect, Rect bounds)
        {
            float x1 = Mathf.Max(rect.xMin, bounds.xMin), y1 = Mathf.Max(rect.yMin, bounds.yMin);
            float x2 = Mathf.Min(rect.xMax, bounds.xMax), y2 = Mathf.Min(rect.yMax, bounds.yMax);
            if (x2 < x1) x2 = x1;
            if (y2 < y1) y2 = y1;
            return new Rect(x1, y1, x2 - x1, y2 - y1);
        }

        // Tek satır + ellipsis sığdır: genişlik sabit, sığmıyorsa kısalt + "..".
        /// Trim the title to a single line with ellipsis so it never spills over the card
        /// or the next one; truncated cards show the full name in an overlay on hover.
        private static string FitTitle(string name, GUIStyle style, float width, out bool truncated)
        {
            // Upper-cases the name (null becomes empty) and returns it whole when it fits, when
            // the style is missing, or when the width is 4 or less. Otherwise it drops one
            // character at a time until the text plus ".." fits or one character is left. Example:
            // for "FOREST WOLF", if "FOREST W.." is the longest form that fits, that is the
            // result.
            truncated = false;
            string full = (name ?? "").ToUpper();
            if (style == null || width <= 4f)
                return full;
            if (style.CalcSize(new GUIContent(full)).x <= width)
                return full;
            truncated = true;
            string t = full;
            while (t.Length > 1 && style.CalcSize(new GUIContent(t + "..")).x > width)
                t = t.Substring(0, t.Length - 1);
            return t + "..";
        }

        /// <summary>
        /// Wraps a nine-slice texture in a GUIStyle whose border matches the slice borders, so
        /// GUI.Label stretches it the way slicedQuad does. Returns null when there is no texture,
        /// which makes the flat path skip that layer.
        /// </summary>
        private static GUIStyle MakeSlicedStyle(SlicedTexture2D sliced)
        {
            if (sliced == null || sliced.GetTexture() == null)
                return null;
            GUIStyle st = new GUIStyle();
            st.normal.background = sliced.GetTexture();
            st.border = new RectOffset { left = (int)sliced.borderLeft, right = (int)sliced.borderRight,
                                         top = (int)sliced.borderTop, bottom = (int)sliced.borderBottom };
            return st;
        }

        /// <summary>
        /// Returns the card's own background texture or the shared fallback. OpenCardPopup uses it,
        /// and it loads without the per-frame budget.
        /// </summary>
        private Texture2D LoadDongBg(int npcType)
        {
            Texture2D bg = LoadDongBgCached(GetDongBgPath(npcType));
            if (bg == null)
                bg = LoadDongBgCached(DongBgFallback);
            return bg;
        }

        /// <summary>
        /// Shared background used when a card's own background fails to load.
        /// </summary>
        private const string DongBgFallback = "FFRGui/MonsterCards/monstercardbg_00_00.png";
        private int dongBgLoadBudget = 0;   // kare başına en fazla 1 dong bg yükle (frame-drop'u yay)
        private int processBudget = 0;      // kare başına en fazla 2 benzersiz kart için gri/parlak
        /// <summary>
        /// Swaps the area's template background for the card's own, once per card. Loads that would
        /// miss the cache wait for a Repaint with budget left, so at most one new file is read per
        /// frame; cache hits go straight through. A cached null counts as a miss unless the
        /// fallback is cached too. The card is marked resolved even when both loads return null,
        /// which keeps the template background and stops further attempts.
        /// </summary>
        private void ResolveDongBg(MobCard card, Content.CardsArea area)
        {
            if (card.DongBgResolved || card.DongBgPath == null)
                return;
            // önbellekte yoksa yükleme yalnız Repaint'te ve kare başına bütçeyle yapılır
            if (!dongBgCache.TryGetValue(card.DongBgPath, out Texture2D cached) || (cached == null && !dongBgCache.ContainsKey(DongBgFallback)))
            {
                if (Event.current.type != EventType.Repaint || dongBgLoadBudget <= 0)
                    return;
                dongBgLoadBudget--;
            }
            Texture2D bg = LoadDongBgCached(card.DongBgPath);
            if (bg == null)
                bg = LoadDongBgCached(DongBgFallback);
            if (bg != null)
                area.CardSlotDongBg = bg;  // per-area
            card.DongBgResolved = true;
        }

        /// <summary>
        /// Picks the cell on a 16×16 grid of DongLoader.GridSize squares that holds the most spawns
        /// of this mob type. Spawns outside cells 0..15 are skipped, and on a tie the cell that
        /// first reached the count wins; no spawn data gives cell 0,0. Example: two spawns in cell
        /// (3,5) and one in (4,5) give key 5×16+3 = 83, so mx 3, my 5 and
        /// "monstercardbg_03_05.png".
        /// </summary>
        private string GetDongBgPath(int npcType)
        {
            int mx = 0, my = 0;
            WorldDataContainer wdc = WorldDataContainer.ms_worldDataContainer;
            List<Vector3> spawns;
            if (wdc != null && wdc.MobPosByType != null && wdc.MobPosByType.TryGetValue(npcType, out spawns) && spawns.Count > 0)
            {
                Dictionary<int, int> cells = new Dictionary<int, int>();
                int best = -1, bestCount = 0;
                for (int i = 0; i < spawns.Count; i++)
                {
                    int bx = Mathf.FloorToInt(spawns[i].x / DongLoader.GridSize);
                    int by = Mathf.FloorToInt(spawns[i].z / DongLoader.GridSize);
                    if (bx < 0 || by < 0 || bx > 15 || by > 15)
                        continue;
                    int key = by * 16 + bx, c;
                    cells.TryGetValue(key, out c);
                    c++;
                    cells[key] = c;
                    if (c > bestCount)
                    {
                        bestCount = c;
                        best = key;
                    }
                }
                if (best >= 0)
                {
                    mx = best % 16;
                    my = best / 16;
                }
            }
            return string.Format("FFRGui/MonsterCards/monstercardbg_{0:00}_{1:00}.png", mx, my);
        }

        // Mob'un en yoğun spawn hücresindeki bölgenin adı.
        private string GetDongName(int npcType)
        {
            // Counts spawn cells like GetDongBgPath but without the 0..15 bounds check. It takes
            // the first spawn in the densest cell and returns the DongName of the first name area
            // whose rect contains that spawn's x/z. Missing data, or no containing area, gives "".
            WorldDataContainer wdc = WorldDataContainer.ms_worldDataContainer;
            if (wdc == null || wdc.MobPosByType == null || wdc.WorldNameData == null || wdc.WorldNameData.m_pWorldNameData == null)
                return "";
            List<Vector3> spawns;
            if (!wdc.MobPosByType.TryGetValue(npcType, out spawns) || spawns.Count == 0)
                return "";
            Dictionary<int, int> cells = new Dictionary<int, int>();
            int best = -1, bestCount = 0;
            for (int i = 0; i < spawns.Count; i++)
            {
                int bx = Mathf.FloorToInt(spawns[i].x / DongLoader.GridSize);
                int key = Mathf.FloorToInt(spawns[i].z / DongLoader.GridSize) * 16 + bx;
                int c;
                cells.TryGetValue(key, out c);
                c++;
                cells[key] = c;
                if (c > bestCount)
                {
                    bestCount = c;
                    best = key;
                }
            }
            Vector3 pos = spawns[0];
            for (int i = 0; i < spawns.Count; i++)
            {
                int bx = Mathf.FloorToInt(spawns[i].x / DongLoader.GridSize);
                if (Mathf.FloorToInt(spawns[i].z / DongLoader.GridSize) * 16 + bx == best)
                {
                    pos = spawns[i];
                    break;
                }
            }
            Vector2 p = new Vector2(pos.x, pos.z);
            DongNameData[] names = wdc.WorldNameData.m_pWorldNameData;
            for (int i = 0; i < names.Length; i++)
                if (names[i] != null && names[i].Area.Contains(p))
                    return names[i].DongName;
            return "";
        }

        /// <summary>
        /// A path is loaded once, and its result, null included, is kept for later calls.
        /// </summary>
        private static Texture2D LoadDongBgCached(string path)
        {
            if (dongBgCache.TryGetValue(path, out Texture2D cached))
                return cached;
            Texture2D tex = AssetLoadHandler.LoadCustomIfExists(path, typeof(Texture2D)) as Texture2D;
            dongBgCache[path] = tex;
            return tex;
        }

        /// <summary>
        /// Draws the grid for one GUI event. It waits for Content step 2 and for EnsureCards, and
        /// resets budgets on Repaint. Inside the scroll view, each enabled, vertically visible card
        /// queues its load, updates hover and tilt on Repaint, handles clicks, and is either drawn
        /// flat or deferred for tilted drawing after the loop. The tooltip for a shortened name is
        /// drawn after the scroll view closes. Cards past the end of either list are ignored.
        /// </summary>
        public void RenderHandler()
        {
            if (Content == null || Content.GuiLoadingStep < 2)
                return;
            // Refreshed on every call that gets past the readiness check, which keeps Update from
            // tearing the cards down.
            lastRenderTime = Time.realtimeSinceStartup;
            EnsureCards();
            if (!cardsBuilt || mobCards.Count == 0)
                return;
            // The budgets and the title capture run once per drawn frame rather than once per
            // Layout or input event, because they are reset only on Repaint.
            if (Event.current.type == EventType.Repaint)
            {
                CaptureNextTitleTex();
                dongBgLoadBudget = 1;
                processBudget = 2;
            }
            Rect view = Content.BlackbgRect;
            // Example: 10 cards make (10 + 2) / 3 = 4 rows; with a slot height of 150 the content
            // is 4 × 156 − 6 = 618 tall, with no gap after the last row.
            float rowStep = templateArea.CardSlotBgRect.height + ROW_GAP;
            int rows = (mobCards.Count + COLUMNS - 1) / COLUMNS;
            Rect scrollContent = new Rect(0f, 0f, view.width - SCROLLBAR_W, rows * rowStep - ROW_GAP);
            bool popupOpen = selectedCard >= 0 && selectedCard < mobCards.Count;
            // From here on, card rects are in scroll-content space; GUI.EndScrollView after the
            // loop closes the view opened here.
            scrollPos = PriteLioScrollWheel.Begin(view, scrollPos, scrollContent, false, false);
            // Visible window in content space, used to cull rows and to crop model renders.
            Rect visible = new Rect(scrollPos.x, scrollPos.y, view.width, view.height);
            int overlayCard = -1;
            for (int i = 0; i < mobCards.Count && i < Content.CardsAreaList.Count; i++)
            {
                Content.CardsArea area = Content.CardsAreaList[i];
                if (!area.Enabled)
                    continue;
                Rect slot = area.CardSlotBgRect;
                // Rows wholly above or below the window are skipped and partly visible ones are
                // drawn, so loads start only for cards that have been scrolled into view.
                if (slot.yMax < visible.yMin || slot.yMin > visible.yMax)
                    continue;
                MobCard card = mobCards[i];
                ResolveDongBg(card, area);
                // The first time a card is seen it is queued, and the worker is started if idle;
                // the Loading flag keeps the card from being queued twice.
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
                // Hover counts only while no popup is open; a hovered card with a shortened title
                // gets the full-name tooltip after the loop.
                bool hovered = !popupOpen && slot.Contains(Event.current.mousePosition);
                if (hovered && card.TitleTruncated)
                    overlayCard = i;
                // The spring steps only on Repaint, so it advances once per frame, and dt is
                // capped at 0.05 so a hitch cannot kick it hard. Example at 60 fps from rest when
                // hovered: velocity 420 × 0.0167 ≈ 7.0, damped by 0.8 to about 5.6, so HoverT ≈
                // 0.09 after one frame. HoverT may overshoot to 1.5 or undershoot to -0.3, and its
                // users clamp it to 0..1.
                if (Event.current.type == EventType.Repaint)
                {
                    // yaylı hover animasyonu + fareye doğru eğim
                    float dt = Mathf.Min(Time.deltaTime, 0.05f);
                    float target = hovered ? 1f : 0f;
                    card.HoverVel += (target - card.HoverT) * 420f * dt;
                    card.HoverVel *= Mathf.Clamp01(1f - 12f * dt);
                    card.HoverT = Mathf.Clamp(card.HoverT + card.HoverVel * dt, -0.3f, 1.5f);
                    float tiltX = 0f, tiltY = 0f;
                    if (hovered)
                    {
                        Vector2 mouse = Event.current.mousePosition;
                        float scx = slot.x + slot.width * 0.5f;
                        float scy = slot.y + slot.height * 0.5f;
                        // Mouse offset from the slot center divided by half the slot size, then
                        // clamped: the right edge gives TiltX 1 and the center gives 0.
                        tiltX = Mathf.Clamp((mouse.x - scx) / (slot.width * 0.5f), -1f, 1f);
                        tiltY = Mathf.Clamp((mouse.y - scy) / (slot.height * 0.5f), -1f, 1f);
                    }
                    // Tilt eases toward its target, which returns to 0 when the card is not
                    // hovered; at 60 fps it closes about 0.17 of the gap per frame.
                    float follow = Mathf.Clamp01(10f * dt);
                    card.TiltX = Mathf.Lerp(card.TiltX, tiltX, follow);
                    card.TiltY = Mathf.Lerp(card.TiltY, tiltY, follow);
                }
                if (!popupOpen)
                {
                    Event ev = Event.current;
                    // A left click opens the popup and uses the event. popupOpen is set at once,
                    // so later cards in this pass ignore hover and clicks.
                    if (ev.type == EventType.MouseDown && ev.button == 0 && slot.Contains(ev.mousePosition))
                    {
                        SoundUtil.ButtonSound();
                        selectedCard = i;
                        popupOpen = true;
                        OpenCardPopup(card);
                        ev.Use();
                    }
                }
                // Reapplied each pass so a card unlocked in the meantime gets its colors back;
                // ApplyLockTint returns at once when nothing has changed.
                bool unlocked = MonsterCardManager.IsUnlocked(card.Def.m_iCardID);
                ApplyLockTint(card, !unlocked);
                float tiltAmt = Mathf.Clamp01(Mathf.Max(0f, card.HoverT));
                // A card is deferred only when its hover is past 0.02, it lies fully inside the
                // window (with 0.5 units of slack) and glMat exists. Partly scrolled cards stay
                // flat, where DrawCardModel crops the model to the visible part.
                bool fullyVisible = slot.yMin >= visible.yMin - 0.5f && slot.yMax <= visible.yMax + 0.5f;
                if (tiltAmt > 0.02f && fullyVisible && glMat != null)
                {
                    deferredTilted.Add(i);
                    continue;
                }
                // Flat path: the same layers as DrawCardTilted, in the same order, drawn as GUI
                // labels.
                if (area.RenderCardSlotBg && cardBgStyle != null)
                    GUI.Label(slot, GUIContent.none, cardBgStyle);
                if (area.RenderCardSlotDongBg && area.CardSlotDongBg != null && texStyle != null)
                {
                    Texture2D colorTex = area.CardSlotDongBg, drawTex = colorTex;
                    bool fallback = false;
                    // Same locked/fallback choice as in DrawCardTilted, with the gray tint applied
                    // through GUI.color while keeping its alpha.
                    if (!unlocked)
                    {
                        Texture2D gtex = GetProcessed(colorTex, true, false);
                        if (gtex != null) drawTex = gtex; else fallback = true;
                    }
                    Rect bgRect = area.CardSlotDongBgRect;
                    Color saved = GUI.color;
                    if (fallback)
                        GUI.color = new Color(0.42f, 0.42f, 0.47f, saved.a);
                    texStyle.normal.background = drawTex;
                    GUI.Label(bgRect, GUIContent.none, texStyle);
                    GUI.color = saved;
                    // Glow over the background at alpha tiltAmt × 0.85; GUI.color is restored
                    // after each tinted draw so later layers are not tinted.
                    float glow = Mathf.Clamp01(tiltAmt * HOVER_GLOW);
                    if (glow > 0.01f)
                    {
                        Texture2D glowTex = fallback ? null : GetProcessed(colorTex, !unlocked, true);
                        GUI.color = new Color(1f, 1f, 1f, glow);
                        if (glowTex != null)
                        {
                            texStyle.normal.background = glowTex;
                            GUI.Label(bgRect, GUIContent.none, texStyle);
                        }
                        else if (whitePixel != null)
                        {
                            GUI.color = new Color(1f, 1f, 1f, 0.18f * glow);
                            texStyle.normal.background = whitePixel;
                            GUI.Label(bgRect, GUIContent.none, texStyle);
                        }
                        GUI.color = saved;
                    }
                }
                // Here the camera area is cropped against the visible window, so scrolled-out
                // parts of the model are not rendered.
                if (area.RenderCamArea && card.Loaded && card.Model != null)
                    DrawCardModel(card, area.CamAreaRect, visible);
                else if (card.Loaded && card.Model == null && nameStyle != null)
                    GUI.Label(slot, card.Name, nameStyle);
                bool drawGradient = area.RenderCardSlotGradient && gradientStyle != null;
                bool drawTopGradient = area.RenderCardSlotTopGradient && topGradientStyle != null;
                if (drawGradient || drawTopGradient)
                {
                    Color saved = GUI.color;
                    GUI.color = new Color(0f, 0f, 0f, saved.a);
                    if (drawGradient)
                        GUI.Label(area.CardSlotGradientRect, GUIContent.none, gradientStyle);
                    if (drawTopGradient)
                        GUI.Label(area.CardSlotTopGradientRect, GUIContent.none, topGradientStyle);
                    GUI.color = saved;
                }
                if (area.RenderCardSlotTypeIcon && area.CardSlotTypeIcon != null && texStyle != null)
                {
                    texStyle.normal.background = area.CardSlotTypeIcon;
                    GUI.Label(area.CardSlotTypeIconRect, GUIContent.none, texStyle);
                }
                if (area.RenderCardSlotProgressBg && progressBgStyle != null)
                    GUI.Label(area.CardSlotProgressBgRect, GUIContent.none, progressBgStyle);
                if (area.RenderCardSlotProgressFill && area.CardSlotProgressFill != null && texStyle != null)
                {
                    float prog = 1f;
                    if (!unlocked && card.Def.m_iKillsRequired > 0)
                        prog = Mathf.Clamp01((float)MonsterCardManager.GetKills(card.Def.m_iCardID) / card.Def.m_iKillsRequired);
                    if (prog > 0f)
                    {
                        Rect fr = area.CardSlotProgressFillRect;
                        fr.width *= prog;
                        texStyle.normal.background = area.CardSlotProgressFill;
                        GUI.Label(fr, GUIContent.none, texStyle);
                    }
                }
                if (area.RenderCardSlotTitleBack && area.CardSlotTitleBackStyle != null)
                    GUI.Label(area.CardSlotTitleBackRect, area.CardSlotTitleBack, area.CardSlotTitleBackStyle);
                if (area.RenderCardSlotTitleFront && area.CardSlotTitleFrontStyle != null)
                    GUI.Label(area.CardSlotTitleFrontRect, area.CardSlotTitleFront, area.CardSlotTitleFrontStyle);
                // Cards ready to unlock get a pulsing gold frame: four 3-unit edge strips at alpha
                // 0.35 to 0.8 plus a faint fill at 0 to 0.1, pulsing about every 1.4 s (sine at
                // 4.5 rad/s).
                if (whitePixel != null && texStyle != null && MonsterCardManager.CanUnlock(card.Def))
                {
                    // açılabilir kart: yanıp sönen altın çerçeve
                    float pulse = 0.5f + 0.5f * Mathf.Sin(Time.realtimeSinceStartup * 4.5f);
                    Color saved = GUI.color;
                    texStyle.normal.background = whitePixel;
                    float edge = 3f;
                    GUI.color = new Color(1f, 0.86f, 0.3f, 0.35f + 0.45f * pulse);
                    GUI.Label(new Rect(slot.x, slot.y, slot.width, edge), GUIContent.none, texStyle);
                    GUI.Label(new Rect(slot.x, slot.yMax - edge, slot.width, edge), GUIContent.none, texStyle);
                    GUI.Label(new Rect(slot.x, slot.y, edge, slot.height), GUIContent.none, texStyle);
                    GUI.Label(new Rect(slot.xMax - edge, slot.y, edge, slot.height), GUIContent.none, texStyle);
                    GUI.color = new Color(1f, 0.86f, 0.3f, 0.1f * pulse);
                    GUI.Label(slot, GUIContent.none, texStyle);
                    GUI.color = saved;
                }
            }
            // Tilted cards are drawn after every flat card so they overlap their neighbours, and
            // ascending HoverT order leaves the most-hovered card on top. Drawing happens only on
            // Repaint, but the list is cleared on every event.
            if (deferredTilted.Count > 0)
            {
                if (deferredTilted.Count > 1)
                    deferredTilted.Sort(CompareDeferredByHover);
                for (int n = 0; n < deferredTilted.Count; n++)
                {
                    int idx = deferredTilted[n];
                    // Each index is rechecked against both lists before use.
                    if (idx >= 0 && idx < mobCards.Count && idx < Content.CardsAreaList.Count)
                    {
                        Content.CardsArea tiltedArea = Content.CardsAreaList[idx];
                        MobCard tiltedCard = mobCards[idx];
                        bool tiltedUnlocked = MonsterCardManager.IsUnlocked(tiltedCard.Def.m_iCardID);
                        float tiltedAmt = Mathf.Clamp01(Mathf.Max(0f, tiltedCard.HoverT));
                        if (Event.current.type == EventType.Repaint)
                            DrawCardTilted(tiltedArea, tiltedCard, tiltedUnlocked, tiltedAmt, visible);
                    }
                }
                deferredTilted.Clear();
            }
            GUI.EndScrollView();
            // Tooltip after the scroll view: the slot's content position is moved to outer space
            // by adding the viewport origin and subtracting scrollPos. The tooltip is placed 22
            // units above the slot and kept 2 units inside the left edge, the top, and the right
            // edge at ContentBgRect's width.
            if (overlayCard >= 0 && nameStyle != null)
            {
                // kısaltılmış başlık: tam adı kartın üstünde göster
                MobCard hoverCard = mobCards[overlayCard];
                Rect hoverSlot = Content.CardsAreaList[overlayCard].CardSlotBgRect;
                // Width is the name's measured width plus 18 units of padding.
                float tipW = nameStyle.CalcSize(new GUIContent(hoverCard.Name)).x + 18f;
                Rect tip = new Rect(view.x + hoverSlot.x - scrollPos.x + (hoverSlot.width - tipW) / 2f, view.y + hoverSlot.y - scrollPos.y - 22f, tipW, 22f);
                if (tip.x < 2f)
                    tip.x = 2f;
                if (tip.xMax > Content.ContentBgRect.width - 2f)
                    tip.x = Content.ContentBgRect.width - 2f - tip.width;
                if (tip.y < 2f)
                    tip.y = 2f;
                if (popupBgStyle != null)
                    GUI.Label(tip, GUIContent.none, popupBgStyle);
                GUI.Label(tip, hoverCard.Name, nameStyle);
            }
        }

        /// <summary>
        /// Loads the card's background without the frame budget, looks up its area name, and hands
        /// both to the popup handler along with the definition and name. It then sets CanRender,
        /// which happens even when there is no handler.
        /// </summary>
        private void OpenCardPopup(MobCard card)
        {
            if (CardPopup == null || card == null || card.Def == null)
                return;
            if (CardPopup.CardPopupContentHandler != null)
            {
                Texture2D popupBg = LoadDongBg(card.NpcType);
                string dongName = GetDongName(card.NpcType);
                CardPopup.CardPopupContentHandler.Show(card.Def, card.Name, popupBg, dongName);
            }
            CardPopup.CanRender = true;
        }

        /// <summary>
        /// Clearing selectedCard re-enables hover and clicks in RenderHandler.
        /// </summary>
        public void CloseCardPopup()
        {
            selectedCard = -1;
            if (CardPopup != null)
                CardPopup.CanRender = false;
        }

        /// <summary>
        /// Returns a cached gray, bright or gray-bright copy of src; with neither flag it returns
        /// src itself. Each new copy costs one unit of processBudget (two per Repaint); with none
        /// left it returns null without caching, and callers fall back for this frame. Gray uses
        /// luminance weights 0.299/0.587/0.114 and bright scales by 1.45, both clamped at 1 with
        /// alpha kept. Example: pure red becomes gray 0.299, or 0.434 when also bright. A
        /// conversion that throws, as GetPixels does on unreadable textures, is cached as null.
        /// </summary>
        private Texture2D GetProcessed(Texture2D src, bool gray, bool bright)
        {
            if (src == null)
                return null;
            Dictionary<Texture2D, Texture2D> cache = gray ? (bright ? grayBrightCache : grayCache) : (bright ? brightCache : null);
            if (cache == null)
                return src;
            Texture2D dst;
            if (cache.TryGetValue(src, out dst))
                return dst;
            if (processBudget <= 0)   // bütçe bitti → sonraki kare tekrar dene
                return null;
            processBudget--;
            try
            {
                float k = bright ? GLOW_BRIGHTNESS : 1f;
                Color[] pixels = src.GetPixels();
                for (int i = 0; i < pixels.Length; i++)
                {
                    Color c = pixels[i];
                    if (gray)
                    {
                        float v = (c.r * 0.299f + c.g * 0.587f + c.b * 0.114f) * k;
                        if (v > 1f) v = 1f;
                        c.r = v;
                        c.g = v;
                        c.b = v;
                    }
                    else
                    {
                        c.r *= k; if (c.r > 1f) c.r = 1f;
                        c.g *= k; if (c.g > 1f) c.g = 1f;
                        c.b *= k; if (c.b > 1f) c.b = 1f;
                    }
                    pixels[i] = c;
                }
                dst = new Texture2D(src.width, src.height, TextureFormat.ARGB32, false);
                dst.SetPixels(pixels);
                dst.Apply();
            }
            catch (Exception)
            {
                dst = null;
            }
            // başarısız sonuç (null) da önbelleğe alınır
            cache[src] = dst;
            return dst;
        }

        /// <summary>
        /// Draws a fixed 330×280 panel for mobCards[selectedCard], so selectedCard must be a valid
        /// index. Rows stack downward by advancing y. The Unlock button is disabled unless
        /// CanUnlock holds, and GUI.enabled is restored after it; Close resets selectedCard.
        /// </summary>
        private void RenderUnlockPopup()
        {
            MobCard card = mobCards[selectedCard];
            MonsterCardElement def = card.Def;
            Rect p = new Rect(24f, 130f, 330f, 280f);
            if (popupBgStyle != null)
                GUI.Label(p, GUIContent.none, popupBgStyle);
            GUI.BeginGroup(p);
            int kills = MonsterCardManager.GetKills(def.m_iCardID);
            bool unlocked = MonsterCardManager.IsUnlocked(def.m_iCardID);
            bool haveItem = MonsterCardManager.HasCardItem(def);
            GUI.Label(new Rect(0f, 14f, p.width, 22f), card.Name + "  (Lv " + def.m_iNpcLevel + ")", popupTitleStyle);
            float y = 52f;
            // The shown kill count is capped at the requirement; e.g. 12 of 10 reads "Defeated: 10
            // / 10  [OK]".
            string killsLine = "Defeated: " + Mathf.Min(kills, def.m_iKillsRequired) + " / " + def.m_iKillsRequired;
            if (unlocked || kills >= def.m_iKillsRequired)
                killsLine += "  [OK]";
            GUI.Label(new Rect(24f, y, p.width - 48f, 20f), killsLine, popupTextStyle);
            y += 26f;
            Texture icon = GetCardItemIcon(def);
            if (icon != null)
            {
                Rect iconR = new Rect(24f, y, 40f, 40f);
                GUI.DrawTexture(iconR, icon);
                Texture ov = MonsterCardManager.GetMobOverlayIcon(def.m_iItemType, def.m_iItemID);
                if (ov != null)
                {
                    // The overlay is inset by 20% per side: a 40-unit icon gets an 8-unit margin
                    // and a 24-unit overlay.
                    float m = iconR.width * 0.2f;
                    GUI.DrawTexture(new Rect(iconR.x + m, iconR.y + m, iconR.width - m * 2f, iconR.height - m * 2f), ov);
                }
            }
            // Shows "used" once the card is unlocked; otherwise it shows whether the card item is
            // held.
            string haveLine = card.Name + " Card: " + (unlocked ? "used" : (haveItem ? "1 / 1  [OK]" : "0 / 1"));
            GUI.Label(new Rect(72f, y + 10f, p.width - 96f, 20f), haveLine, popupTextStyle);
            y += 52f;
            GUI.Label(new Rect(24f, y, p.width - 48f, 20f), "Card stats:", popupTextStyle);
            y += 22f;
            GUI.Label(new Rect(24f, y, p.width - 48f, 20f), "Point Dmg +" + def.m_iPointDamage + "   Group Dmg +" + def.m_iGroupDamage, popupTextStyle);
            y += 22f;
            GUI.Label(new Rect(24f, y, p.width - 48f, 20f), "Defense +" + def.m_iDefense + "   Health +" + def.m_iHealth, popupTextStyle);
            y += 34f;
            if (unlocked)
                GUI.Label(new Rect(24f, y, p.width - 48f, 20f), "UNLOCKED", popupTitleStyle);
            else
            {
                bool ok = MonsterCardManager.CanUnlock(def);
                bool was = GUI.enabled;
                GUI.enabled = was && ok;
                if (GUI.Button(new Rect(p.width / 2f - 110f, y, 100f, 30f), "Unlock"))
                {
					SoundUtil.ButtonSound();
                    MonsterCardManager.SendUnlock(def.m_iCardID);
                }
                GUI.enabled = was;
            }
            if (GUI.Button(new Rect(p.width / 2f + 10f, y, 100f, 30f), "Close"))
            {
				SoundUtil.ButtonSound();
                selectedCard = -1;
            }
            GUI.EndGroup();
        }

        /// <summary>
        /// Looks up the icon through the item tables for the card's item type and id. The result is
        /// held for one card id at a time, so repeated calls for the open popup skip the lookups; a
        /// lookup that throws caches null for that id.
        /// </summary>
        private Texture GetCardItemIcon(MonsterCardElement def)
        {
            if (def == null)
                return null;
            if (selectedItemIconFor == def.m_iCardID)
                return selectedItemIcon;
            try
            {
                int type = def.m_iItemType;
                BaseTableObject tbl = TableContainer.GetItemTable((InventoryManagerScript.sItemType)type);
                int tableId = TableContainer.GetItemTableID((InventoryManagerScript.sItemType)type);
                BaseTableElement el = tbl.GetAt(0, def.m_iItemID);
                IconElement ie = (IconElement)TableContainer.GetTableData(tableId, 2, el.m_iIcon);
                selectedItemIcon = AvatarUtil.GetIconTexture(ie, 0);
            }
            catch (Exception e)
            {
                Logger.LogError("MonsterCards item icon ERR: " + e);
                selectedItemIcon = null;
            }
            selectedItemIconFor = def.m_iCardID;
            return selectedItemIcon;
        }

        /// Tint the preview model when locked, restore original colours when unlocked.
        private void ApplyLockTint(MobCard card, bool locked)
        {
            // Returns at once when there is no model or the tint already matches, so calling this
            // every pass costs little.
            if (card.Model == null || card.Tinted == locked)
                return;
            // Original colors are captured once, on the first call with a model, into four lists
            // with matching indices. renderer.materials returns per-renderer instances, so tinting
            // leaves shared materials untouched.
            if (card.TintMats == null)
            {
                card.TintMats = new List<Material>();
                card.TintOrigColors = new List<Color>();
                card.TintHadEmission = new List<bool>();
                card.TintOrigEmissions = new List<Color>();
                Component[] renderers = card.Model.GetComponentsInChildren(typeof(Renderer));
                foreach (Renderer renderer in renderers)
                {
                    if (renderer == null)
                        continue;
                    Material[] mats = renderer.materials;
                    foreach (Material mat in mats)
                    {
                        if (mat == null || !mat.HasProperty("_Color"))
                            continue;
                        card.TintMats.Add(mat);
                        card.TintOrigColors.Add(mat.GetColor("_Color"));
                        bool hasEmission = mat.HasProperty("_Emission");
                        card.TintHadEmission.Add(hasEmission);
                        card.TintOrigEmissions.Add(hasEmission ? mat.GetColor("_Emission") : Color.black);
                    }
                }
            }
            for (int i = 0; i < card.TintMats.Count; i++)
            {
                Material mat = card.TintMats[i];
                if (mat == null)
                    continue;
                if (locked)
                {
                    Color c = card.TintOrigColors[i];
                    // RGB is multiplied by LockedTint and alpha is kept, so white (1,1,1) becomes
                    // (0.16, 0.16, 0.18); unlocking writes the stored originals back.
                    mat.SetColor("_Color", new Color(c.r * LockedTint.r, c.g * LockedTint.g, c.b * LockedTint.b, c.a));
                    if (card.TintHadEmission[i])
                    {
                        Color e = card.TintOrigEmissions[i];
                        mat.SetColor("_Emission", new Color(e.r * LockedTint.r, e.g * LockedTint.g, e.b * LockedTint.b, e.a));
                    }
                }
                else
                {
                    mat.SetColor("_Color", card.TintOrigColors[i]);
                    if (card.TintHadEmission[i])
                        mat.SetColor("_Emission", card.TintOrigEmissions[i]);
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
            return new Rect(rect.x - x, rect.y - y, rect.width + 2f * x, rect.height + 2f * y);
        }

        private int CompareDeferredByHover(int a, int b)
        {
            // Out-of-range indices sort as HoverT 0.
            float ha = a >= 0 && a < mobCards.Count ? mobCards[a].HoverT : 0f;
            float hb = b >= 0 && b < mobCards.Count ? mobCards[b].HoverT : 0f;
            return ha.CompareTo(hb);  // küçük → önce çizilir, büyük → hover kartı (üstte)
        }

        /// Renders the preview model into a pixel rect with the preview camera; fx0..fy1 give
        /// the visible fraction of the slot so a clipped card shows only its visible part.
        private void RenderMobToPixelRect(MobCard card, Rect pixelRect, float slotAspect, float fx0, float fx1, float fy0, float fy1)
        {
            // Frames the model's bounds from a fixed angle and renders it through an off-center
            // orthographic projection. Bounds come from UpdateFramingBounds, and the model turns
            // with the card tilt at half strength. Errors are logged rather than thrown, so one
            // bad model does not break the GUI pass.
            if (pixelRect.width < 1f || pixelRect.height < 1f)
                return;
            try
            {
                UpdateFramingBounds(card);
                Bounds b = card.Bounds;
                float tiltAmt = Mathf.Clamp01(Mathf.Max(0f, card.HoverT));
                // MOB_ROT_FOLLOW: mob kart eğiminin yarısı kadar döner
                card.Model.transform.rotation = Quaternion.Euler(-card.TiltY * TILT_MAX_ANG * 0.5f * tiltAmt, card.TiltX * TILT_MAX_ANG * 0.5f * tiltAmt, 0f);
                // View direction: forward pitched -10° and yawed 8°. The camera sits along d from
                // the bounds center and looks back at it, and right and uvv complete its screen
                // axes.
                Vector3 d = (Quaternion.Euler(-10f, 8f, 0f) * Vector3.forward).normalized;
                Vector3 hor = -d;
                Vector3 right = Vector3.Cross(Vector3.up, hor).normalized;
                Vector3 uvv = Vector3.Cross(hor, right);
                // The 8 bounds corners are projected onto the camera axes: maxRight and maxUp
                // become screen half-extents (at least 0.05), and minAlong and maxAlong give the
                // depth range.
                float maxRight = 0.05f, maxUp = 0.05f;
                float minAlong = 0f, maxAlong = 0f;
                for (int sx = -1; sx <= 1; sx += 2)
                    for (int sy = -1; sy <= 1; sy += 2)
                        for (int sz = -1; sz <= 1; sz += 2)
                        {
                            Vector3 off = new Vector3(b.extents.x * sx, b.extents.y * sy, b.extents.z * sz);
                            float along = Vector3.Dot(off, hor);
                            maxRight = Mathf.Max(maxRight, Mathf.Abs(Vector3.Dot(off, right)));
                            maxUp = Mathf.Max(maxUp, Mathf.Abs(Vector3.Dot(off, uvv)));
                            if (along < minAlong)
                                minAlong = along;
                            if (along > maxAlong)
                                maxAlong = along;
                        }
                // hover'da HOVER_ZOOM oranında yakınlaş
                float halfV = Mathf.Max(Mathf.Max(maxUp * 1.05f, maxRight * 1.05f / 1.18f / slotAspect) * 1.15f, 0.8f) / (1f + HOVER_ZOOM * Mathf.Max(0f, card.HoverT));
                // halfV is half the view height: the larger of the vertical extent and the
                // horizontal extent converted to height via aspect and a 1.18 factor, padded 5%
                // then 15%, at least 0.8, then shrunk by up to 10% at full hover. Example: maxUp
                // 1, maxRight 1, aspect 0.75 give max(1.05, 1.186) × 1.15 ≈ 1.364, or 1.24 at
                // HoverT 1. The box is symmetric, so this distance keeps its nearest corner 2
                // units in front, and far reaches 5 units past the far side.
                float dist = maxAlong + 2f;
                previewCamera.transform.position = b.center + d * dist;
                previewCamera.transform.LookAt(b.center);
                float near = 0.1f, far = dist - minAlong + 5f;
                float halfH = halfV, halfW = halfH * slotAspect;
                float l = -halfW, r = halfW, t = halfH, bot = -halfH;
                // fx0..fy1 select a sub-rect of the full view, with fy measured from the top, so a
                // cropped pixel rect shows exactly the part a full render would have there.
                // Example: fx0 0.5 and fx1 1 keep the right half, from 0 to halfW.
                float vl = Mathf.Lerp(l, r, fx0), vr = Mathf.Lerp(l, r, fx1);
                float vt = Mathf.Lerp(t, bot, fy0), vb = Mathf.Lerp(t, bot, fy1);
                // pixelRect is in bottom-origin screen pixels, from LocalToPixel or from the
                // tilted path.
                previewCamera.pixelRect = pixelRect;
                previewCamera.projectionMatrix = OrthoOffCenter(vl, vr, vb, vt, near, far);
                // The camera is disabled, so this manual Render is the only way it draws.
                previewCamera.Render();
            }
            catch (Exception e)
            {
                Logger.LogError("MonsterCards DrawCardModel ERR: " + e);
            }
        }

        /// <summary>
        /// Standard OpenGL-style orthographic matrix that maps the box to the -1..1 cube; entries
        /// that are not set stay zero from the default Matrix4x4. Example: left -1 and right 3 give
        /// [0,0] = 0.5 and [0,3] = -0.5.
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
        /// Flat-path model render, done only on Repaint and only when a GUI scaler exists. The
        /// camera area is intersected with the visible window; the cropped rect becomes pixels, and
        /// its position within the area becomes the fractions. Example: an area from y 100 to 200
        /// with the window starting at 150 gives fy0 0.5 and fy1 1, so only the bottom half of the
        /// view is rendered.
        /// </summary>
        private void DrawCardModel(MobCard card, Rect slotLocal, Rect visLocal)
        {
            if (Event.current.type != EventType.Repaint)
                return;
            if (Cached.GlobalUIScaler == null)
                return;
            float x0 = Mathf.Max(slotLocal.xMin, visLocal.xMin);
            float x1 = Mathf.Min(slotLocal.xMax, visLocal.xMax);
            float y0 = Mathf.Max(slotLocal.yMin, visLocal.yMin);
            float y1 = Mathf.Min(slotLocal.yMax, visLocal.yMax);
            if (x1 - x0 < 1f || y1 - y0 < 1f)
                return;
            Rect cropLocal = new Rect(x0, y0, x1 - x0, y1 - y0);
            Rect pixelRect;
            if (!LocalToPixel(cropLocal, out pixelRect))
                return;
            float fx0 = (cropLocal.xMin - slotLocal.xMin) / slotLocal.width;
            float fx1 = (cropLocal.xMax - slotLocal.xMin) / slotLocal.width;
            float fy0 = (cropLocal.yMin - slotLocal.yMin) / slotLocal.height;
            float fy1 = (cropLocal.yMax - slotLocal.yMin) / slotLocal.height;
            RenderMobToPixelRect(card, pixelRect, slotLocal.width / slotLocal.height, fx0, fx1, fy0, fy1);
        }

        /// <summary>
        /// On the first call, the measured bounds become both the current and the initial bounds,
        /// and a watch window is set to the playing clip's length clamped to 1..4 s (2 s when none
        /// plays) plus 0.1 s. Later calls widen the bounds to cover each measured pose, with each
        /// half-extent capped at 1.35× the initial one (never below 0.05). When the window ends the
        /// bounds freeze, so the framing stops shifting. Example: initial extents (1, 2, 1) cap at
        /// (1.35, 2.7, 1.35).
        /// </summary>
        private void UpdateFramingBounds(MobCard card)
        {
            if (card.Model == null || card.BoundsFrozen)
                return;
            Bounds measured = ComputeLiveBounds(card);
            if (!card.BoundsInit)
            {
                card.Bounds = measured;
                card.InitialBounds = measured;
                card.BoundsInit = true;
                float dur = 2f;
                if (card.Anim != null)
                    foreach (AnimationState state in card.Anim)
                        if (state != null && card.Anim.IsPlaying(state.name))
                        {
                            dur = state.length;
                            break;
                        }
                card.BoundsUntil = Time.realtimeSinceStartup + Mathf.Clamp(dur, 1f, 4f) + 0.1f;
            }
            else
            {
                // animasyon boyunca pozu kapsa; büyümeyi başlangıç extent×1.35 ile sınırla
                Bounds snap = card.Bounds;
                snap.Encapsulate(measured);
                Vector3 cap = card.InitialBounds.extents * 1.35f;
                Vector3 he = snap.extents;
                he.x = Mathf.Min(he.x, Mathf.Max(cap.x, 0.05f));
                he.y = Mathf.Min(he.y, Mathf.Max(cap.y, 0.05f));
                he.z = Mathf.Min(he.z, Mathf.Max(cap.z, 0.05f));
                // The center stays at the union's center while the extents are capped, so a capped
                // box can sit off the initial one.
                card.Bounds = new Bounds(snap.center, he * 2f);
                if (Time.realtimeSinceStartup >= card.BoundsUntil)
                    card.BoundsFrozen = true;
            }
        }

        /// Live bounds = body only: union of renderers close to the dominant one
        /// (dropped particles/far accessories must not dilute the framing).
        private Bounds ComputeLiveBounds(MobCard card)
        {
            // The largest enabled renderer that is not a particle or trail renderer, measured by
            // extents length, anchors the body. Other such renderers join only when their centers
            // lie within 1.5 × the sum of both radii; e.g. with an anchor radius of 1 and another
            // radius of 0.5, they may be up to 2.25 apart. With no usable renderer, a box of size
            // 0.5 at the model's position is returned.
            Renderer best = null;
            float bestRadius = -1f;
            Component[] comps = card.Model.GetComponentsInChildren(typeof(Renderer));
            for (int j = 0; j < comps.Length; j++)
            {
                Renderer r = (Renderer)comps[j];
                if (r == null || !r.enabled || r is ParticleRenderer || r is TrailRenderer)
                    continue;
                float rad = r.bounds.extents.magnitude;
                if (rad > bestRadius)
                {
                    bestRadius = rad;
                    best = r;
                }
            }
            if (best == null)
                return new Bounds(card.Model.transform.position, Vector3.one * 0.5f);
            Bounds body = best.bounds;
            for (int j = 0; j < comps.Length; j++)
            {
                Renderer r = (Renderer)comps[j];
                if (r == null || r == best || !r.enabled || r is ParticleRenderer || r is TrailRenderer)
                    continue;
                float rad = r.bounds.extents.magnitude;
                if ((r.bounds.center - best.bounds.center).magnitude > (bestRadius + rad) * 1.5f)
                    continue;
                body.Encapsulate(r.bounds);
            }
            return body;
        }

        void EnsureCards()
        {
            // Builds once. Each early return (bundles not ready, no template area, no card
            // definitions, no NPC table) leaves cardsBuilt false, so the next call retries.
            // Definitions without an NPC row or a mesh row are skipped, so card positions need not
            // match definition positions. After DestroyCards the area list is empty, but
            // templateArea is kept from the earlier build.
            if (cardsBuilt)
                return;
            if (!Cached.BundlesReady)
                return;
            if (templateArea == null && Content.CardsAreaList.Count > 0)
                templateArea = Content.CardsAreaList[0];
            if (templateArea == null)
                return;
            MonsterCardElement[] defs = MonsterCardTable.Cards;
            if (defs == null || defs.Length == 0)
                return;
            NpcTableScript npcTable = (NpcTableScript)TableContainer.GetTable(10);
            if (npcTable == null)
                return;
            List<MobCard> built = new List<MobCard>();
            for (int i = 0; i < defs.Length; i++)
            {
                MonsterCardElement def = defs[i];
                if (def == null)
                    continue;
                NpcTableElement npc = (NpcTableElement)npcTable.GetAt(0, def.m_iNpcType);
                if (npc == null)
                    continue;
                MeshNameElement mesh = (MeshNameElement)npcTable.GetAt(2, npc.m_iMesh);
                if (mesh == null)
                    continue;
                MobCard card = new MobCard();
                card.Def = def;
                card.NpcType = def.m_iNpcType;
                card.Table = npc;
                card.Mesh = mesh;
                StringTableElement name = (StringTableElement)npcTable.GetAt(1, npc.m_iNpcName);
                // Name from the NPC's string row, or "Mob " plus the NPC type when that row is
                // missing.
                card.Name = name != null ? name.m_strName : "Mob " + def.m_iNpcType;
                built.Add(card);
            }
            Content.CardsArea src = templateArea;
            float slotW = src.CardSlotBgRect.width, slotH = src.CardSlotBgRect.height;
            // Column step chosen so three slots plus the scrollbar fill the viewport width, minus
            // one unit; e.g. a 600 viewport with a 180 slot gives (600 − 18 − 180) / 2 − 1 = 200.
            float colStep = (Content.BlackbgRect.width - SCROLLBAR_W - slotW) / 2f - 1f;
            float rowStep = slotH + ROW_GAP;
            // Nine-slice borders of the slot background, used to inset the image area; they are
            // zero when there is no background.
            float borderLeft = src.CardSlotBg != null ? src.CardSlotBg.borderLeft : 0f, borderRight = src.CardSlotBg != null ? src.CardSlotBg.borderRight : 0f;
            float borderTop = src.CardSlotBg != null ? src.CardSlotBg.borderTop : 0f, borderBottom = src.CardSlotBg != null ? src.CardSlotBg.borderBottom : 0f;
            // The list is cleared only after templateArea has been captured; templateArea holds a
            // reference to the old first area.
            Content.CardsAreaList.Clear();
            mobCards.Clear();
            for (int i = 0; i < built.Count; i++)
            {
                int col = i % COLUMNS;
                int row = i / COLUMNS;
                // Offset that moves the template slot to (col × colStep, row × rowStep) in content
                // space. Every other template rect gets the same offset and keeps its position
                // relative to the slot; e.g. card 4 lands in column 1, row 1.
                Vector2 off = new Vector2(col * colStep - src.CardSlotBgRect.x, row * rowStep - src.CardSlotBgRect.y);
                Content.CardsArea a = new Content.CardsArea();
                a.CardSlotBg = src.CardSlotBg;
                Rect cardSlot = SnapRect(OffsetRect(src.CardSlotBgRect, off));
                // Slot minus its borders. The background, camera area and gradients are clamped
                // into it, while the title, icon and progress rects are only offset.
                Rect imageArea = new Rect(cardSlot.x + borderLeft, cardSlot.y + borderTop, cardSlot.width - borderLeft - borderRight, cardSlot.height - borderTop - borderBottom);
                a.CardSlotBgRect = cardSlot;
                a.RenderCardSlotBg = src.RenderCardSlotBg;
                built[i].DongBgPath = GetDongBgPath(built[i].NpcType);
                a.CardSlotDongBg = src.CardSlotDongBg;  // ResolveDongBg kartın kendi bg'si yüklenince değiştirir
                a.CardSlotDongBgRect = SnapRect(ClampInside(OffsetRect(src.CardSlotDongBgRect, off), imageArea));
                a.RenderCardSlotDongBg = src.RenderCardSlotDongBg;
                // The camera area falls back to the background rect when the template's camera
                // area is under one unit in either direction.
                Rect camArea = (src.CamAreaRect.width >= 1f && src.CamAreaRect.height >= 1f) ? src.CamAreaRect : src.CardSlotDongBgRect;
                a.CamAreaRect = SnapRect(ClampInside(OffsetRect(camArea, off), imageArea));
                a.RenderCamArea = src.RenderCamArea;
                a.CardSlotGradient = src.CardSlotGradient;
                a.CardSlotGradientRect = SnapRect(ClampInside(OffsetRect(src.CardSlotGradientRect, off), imageArea));
                a.RenderCardSlotGradient = src.RenderCardSlotGradient;
                a.CardSlotTopGradient = src.CardSlotTopGradient;
                a.CardSlotTopGradientRect = SnapRect(ClampInside(OffsetRect(src.CardSlotTopGradientRect, off), imageArea));
                a.RenderCardSlotTopGradient = src.RenderCardSlotTopGradient;
                bool titleTrunc;
                // Title fitted to the front rect minus 4 units; the back and front titles share
                // the same text.
                string title = FitTitle(built[i].Name, src.CardSlotTitleFrontStyle, src.CardSlotTitleFrontRect.width - 4f, out titleTrunc);
                built[i].TitleTruncated = titleTrunc;
                a.CardSlotTitleBack = title;
                a.CardSlotTitleBackStyle = src.CardSlotTitleBackStyle;
                a.CardSlotTitleBackRect = OffsetRect(src.CardSlotTitleBackRect, off);
                a.RenderCardSlotTitleBack = src.RenderCardSlotTitleBack;
                a.CardSlotTitleFront = title;
                a.CardSlotTitleFrontStyle = src.CardSlotTitleFrontStyle;
                a.CardSlotTitleFrontRect = OffsetRect(src.CardSlotTitleFrontRect, off);
                a.RenderCardSlotTitleFront = src.RenderCardSlotTitleFront;
                a.CardSlotTypeIcon = src.CardSlotTypeIcon;
                a.CardSlotTypeIconRect = SnapRect(OffsetRect(src.CardSlotTypeIconRect, off));
                a.RenderCardSlotTypeIcon = src.RenderCardSlotTypeIcon;
                a.CardSlotProgressBg = src.CardSlotProgressBg;
                a.CardSlotProgressBgRect = SnapRect(OffsetRect(src.CardSlotProgressBgRect, off));
                a.RenderCardSlotProgressBg = src.RenderCardSlotProgressBg;
                a.CardSlotProgressFill = src.CardSlotProgressFill;
                a.CardSlotProgressFillRect = SnapRect(OffsetRect(src.CardSlotProgressFillRect, off));
                a.RenderCardSlotProgressFill = src.RenderCardSlotProgressFill;
                Content.CardsAreaList.Add(a);
                built[i].Index = i;
                mobCards.Add(built[i]);
            }
            // Shared styles are made once and kept across rebuilds.
            if (cardBgStyle == null)
                cardBgStyle = MakeSlicedStyle(src.CardSlotBg);
            if (gradientStyle == null)
                gradientStyle = MakeSlicedStyle(src.CardSlotGradient);
            if (topGradientStyle == null)
                topGradientStyle = MakeSlicedStyle(src.CardSlotTopGradient);
            if (progressBgStyle == null)
                progressBgStyle = MakeSlicedStyle(src.CardSlotProgressBg);
            if (texStyle == null)
                texStyle = new GUIStyle();
            if (whitePixel == null)
            {
                whitePixel = new Texture2D(1, 1);
                whitePixel.SetPixel(0, 0, Color.white);
                whitePixel.Apply();
            }
            if (glMat == null)
            {
                try
                {
                    // A missing material name throws from the dictionary; the error is logged and
                    // glMat stays null.
                    Material uiMat = CachedElements.Materials.Dict["SlicedTextureMaterial"];
                    if (uiMat != null)
                        glMat = new Material(uiMat);
                }
                catch (Exception ex)
                {
                    Logger.LogError("MonsterCards glMat ERR: " + ex);
                }
            }
            if (previewCamera == null)
            {
                Camera pc = new GameObject("cmMonsterCards").AddComponent(typeof(Camera)) as Camera;
                pc.depth = -100f;
                // A depth-only clear keeps what is already on screen behind the model.
                pc.clearFlags = CameraClearFlags.Depth;
                pc.orthographic = true;
                pc.nearClipPlane = HOVER_ZOOM;
                pc.farClipPlane = 120f;
                pc.enabled = false;
                previewCamera = pc;
            }
            // The name and popup styles are created together, gated on nameStyle alone.
            if (nameStyle == null)
            {
                nameStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardName-1", 11, new Color(0.85f, 1f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
                popupTitleStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardTitle-1", 14, new Color(1f, 0.92f, 0.6f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
                popupTextStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardText-1", 12, new Color(0.85f, 1f, 1f), TextAnchor.MiddleLeft, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
                Texture2D popBg = AssetLoader.LoadCustom("FFRGui/Common/Contentbox.png", typeof(Texture2D), true, true) as Texture2D;
                if (popBg != null)
                {
                    popupBgStyle = new GUIStyle();
                    popupBgStyle.normal.background = popBg;
                    popupBgStyle.border = new RectOffset { left = 20, right = 20, top = 20, bottom = 20 };
                }
            }
            cardsBuilt = true;
            Logger.LogWarning("MonsterCards: " + mobCards.Count + " kart (xdt m_pMonsterCardTable)");
        }

        /// <summary>
        /// Drains loadQueue front to back and waits for each LoadMobModel, so only one model loads
        /// at a time. Each load gets the generation and index current when it starts.
        /// </summary>
        private System.Collections.IEnumerator LoadQueueWorker()
        {
            while (loadQueue.Count > 0)
            {
                MobCard card = loadQueue[0];
                loadQueue.RemoveAt(0);
                yield return Cached.MonoBehaviour.StartCoroutine(LoadMobModel(card, loadGeneration, card.Index));
            }
            loaderRunning = false;
        }

        // Yolun bulunduğu bundle henüz yüklenmemişse talep üzerine indir.
        private System.Collections.IEnumerator EnsureBundleFor(string path, int isCustom)
        {
            // Only non-custom assets in WWW mode need a bundle; when the bundle named for the path
            // is already in the table, nothing is loaded.
            if (isCustom != 0 || !AssetLoader.UseWWW())
                yield break;
            string bundleName, resName;
            ResourceLocator.LocateWWWResource(path, out bundleName, out resName);
            if (AssetLoader.m_LoadWWWClasses[bundleName] != null)
                yield break;
            Logger.LogWarning("MonsterCards: bundle indiriliyor " + bundleName + " (" + path + ")");
            Coroutine r = AssetLoader.LoadBundleOnDemand(bundleName);
            if (r != null)
                yield return r;
        }

        // Fallback: asset'i mob'un spawn olduğu bölgelerin DongResources bundle'larında ara (en fazla 6 bundle).
        private System.Collections.IEnumerator LoadFromSpawnDongs(MobCard card, string path, Type t, AssetLoader.ResultHolder rh)
        {
            // The result is reset so a failed search leaves null. Spawn cells are visited in spawn
            // order and each bundle name is tried once; the search stops after 6 distinct names or
            // at the first bundle that contains and loads the path.
            rh.result = null;
            if (!AssetLoader.UseWWW())
                yield break;
            WorldDataContainer wdc = WorldDataContainer.ms_worldDataContainer;
            if (wdc == null || wdc.MobPosByType == null)
                yield break;
            List<Vector3> spawns;
            if (!wdc.MobPosByType.TryGetValue(card.NpcType, out spawns))
                yield break;
            Dictionary<string, bool> tried = new Dictionary<string, bool>();
            for (int i = 0; i < spawns.Count && tried.Count < 6; i++)
            {
                int bx = Mathf.FloorToInt(spawns[i].x / DongLoader.GridSize);
                int by = Mathf.FloorToInt(spawns[i].z / DongLoader.GridSize);
                // Example: a spawn in cell (3, 12) gives "DongResources_03_12.resourceFile".
                string bundleName = string.Format("DongResources_{0,2:00}_{1,2:00}.resourceFile", bx, by);
                if (tried.ContainsKey(bundleName))
                    continue;
                tried[bundleName] = true;
                if (AssetLoader.m_LoadWWWClasses[bundleName] == null)
                {
                    Logger.LogWarning("MonsterCards: dong bundle indiriliyor " + bundleName + " (" + path + ")");
                    Coroutine r = AssetLoader.LoadBundleOnDemand(bundleName);
                    if (r != null)
                        yield return r;
                }
                AssetBundle bundle = (AssetBundle)AssetLoader.m_LoadWWWClasses[bundleName];
                if (bundle == null || !bundle.Contains(path))
                    continue;
                rh.result = bundle.Load(path, t);
                if (rh.result != null)
                    yield break;
            }
        }

        /// <summary>
        /// Loads the mesh, then the sub texture, then the main texture. Each step makes sure its
        /// bundle is present, runs the normal load, and for non-custom assets falls back to the
        /// spawn-area bundles. The generation is checked only after all waits, so results meant for
        /// a torn-down grid are dropped. A missing mesh or a failed instantiate marks the card
        /// Loaded with no model, so it shows its name and is not queued again.
        /// </summary>
        private System.Collections.IEnumerator LoadMobModel(MobCard card, int generation, int index)
        {
            string meshPath = "Mob/" + card.Mesh.m_pstrMMeshModelString + ".kfm";
            yield return Cached.MonoBehaviour.StartCoroutine(EnsureBundleFor(meshPath, card.Mesh.m_pIsCustom));
            AssetLoader.ResultHolder rh = new AssetLoader.ResultHolder();
            yield return AssetLoadHandler.RequestLoadStatic(meshPath, typeof(Transform), rh, card.Mesh.m_pIsCustom);
            Transform source = rh.result as Transform;
            if (source == null && card.Mesh.m_pIsCustom == 0)
            {
                yield return Cached.MonoBehaviour.StartCoroutine(LoadFromSpawnDongs(card, meshPath, typeof(Transform), rh));
                source = rh.result as Transform;
            }
            Texture subTex = null;
            // The literal string "null" in the mesh row means there is no texture.
            if (!card.Mesh.m_pstrMTextureString2.Equals("null"))
            {
                string subPath = "texture/" + card.Mesh.m_pstrMTextureString2 + ".dds";
                yield return Cached.MonoBehaviour.StartCoroutine(EnsureBundleFor(subPath, card.Mesh.m_pIsCustom));
                // rh is reused, so its result is cleared before each request.
                rh.result = null;
                yield return AssetLoadHandler.RequestLoadStatic(subPath, typeof(Texture), rh, card.Mesh.m_pIsCustom);
                subTex = rh.result as Texture;
                if (subTex == null && card.Mesh.m_pIsCustom == 0)
                {
                    yield return Cached.MonoBehaviour.StartCoroutine(LoadFromSpawnDongs(card, subPath, typeof(Texture), rh));
                    subTex = rh.result as Texture;
                }
            }
            Texture mainTex = null;
            if (!card.Mesh.m_pstrMTextureString.Equals("null"))
            {
                string mainPath = "texture/" + card.Mesh.m_pstrMTextureString + ".dds";
                yield return Cached.MonoBehaviour.StartCoroutine(EnsureBundleFor(mainPath, card.Mesh.m_pIsCustom));
                rh.result = null;
                yield return AssetLoadHandler.RequestLoadStatic(mainPath, typeof(Texture), rh, card.Mesh.m_pIsCustom);
                mainTex = rh.result as Texture;
                if (mainTex == null && card.Mesh.m_pIsCustom == 0)
                {
                    yield return Cached.MonoBehaviour.StartCoroutine(LoadFromSpawnDongs(card, mainPath, typeof(Texture), rh));
                    mainTex = rh.result as Texture;
                }
            }
            if (generation != loadGeneration)
                yield break;
            if (source == null)
            {
                card.Loading = false;
                card.Loaded = true;
                Logger.LogError("MonsterCards: model yok Mob/" + card.Mesh.m_pstrMMeshModelString + ".kfm");
                yield break;
            }
            // Stop autoplay on the source prefab before instantiating.
            if (source.animation)
                source.animation.playAutomatically = false;
            Vector3 spawnPos = PreviewBase + new Vector3(index * PREVIEW_SPACING, 0f, 0f);
            Transform model = Instantiate(source, spawnPos, Quaternion.identity) as Transform;
            if (model == null)
            {
                card.Loading = false;
                card.Loaded = true;
                yield break;
            }
            // Custom meshes get the toon material set up.
            if (card.Mesh.m_pIsCustom == 1)
                Cached.AssetLoadHandler.SetToonMaterial(model.gameObject, 1f, "NPC", 1f);
            // Uniform scale taken from the NPC table row.
            model.localScale = new Vector3(card.Table.m_fScale, card.Table.m_fScale, card.Table.m_fScale);
            // ekran dışındaki preview'da skinned renderer'lar güncellenmeye devam etsin
            foreach (SkinnedMeshRenderer smr in model.GetComponentsInChildren(typeof(SkinnedMeshRenderer)))
            {
                if (smr != null)
                    smr.updateWhenOffscreen = true;
            }
            Component[] renderers = model.GetComponentsInChildren(typeof(Renderer));
            foreach (Component comp in renderers)
            {
                Renderer r = comp as Renderer;
                if (r == null)
                    continue;
                // Materials whose name contains "sub" or "main" get the matching loaded texture.
                // The spec map follows the NPC type (0 uses the main spec, others the sub spec),
                // and renderers that match neither name only get a spec map.
                if (r.material.name.Contains("sub") && subTex != null)
                {
                    r.material.SetTexture("_MainTex", subTex);
                    if (r.material.HasProperty("_SpecMap"))
                        r.material.SetTexture("_SpecMap", UserContainer.GetSubSpec());
                }
                else if (r.material.name.Contains("main") && mainTex != null)
                {
                    r.material.SetTexture("_MainTex", mainTex);
                    if (r.material.HasProperty("_SpecMap"))
                        r.material.SetTexture("_SpecMap", card.Table.m_iNpcType == 0 ? UserContainer.GetMainSpec() : UserContainer.GetSubSpec());
                }
                else if (r.material.HasProperty("_SpecMap"))
                    r.material.SetTexture("_SpecMap", card.Table.m_iNpcType == 0 ? UserContainer.GetMainSpec() : UserContainer.GetSubSpec());
            }
            // Plays "stand1" on loop, or the first state when "stand1" is absent; the Animation
            // may sit on the root or on a child.
            Animation anim = model.animation != null ? model.animation : model.GetComponentInChildren(typeof(Animation)) as Animation;
            if (anim != null)
            {
                AnimationState state = anim["stand1"];
                if (state == null)
                {
                    foreach (object s in anim)
                    {
                        state = (AnimationState)s;
                        break;
                    }
                }
                if (state != null)
                {
                    state.wrapMode = WrapMode.Loop;
                    anim.Play(state.name);
                }
            }
            // Loaded is set only after the model, animation and first bounds are in place.
            card.Model = model.gameObject;
            card.Anim = anim;
            UpdateFramingBounds(card);
            card.Loading = false;
            card.Loaded = true;
        }

        /// <summary>Destroys the preview models and the preview camera, cancels pending loads
        /// and resets the card list. Called on close/handler disable.</summary>
        private void DestroyCards()
        {
            // The generation is bumped first, so any load still running drops its result; the
            // worker finishes its current load and then finds the queue empty, or picks up cards
            // queued after a rebuild. Title, background and processed-texture caches, styles,
            // whitePixel, glMat and templateArea are kept, so the next RenderHandler call rebuilds
            // through EnsureCards using them.
            loadGeneration++;
            loadQueue.Clear();
            for (int i = 0; i < mobCards.Count; i++)
            {
                if (mobCards[i].Model != null)
                    UnityEngine.Object.Destroy(mobCards[i].Model);
            }
            mobCards.Clear();
            if (Content != null)
                Content.CardsAreaList.Clear();
            if (previewCamera != null)
            {
                UnityEngine.Object.Destroy(previewCamera.gameObject);
                previewCamera = null;
            }
            scrollPos = Vector2.zero;
            selectedCard = -1;
            if (CardPopup != null)
                CardPopup.CanRender = false;
            selectedItemIconFor = -1;
            selectedItemIcon = null;
            cardsBuilt = false;
        }

        public override void Update()
        {
            // Tears down once RenderHandler has not run for over two seconds, so cards that are no
            // longer drawn do not keep their models and camera.
            if (cardsBuilt && Time.realtimeSinceStartup - lastRenderTime > 2f)
                DestroyCards();
        }

        public override void OnDisable()
        {
            // Disabling the component frees the models and camera the same way.
            DestroyCards();
        }

        public void ClearHandler()
        {
            DestroyCards();
        }

        public void OnHandlerStart()
        {
        }

        public void OnHandlerEnable()
        {
        }

        public void OnHandlerDisable()
        {
            // Disabling the handler frees the models and camera the same way.
            DestroyCards();
        }

        /// <summary>
        /// Per-card state: the definition and table rows, load flags, preview model and framing,
        /// lock-tint snapshot, and hover/tilt animation. If neither Loading nor Loaded is set, the
        /// card has not been queued; Loading means queued or loading; Loaded with a null Model
        /// means the load failed.
        /// </summary>
        private class MobCard
        {
            public MonsterCardElement Def;
            public int NpcType;
            public int Index;
            public NpcTableElement Table;
            public MeshNameElement Mesh;
            public string Name;
            /// <summary>
            /// Instantiated preview, destroyed by DestroyCards.
            /// </summary>
            public GameObject Model;
            public Animation Anim;
            /// <summary>
            /// Framing box used by RenderMobToPixelRect; it grows during the watch window and then
            /// freezes.
            /// </summary>
            public Bounds Bounds;
            public bool Loading;
            public bool Loaded;
            public bool Tinted;
            public List<Material> TintMats;
            public List<Color> TintOrigColors;
            public List<bool> TintHadEmission;
            public List<Color> TintOrigEmissions;
            /// <summary>
            /// Spring position, kept within -0.3..1.5; HoverVel below is its velocity.
            /// </summary>
            public float HoverT;
            public float HoverVel;
            /// <summary>
            /// Smoothed tilt in -1..1, from the mouse offset relative to the slot center.
            /// </summary>
            public float TiltX;
            public float TiltY;
            /// <summary>
            /// Set when FitTitle shortened the name, which enables the full-name tooltip on hover.
            /// </summary>
            public bool TitleTruncated;
            /// <summary>
            /// Background path chosen by GetDongBgPath when the card's area is built.
            /// </summary>
            public string DongBgPath;
            public bool DongBgResolved;
            public bool BoundsInit;
            public bool BoundsFrozen;
            /// <summary>
            /// Realtime at which UpdateFramingBounds freezes the bounds.
            /// </summary>
            public float BoundsUntil;
            public Bounds InitialBounds;
        }
    }
}
