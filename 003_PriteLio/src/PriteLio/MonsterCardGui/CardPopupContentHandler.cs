/*
 * Drives the monster card popup. Show stores the card definition, the display name and the time it
 * opened, and can swap the popup's slot background and name. On every RenderHandler pass the
 * labels are rebuilt from MonsterCardManager, so kill counts and unlock state stay current while
 * the popup is open. That pass also wires the button click handlers once and draws the item
 * overlay on repaint. The button rects are captured once; after that an unlocked card hides the
 * unlock button and widens the close button. ApplyIntroTransform adds a short slide-in offset to
 * GUI.matrix during the first quarter second after Show.
 */
using CachedElements;
using Enums;
using UnityEngine;
using Helpers;

namespace PriteLio.MonsterCardGui
{
    // Попап карточки монстра: подписи, требования разблокировки и кнопки.
    public class CardPopupContentHandler : CnBehaviour
    {
        public MonsterCardGui MonsterCardGui;
        public CardPopupContent CardPopupContent;
        // Ссылка на CardGridHandler для закрытия попапа.
        public ContentHandler CardGridHandler;

        /// <summary>
        /// Null until Show is called; every per-frame method returns early while it is null.
        /// </summary>
        private CustomXDT.Tables.MonsterCardElement currentDef;
        /// <summary>
        /// Set only when all three buttons exist, so wiring is retried each frame until then and
        /// never repeated after.
        /// </summary>
        private bool buttonsWired = false;
        private string mobName = "";
        /// <summary>
        /// Length of the slide-in in seconds.
        /// </summary>
        private const float BUMP_DUR = 0.25f;
        /// <summary>
        /// Starting downward offset of the slide-in, in GUI units.
        /// </summary>
        private const float BUMP_DIST = 18f;
        /// <summary>
        /// -1 means the popup has not been shown yet; ApplyIntroTransform skips in that case.
        /// </summary>
        private float showTime = -1f;

        // Исходные Rect'ы кнопок, сохраняются при первом обновлении.
        private bool btnRectsCaptured = false;
        private Rect origUnlockRect;
        private Rect origCloseRect;

        public void Show(CustomXDT.Tables.MonsterCardElement def, string name,
                         Texture2D dongBg, string dongName)
        {
            currentDef = def;
            // Keeps mobName non-null because it is concatenated into several labels.
            mobName = name != null ? name : "";
            showTime = Time.time;

            if (CardPopupContent != null)
            {
                // A null background or an empty name leaves the previous value on the content.
                if (dongBg != null)
                    CardPopupContent.CardSlotDongBg = dongBg;
                if (!string.IsNullOrEmpty(dongName))
                    CardPopupContent.MonsterDongName = dongName;
            }
            UpdateLabels();
        }

        // Обновляет все подписи попапа по def и данным MonsterCardManager.
        // Вызывается в Show() и на каждом RenderHandler.
        private void UpdateLabels()
        {
            var c = CardPopupContent;
            if (c == null || currentDef == null) return;

            var def = currentDef;
            int kills = MonsterCardManager.GetKills(def.m_iCardID);
            int killsRequired = def.m_iKillsRequired;
            bool unlocked = MonsterCardManager.IsUnlocked(def.m_iCardID);
            bool hasCard = MonsterCardManager.HasCardItem(def);

            c.MonsterNameLabel = mobName;
            c.CardPopupTitle = "CARD INFO";
            // An unlocked card forces both requirements to count as met. Otherwise, 3 kills of 10
            // leaves the defeat requirement unmet.
            bool defeatMet = unlocked || kills >= killsRequired;
            bool hasMet = unlocked || hasCard;
            // The count is clamped to the requirement, so 15 kills of 10 shows "10/10", while the
            // total-defeat label below still shows 15.
            c.RequiredDefeatLabel = mobName + " defeated " +
                                     Mathf.Min(kills, killsRequired).ToString() + "/" +
                                     killsRequired.ToString();
            c.RequiredCardLabel = mobName + " Card to unlock " +
                                   (hasMet ? "1/1" : "0/1");
            // Выполненное требование — зелёным, невыполненное — жёлтым.
            Color orange_r = new Color(1f, 0.939895f, 0f);
            Color green_r  = new Color(0.32f, 1f, 0.4f);
            // Styles may still be loading, so each color update is skipped while its style is
            // null.
            if (c.RequiredDefeatLabelStyle != null)
                c.RequiredDefeatLabelStyle.normal.textColor = defeatMet ? green_r : orange_r;
            if (c.RequiredCardLabelStyle != null)
                c.RequiredCardLabelStyle.normal.textColor = hasMet ? green_r : orange_r;
            c.CardTotalDefeatLabel = "total defeat: " + kills.ToString();
            c.CardStatPointDamageLabel = def.m_iPointDamage.ToString();
            c.CardStatGroupDamageLabel = def.m_iGroupDamage.ToString();
            c.CardStatDefenseLabel = def.m_iDefense.ToString();
            c.CardStatHealthLabel = def.m_iHealth.ToString();

            // Reassigned on every call, so any other change to these rects is overwritten on the
            // next frame.
            c.RequiredDefeatLabelRect = new Rect(70f, 205f, 254f, 20f);
            c.RequiredCardLabelRect = new Rect(70f, 228f, 254f, 20f);

            // Capture happens before any rect is changed below, so the stored values are the
            // content's own layout even when the first card shown is already unlocked.
            if (!btnRectsCaptured)
            {
                origUnlockRect = c.CardUnlockbtnRect;
                origCloseRect = c.CardCloseBtnRect;
                btnRectsCaptured = true;
            }

            if (unlocked)
            {
                // кнопка разблокировки уводится за экран
                c.CardUnlockbtnRect = new Rect(-2000f, -2000f, 1f, 1f);
                // кнопка закрытия — по центру и шире
                c.CardCloseBtnRect = new Rect(110f, origCloseRect.y, 150f, origCloseRect.height);
            }
            else
            {
                // исходные Rect'ы кнопок
                c.CardUnlockbtnRect = origUnlockRect;
                c.CardCloseBtnRect = origCloseRect;
            }
        }

