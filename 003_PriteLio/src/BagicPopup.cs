/*
 * Gives IMGUI popups shared services. It runs a close callback once, centres a window when given
 * the CenterPos sentinel, and clamps a window to the screen. It slides a window up 18 px over a
 * quarter second, manages a try-on avatar object, and draws a collection-register button for the
 * clicked item. StartBump begins the slide, and ApplyBottomBump must then be called each frame to
 * advance it. While the slide runs, AdjustToScreenBounds passes the rect through unchanged so the
 * two don't conflict.
 */
using System;
using UnityEngine;

public class BagicPopup
{
    /// <summary>
    /// CenterIfAsked treats any x at or below -1.5 as a request to centre, so this rect's x of -2
    /// selects centring.
    /// </summary>
    public static readonly Rect CenterPos = new Rect(-2f, -2f, 0f, 0f);

    public delegate void CloseHandler();
    private CloseHandler closeHandler;

    private bool bumpActive;
    private DateTime bumpStartTime;
    /// <summary>
    /// A value of -1 means no slide has run yet, so ApplyBottomBump keeps the caller's y.
    /// </summary>
    private float startY = -1f;
    private float targetY = -1f;
    private const float bumpDuration = 0.25f;
    private const float bumpDistance = 18f;

    /// <summary>
    /// One try-on avatar is shared by every popup; RemoveTry and ClearTryOnAvatar both reset it.
    /// </summary>
    public static GameObject tryOnAvatar = null;
    public int uiMode = 0, popupType = 0;
    public eInout mInout = eInout.In;
    public int depth = 0;
    public Models.PlayerInventoryItem mClickItem = null;
    public Rect rectPrice = new Rect(0f, 0f, 100f, 25f);
    public Rect rectTaros = new Rect(0f, 0f, 100f, 25f);
    public bool bSecondPopup = false;
    public GameObject OwnAvatar = null;

    /// <summary>
    /// Replaces any earlier handler and returns this so the call can be chained.
    /// </summary>
    public BagicPopup OnClosed(CloseHandler handler)
    {
        this.closeHandler = handler;
        return this;
    }

    public void FireClose()
    {
        if (closeHandler != null)
        {
            Logger.Log("ON CLOSE RAN!!!!");
            closeHandler();
            // Cleared after the call, so each registered handler fires at most once.
            closeHandler = null;
        }
    }

    protected static Rect CenterIfAsked(Rect window, Rect pos)
    {
        // Example: a 1280x720 screen and a 400x300 window give x = 440 and y = 210.
        if (pos.x > -1.5f) return window;
        return new Rect(
            Mathf.Round((Screen.width - window.width) * 0.5f),
            Mathf.Round((Screen.height - window.height) * 0.5f),
            window.width, window.height);
    }

    protected void DrawCollectionRegisterButton(Rect rect)
    {
        // No button for an empty selection, another player's item, vendor, enchant, trade,
        // dismantle or store modes, an item that can't be collected, or one already registered.
        if (mClickItem == null || mClickItem.isOtherItem) return;

        InventoryManagerScript invenMgr = Cached.InventoryManagerScript;
        if (invenMgr != null)
        {
            if (invenMgr.InvenMode == GUIMode.eGui_Vendor || invenMgr.InvenMode == GUIMode.eGui_Enchant || invenMgr.InvenMode == GUIMode.eGui_Trade || invenMgr.InvenMode == GUIMode.eGui_Dismantle)
                return;
        }

        if (invenMgr != null && invenMgr.InvenMode == GUIMode.eGui_Store)
            return;

        if (!ItemCollectionManager.IsCollectable(mClickItem)) return;
        if (ItemCollectionManager.IsRegistered(mClickItem)) return;

        if (GUI.Button(rect, "Register Collection"))
        {
            ItemCollectionManager.Register(mClickItem);
            PopupControll.HidePopup(this);
            SoundUtil.ButtonSound();
        }
    }

    public string TimeZoneName(DateTime dt)
    {
        string str = TimeZone.CurrentTimeZone.StandardName;
        string name = "";
        string[] arrWords = str.Split(" ".ToCharArray());

        // A single-word name is returned whole; otherwise initials are joined, e.g. "Pacific
        // Standard Time" gives "PST".
        if (arrWords.Length == 1)
        {
            return str;
        }

        foreach (string word in arrWords)
        {
            // Doubled spaces make empty words, and this check skips them.
            if (word.Length >= 1)
            {
                name += word[0].ToString();
            }
        }

        return name;
    }

    public virtual Rect AdjustToScreenBounds(Rect window, float preferredHeight, float margin = 20f)
    {
        if (bumpActive)
        {
            return window;
        }

        float screenH = (float)Screen.height;

        float height = preferredHeight;

        float y = window.y;

        // Example: screen height 720, margin 20 and preferred height 800 give height 680; then y =
        // 100 overflows 700, so y becomes 20.
        if (height > screenH - (margin * 2f))
        {
            height = screenH - (margin * 2f);
        }

        if (y + height > screenH - margin)
        {
            y = screenH - margin - height;
        }

        if (y < margin)
        {
            y = margin;
        }

        return new Rect(window.x, y, window.width, height);
    }

    public virtual Rect ApplyBottomBump(Rect window)
    {
        if (bumpActive)
        {
            float t = Mathf.Clamp01((float)((DateTime.Now - bumpStartTime).TotalSeconds / bumpDuration));
            // Cubic ease-out: at 0.125 s, t = 0.5 and easedT = 0.875, so an 18 px offset shrinks
            // to 2.25 px.
            float easedT = 1f - Mathf.Pow(1f - t, 3f);
            float currentY = Mathf.Lerp(startY, targetY, easedT);

            if (t >= 1f)
                bumpActive = false;

            return new Rect(window.x, currentY, window.width, window.height);
        }

        // After a slide, targetY stays set, so the window stays pinned at that y.
        return new Rect(window.x, targetY >= 0f ? targetY : window.y, window.width, window.height);
    }

    protected void StartBump(Rect window)
    {
        // A call during a running slide is ignored rather than restarting it.
        if (bumpActive) return;

        bumpActive = true;
        bumpStartTime = DateTime.Now;
        targetY = window.y;
        startY = window.y + bumpDistance;
    }

    public virtual void DrawPopup() { }
    public virtual void DrawTryonOverlay() { }

    public static void ClearTryOnAvatar()
	{
		if (tryOnAvatar != null)
		{
			// Destroys at once rather than at frame end.
			UnityEngine.Object.DestroyImmediate(tryOnAvatar);
		}
		tryOnAvatar = null;
	}

    public virtual void RemoveTry()
	{		
		if (OwnAvatar != null)
		{
            // Drops the shared reference first so ClearTryOnAvatar won't destroy this object a
            // second time.
            if(tryOnAvatar == OwnAvatar)
            {
                tryOnAvatar = null;
            }

			UnityEngine.Object.Destroy(OwnAvatar);
		}
		OwnAvatar = null;
	}
}
