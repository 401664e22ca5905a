/*
 * Takes over part of the disassembler screen's drawing from its Content object: it captures the
 * rectangles of the machine face, materials plate, result glow, cost line and ten gears, then sets
 * those rectangles on Content to an off-screen or zero-size rect and draws that art itself in
 * OnGUI at depth 10, with the gears rotating. RenderHandler, called from elsewhere, draws the four
 * material slots, the result item, the cost line and a dark overlay on the break button while the
 * handler is busy, and binds the break click once. CollectGears must run before HideContentGears,
 * because it reads the rectangles that HideContentGears then overwrites. OnGUI draws nothing until
 * RenderHandler has built the gear list.
 */
using System;

using Helpers;
using Models;
using UnityEngine;




namespace PriteLio.DissasemblerGui
{
    public class ContentHandler : CnBehaviour
    {
        /// <summary>
        /// Owner whose DissasemblerGuiHandler supplies busy, spin, glow, reward, cost and
        /// frozen-slot state; several methods dereference this field without a null check, so it
        /// must be set before any rendering.
        /// </summary>
        public PriteLio.DissasemblerGui.DissasemblerGui DissasemblerGui;
        public Content Content;
        /// <summary>
        /// Set on the first successful bind so the click callback is registered once per instance.
        /// </summary>
        private bool breakBtnBound;
        private static readonly Color COST_AMOUNT_COLOR = new Color(1f, 0.87f, 0.24f);
        private static readonly Color COST_SHORT_COLOR = new Color(1f, 0.35f, 0.35f);
        private static readonly Color GEAR_COLOR = new Color(0f, 0.5641881f, 0.5754717f);
        private static readonly Color MACHINE_BG_COLOR = new Color(0.2358491f, 0.2358491f, 0.2358491f);
        /// <summary>
        /// Used for the machine face and materials plate; the other hidden rectangles get a
        /// zero-size rect instead.
        /// </summary>
        private static readonly Rect OFF_SCREEN = new Rect(-20000f, -20000f, 0f, 0f);
        /// <summary>
        /// Static, so one 1x1 white texture is shared by all instances; GUI.color tints it when
        /// drawn.
        /// </summary>
        private static Texture2D dimTexture;
        private ContentHandler.Gear[] gears;
        /// <summary>
        /// Grows by deltaTime, scaled by the spin factor, on each repaint and is never reset; each
        /// gear multiplies it by its own speed to get its rotation in degrees.
        /// </summary>
        private float gearAngle;
        private Rect contentBgRect;
        private Rect resultGlowRect;
        private Rect machineBgRect;
        private Rect costRect;
        private GUIStyle costPlain;
        private GUIStyle costAmount;
        /// <summary>
        /// While the handler reports spinning, the gear angle advances 30 times faster than at
        /// idle.
        /// </summary>
        private const float SPIN_MULTIPLIER = 30f;
        /// <summary>
        /// Vertical distance between the first two material slot rects, used to offset the template
        /// rects for each of the four rows; e.g. slot 1 at y 100 and slot 2 at y 160 give a pitch
        /// of 60, so row 3 (i = 3) sits 180 below the template.
        /// </summary>
        private float RowPitch
        {
            get { return this.Content.MaterialSlot_2Rect.y - this.Content.MaterialSlot_1Rect.y; }
        }

        /// <summary>
        /// One rotating gear: its texture, its rect in panel coordinates captured before hiding,
        /// and a signed speed whose sign sets the turn direction.
        /// </summary>
        private class Gear
        {
            public Texture2D texture;
            public Rect rect;
            public float speed;
        }

        public void RenderHandler()
        {
            if (this.Content == null || this.Content.MaterialSlotsContentList.Count == 0)
                return;

            var inventoryManagerScript = Cached.InventoryManagerScript;
            if (inventoryManagerScript == null)
                return;

            // Runs on every call but binds only once; the early returns above also protect
            // RenderMaterialSlots, which reads entry 0 of the slot list.
            BindBreakButton();
            CollectGears();
            HideContentGears(); // the content must not draw this art itself
            this.RenderMaterialSlots(inventoryManagerScript);
            this.RenderResult();
            this.RenderCost(inventoryManagerScript);
            this.RenderBreakButtonState();
        }