        public void RenderHandler()
        {
            var c = CardPopupContent;
            if (c == null || currentDef == null) return;
            // Wiring runs before the labels are updated, so clicks are handled as soon as the
            // buttons exist.
            WireButtons();
            UpdateLabels();
            var def = currentDef;
            var overlay = MonsterCardManager.GetMobOverlayIcon(def.m_iItemType, def.m_iItemID);
            // Limited to repaint events so the overlay is drawn once per frame and not again on
            // layout or input events.
            if (overlay != null && Event.current.type == EventType.Repaint)
            {
                // ScaleToFit keeps the overlay's aspect ratio inside the slot rect.
                GUI.DrawTexture(c.CardSlotDongBgRect, overlay, ScaleMode.ScaleToFit);
            }
        }

        private void WireButtons()
        {
            if (buttonsWired) return;
            var c = CardPopupContent;
            if (c == null || c.CardUnlockbtn == null || c.CardCloseBtn == null
                || c.CloseBtn == null) return;

            c.CardUnlockbtn.OnClicked(new ButtonClickHandler(OnUnlockClicked));
            c.CardCloseBtn.OnClicked(new ButtonClickHandler(OnCloseClicked));
            // The header close button and the card close button share one handler.
            c.CloseBtn.OnClicked(new ButtonClickHandler(OnCloseClicked));

            buttonsWired = true;
        }

        private void OnUnlockClicked()
        {
            if (currentDef == null) return;
            // The unlock request is only sent when the manager reports the card can be unlocked;
            // otherwise the click does nothing.
            if (MonsterCardManager.CanUnlock(currentDef))
                MonsterCardManager.SendUnlock(currentDef.m_iCardID);
        }

        private void OnCloseClicked()
        {
            Close();
        }

        // Закрытие через CardGridHandler, иначе попап просто скрывается.
        private void Close()
        {
            // Prefer the grid handler so it can do its own closing; without it, only rendering is
            // turned off.
            if (CardGridHandler != null)
            {
                CardGridHandler.CloseCardPopup();
            }
            else if (CardPopupContent != null)
            {
                CardPopupContent.CanRender = false;
            }
        }

        public void ApplyIntroTransform()
        {
            if (currentDef == null || showTime < 0f) return;
            // Normalized progress: 0.125 s after Show gives 0.5. Values outside [0, 1) leave the
            // matrix untouched.
            float elapsed = (Time.time - showTime) / BUMP_DUR;
            if (elapsed < 0f) return;
            if (elapsed >= 1f) return;
            // At progress 0.5, t = 1 − 0.5³ = 0.875, so yOff = 18 × 0.125 = 2.25. The popup starts
            // 18 units low and settles quickly.
            float t = 1f - Mathf.Pow(1f - elapsed, 3f);  // ease-out cubic
            float yOff = BUMP_DIST * (1f - t);
            // Composes with the current matrix, so any UI scaling already applied is kept. The
            // matrix is not restored here.
            GUI.matrix = GUI.matrix * Matrix4x4.TRS(
                new Vector3(0f, yOff, 0f), Quaternion.identity, Vector3.one);
        }

        /// <summary>
        /// Lifecycle hooks with no behavior; the popup's state lives entirely in the fields above.
        /// </summary>
        public void ClearHandler() { }
        public void OnHandlerStart() { }
        public void OnHandlerEnable() { }
        public void OnHandlerDisable() { }
    }
}
