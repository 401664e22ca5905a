using System.Collections;
using UnityEngine;

/// <summary>
/// Part of the main game mode (mode 5): shows the name of the area the player walks into and, under
/// it, short notices: rewards (items, taros, fusion matter), quest items, pick-ups and messages
/// from other code. Each line stays up for a few seconds.
/// </summary>
public class cnDisplayMapName : MonoBehaviour
{
	private static cnDisplayMapName instance;

	/// <summary>The crate icon, used where an item's own icon cannot be found.</summary>
	public Texture CrateTexture;

	public GUIStyle MapNameStyle;

	public GUIStyle NoticeStyle;

	public float fMapNameTime = 4f;

	public float fNoticeTime = 3f;

	private string strDongName = "";

	private string strZoneName = "";

	private float fMapNameUntil;

	private Transform myuser;

	private class Notice
	{
		public string text;
		public Texture icon;
		public float until;
	}

	private ArrayList notices = new ArrayList();

	public static cnDisplayMapName Instance()
	{
		return instance;
	}

	private void Awake()
	{
		instance = this;
	}

	public void SetAvatar(Transform user)
	{
		myuser = user;
	}

	/// <summary>[0] the area's name, [1] its zone's name (WorldDataContainer on entering an area).</summary>
	public void ReceiveNewMapName(CnEvent myevent)
	{
		strDongName = (string)myevent[0];
		strZoneName = (string)myevent[1];
		fMapNameUntil = Time.time + fMapNameTime;
	}

	public void NoticeMsg(string msg)
	{
		AddNotice(msg, null);
	}

	private void AddNotice(string text, Texture icon)
	{
		Notice notice = new Notice();
		notice.text = text;
		notice.icon = icon;
		notice.until = Time.time + fNoticeTime;
		notices.Add(notice);
	}

	private static Texture ItemIcon(sItemBase item)
	{
		return AvatarUtil.GetIconTexture(AvatarUtil.GetEquipIconElement(item.iType, item.iID, 0), 0);
	}

	public void RewardItem(sItemReward reward)
	{
		Texture icon = ItemIcon(reward.sItem);
		AddNotice("Item received", icon != null ? icon : CrateTexture);
	}

	public void RewardFull()
	{
		AddNotice("Inventory full", null);
	}

	/// <summary>
	/// The reward packet carries the new totals; the player's status still holds the old ones, so
	/// the difference is the gain.
	/// </summary>
	public void RewardFM(sP_FE2CL_REP_REWARD_ITEM reward)
	{
		cnOwnAvatarStatus status = myuser ? myuser.GetComponent(typeof(cnOwnAvatarStatus)) as cnOwnAvatarStatus : null;
		int iTaros = status != null ? reward.m_iCandy - status.iTaros : reward.m_iCandy;
		int iFM = status != null ? reward.m_iFusionMatter - status.iFusionMatter : reward.m_iFusionMatter;
		if (iTaros > 0)
			AddNotice("+" + iTaros + " Taros", null);
		if (iFM > 0)
			AddNotice("+" + iFM + " Fusion Matter", null);
	}

	/// <summary>A quest item: how many the player holds of how many the task needs.</summary>
	public void QuestItem(int groundNum, int itemNum, int targetNum)
	{
		AddNotice("Quest item " + itemNum + " / " + targetNum, CrateTexture);
	}

	public void ShinyIcon(sP_FE2CL_REP_SHINY_PICKUP_SUCC pickup)
	{
		AddNotice("Picked up", CrateTexture);
	}

	private void OnGUI()
	{
		if (Time.time < fMapNameUntil && !string.IsNullOrEmpty(strDongName))
		{
			GUI.Label(new Rect(0f, Screen.height * 0.15f, Screen.width, 40f), strDongName, MapNameStyle ?? GUI.skin.label);
			GUI.Label(new Rect(0f, Screen.height * 0.15f + 40f, Screen.width, 24f), strZoneName, NoticeStyle ?? GUI.skin.label);
		}
		float y = Screen.height * 0.3f;
		for (int i = notices.Count - 1; i >= 0; i--)
		{
			if (Time.time >= ((Notice)notices[i]).until)
				notices.RemoveAt(i);
		}
		foreach (Notice notice in notices)
		{
			if (notice.icon != null)
				GUI.DrawTexture(new Rect(Screen.width * 0.5f - 150f, y, 24f, 24f), notice.icon);
			GUI.Label(new Rect(Screen.width * 0.5f - 120f, y, 300f, 24f), notice.text, NoticeStyle ?? GUI.skin.label);
			y += 28f;
		}
	}
}
