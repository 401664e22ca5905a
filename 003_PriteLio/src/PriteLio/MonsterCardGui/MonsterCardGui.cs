/*
 * Top-level monster card window that owns a grid Content and a CardPopupContent. SetupGUI starts
 * background loading, creates both children and starts their setup coroutines, then creates the
 * handler. GuiLoadingStep reaches 2 only after SetupGUI and the bundle-gated LoadEssentials have
 * both run. OnGUI draws nothing until then, and it does not wait for the children's own setup.
 * Enable and disable fan out to the handler and both children, and disabling also clears them and
 * counts the closings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CachedElements;
using Enums;
using UnityEngine;
using Helpers;
using PriteLio;

namespace PriteLio.MonsterCardGui
{
    public class MonsterCardGui : CnBehaviour
    {
        /// <summary>
        /// Time of the last accepted Escape press, used to ignore repeats that arrive too close
        /// together.
        /// </summary>
        private DateTime lastExitTime = DateTime.Now;
        public MonsterCardGuiHandler MonsterCardGuiHandler;
        //Loading
        public int GuiLoadingStep = 0;
        //Resources
        public SlicedTexture2D BackgroundTexture;
        public Rect BackgroundRect;
        /// <summary>
        /// Counts how many times the window has been cleared; every fifth time triggers garbage
        /// collection.
        /// </summary>
        public int openCount = 0;
        public Content Content;
        public CardPopupContent CardPopupContent;

        public void SetupHandler()
        {
            MonsterCardGuiHandler = CnComponentManager.AddCnComponent<MonsterCardGuiHandler>(GameObject, GUIType.None);
            MonsterCardGuiHandler.MonsterCardGui = this;
        }


        public void SetupGUI()
        {
            //Custom
            Cached.MonoBehaviour.StartCoroutine(LoadEssentials());

            //Default
            Content = CnComponentManager.AddCnComponent<Content>(GameObject, GUIType.None);
            Content.MonsterCardGui = this;
            Cached.MonoBehaviour.StartCoroutine(Content.SetupGUIContent());

            CardPopupContent = CnComponentManager.AddCnComponent<CardPopupContent>(GameObject, GUIType.None);
            CardPopupContent.MonsterCardGui = this;
            Cached.MonoBehaviour.StartCoroutine(CardPopupContent.SetupGUIContent());
            SetupHandler();
            // One of two increments; LoadEssentials adds the other, and either may come first.
            GuiLoadingStep++;
        }

        private IEnumerator LoadEssentials()
        {
            while (!Cached.BundlesReady)
                yield return new WaitForSeconds(0.5f);
            //Resources
            BackgroundTexture = new SlicedTexture2D(AssetLoader.LoadCustom("FFRGui/Common/empty.png", typeof(Texture2D), true, true) as Texture2D, 0, 0, 0, 0);
            // The second increment only happens once the bundles are ready, so OnGUI stays blank
            // until then.
            GuiLoadingStep++;
            yield return null;
        }

        public override void Start()
        {
            // Relies on SetupGUI having run first; otherwise Content and CardPopupContent are
            // null.
            Content.OnGUIContentStart();
            CardPopupContent.OnGUIContentStart();
        }

        public override void OnGUI()
        {
            if (GuiLoadingStep < 2)
                return;
            Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
            // Escape is checked before drawing, so a closing frame may still render once.
            ExitGUI();
            GUI.depth = 9;
            Content.Render();
            // Drawn after the grid so the popup appears on top of it.
            CardPopupContent.Render();
        }

        public override void OnGUIEnable()
        {
            SoundUtil.Playsound("Open_Screen");
            GuiHelper.SetMouseFree(true);
            MonsterCardGuiHandler.OnHandlerEnable();
            Content.OnGUIContentEnable();
            CardPopupContent.OnGUIContentEnable();
        }

        public override void OnGUIDisable()
        {
            SoundUtil.Playsound("Close_Screen");
            GuiHelper.SetMouseFree(false);
            MonsterCardGuiHandler.OnHandlerDisable();
            Content.OnGUIContentDisable();
            CardPopupContent.OnGUIContentDisable();
            // Clearing on every disable is what drives the openCount-based garbage collection.
            Clear();
        }

        public void ExitGUI()
        {
            if (ConfigurableInput.GetKeyDown(ConfigurableInput.Key.Escape))
            {
                DateTime now = DateTime.Now;
                // While a system popup is open, Escape is ignored and the timestamp is not
                // updated.
                if (cnSystemMessageManager.IsSysPopUp())
                    return;

                // Presses less than 0.025 s after the last accepted one are dropped.
                if ((now - lastExitTime).TotalSeconds >= 0.025f)
                {
                    CnEvent evnt = new CnEvent(11, 13);
                    CnEvent.SendEvent(evnt);
                    // The window is only closed when the event's first result is 0; the timestamp
                    // is updated either way.
                    if ((int)evnt[0] == 0)
                        GuiHelper.ShowGUI(this, false);
                    lastExitTime = now;
                }
            }
        }

        public void Clear()
        {
            Content.Clear();
            CardPopupContent.Clear();
            openCount++;
            // With openCount at 5, 10, 15 and so on, collection runs on every fifth clear.
            if (openCount % 5 == 0)
                DongLoader.GabageCollect();
        }
    }
}