        /// <summary>
        /// Draws only while the handler is busy; it runs last in RenderHandler, so the overlay goes
        /// on after the slots, result and cost.
        /// </summary>
        private void RenderBreakButtonState()
        {
            var handler = this.DissasemblerGui.DissasemblerGuiHandler;
            if (handler == null || !handler.IsBusy)
                return;
            // darkens the button rect while a request is busy
            if (dimTexture == null)
            {
                // Created lazily once; a white pixel tinted by GUI.color yields the 45% black
                // overlay.
                dimTexture = new Texture2D(1, 1);
                dimTexture.SetPixel(0, 0, Color.white);
                dimTexture.Apply();
            }
            // The previous colour is restored afterwards so later GUI calls in the same pass are
            // not tinted.
            var previousColor = GUI.color;
            GUI.color = new Color(0f, 0f, 0f, 0.45f);
            GUI.DrawTexture(this.Content.BreakBtnRect, dimTexture);
            GUI.color = previousColor;
        }

        private void CollectGears()
        {
            // Built only once, so rectangles are captured on the first call only, before
            // HideContentGears replaces them; later calls do nothing.
            if (gears != null)
                return;
            // Parallel to the rects array below: index i pairs texture i with rect i, with top
            // gears at 0–4 and bottom gears at 5–9.
            var textures = new Texture2D[]
            {
                this.Content.top_gear_1, this.Content.top_gear_2, this.Content.top_gear_3,
                this.Content.top_gear_4, this.Content.top_gear_5, this.Content.bottom_gear_1,
                this.Content.bottom_gear_2, this.Content.bottom_gear_3, this.Content.bottom_gear_4,
                this.Content.bottom_gear_5
            };
            var rects = new Rect[]
            {
                this.Content.top_gear_1Rect, this.Content.top_gear_2Rect, this.Content.top_gear_3Rect,
                this.Content.top_gear_4Rect, this.Content.top_gear_5Rect, this.Content.bottom_gear_1Rect,
                this.Content.bottom_gear_2Rect, this.Content.bottom_gear_3Rect,
                this.Content.bottom_gear_4Rect, this.Content.bottom_gear_5Rect
            };
            // the rectangles the content draws this art at, captured before they
            // are hidden, so we can draw them ourselves
            this.contentBgRect = this.Content.VendorContentBgRect;
            this.resultGlowRect = this.Content.ResultItemBgLightRect;
            this.machineBgRect = this.Content.MaterialsBgBehind_2Rect;
            this.costRect = this.Content.NeedTarosEndRect;
            gears = new Gear[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                var gear = new Gear();
                gear.texture = textures[i];
                gear.rect = rects[i];
                // varied pace and direction so the machine does not spin as one solid block
                var pace = 6f + (i % 5) * 4f;
                gear.speed = (i % 2 == 0) ? pace : -pace;
                gears[i] = gear;
            }
        }

        /*
         * Moving the content's own art rectangles offscreen or to zero size stops the
         * content from drawing it; this behaviour draws that art instead.
         */
        private void HideContentGears()
        {
            var none = new Rect(0, 0, 0, 0);
            this.Content.VendorContentBgRect = OFF_SCREEN; // The machine face
            this.Content.MaterialsBgBehind_2Rect = OFF_SCREEN; // The materials panel plate
            this.Content.ResultItemBgLightRect = none;
            this.Content.NeedTarosEndRect = none;
            this.Content.top_gear_1Rect = none;
            this.Content.top_gear_2Rect = none;
            this.Content.top_gear_3Rect = none;
            this.Content.top_gear_4Rect = none;
            this.Content.top_gear_5Rect = none;
            this.Content.bottom_gear_1Rect = none;
            this.Content.bottom_gear_2Rect = none;
            this.Content.bottom_gear_3Rect = none;
            this.Content.bottom_gear_4Rect = none;
            this.Content.bottom_gear_5Rect = none;
        }

