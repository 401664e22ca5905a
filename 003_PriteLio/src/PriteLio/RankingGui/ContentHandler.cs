/*
 * Drives the ranking screen's content. It requests a page of ranked players for a category, turns
 * the returned slots into clickable rows, and on selecting a row requests that player and shows a
 * 3D avatar. Control runs SelectCategory → SetPage → SendPageRequest. BuildPage takes a page of
 * slots and the page count, then rebuilds rows through BuildRankSlots and auto-selects the first.
 * ShowRankingPlayer takes a player's style and equipment and rebuilds the avatar. CurPage,
 * TotalPage, currentCategory and selectedID are shared by the request, build and render paths, and
 * OnHandlerEnable must create NumberOne before any row is selected.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PriteLio.PlayerInspectGui;
using Helpers;
using UnityEngine;

namespace PriteLio.RankingGui
{
    public class ContentHandler : CnBehaviour
    {
        public RankingGui RankingGui;

        public Content Content;

        /// <summary>
        /// Page number starting at 1; SetPage accepts only values from 1 to TotalPage.
        /// </summary>
        private int CurPage = 1;

        /// <summary>
        /// Upper page bound; 9999 lets paging proceed before BuildPage supplies the real count.
        /// </summary>
        private int TotalPage = 9999;

        /// <summary>
        /// Labels indexed by menu position, so index 0 pairs with category 0 (level) and 1 with
        /// category 1; RenderMenuButtons needs at least as many names as MenuList entries.
        /// </summary>
        private List<string> categoryNames = new List<string> { "LEVEL", "GEAR SCORE" };

        /// <summary>
        /// 0 shows level rows and 1 gear-score rows; OnHandlerEnable sets -1 so that the following
        /// SelectCategory(0) is not skipped as unchanged.
        /// </summary>
        public int currentCategory;

        //====== Level rank slots ========
        private List<Content.LevelRankSlot> LevelRankSlots = new List<Content.LevelRankSlot>();
        /// <summary>
        /// Both lists are cleared on each build, but only the one matching currentCategory is
        /// refilled.
        /// </summary>
        private List<Content.GearScoreRankSlot> GearScoreRankSlots = new List<Content.GearScoreRankSlot>();

        /// <summary>
        /// Raw slots of the last page given to BuildPage; slot i backs row i of the rebuilt list.
        /// </summary>
        public sRankingSlot[] sRankingSlotsArr;

        //====== 3D avatar ========
        public GameObject Avatar;

        public cnAvatarStatus tryOnStatus;

        public Camera cmAvatar;

        public cnSimpleCharRenderCamera cnSimpleCharRenderCamera;

        //================================
        private void SetPage(int pageNum)
        {
            // Out-of-range pages are ignored, so Prev on page 1 or Next on the last page sends
            // nothing.
            if (pageNum <= 0 || pageNum > TotalPage)
                return;

            CurPage = pageNum;
            SendPageRequest(currentCategory, CurPage);
        }

        /// <summary>
        /// Animated marker for the top rank; obtained in OnHandlerEnable and set to null in
        /// ClearHandler.
        /// </summary>
        private SpriteSheetPlayer NumberOne;

        /// <summary>
        /// Player id of the selected row, or -1 when none; it suppresses repeat player requests for
        /// the same id.
        /// </summary>
        private int selectedID = -1;

        private void SelectLevelRankSlot(Content.LevelRankSlot selSlot, int iID, int index)
        {
            // Clicking the already selected player does nothing, so no duplicate request is sent.
            if (iID == selectedID)
                return;

            // Highlights only the clicked row, matched by reference.
            foreach (Content.LevelRankSlot rs in LevelRankSlots)
                rs.RButton.SetSelect(selSlot == rs);

            selectedID = iID;
            SendPlayerRequest(iID);

            // The marker plays only for overall rank 1, the first row of page 1; any other row
            // stops it.
            if (index == 0 && CurPage == 1)
                NumberOne.Play(false);
            else
                NumberOne.Stop();

            Content.SelName = selSlot.RSlotName;
        }

        /// <summary>
        /// Same flow as SelectLevelRankSlot, over the gear-score rows.
        /// </summary>
        private void SelectGearScoreRankSlot(Content.GearScoreRankSlot selSlot, int iID, int index)
        {
            if (iID == selectedID)
                return;

            foreach (Content.GearScoreRankSlot rs in GearScoreRankSlots)
                rs.RButton.SetSelect(selSlot == rs);

            selectedID = iID;
            SendPlayerRequest(iID);

            if (index == 0 && CurPage == 1)
                NumberOne.Play(false);
            else
                NumberOne.Stop();

            Content.SelName = selSlot.RSlotName;
        }

        /// <summary>
        /// Sets RenderRButton on each level row; the player-inspect click passes false.
        /// </summary>
        public void SetRankSlotsButtonStates(bool state)
        {
            foreach (Content.LevelRankSlot rs in LevelRankSlots)
                rs.RenderRButton = state;
        }

        private void BuildRankSlots()
        {
            // Reset so the automatic first-row selection below still runs when the new page starts
            // with the previously selected player.
            selectedID = -1;

            try
            {
                LevelRankSlots.Clear();
                GearScoreRankSlots.Clear();

                for (int i = 0; i < sRankingSlotsArr.Length; i++)
                {
                    // Per-iteration copies, so each click delegate keeps its own row index and
                    // slot instead of the loop's final value.
                    int index = i;
                    sRankingSlot sRankSlot = sRankingSlotsArr[i];

                    switch(currentCategory)
                    {
                        case 0:
                        {
                                // Each row is built from the first template in LevelRankSlotList
                                // through CloneHelper.Clone and then filled from the slot.
                                Content.LevelRankSlot rs = CloneHelper.Clone(Content.LevelRankSlotList[0]);

                                // This 0-based rank is overwritten with the page-based rank at
                                // render time.
                                rs.RSlotRank = i.ToString();
                                rs.RSlotName = sRankSlot.szName;
                                rs.RSlotLevel = sRankSlot.iRankValue1.ToString();
                                rs.RSlotFM = sRankSlot.iRankValue2.ToString();
                   
                                rs.RButton.OnClicked(delegate () { SelectLevelRankSlot(rs, sRankSlot.iID, index); });
                                LevelRankSlots.Add(rs);
                                break;
                        }

                        case 1:
                        {
                            Content.GearScoreRankSlot rs = CloneHelper.Clone(Content.GearScoreRankSlotList[0]);

                            rs.RSlotRank = i.ToString();
                            rs.RSlotName = sRankSlot.szName;
                            rs.RSlotLevel = sRankSlot.iRankValue1.ToString();
                            rs.RSlotFM = sRankSlot.iRankValue2.ToString();

                            rs.RButton.OnClicked(delegate () { SelectGearScoreRankSlot(rs, sRankSlot.iID, index); });
                            GearScoreRankSlots.Add(rs);
                            break;
                        }
                    }
                }

                // With at least one slot the first row is selected, which requests its player and,
                // on page 1, plays the marker.
                if (sRankingSlotsArr.Length > 0)
                    switch(currentCategory)
                    {
                        case 0:
                        {
                            SelectLevelRankSlot(LevelRankSlots[0], sRankingSlotsArr[0].iID, 0);
                            break;
                        }

                        case 1:
                        {
                            SelectGearScoreRankSlot(GearScoreRankSlots[0], sRankingSlotsArr[0].iID, 0);
                            break;
                        }
                    }
            }

            catch(Exception ex)
            {
                Logger.LogError("ex: " + ex);
            }
        }

        private void SelectCategory(int categoryNum)
        {
            // Reselecting the current category is a no-op, so no page request repeats.
            if (currentCategory == categoryNum)
                return;

            currentCategory = categoryNum;

            try
            {
                for (int i = 0; i < Content.MenuList.Count; i++)
                    Content.MenuList[i].Button.SetSelect(i == categoryNum);

                Content.RenderLevelTitle = (categoryNum == 0);
                Content.RenderGearScoreTitle = (categoryNum == 1);
                Logger.LogWarning("Selected category: " + categoryNum);

                // Switching category always restarts at page 1 and requests that page.
                SetPage(1);
            }

            catch (Exception ex)
            {
                Logger.LogError("SelectCategory err: " + ex);
            }
        }

        public void SetupEssentials()
        {
            for (int i = 0; i < Content.MenuList.Count; i++)
            {
                // Copied per iteration so each menu delegate selects its own category.
                int btnIndex = i;
                Content.MenuList[btnIndex].Button.OnClicked(delegate () { SelectCategory(btnIndex); });

                if (i == 0) // Select first on start
                    SelectCategory(btnIndex);
            }

            Content.SelPlayerInspectBtn.OnClicked(
                delegate ()
                {
                    // Inspection opens only when localized playerInspect is 1; it uses the
                    // selected id and then turns off the level row buttons.
                    if ((int)localized.playerInspect == 1)
                    {
                        GuiHelper.GetGUI<PlayerInspectGui.PlayerInspectGui>().PlayerInspectGuiHandler.SendPlayerInfoRequest(selectedID);
                        SetRankSlotsButtonStates(false);
                    }
                }
            );

            // Prev and Next both go through SetPage, which does the bounds check.
            Content.PageNext.OnClicked(
                delegate ()
                {
                    SetPage(CurPage + 1);
                }
            );

            Content.PagePrev.OnClicked(
                delegate ()
                {
                    SetPage(CurPage - 1);
                }
            );
        }

        public void RenderMenuButtons()
        {
            for (int i = 0; i < Content.MenuList.Count; i++)
            {
                Content.Menu menu = Content.MenuList[i];
                menu.Button.Draw(menu.ButtonRect, categoryNames[i]);
            }
        }

        public void RenderRankingSlots(int category)
        {
            // Running vertical offset; it grows only for drawn rows, so rows with empty names
            // leave no gap.
            float YAxis = 0;

            switch(category)
            {
                case 0:
                {
                        try
                        {
                            for (int i = 0; i < LevelRankSlots.Count; i++)
                            {
                                Content.LevelRankSlot rs = LevelRankSlots[i];

                                // Rows with an empty name are skipped entirely.
                                if (rs.RSlotName.Length > 0)
                                {
                                    // The shown rank assumes 12 rows per page: on page 3, row 0
                                    // gives (3-1)*12+0+1 = 25.
                                    rs.RSlotRank = ((CurPage - 1) * 12 + i + 1).ToString();
                                    rs.RButton.Draw(rs.RButtonRect.AddY(YAxis));
                                    GUI.Label(rs.RSlotRankRect.AddY(YAxis), rs.RSlotRank, rs.RSlotRankStyle);
                                    GUI.Label(rs.RSlotNameRect.AddY(YAxis), rs.RSlotName, rs.RSlotNameStyle);
                                    GUI.Label(rs.RSlotLevelRect.AddY(YAxis), rs.RSlotLevel, rs.RSlotLevelStyle);
                                    GUI.Label(rs.RSlotFMRect.AddY(YAxis), rs.RSlotFM, rs.RSlotFMStyle);
                                    // Next row sits one button height plus 2 units lower.
                                    YAxis += rs.RButtonRect.height + 2;
                                }
                            }
                        }

                        catch (Exception ex)
                        {
                            Logger.LogError(ex);
                        }

                        break;
                }

                case 1:
                {
                        try
                        {
                            for (int i = 0; i < GearScoreRankSlots.Count; i++)
                            {
                                Content.GearScoreRankSlot rs = GearScoreRankSlots[i];

                                if (rs.RSlotName.Length > 0)
                                {
                                    // Same layout and rank formula as the level case.
                                    rs.RSlotRank = ((CurPage - 1) * 12 + i + 1).ToString();
                                    rs.RButton.Draw(rs.RButtonRect.AddY(YAxis));
                                    GUI.Label(rs.RSlotRankRect.AddY(YAxis), rs.RSlotRank, rs.RSlotRankStyle);
                                    GUI.Label(rs.RSlotNameRect.AddY(YAxis), rs.RSlotName, rs.RSlotNameStyle);
                                    GUI.Label(rs.RSlotLevelRect.AddY(YAxis), rs.RSlotLevel, rs.RSlotLevelStyle);
                                    GUI.Label(rs.RSlotFMRect.AddY(YAxis), rs.RSlotFM, rs.RSlotFMStyle);
                                    YAxis += rs.RButtonRect.height + 2;
                                }
                            }
                        }

                        catch (Exception ex)
                        {
                            Logger.LogError(ex);
                        }

                        break;
                }

                default:
                    break;
            }
        }

        /// <summary>
        /// Stores the slots and page count, rebuilds rows and updates the label; with CurPage 2 and
        /// 5 pages the label reads 2/5.
        /// </summary>
        public void BuildPage(sRankingSlot[] aRankingSlots, int totalPageNum)
        {
            Logger.Log("BuildPage aRankingSlots.length: " + aRankingSlots.Length + " totalPageNum: " + totalPageNum);

            sRankingSlotsArr = aRankingSlots;
            TotalPage = totalPageNum;
            BuildRankSlots();

            Content.PageLabel = string.Format("{0}/{1}", CurPage, TotalPage);
        }

        /// <summary>
        /// Builds a new avatar object from style and equipment; the camera and its
        /// cnSimpleCharRenderCamera are created only when cmAvatar is null and reused afterwards.
        /// </summary>
        public void BuildAvatarModel(sPCStyle pcstyle, sItemBase[] eqpItems, int[] dyeColors = null)
        {
            sCharacterInfo playerInfo = new sCharacterInfo();

            playerInfo.sStyle = pcstyle;
            playerInfo.arrItems = eqpItems;

            Avatar = new GameObject("");

            if (cmAvatar == null)
            {
                cmAvatar = new GameObject("cmOwnAvatar").AddComponent(typeof(Camera)) as Camera;

                // Depth -100 renders before higher-depth cameras, and Depth clear flags clear only
                // the depth buffer.
                cmAvatar.depth = -100;
                cmAvatar.clearFlags = CameraClearFlags.Depth;

                cnSimpleCharRenderCamera = cmAvatar.gameObject.AddComponent(typeof(cnSimpleCharRenderCamera)) as cnSimpleCharRenderCamera;
            }

            AvatarHelper.SetupPlayerAvatarModel(Avatar, playerInfo, dyeColors);

            AvatarHelper.SetAvatarPosInGUI(Avatar, cnSimpleCharRenderCamera, -6000f, 2.65f, 1f);
            cnSimpleCharRenderCamera.SetAvatar(Avatar.transform);
        }

        public void ShowRankingPlayer(sP_FE2CL_REP_RANKING_PLAYER _struct)
        {
            // The previous model is destroyed first so only one avatar exists per selection.
            if (Avatar != null)
                GameObject.Destroy(Avatar);
        
            BuildAvatarModel(_struct.PCStyle, _struct.aEquip, _struct.aiDyeColors);
        }

        private void FadeLight()
        {
            // t moves 0.25 per second and bounces between 0 and 1, so each fade direction takes 4
            // seconds.
            t += (forward ? 1 : -1) * Time.deltaTime * 0.25f;

            if (t >= 1f)
            {
                t = 1f;
                forward = false;
            }

            if (t <= 0f)
            {
                t = 0f;
                forward = true;
            }

            // At t = 0.5 the tint is halfway from white to cyan at half alpha.
            Color lerpedColor = Color.Lerp(Color.white, Color.cyan, t);
            lerpedColor.a = Mathf.Lerp(0f, 1f, t);

            GUI.color = lerpedColor;
            GUI.DrawTexture(Content.SelPlayerContentColthPlatformRect, Content.SelPlayerContentColthPlatform);
            GUI.DrawTexture(Content.SelPlayerContentColthLBgRect, Content.SelPlayerContentColthLBg);
            // Reset so later GUI draws are not tinted.
            GUI.color = Color.white;
        }

        public void RenderHandler()
        {
            // Call order sets layering: menu and rows first, then the glow, the avatar view, and
            // the number-one sprite last on top.
            RenderMenuButtons();
            RenderRankingSlots(currentCategory);

            FadeLight();

            if (cmAvatar != null)
                AvatarUtil.DrawCamera(Content.SelPlayerRect, cmAvatar);

            GuiHelper.SetMouseFree();

            // Null-checked because ClearHandler sets NumberOne to null.
            NumberOne?.Render();
        }

        public void ClearHandler()
        {
            if (Avatar != null)
                GameObject.Destroy(Avatar);

            // Cleared and then dropped; OnHandlerEnable fetches or adds it again on the next
            // enable.
            NumberOne.Clear();

            LevelRankSlots.Clear();
            sRankingSlotsArr = null;

            NumberOne = null;
        }

        public void OnHandlerStart()
        {
            SetupEssentials();
        }

        private bool showLightPlaying;
        private bool forward = true;
        private float t = 0f;

        public void OnHandlerEnable()
        {
            currentCategory = -1;
            SelectCategory(0); // Set to default (LEVEL)
            SetPage(1); // Default

            try
            {
                // Reuses an existing sprite player on the GUI object and adds one only when
                // missing, so repeated enables do not stack components.
                NumberOne = CnComponentManager.GetCnComponent<SpriteSheetPlayer>(RankingGui.GameObject);

                if (NumberOne == null)
                    NumberOne = CnComponentManager.AddCnComponent<SpriteSheetPlayer>(RankingGui.GameObject);

                NumberOne.Init("FFRGui/Ranking/numberone", 8, 3, 9);
                NumberOne.pauseAtLastFrame = true;
                NumberOne.SetRect(Content.NumberOneRect);
                NumberOne.SetFps(50);
            }
            
            catch(Exception ex)
            {
                Logger.LogError("SpriteSheetPlayer ERR: " + ex);
            }
        }

        public void OnHandlerDisable()
        { }

        public void SendPageRequest(int category, int pageNum)
        {
            sP_CL2FE_REQ_RANKING_PAGE _struct = new sP_CL2FE_REQ_RANKING_PAGE();

            _struct.reqCategory = category;
            _struct.reqPageNum = pageNum;

            // Packet length is the marshalled size of the request struct, sent under the
            // page-request event id.
            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_RANKING_PAGE)), (int)EventTypes.REQ_RANKING_PAGE_EVENT, _struct);
        }

        public void SendPlayerRequest(int playerID)
        {
            sP_CL2FE_REQ_RANKING_PLAYER _struct = new sP_CL2FE_REQ_RANKING_PLAYER();

            _struct.iPlayerID = playerID;

            // Same packet pattern as SendPageRequest, carrying only the player id.
            CnEvent.SendPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_RANKING_PLAYER)), (int)EventTypes.REQ_RANKING_PLAYER_EVENT, _struct);
        }
    }
}
