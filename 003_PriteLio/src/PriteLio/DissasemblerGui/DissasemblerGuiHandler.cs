using System;
using System.Collections.Generic;
using Helpers;
using UnityEngine;
using Math = System.Math;

namespace PriteLio.DissasemblerGui
{
  /// <summary>
  /// Drives the break panel from staging through a confirm box, a single dismantle packet, a spin,
  /// and a timed reveal, and only then writes the rewards into inventory slots.
  /// </summary>
  public class DissasemblerGuiHandler : CnBehaviour
  {
    //------------------------------------------------------------
    //------------------------------------------------------------
    public class RewardEntry
    {
      public int itemID;
      public Texture2D icon;
      public string name;
      public int count;
      public bool mailed;
      public bool bonus;
      /// <summary>
      /// Set once the slots have been written, so that cycling back to this entry or the final
      /// flush never writes it a second time.
      /// </summary>
      public bool applied;

      // name and count, with a note when the item went to the mail
      public string Label
      {
        get
        {
          string label = name + " x" + count;
          if (this.mailed) label += "\n" + TextManager.GetStr("(sent to your mail)");
          return label;
        }
      }

      // replacement item to write into a slot once the reveal lands; one item can span several
      public List<PendingSlot> slots = new List<PendingSlot>();
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public class PendingSlot
    {
      public int slot;
      public sItemBase item;
    }

    public List<RewardEntry> Rewards = new List<RewardEntry>();
    private List<RewardEntry> pendingRewards = new List<RewardEntry>();

    // items staked since the last reply, so they stay visible while the reply arrives
    public Models.PlayerInventoryItem[] FrozenSlots = new Models.PlayerInventoryItem[4];

    public DissasemblerGui DissasemblerGui;

    private const int PKT_DISMANTLE = 318767290; // P_CL2FE_REQ_PC_DISMANTLE_ITEMS

    private UnityEngine.GUISkin headerSkin;

    //------------------------------------------------------------
    // reward cycle: which reward the reveal placard is showing
    //------------------------------------------------------------
    public int RewardIndex = 0;
    private float rewardTimer = 0.0f;
    private const float REWARD_CYCLE_SECONDS = 1.0f;
    private float RewardCycleSeconds { get { return REWARD_CYCLE_SECONDS; } }

    //------------------------------------------------------------
    // placard timing: a short spin first, then the slots fill
    //------------------------------------------------------------
    private float revealTimer = 0f;
    private const float SPIN_SECONDS = 1.28f;

    //------------------------------------------------------------
    // punch: a quick pop each time the showcase moves on
    //------------------------------------------------------------
    private float displayTimer = 0f;
    private float displayTotal = 0f;
    private const float MIN_DISPLAY_SECONDS = 2.0f;
    private float punchTimer = 0f;
    private const float PUNCH_SECONDS = 0.32f;
    private const float PUNCH_AMOUNT = 0.45f; // peak scale swing above 1

    // a failed upgrade shows a failure message at the reveal
    private bool upgradeFailed = false;
    public float RewardScale
    {
      get
      {
        // Once the punch has run out the scale stays fixed at 1. Until then it peaks at 1.45
        // halfway through, at 0.16s.
        if (punchTimer >= PUNCH_SECONDS)
          return 1f;
        // sine from 1 up to 1+amount and back down over the punch
        return 1f + PUNCH_AMOUNT * Mathf.Sin((punchTimer / PUNCH_SECONDS) * Mathf.PI);
      }
    }
    public float RewardGlow
    {
      get
      {
        // A zero displayTotal would make the fade below divide by zero, so that case returns no
        // glow.
        if (Rewards.Count == 0 || displayTotal <= 0f)
          return 0f;
        // fade up over the first 0.25s and out over the last 0.5s, so the on/off
        // edges don't hard-cut
        float elapsed = displayTotal - displayTimer;
        float edge = 1f;
        // For example, with a 2s window, 0.1s in gives an edge of 0.4 and 0.25s left gives 0.5.
        if (elapsed < 0.25f)
          edge = elapsed / 0.25f;
        else if (displayTimer < 0.5f)
          edge = displayTimer / 0.5f;
        // gentle breath while the rewards are live, between 0.2 and 1
        float breath = 0.6f + 0.4f * Mathf.Sin(Time.time * 5f);
        return Mathf.Clamp01(edge * breath);
      }
    }