        public override void OnGUI()
        {
            // Skips drawing until Content has loaded (step 2 or more), can render, and
            // RenderHandler has captured the gears; the draw order is face, plate, gears, then
            // glow.
            if (this.Content == null
                || this.Content.GuiLoadingStep < 2
                || !this.Content.CanRender
                || this.gears == null)
                return;

            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);

            // All the machine art is drawn at depth 10.
            GUI.depth = 10;
            // Fixed panel rectangle anchored at the centre; only its x and y are used, as the
            // offset that Shift adds to each captured rect.
            var origin = GUIAnchorUtility.AnchorRect(new Rect(7.987f, 70.99997f, 484.6465f, 571.55f), GUIAnchor.Center);
            if (this.Content.VendorContentBg != null)
                this.Content.VendorContentBg.Draw(Shift(contentBgRect, origin), Color.white);
            if (this.Content.MaterialsBgBehind_2 != null)
                this.Content.MaterialsBgBehind_2.Draw(Shift(machineBgRect, origin), MACHINE_BG_COLOR);
            this.RenderGears(origin);
            this.RenderResultGlow(origin);
        }

        /// <summary>
        /// Translates by the origin and rounds the position to whole pixels, keeping the size; e.g.
        /// x 10.4 with origin x 100.3 gives 111.
        /// </summary>
        private static Rect Shift(Rect r, Rect origin)
        {
            return new Rect(Mathf.Round(r.x + origin.x), Mathf.Round(r.y + origin.y), r.width, r.height);
        }

        /// glow over the result slot
        private void RenderResultGlow(Rect origin)
        {
            if (this.Content.ResultItemBgLight == null)
                return;
            var handler = this.DissasemblerGui.DissasemblerGuiHandler;
            if (handler == null)
                return;
            var glow = handler.RewardGlow;
            // Glow at or below 0.01 is skipped rather than drawing an almost invisible overlay.
            if (glow <= 0.01f)
                return;
            var previous = GUI.color;
            // white overlay faded by the glow amount
            GUI.color = new Color(1f, 1f, 1f, glow);
            GUI.DrawTexture(Shift(resultGlowRect, origin), this.Content.ResultItemBgLight);
            GUI.color = previous;
        }

        private void RenderGears(Rect origin)
        {
            // Does nothing here in practice, since OnGUI already requires the gears to exist.
            this.CollectGears();

            var handler = this.DissasemblerGui.DissasemblerGuiHandler;
            var spin = (handler != null && handler.IsSpinning) ? SPIN_MULTIPLIER : 1f;
            // OnGUI runs for layout and input events as well as repaint, so advancing only on
            // Repaint adds deltaTime once per frame.
            if (Event.current.type == EventType.Repaint)
                gearAngle += Time.deltaTime * spin;

            var previousColor = GUI.color;
            var previousMatrix = GUI.matrix;
            GUI.color = GEAR_COLOR;
            for (int i = 0; i < this.gears.Length; i++)
            {
                var gear = this.gears[i];
                if (gear.texture == null) continue;
                var r = Shift(gear.rect, origin);
                var pivot = new Vector2(r.x + r.width * 0.5f, r.y + r.height * 0.5f);
                // Moves the pivot to the origin, rotates, then moves it back, so the gear turns
                // about its own centre; e.g. angle 2 with speed −10 gives −20 degrees.
                var rotation = Matrix4x4.TRS(pivot, Quaternion.Euler(0f, 0f, gearAngle * gear.speed), Vector3.one)
                               * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
                // Multiplies onto the saved matrix so the UI scale applied earlier still holds;
                // the matrix and colour are restored after the loop.
                GUI.matrix = previousMatrix * rotation;
                GUI.DrawTexture(r, gear.texture);
            }
            GUI.matrix = previousMatrix;
            GUI.color = previousColor;
        }

