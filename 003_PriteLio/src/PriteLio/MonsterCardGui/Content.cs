/*
 * Builds and draws the background panel of the monster card screen and holds layout data for its
 * card slots. SetupGUIContent waits for Cached.BundlesReady, loads the panel textures, appends one
 * CardsArea template to CardsAreaList and then attaches a ContentHandler. GuiLoadingStep reaches 2
 * only when both of those steps finish, and until then the lifecycle methods and Render do
 * nothing. Render draws just the two panel layers and then hands over to ContentHandler inside the
 * same centered group. No code in this class draws CardsAreaList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PriteLio.MonsterCardGui
{
    public class Content : CnBehaviour, IGuiContent
    {
        public void SetupHandler()
        {
            // The handler is attached to this GameObject and given back-references to the screen
            // and to this content, so it can read CardsAreaList and the panel fields.
            ContentHandler = CnComponentManager.AddCnComponent<ContentHandler>(GameObject, Enums.GUIType.None);
            ContentHandler.MonsterCardGui = MonsterCardGui;
            ContentHandler.Content = this;

            // Second increment, from 1 to 2, which lets Render and the lifecycle guards through.
            GuiLoadingStep++;
        }

        public IEnumerator SetupGUIContent()
        {
            // Polls twice a second. While bundles are not ready, nothing below runs and
            // GuiLoadingStep stays 0.
            while (!Cached.BundlesReady)
            {
                yield return new WaitForSeconds(0.5f);
            }

            try
            {
                // Setup Texture
                ContentBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/inventab_bg.png", typeof(Texture2D), true, true) as Texture2D, 18f, 17f, 21f, 29f);
                // The button texture is reused here as the inner panel; Render tints it black when
                // drawing.
                Blackbg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/bt_n.png", typeof(Texture2D), true, true) as Texture2D, 7f, 7f, 7f, 7f);

                // Setup Rect
                ContentBgRect = new Rect(0f, 0f, 378.2209f, 533.6212f);
                BlackbgRect = new Rect(3.497131f, 16.09924f, 372.3473f, 514.2751f);

                // Each call to SetupGUIContent appends one more entry. In this template, the slot
                // frame starts at BlackbgRect's origin (3.497, 16.099), so the card sits in the
                // panel's top-left corner. The back title is drawn about one unit left of and
                // below the front title, which gives it a dark offset under the lighter front
                // text. The progress fill lies about 1 unit inside the progress frame on each
                // side.
                CardsAreaList.Add(new CardsArea
                {
                    CardSlotBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/SlotRarity/Rarity_normal.png", typeof(Texture2D), true, true) as Texture2D, 2f, 2f, 2f, 2f),
                    CardSlotBgRect = new Rect(3.49707f, 16.09924f, 115f, 172f),

                    CardSlotDongBg = AssetLoader.LoadCustom("FFRGui/Common/monstercardbg.png", typeof(Texture2D), true, true) as Texture2D,
                    CardSlotDongBgRect = new Rect(4.755554f, 17.79999f, 112.6f, 169.6f),

                    CardSlotGradient = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/ffgrad.png", typeof(Texture2D), true, true) as Texture2D, 10f, 10f, 0f, 0f),
                    CardSlotGradientRect = new Rect(4.755554f, 126.8282f, 112.598f, 60.57f),

                    CardSlotTopGradient = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/ffgradb.png", typeof(Texture2D), true, true) as Texture2D, 10f, 10f, 0f, 0f),
                    CardSlotTopGradientRect = new Rect(4.758057f, 17.80145f, 112.5955f, 49.2002f),

                    CardSlotTitleBack = "MONSTER NAME",
                    CardSlotTitleBackStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardGui51490", 8, new Color(0f, 0f, 0f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f))),
                    CardSlotTitleBackRect = new Rect(3.799316f, 19.7594f, 112.5956f, 16.6797f),

                    CardSlotTitleFront = "MONSTER NAME",
                    CardSlotTitleFrontStyle = CachedElements.Fonts.CreateTextStyle("MonsterCardGui47596", 8, new Color(0.7122642f, 0.9747084f, 1f), TextAnchor.MiddleCenter, CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f))),
                    CardSlotTitleFrontRect = new Rect(4.757996f, 18.66888f, 112.5956f, 16.6797f),

                    CardSlotTypeIcon = AssetLoader.LoadCustom("FFRGui/Common/WorldNano_Slot.png", typeof(Texture2D), true, true) as Texture2D,
                    CardSlotTypeIconRect = new Rect(8.397095f, 118.7993f, 64f, 64f),

                    CardSlotProgressBg = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Main/infoHpBack.png", typeof(Texture2D), true, true) as Texture2D, 3f, 3f, 3f, 3f),
                    CardSlotProgressBgRect = new Rect(34.18256f, 173.6435f, 78.6945f, 8.5115f),

                    CardSlotProgressFill = AssetLoader.LoadCustom("FFRGui/Main/FM_BAR.png", typeof(Texture2D), true, true) as Texture2D,
                    CardSlotProgressFillRect = new Rect(35.18549f, 176.1201f, 76.5922f, 3.8385f),
                });

                // First increment (0 to 1). An exception anywhere above skips it, and the content
                // then stays hidden.
                GuiLoadingStep++;

                SetupHandler();
            }
            catch (Exception ex)
            {
                Logger.LogError("Content - SetupGUIContent() ERR: " + ex);
            }
        }

        public void OnGUIContentStart()
        {
            ContentHandler.OnHandlerStart();
        }

        public void OnGUIContentEnable()
        {
            if (GuiLoadingStep < 2)
            {
                return;
            }

            SetupGUIContent();
            ContentHandler.OnHandlerEnable();
        }

        public void OnGUIContentDisable()
        {
            if (GuiLoadingStep < 2)
            {
                return;
            }
            ContentHandler.OnHandlerDisable();
        }

        public void Render()
        {
            if (GuiLoadingStep < 2)
            {
                return;
            }

            if (!CanRender)
            {
                return;
            }

            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
            // Same anchored group rect as CardPopupContent, so the popup draws in these group
            // coordinates.
            GUI.BeginGroup(GUIAnchorUtility.AnchorRect(new Rect(588.4768f, 83.07104f, 378.2209f, 533.6212f), GUIAnchor.Center), "");

                ContentBg.Draw(ContentBgRect, GUI.color);

                // GUI.color is set to black so that Blackbg is drawn as a black panel, whatever
                // the texture's own colors are.
                GUI.color = new Color(0f, 0f, 0f);
                Blackbg.Draw(BlackbgRect, GUI.color);
                // Resets the tint to white so that the handler's drawing below is not turned black
                // as well.
                GUI.color = Color.white;

            // Called inside the group, after both panel layers, so anything the handler draws lies
            // on top of the panel in group coordinates.
            ContentHandler.RenderHandler();
            GUI.EndGroup();
        }

        public void Clear()
        {
            if (GuiLoadingStep < 2)
            {
                return;
            }
            ContentHandler.ClearHandler();
        }

        public MonsterCardGui MonsterCardGui;

        public ContentHandler ContentHandler;
        public bool CanRender { get; set; } = true;
        public int GuiLoadingStep = 0;

        public SlicedTexture2D ContentBg;
        public Rect ContentBgRect;

        public SlicedTexture2D Blackbg;
        public Rect BlackbgRect;

        /// <summary>
        /// Starts empty. SetupGUIContent adds exactly one entry each time it completes its asset
        /// block.
        /// </summary>
        public List<CardsArea> CardsAreaList = new List<CardsArea>();
        /// <summary>
        /// Layout and asset data for one card slot. Each visual part has its own Render flag,
        /// texture or text, style and rect.
        /// </summary>
        public class CardsArea
        {
            public bool RenderCardSlotBg = true;
            public SlicedTexture2D CardSlotBg;
            public Rect CardSlotBgRect;

            public bool RenderCardSlotDongBg = true;
            public Texture2D CardSlotDongBg;
            public Rect CardSlotDongBgRect;

            /// <summary>
            /// CamAreaRect is not set by SetupGUIContent, so it keeps the default zero Rect unless
            /// other code assigns it.
            /// </summary>
            public bool RenderCamArea = true;
            public Rect CamAreaRect;

            public bool RenderCardSlotGradient = true;
            public SlicedTexture2D CardSlotGradient;
            public Rect CardSlotGradientRect;

            public bool RenderCardSlotTopGradient = true;
            public SlicedTexture2D CardSlotTopGradient;
            public Rect CardSlotTopGradientRect;

            public bool RenderCardSlotTitleBack = true;
            public string CardSlotTitleBack;
            public GUIStyle CardSlotTitleBackStyle;
            public Rect CardSlotTitleBackRect;

            public bool RenderCardSlotTitleFront = true;
            public string CardSlotTitleFront;
            public GUIStyle CardSlotTitleFrontStyle;
            public Rect CardSlotTitleFrontRect;

            public bool RenderCardSlotTypeIcon = true;
            public Texture2D CardSlotTypeIcon;
            public Rect CardSlotTypeIconRect;

            public bool RenderCardSlotProgressBg = true;
            public SlicedTexture2D CardSlotProgressBg;
            public Rect CardSlotProgressBgRect;

            public bool RenderCardSlotProgressFill = true;
            public Texture2D CardSlotProgressFill;
            public Rect CardSlotProgressFillRect;

            /// <summary>
            /// Every Render flag and Enabled default to true, and setup sets none of them, so the
            /// template entry starts with every part switched on.
            /// </summary>
            public bool Enabled = true;
        }
    }
}