    public bool IsSpinning
    {
      // This stays true during the whole SPIN_SECONDS countdown, before any reward is visible.
      get { return revealTimer > 0f; }
    }



    //------------------------------------------------------------
    public override void Start()
    {
    }



    // a reply from the server that never arrives leaves every button locked,
    // so WaitingForServer times out instead of freezing the whole panel
    public bool WaitingForServer;
    private float waitTimer = 0f;
    private const float SERVER_TIMEOUT_SECONDS = 5f;

    //------------------------------------------------------------
    public override void Update()
    {
      if (WaitingForServer)
      {
        // The wait timer only runs while a request is out and is reset whenever a new one is sent.
        waitTimer += Time.deltaTime;
        if (waitTimer >= SERVER_TIMEOUT_SECONDS)
        {
          WaitingForServer = false;
          waitTimer = 0f;
          Logger.LogError(
            "Dismantle: no reply to P_CL2FE_REQ_PC_DISMANTLE_ITEMS within " + SERVER_TIMEOUT_SECONDS
            + "s -- is the server build up to date?");
          ShowMessage(TextManager.GetStr("The server didn't answer. Try again."));
        }
      }
      // STEP 1: the spin runs on its own, the rewards have not been revealed yet
      if (revealTimer > 0f)
      {
        revealTimer -= Time.deltaTime;
        if (revealTimer <= 0f)
        {
          // STEP 2: the reveal, the pending rewards become the shown ones
          revealTimer = 0f;
          Rewards.Clear();
          Rewards.AddRange(pendingRewards);
          pendingRewards.Clear();
          RewardIndex = 0;
          rewardTimer = 0f;
          // Each reward gets at least one cycle, with a 2s floor. For example, 3 rewards give 3s
          // and 1 reward gives 2s.
          displayTimer = Mathf.Max(MIN_DISPLAY_SECONDS, Rewards.Count * RewardCycleSeconds);
          displayTotal = displayTimer;
          punchTimer = 0f;

          if (Rewards.Count > 0)
          {
            PlayRewardSound(Rewards[0]);
            // The first reward's slots are written at the moment it is revealed, and the others
            // are written as the cycle reaches them.
            ApplyRewardSlots(Rewards[0]);
          }
          else if (upgradeFailed)
          {
            // nothing was won: report the failed upgrade
            upgradeFailed = false;
            ClearFrozenSlots();
            SoundUtil.Playsound("CrocPot_fail");
            ShowMessage(TextManager.GetStr("Breaking failed"));
          }
        }
        return;
      }

      if (Rewards.Count == 0)
        return;

      if (punchTimer < PUNCH_SECONDS)
        punchTimer += Time.deltaTime;

      // the light stays up for a fixed window and then goes out
      displayTimer -= Time.deltaTime;
      if (displayTimer <= 0f)
      {
        // STEP 3: the display window has run out
        displayTimer = 0f;
        // Rewards the cycle never got to, because the window ran out first, still get their slots
        // written here.
        ApplyAllRewardSlots();
        Rewards.Clear();
        RewardIndex = 0;
        rewardTimer = 0f;
        ClearFrozenSlots();
        return;
      }

      // a single reward just holds until the window runs out
      if (Rewards.Count < 2)
        return;

      rewardTimer += Time.deltaTime;
      if (rewardTimer >= RewardCycleSeconds)
      {
        rewardTimer = 0f;
        // The index wraps around, so with 2 rewards and a 2s window each one shows once, and
        // longer windows repeat them.
        RewardIndex = (RewardIndex + 1) % Rewards.Count;
        punchTimer = 0f;
        PlayRewardSound(Rewards[RewardIndex]);
        ApplyRewardSlots(Rewards[RewardIndex]);
      }
    }

    //------------------------------------------------------------
    // writes a reward's items into their slots; `pulse` arms the item
    // highlight for the duration of this write
    //------------------------------------------------------------
    private void WriteRewardSlots(RewardEntry entry, bool pulse)
    {
      if (entry == null || entry.slots.Count == 0)
        return;

      if (pulse)
        ItemFx.RewardArmed = true;
      for (int i = 0; i < entry.slots.Count; i++)
        SetInventorySlot(entry.slots[i].slot, entry.slots[i].item);
      if (pulse)
        ItemFx.RewardArmed = false;
      // A single refresh event is sent after every slot of this entry has been written.
      CnEvent.SendEvent(new CnEvent(11, 2));
    }