        private void RenderMaterialSlots(InventoryManagerScript inv)
        {
            // The first list entry serves as the template for all four rows, offset down by the
            // row pitch.
            var template = this.Content.MaterialSlotsContentList[0];
            var pitch = RowPitch;
            var handler = this.DissasemblerGui.DissasemblerGuiHandler;
            // Four break slots, 0–3, which map to GUI slot ids 26–29.
            for (int i = 0; i < 4; i++)
            {
                var guiSlot = 26 + i;
                var staged = inv.GetBreakItem(i);
                var frozen = false;
                // When the inventory slot is empty but the handler holds a frozen item there, that
                // item is shown, drawn as a plain label instead of a drag button; FrozenSlots must
                // have at least four entries.
                if (staged == null && handler != null && handler.FrozenSlots[i] != null)
                {
                    staged = handler.FrozenSlots[i]; // mid payout, the batch stays on the table
                    frozen = true;
                }

                var bgRect = template.MaterialItemSlotBgRect;
                bgRect.y += pitch * i;
                var nameRect = template.MaterialItemSlotNameRect;
                nameRect.y += pitch * i;

                if (template.RenderMaterialItemSlotBg && template.MaterialItemSlotBg != null)
                    GUI.DrawTexture(bgRect, template.MaterialItemSlotBg);

                var style = staged != null ? inv.FFSlot : inv.FFSlotEmpty;
                var content = new GUIContent(staged != null ? staged.icon : null);
                if (frozen)
                {
                    // no live drag, so it can't be dragged away
                    GUI.Label(bgRect, content, style);
                }
                else
                {
                    // An empty slot still passes a placeholder item carrying slot id 26 + i, with
                    // the "has item" argument false.
                    var slotItem = staged ?? new PlayerInventoryItem(guiSlot, 0, "", 0, 0, InventoryManagerScript.sItemType.eItemType_Hand, false);
                    inv.DragButton(bgRect, content, style, slotItem, staged != null, true, InventoryManagerScript.sItemType.eItemType_General, false, false);
                }
                if (staged != null)
                {
                    // Enchant level + combine marks of the item itself
                    this.RenderSlotBadges(inv, bgRect, staged);
                    if (template.RenderMaterialItemSlotName)
                        GUI.Label(nameRect, GetStagedLabel(staged), template.MaterialItemSlotNameStyle);
                }
            }
        }

        ///enchant level and combine badge on a put-down item
        private void RenderSlotBadges(InventoryManagerScript inv, Rect iconRect, PlayerInventoryItem staged)
        {
            // Item types ordered at or above eItemType_Campagin return before any badge is drawn,
            // including the dye badge at the end.
            if (staged.ItemType >= InventoryManagerScript.sItemType.eItemType_Campagin)
                return;
            var previousSkin = GUI.skin;
            if (inv.FFGuiSkin != null)
                GUI.skin = inv.FFGuiSkin; // "enchantlevel" and friends are defined in this skin
            var level = DismantleHelper.GetEnchantLevel(staged);
            // The "+N" label is drawn only when the enchant feature flag is on and the level is
            // positive; e.g. level 3 shows "+3" in a 25x12 box at the lower left.
            if (localized.korEnchant == eKorEnchant.Enabled && level > 0)
                GUI.Label(new Rect(iconRect.x + 1f, iconRect.yMax - 14f, 25f, 12f),
                    "+" + level, "enchantlevel");
            short combiId = (short)ItemHelper.GetCombiID(staged.iOpt);
            // The combine badge is a 26x26 label with empty text at the lower-right corner; the
            // "combi" style supplies its look.
            if (localized.combine == eCombine.Enabled && combiId > 0)
                GUI.Label(new Rect(iconRect.xMax - 26f, iconRect.yMax - 26f, 26f, 26f), "", "combi");
            GUI.skin = previousSkin;
            // set badge at the slot corner
            DyeManager.DrawBadgeBag(iconRect, staged.SlotID);
        }

        /// <summary>
        /// Three label forms: a ladder crate gives "comment name xN", an enchant material gives
        /// "name xN", and other items give the name plus " +level" when the level is above 0; e.g.
        /// "Sword" at level 2 gives "Sword +2". Missing string data leaves the name empty.
        /// </summary>
        private string GetStagedLabel(PlayerInventoryItem staged)
        {
            var name = "";
            var stringData = staged.ItemStringData;
            if (stringData != null)
                name = stringData.m_strName;
            if (DismantleHelper.IsLadderCrate(staged))
            {
                // crates show their comment before the name, then the count
                if (stringData != null && !string.IsNullOrEmpty(stringData.m_strComment))
                    name = stringData.m_strComment + " " + name;
                return name + " x" + DismantleHelper.GetMaterialCount(staged);
            }
            // enchant materials show their count
            if (DismantleHelper.IsEnchantMaterial(staged))
                return name + " x" + DismantleHelper.GetMaterialCount(staged);
            var level = DismantleHelper.GetEnchantLevel(staged);
            if (level > 0)
                name += " +" + level;
            return name;
        }

        private void RenderResult()
        {
            var handler = this.DissasemblerGui.DissasemblerGuiHandler;
            // With no rewards, the result name is cleared so no stale label remains.
            if (handler == null || handler.Rewards.Count == 0)
            {
                this.Content.ResultItemName = "";
                return; // nothing to win with zero materials on the table
            }
            var index = handler.RewardIndex;
            // An out-of-range index falls back to the first reward; e.g. index 5 with 3 rewards
            // shows reward 0.
            if (index < 0 || index >= handler.Rewards.Count)
                index = 0;
            var reward = handler.Rewards[index];
            this.Content.ResultItemName = reward.Label;
            if (reward.icon == null)
                return;
            var resultRect = this.Content.ResultItemSlotBgRect;
            var scale = handler.RewardScale;
            // Scaling keeps the centre fixed: a 64x64 rect at (100,100) scaled by 1.5 becomes
            // 96x96 at (84,84).
            if (scale != 1f)
            {
                // scale the rect about its center
                var midX = resultRect.x + resultRect.width * 0.5f;
                var midY = resultRect.y + resultRect.height * 0.5f;
                var width = resultRect.width * scale;
                var height = resultRect.height * scale;
                resultRect = new Rect(midX - width * 0.5f, midY - height * 0.5f, width, height);
            }
            GUI.DrawTexture(resultRect, reward.icon);
        }