    private void ApplyRewardSlots(RewardEntry entry)
    {
      if (entry == null || entry.applied)
        return;

      entry.applied = true;
      WriteRewardSlots(entry, true);
    }

    private void ApplyAllRewardSlots()
    {
      for (int i = 0; i < Rewards.Count; i++)
        ApplyRewardSlots(Rewards[i]);
      // Pending rewards get flushed as well, so closing the panel during a spin still delivers
      // them.
      for (int i = 0; i < pendingRewards.Count; i++)
        ApplyRewardSlots(pendingRewards[i]);
    }

    private void ClearFrozenSlots()
    {
      for (int i = 0; i < FrozenSlots.Length; i++)
        FrozenSlots[i] = null;
    }

    //------------------------------------------------------------
    public override void OnGUI()
    {
      // The header is drawn only while the enchant screen is in dismantle mode.
      if (cnEnchantMode.Instance == null || !cnEnchantMode.Instance.bDisassembleMode)
        return;

      // The skin gets resolved every frame until the enchant panel exists, and the result is
      // cached after that.
      ResolveHeaderSkin();

      Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
      GUI.depth = 9;
      var oldSkin = GUI.skin;
      if (headerSkin != null) GUI.skin = headerSkin;
      // The group sits at the left edge of a 1036-wide, centred area and is 585 wide.
      GUI.BeginGroup(new Rect(
        (Screen.width - 1036) / 2,
        (Screen.height - 653) / 2,
        585, 653));
      GUI.Label(new Rect(28, 28, 299, 16), TextManager.GetStr("BREAK ITEMS"), "Jeff12LightBlue");
      GUI.Label(new Rect(28, 38, 327, 49),
        TextManager.GetStr("Select the items you want to break down. We'll process them to get the materials you need."),
        "Cha12Yellow");
      // the NPC beside the header text
      AvatarUtil.DrawCamera(new Rect(355, 2, 148, 147), cnEnchantMode.Instance.cNPC, GlobalUIScaler.GUIAnchor.Center);
      GUI.EndGroup();
      // The previous skin is restored so that later OnGUI callers don't inherit the header skin.
      GUI.skin = oldSkin;
    }

    //------------------------------------------------------------
    // The header uses the enchant panel's own skin, resolved lazily
    // once the enchant panel exists.
    //------------------------------------------------------------
    private void ResolveHeaderSkin()
    {
      if (headerSkin != null) return;
      var panel = cnEnchantMode.Instance.PanelEnchant;
      if (panel == null) return;
      headerSkin = panel.skinCurSkin;
    }

    //------------------------------------------------------------
    // what this client has staged, frozen slots filling the ones a reply just emptied
    //------------------------------------------------------------
    private Models.PlayerInventoryItem[] StagedItems(bool includeFrozen)
    {
      var items = new Models.PlayerInventoryItem[4];
      var inventory = Cached.InventoryManagerScript;
      if (inventory == null)
        return items;
      for (int i = 0; i < 4; i++)
      {
        items[i] = inventory.GetBreakItem(i);
        // A frozen item is used only when its live slot is empty, and a live item always wins.
        if (items[i] == null && includeFrozen)
          items[i] = FrozenSlots[i];
      }
      return items;
    }

    private int ComputeCost(bool includeFrozen)
    {
      var items = StagedItems(includeFrozen);
      int cost = 0;
      for (int i = 0; i < items.Length; i++)
      {
        // Items staked by amount pay nothing here. Their fee, if they have one, comes only from
        // the stack plan.
        if (items[i] == null || DismantleHelper.IsStakedByAmount(items[i]))
          continue;
        cost += DismantleHelper.GetBreakCost(items[i]);
      }
      // upgrades have a fee too
      return cost + DismantleHelper.PlanStack(items).cost;
    }

    public int GetTotalCost()
    {
      // Only live items count, so the affordability check before sending ignores frozen ones.
      return ComputeCost(false);
    }

    // what the money row shows: kept while a just-broken item's slot empties until the reward reveal
    public int GetDisplayCost()
    {
      return ComputeCost(true);
    }

    public DismantleHelper.MaterialPlan GetMaterialPlan(bool includeFrozen)
    {
      return DismantleHelper.PlanStack(StagedItems(includeFrozen));
    }

    // how many rows the material list shows, kept while a just-broken row's
    // slot empties so the panel doesn't jump between opening and the reward reveal
    public int GetDisplayCount()
    {
      var inventory = Cached.InventoryManagerScript;
      if (inventory == null)
        return 0;
      int n = 0;
      for (int i = 0; i < 4; i++)
      {
        if (inventory.GetBreakItem(i) != null || FrozenSlots[i] != null)
          n++;
      }
      return n;
    }

    // how many slots hold an item right now
    public int GetStagedCount()
    {
      var inventory = Cached.InventoryManagerScript;
      if (inventory == null)
        return 0;
      int n = 0;
      for (int i = 0; i < 4; i++)
      {
        if (inventory.GetBreakItem(i) != null)
          n++;
      }
      return n;
    }

    //------------------------------------------------------------
    // stage -> confirm -> one packet -> reward animation.
    //------------------------------------------------------------
    public bool IsBusy
    {
      // Each of these locks out new requests: an outstanding reply, the spin, and the reward
      // window.
      get { return WaitingForServer || revealTimer > 0f || Rewards.Count > 0; }
    }

    public void RequestBreak()
    {
      // The checks run in order and stop at the first one that fails. A mixed set is reported with
      // the same text as server code 14.
      if (IsBusy)
        return;

      var inventory = Cached.InventoryManagerScript;
      if (inventory == null)
        return;

      int itemCount = GetStagedCount();
      if (itemCount == 0)
      {
        ShowMessage(TextManager.GetStr("Put something in the break slots first."));
        return;
      }

      DismantleHelper.MaterialPlan plan = GetMaterialPlan(false);
      if (plan.mixedSet)
      {
        ShowMessage(FailMessage(14));
        return;
      }
      if (plan.refusal != 0)
      {
        ShowMessage(FailMessage(plan.refusal));
        return;
      }
      if (plan.belowMinimum)
      {
        ShowMessage(plan.crates
          ? TextManager.GetStr("You need at least %s of the SAME crate to upgrade.", 2.ToString())
          : TextManager.GetStr("You need at least %s of the SAME material to upgrade.", 2.ToString()));
        return;
      }
      if (plan.atLadderTop)
      {
        ShowMessage(plan.crates
          ? TextManager.GetStr("That crate can't be upgraded any further.")
          : TextManager.GetStr("That material is already the best of its kind."));
        return;
      }

      int cost = GetTotalCost();
      // If the status is missing, the funds check is skipped and the server decides.
      if (inventory.ownstatus != null && inventory.ownstatus.iTaros < cost)
      {
        ShowMessage(TextManager.GetStr("You don't have enough Taros."));
        return;
      }

      string message = TextManager.GetStr("Break %s item(s)? This can't be undone.", itemCount.ToString());
      cnSystemMessageManager.SendSystemMessageBox(
        cnSystemMessageElement.Type.eMsg_YesNo, GameObject,
        "OnDismantleConfirmed", "", message);
    }

    public void OnBreakConfirmed()
    {
      var inventory = Cached.InventoryManagerScript;
      if (inventory == null || WaitingForServer)
        return;

      var request = new sP_CL2FE_REQ_PC_DISMANTLE_ITEMS();
      request.aiItemSlot = new int[4];
      request.aiItemCount = new int[4];
      int itemCount = 0;
      for (int i = 0; i < 4; i++)
      {
        var item = inventory.GetBreakItem(i);
        // An empty slot is sent as slot -1 with a count of 0, so the arrays always keep exactly
        // four entries.
        request.aiItemSlot[i] = item != null ? item.SlotID : -1;
        request.aiItemCount[i] = item != null ? (int)DismantleHelper.GetMaterialCount(item) : 0;
        if (item != null)
          itemCount++;
      }
      // Slots can empty between confirm and send, and an all-empty request is never sent.
      if (itemCount == 0)
        return;

      WaitingForServer = true;
      waitTimer = 0f;
      Logger.LogError("Dismantle: sending break request for " + itemCount + " item(s)");
      CnEvent.SendPacket(
        System.Runtime.InteropServices.Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_DISMANTLE_ITEMS)),
        PKT_DISMANTLE,
        request);
    }