        private void RenderCost(InventoryManagerScript inv)
        {
            var handler = this.DissasemblerGui.DissasemblerGuiHandler;
            if (handler == null)
                return;
            // The text has three parts: "YOU NEED", the amount with group separators, and a tail.
            // The full string is stored on Content, while the three parts are drawn here so the
            // amount can take its own colour.
            var taros = handler.GetDisplayCost();
            var youNeed = TextManager.GetStr("YOU NEED");
            var tarosText = " " + taros.ToString("N0") + " " + TextManager.GetStr("TAROS");
            // A count of exactly 1 selects the singular tail.
            var forTail = " " + (handler.GetDisplayCount() == 1
                                     ? TextManager.GetStr("TO BREAK THIS")
                                     : TextManager.GetStr("TO BREAK THESE"));
            // with materials staged, the tail shows why the batch is refused or its success odds
            var plan = handler.GetMaterialPlan(true);
            // The tail is replaced only when units are staked, and the first matching condition
            // wins: a mixed set, refusal code 12, refusal code 13, below the minimum, at the
            // ladder top, and otherwise the success percent.
            if (plan.stakedUnits > 0)
            {
                if (plan.mixedSet)
                    forTail = "  -  " + TextManager.GetStr("SAME LEVEL ONLY");
                else if (plan.refusal == 12)
                    forTail = "  -  " + TextManager.GetStr("OVER THE LEVEL LIMIT");
                else if (plan.refusal == 13)
                    forTail = "  -  " + TextManager.GetStr("PAST ONLY");
                else if (plan.belowMinimum)
                    forTail = "  -  " + TextManager.GetStr("NEED %s OF ONE KIND", new string[] { 2.ToString() });
                else if (plan.atLadderTop)
                    forTail = "  -  " + TextManager.GetStr("ALREADY THE BEST");
                else
                {
                    forTail = "  -  " + plan.minPercent + "% " + TextManager.GetStr("SUCCESS");
                    // With more than one try, the count is appended, e.g. "40% SUCCESS  -  x3".
                    if (plan.tries > 1)
                        forTail += "  -  x" + plan.tries;
                }
            }
            this.Content.NeedTarosEnd_stroke = youNeed + tarosText + forTail;
            this.Content.NeedTarosEnd = ""; // the shared label would cover our two-tone text
            EnsureCostStyles();
            // If Content has no cost style yet, the styles stay null and only the stored text is
            // set this frame.
            if (this.costPlain == null)
                return;
            // The amount shows yellow when the player's status is unknown or holds at least the
            // cost, and red otherwise.
            var affordable = inv.ownstatus == null || inv.ownstatus.iTaros >= taros;
            this.costAmount.normal.textColor = affordable ? COST_AMOUNT_COLOR : COST_SHORT_COLOR;
            // Anchored to its own rectangle's right edge, but never left of the rectangle.
            var plainWidth = this.costPlain.CalcSize(new GUIContent(youNeed)).x;
            var amountWidth = this.costAmount.CalcSize(new GUIContent(tarosText)).x;
            var endWidth = this.costPlain.CalcSize(new GUIContent(forTail)).x;
            // Right-aligned in the cost rect but clamped to its left edge: with x 50 and width
            // 300, a 200-wide text starts at 150, while a 400-wide text starts at 50 and runs past
            // the right edge.
            var left = Mathf.Max(this.costRect.x, this.costRect.xMax - (plainWidth + amountWidth + endWidth));
            GUI.Label(new Rect(left, this.costRect.y, plainWidth, this.costRect.height), youNeed, this.costPlain);
            var amountX = left + plainWidth;
            GUI.Label(new Rect(amountX, this.costRect.y, amountWidth, this.costRect.height), tarosText, this.costAmount);
            GUI.Label(new Rect(amountX + amountWidth, this.costRect.y, endWidth, this.costRect.height), forTail, this.costPlain);
        }

        private void EnsureCostStyles()
        {
            // Built once from Content's style; if that style is still null, it is retried on a
            // later call.
            if (this.costPlain != null || this.Content.NeedTarosEndStyle == null)
                return;
            this.costPlain = new GUIStyle(this.Content.NeedTarosEndStyle);
            this.costPlain.alignment = TextAnchor.MiddleLeft;
            this.costPlain.normal.textColor = new Color(1f, 1f, 1f);
            // Copies the plain style so both share font and alignment; only the amount's colour
            // differs, and that colour is reassigned every frame in RenderCost.
            this.costAmount = new GUIStyle(this.costPlain);
            this.costAmount.normal.textColor = COST_AMOUNT_COLOR;
        }

        public void ClearHandler()
        {
        }

        public void OnHandlerStart()
        {
        }

        private void BindBreakButton()
        {
            if (this.breakBtnBound || this.Content.BreakBtn == null)
                return;
            // The flag is set before registering the callback; the callback reads the handler when
            // clicked, not when bound.
            this.breakBtnBound = true;
            this.Content.BreakBtn.OnClicked(() =>
            {
                var handler = this.DissasemblerGui.DissasemblerGuiHandler;
                if (handler != null)
                    handler.RequestBreak();
            });
        }

        public void OnHandlerEnable()
        {
        }

        public void OnHandlerDisable()
        {
        }
    }
}