    //------------------------------------------------------------
    // success reply: broken slots updated, rewards queued, then the spin
    //------------------------------------------------------------
    public void OnBreakSucc(sP_FE2CL_REP_PC_DISMANTLE_ITEMS_SUCC succ)
    {
      WaitingForServer = false;

      // keep the staked items visible through the spin, cleared once the reveal lands
      var inventory = Cached.InventoryManagerScript;
      if (inventory == null)
        return;
      // The freeze has to happen before DiscardBreakSlots, because that empties what GetBreakItem
      // returns.
      for (int i = 0; i < 4; i++)
        FrozenSlots[i] = inventory.GetBreakItem(i);
      // clear our staging local and undo our own halved stack display
      inventory.DiscardBreakSlots();

      // write what the server left in each broken slot, an empty item where it sent none
      if (succ.aiBrokenSlot != null)
      {
        for (int i = 0; i < succ.aiBrokenSlot.Length; i++)
        {
          if (succ.aiBrokenSlot[i] >= 0)
          {
            // A broken slot without a matching item entry is written as an empty item.
            var broken = succ.aBrokenItem != null && i < succ.aBrokenItem.Length
              ? succ.aBrokenItem[i]
              : new sItemBase();
            SetInventorySlot(succ.aiBrokenSlot[i], broken);
          }
        }
      }

      // rewards of the same item and destination are merged into one entry
      Rewards.Clear();
      RewardIndex = 0;
      rewardTimer = 0f;
      pendingRewards.Clear();
      if (succ.aRewards != null)
      {
        // The count is capped by the array length, so an iRewardCnt larger than the array can't
        // index past it.
        int n = Mathf.Min(succ.iRewardCnt, succ.aRewards.Length);
        for (int i = 0; i < n; i++)
        {
          sDismantleReward reward = succ.aRewards[i];
          // Rows with an item ID of zero or below are skipped as padding.
          if (reward.sItem.iID <= 0)
            continue;

          // A negative slot number means the reward went to mail, and mailed and in-slot rewards
          // of the same item stay in separate entries.
          RewardEntry entry = FindPending(reward.sItem.iID, reward.iSlotNum < 0);
          if (entry == null)
          {
            entry = new RewardEntry();
            entry.itemID = reward.sItem.iID;
            entry.icon = GetItemIcon(reward.sItem);
            entry.mailed = reward.iSlotNum < 0;
            entry.name = GetItemName(reward.sItem);
            entry.count = 0;
            entry.bonus = IsBonusItem(reward.sItem.iID);
            pendingRewards.Add(entry);
          }
          entry.count += reward.iGained;

          if (reward.iSlotNum >= 0)
          {
            var pending = new PendingSlot();
            pending.slot = reward.iSlotNum;
            pending.item = reward.sItem;
            entry.slots.Add(pending);
          }
        }
      }

      if (inventory.ownstatus != null)
        inventory.ownstatus.iTaros = succ.iCandy;

      CnEvent.SendEvent(new CnEvent(11, 2));

      upgradeFailed = succ.iUpgradeFailed != 0;

      // From here Update takes over. Nothing is shown until the spin ends.
      revealTimer = SPIN_SECONDS;
      PlayMachineSound("disasembler_start.ogg");
    }

    private RewardEntry FindPending(int itemID, bool mailed)
    {
      for (int i = 0; i < pendingRewards.Count; i++)
      {
        RewardEntry entry = pendingRewards[i];
        if (entry.itemID == itemID && entry.mailed == mailed)
          return entry;
      }
      return null;
    }

    //------------------------------------------------------------
    // failure replies, each code shown as its own message
    //------------------------------------------------------------
    public void OnBreakFail(int errorCode)
    {
      WaitingForServer = false;
      SoundUtil.Playsound("CrocPot_fail");
      ShowMessage(FailMessage(errorCode));
    }

    private static string FailMessage(int errorCode)
    {
      switch (errorCode)
      {
        case 1: return TextManager.GetStr("Put something in the break slots first.");
        case 2: return TextManager.GetStr("One of those items can't be broken down.");
        case 3: return TextManager.GetStr("You don't have enough Taros.");
        case 4: return TextManager.GetStr("One of those items is locked.");
        case 5: return TextManager.GetStr("You can't do that while trading.");
        case 6: return TextManager.GetStr("Equipment, enchant materials and crates can't be broken together.");
        case 7: return TextManager.GetStr("You need at least %s of the SAME material to upgrade.", 2.ToString());
        case 8: return TextManager.GetStr("Enchant this first, shop items can't be broken as they are.");
        case 9: return TextManager.GetStr("That material is already the best of its kind.");
        case 10: return TextManager.GetStr("That crate can't be upgraded any further.");
        case 11: return TextManager.GetStr("You need at least %s of the SAME crate to upgrade.", 2.ToString());
        case 12: return TextManager.GetStr("That crate is above this server's level limit.");
        case 13: return TextManager.GetStr("Head to the Past to upgrade crates past level %s.", 4.ToString());
        case 14: return TextManager.GetStr("Only crates of the same level can be upgraded together.");
        default: return TextManager.GetStr("Breaking failed.");
      }
    }

    //------------------------------------------------------------
    // Sounds
    //------------------------------------------------------------
    private static bool IsBonusItem(int itemID)
    {
      return cnEnchantMode.Instance != null
        && (itemID == cnEnchantMode.Instance.iHelpItemID1 || itemID == cnEnchantMode.Instance.iHelpItemID2);
    }

    private void PlayRewardSound(RewardEntry entry)
    {
      PlayMachineSound("disasembler_steam.ogg");
      // a bonus item gets the consumable jingle on top of the steam
      if (entry != null && entry.bonus)
        SoundUtil.Playsound("CrocPot_success");
    }

    private static void PlayMachineSound(string file)
    {
      try
      {
        // The name is resolved under the Machine sound folder. The sound plays one unit in front
        // of the main camera, or at the origin when there is no camera.
        string name = "FFRSound^Machine^" + file;
        var cam = Camera.main;
        Vector3 point = cam != null
          ? cam.transform.position + cam.transform.forward
          : Vector3.zero;
        SoundUtil.PlayUISoundAtPoint(name, point, "SFXSound", false,
          cnOption.soundOption.GetSFXVolume());
      }
      catch (System.Exception ex)
      {
        Logger.LogError("Dismantle PlayMachineSound ERR: " + ex);
      }
    }

    //------------------------------------------------------------
    // a single-button notice box
    //------------------------------------------------------------
    private static void ShowMessage(string text)
    {
      cnSystemMessageManager.SendSystemMessageBox(
        cnSystemMessageElement.Type.eMsg_FaileOk,
        GlobalManager.GetManager(GlobalManager.MANAGER_TYPE.SYS_MESSAGEBOX),
        "",
        "",
        text);
    }

    //------------------------------------------------------------
    // writes the full item into an inventory slot
    //------------------------------------------------------------
    private static void SetInventorySlot(int slot, sItemBase item)
    {
      // This is a slot-write event. The argument layout (1, 0, slot, item) is what the receiving
      // handler reads.
      CnEvent request = new CnEvent(5, 16, 2);
      request[0] = 1;
      request[1] = 0;
      request[2] = slot;
      request[3] = item;
      CnEvent.SendEvent(request);
    }

    //------------------------------------------------------------
    // the item's own icon, the same AvatarUtil lookup every other reward cell uses
    //------------------------------------------------------------
    public static Texture2D GetItemIcon(sItemBase item)
    {
      try
      {
        IconElement pr = AvatarUtil.GetEquipIconElement(item.iType, item.iID, item.iOpt);
        return AvatarUtil.GetIconTexture(pr, 0);
      }
      catch (Exception ex)
      {
        Logger.LogError("Dismantle GetItemIcon ERR: " + ex);
        return null;
      }
    }

    //------------------------------------------------------------
    // The item's own name from the string table; a crate (chest) puts its comment
    // before the name.
    //------------------------------------------------------------
    public static string GetItemName(sItemBase item)
    {
      try
      {
        StringTableElement element = Helpers.ItemHelper.GetStringElement(item.iType, item.iID);
        // When there is no string entry, an empty name is returned instead of throwing.
        if (element == null)
          return "";
        if (item.iType == (int)InventoryManagerScript.sItemType.eItemType_Chest && !string.IsNullOrEmpty(element.m_strComment))
          return element.m_strComment + " " + element.m_strName;
        return element.m_strName;
      }
      catch (Exception ex)
      {
        Logger.LogError("Dismantle GetItemName ERR: " + ex);
        return "";
      }
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public void OnHandlerStart()
    {
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public void OnHandlerEnable()
    {
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public void OnHandlerDisable()
    {
      if (cnEnchantMode.Instance != null)
        cnEnchantMode.Instance.OnDisassemblerGuiClosed();

      // write any rewards not yet shown into their slots before resetting
      ApplyAllRewardSlots();
      WaitingForServer = false;
      Rewards.Clear();
      pendingRewards.Clear();
      revealTimer = 0f;
      displayTimer = 0f;
      RewardIndex = 0;
      ClearFrozenSlots();
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public void RenderHandler()
    {
    }

    //------------------------------------------------------------
    //------------------------------------------------------------
    public void ClearHandler()
    {
    }
  }
}
