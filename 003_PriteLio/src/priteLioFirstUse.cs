/*
 * Runs a first-use help system with two queues: clickable help icons, and pending speech-bubble
 * messages shown beside a portrait with a voice clip. AddToIconArray reads table data for an ID,
 * appends an icon, and either shows its message now or queues it. UpdateFirstUse drops expired
 * icons from the front, moves to the next queued message when the current one times out, and
 * refreshes help mode from an event reply. OnFirstUseGUI draws the bubble and icons, and clicks go
 * to OnButtonPressed or OnComputressExitPressed. Voice clips load in a coroutine into one owned
 * GameObject, which StopFirstUseSound destroys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class priteLioFirstUse : MonoBehaviour
{
	/// <summary>
	/// A bubble message. While it is queued, fTimeToStay holds a duration; it is turned into an
	/// absolute Time.time deadline only when the message is shown.
	/// </summary>
	public struct sCompInfo
	{
		public int iTableID;

		public float fTimeToStay;

		public string strName;

		public string strDesc;

		public string strSoundFile;
	}

	/// <summary>
	/// One help icon. fTimeToDisappear is an absolute Time.time value, and the help-page links are
	/// sent out when the icon is clicked.
	/// </summary>
	public struct sIconInfo
	{
		public int iTableID;

		public int iLinkHelpPageMain;

		public int iLinkHelpPageSub;

		public float fTimeToDisappear;
	}

	/// <summary>
	/// Refreshed from an event reply on each UpdateFirstUse call; it switches OnFirstUseGUI to the
	/// centred icon panel.
	/// </summary>
	private bool bHelpMode;

	/// <summary>
	/// Oldest icon at the front. Expiry only pops from the front and stops at the first live icon,
	/// so an icon can outlive its time if an older one is still live.
	/// </summary>
	public Queue<priteLioFirstUse.sIconInfo> queHelpIcons = new Queue<priteLioFirstUse.sIconInfo>();

	public Queue<priteLioFirstUse.sCompInfo> queCompuHelp = new Queue<priteLioFirstUse.sCompInfo>();

	public int iCount;

	public Texture texComputress;

	public Texture2D texIcon;

	public Texture2D texIconSelected;

	/// <summary>
	/// True while a bubble is on screen; new messages are queued instead of replacing it.
	/// </summary>
	public bool bComputress;

	public Rect rectBubble = new Rect(0f, 0f, 0f, 0f);

	public GUISkin BubbleSkin;

	public GUIStyle BubbleStyle;

	public GUIStyle ButtonStyle;

	private GUIStyle BubbleClose;

	/// <summary>
	/// The message being shown, or the last one taken from the queue. Its default fTimeToStay of 0
	/// makes the first UpdateFirstUse treat it as expired.
	/// </summary>
	private priteLioFirstUse.sCompInfo sCurInfo;

	private GameObject SoundObject;

	public void ClearFirstUse()
	{
		this.queHelpIcons.Clear();
		this.queCompuHelp.Clear();
	}

	/// <summary>
	/// Adds ten icons, all with table ID 0 and far-future expiry times that are not in ascending
	/// order. Because expiry pops only from the front, the 150000 entry in third place stays until
	/// the two ahead of it expire.
	/// </summary>
	public void Populate()
	{
		priteLioFirstUse.sIconInfo item = default(priteLioFirstUse.sIconInfo);
		item.iTableID = 0;
		item.fTimeToDisappear = Time.time + 500000f;
		this.queHelpIcons.Enqueue(item);
		item = default(priteLioFirstUse.sIconInfo);
		item.iTableID = 0;
		item.fTimeToDisappear = Time.time + 1000000f;
		this.queHelpIcons.Enqueue(item);
		item = default(priteLioFirstUse.sIconInfo);
		item.iTableID = 0;
		item.fTimeToDisappear = Time.time + 150000f;
		this.queHelpIcons.Enqueue(item);
		item = default(priteLioFirstUse.sIconInfo);
		item.iTableID = 0;
		item.fTimeToDisappear = Time.time + 2000000f;
		this.queHelpIcons.Enqueue(item);
		item = default(priteLioFirstUse.sIconInfo);
		item.iTableID = 0;
		item.fTimeToDisappear = Time.time + 200005f;
		this.queHelpIcons.Enqueue(item);
		item = default(priteLioFirstUse.sIconInfo);
		item.iTableID = 0;
		item.fTimeToDisappear = Time.time + 300000f;
		this.queHelpIcons.Enqueue(item);
		item = default(priteLioFirstUse.sIconInfo);
		item.iTableID = 0;
		item.fTimeToDisappear = Time.time + 300000f;
		this.queHelpIcons.Enqueue(item);
		item = default(priteLioFirstUse.sIconInfo);
		item.iTableID = 0;
		item.fTimeToDisappear = Time.time + 350000000f;
		this.queHelpIcons.Enqueue(item);
		item = default(priteLioFirstUse.sIconInfo);
		item.iTableID = 0;
		item.fTimeToDisappear = Time.time + 400000f;
		this.queHelpIcons.Enqueue(item);
		item = default(priteLioFirstUse.sIconInfo);
		item.iTableID = 0;
		item.fTimeToDisappear = Time.time + 4500000f;
		this.queHelpIcons.Enqueue(item);
	}

	private void Start()
	{
		// Icons use texIcon normally and texIconSelected on hover. BubbleSkin must be assigned
		// before Start, because the close style is read from it here.
		this.ButtonStyle = new GUIStyle();
		this.ButtonStyle.normal.background = this.texIcon;
		this.ButtonStyle.active.background = this.texIcon;
		this.ButtonStyle.hover.background = this.texIconSelected;
		this.BubbleClose = this.BubbleSkin.GetStyle("close");
	}

	public void OnFirstUseGUI()
	{
		GUI.depth = 5;
		// Bubble, close button and portrait are placed inside this 500x1000 group, anchored
		// bottom-left, using offsets from Screen.height.
		Rect position = new Rect(25f, -50f, 500f, 1000f);
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.BottomLeft);
		GUIAnchorUtility.AnchorRect(position, GUIAnchor.BottomLeft);
		GUI.BeginGroup(position);
		if (this.bComputress)
		{
			GUI.Box(this.rectBubble, this.sCurInfo.strDesc, this.BubbleStyle);
			if (GUI.Button(new Rect(163f, (float)(Screen.height - 400), 23f, 23f), string.Empty, this.BubbleClose))
			{
				this.OnComputressExitPressed();
			}
			GUI.Label(new Rect(0f, (float)(Screen.height - 434), 244f, 380f), this.texComputress);
		}
		GUI.EndGroup();
		Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.BottomRight);
		if (this.bHelpMode)
		{
			GUI.BeginGroup(new Rect((float)(Screen.width / 2 - 510), (float)(Screen.height / 2 - 319), 1020f, 638f));
			for (int i = 0; i < this.queHelpIcons.Count; i++)
			{
				// Icons are right-aligned so the last one sits at x=898. With 3 icons, they sit at
				// 808, 853 and 898.
				if (GUI.Button(new Rect((float)(943 - 45 * (this.queHelpIcons.Count - i)), 7f, 35f, 35f), string.Empty, this.ButtonStyle))
				{
					this.OnButtonPressed(i);
				}
			}
			GUI.EndGroup();
			return;
		}
		// With more than five icons, the first five fill the bottom row and the rest go in a row
		// 45 pixels higher. With 7 icons, indices 0–4 sit at width-225 … width-45 and indices 5–6
		// at width-90 and width-45.
		if (this.queHelpIcons.Count > 5)
		{
			for (int j = 0; j < 5; j++)
			{
				GUI.depth = 5;
				if (GUI.Button(new Rect((float)(Screen.width - 45 * (5 - j)), (float)(Screen.height - 190), 38f, 38f), string.Empty, this.ButtonStyle))
				{
					this.OnButtonPressed(j);
				}
			}
			for (int k = 5; k < this.queHelpIcons.Count; k++)
			{
				GUI.depth = 5;
				if (GUI.Button(new Rect((float)(Screen.width - 45 * (this.queHelpIcons.Count - k)), (float)(Screen.height - 235), 38f, 38f), string.Empty, this.ButtonStyle))
				{
					this.OnButtonPressed(k);
				}
			}
		}
		else
		{
			for (int l = 0; l < this.queHelpIcons.Count; l++)
			{
				if (GUI.Button(new Rect((float)(Screen.width - 45 * (this.queHelpIcons.Count - l)), (float)(Screen.height - 190), 38f, 38f), string.Empty, this.ButtonStyle))
				{
					this.OnButtonPressed(l);
				}
			}
		}
	}

	public void AddToIconArray(int iTableID)
	{
		// BubbleStyle is built lazily from the skin's box style with word wrap, on the first call
		// where its name is empty.
		if (this.BubbleStyle.name == string.Empty)
		{
			this.BubbleStyle = new GUIStyle(this.BubbleSkin.box);
			this.BubbleStyle.wordWrap = true;
		}
		priteLioFirstUse.sIconInfo item = default(priteLioFirstUse.sIconInfo);
		item.iTableID = iTableID;
		FirstUseTableElement firstUseTableElement = (FirstUseTableElement)TableContainer.GetTableData(31, 0, iTableID);
		item.fTimeToDisappear = Time.time + firstUseTableElement.m_iIconDuration;
		item.iLinkHelpPageMain = firstUseTableElement.m_iHelpMain;
		item.iLinkHelpPageSub = firstUseTableElement.m_iHelpSub;
		priteLioFirstUse.sCompInfo item2 = default(priteLioFirstUse.sCompInfo);
		item2.iTableID = iTableID;
		item2.fTimeToStay = firstUseTableElement.m_iCompDuration;
		StringTableElement stringTableElement = (StringTableElement)TableContainer.GetTableData(31, 1, firstUseTableElement.m_iString);
		item2.strName = stringTableElement.m_strName;
		item2.strDesc = stringTableElement.m_strComment;
		item2.strSoundFile = stringTableElement.m_strComment1;
		// Drops the oldest icon before adding, so a queue of at most 10 stays at 10.
		if (this.queHelpIcons.Count == 10)
		{
			this.queHelpIcons.Dequeue();
		}
		this.queHelpIcons.Enqueue(item);
		if (this.bComputress)
		{
			this.queCompuHelp.Enqueue(item2);
		}
		else
		{
			CnEvent cnEvent = new CnEvent(2, 2);
			CnEvent.SendEvent(cnEvent);
			// When the event reply's first value isn't 5 and the ID is one of the listed ones, the
			// message is deferred to the queue instead of being shown.
			if ((int)cnEvent[0] != 5 && (iTableID == 2 || iTableID == 62 || iTableID == 63 || iTableID == 11 || iTableID == 15))
			{
				this.queCompuHelp.Enqueue(item2);
			}
			else
			{
				this.bComputress = true;
				this.sCurInfo.iTableID = iTableID;
				this.sCurInfo.strDesc = stringTableElement.m_strComment;
				this.sCurInfo.strName = stringTableElement.m_strName;
				// Unlike a queued item, the shown message stores an absolute deadline right away.
				this.sCurInfo.fTimeToStay = Time.time + firstUseTableElement.m_iCompDuration;
				base.StartCoroutine(this.FirstUseSoundLoad("FU Sound/" + item2.strSoundFile + ".wav", item2.iTableID));
				float num;
				float num2;
				this.BubbleStyle.CalcMinMaxWidth(new GUIContent(this.sCurInfo.strDesc), out num, out num2);
				// Bubble width is the text's maximum width clamped to [100, 300]: 420 becomes 300
				// and 60 becomes 100. The height is wrapped to that width less 10, and the
				// bubble's bottom sits 405 pixels above the screen bottom.
				this.rectBubble.width = Mathf.Max(100f, Mathf.Min(300f, num2));
				this.rectBubble.height = this.BubbleSkin.box.CalcHeight(new GUIContent(this.sCurInfo.strDesc), this.rectBubble.width - 10f);
				this.rectBubble.x = 10f;
				this.rectBubble.y = (float)(Screen.height - 405) - this.rectBubble.height;
			}
		}
	}

	public void OnButtonPressed(int iSelected)
	{
		// Rebuilds the queue from a snapshot, keeping order but leaving out the selected index.
		// Every click also hides the bubble, drops all pending messages and stops the voice clip.
		// If the index is out of range, nothing is removed and no event is sent.
		Queue<priteLioFirstUse.sIconInfo> queue = new Queue<priteLioFirstUse.sIconInfo>(this.queHelpIcons.ToArray());
		int count = queue.Count;
		this.queHelpIcons.Clear();
		this.bComputress = false;
		this.queCompuHelp.Clear();
		this.StopFirstUseSound();
		for (int i = 0; i < count; i++)
		{
			priteLioFirstUse.sIconInfo item = queue.Dequeue();
			if (i != iSelected)
			{
				this.queHelpIcons.Enqueue(item);
			}
			else
			{
				Logger.Log("OnButtonPressed");
				CnEvent cnEvent = new CnEvent(2, 20);
				cnEvent[0] = item.iLinkHelpPageMain;
				cnEvent[1] = item.iLinkHelpPageSub;
				CnEvent.SendEvent(cnEvent);
			}
		}
	}

	public void UpdateFirstUse()
	{
		this.iCount = this.queHelpIcons.Count;
		int num = 0;
		// Counts the leading expired icons first, then dequeues them, because a Queue can't be
		// changed while foreach is enumerating it.
		foreach (priteLioFirstUse.sIconInfo current in this.queHelpIcons)
		{
			if (current.fTimeToDisappear > Time.time)
			{
				break;
			}
			num++;
		}
		for (int i = 0; i < num; i++)
		{
			this.queHelpIcons.Dequeue();
		}
		if (this.sCurInfo.fTimeToStay < Time.time)
		{
			if (this.queCompuHelp.Count > 0)
			{
				this.sCurInfo = this.queCompuHelp.Dequeue();
				CnEvent cnEvent = new CnEvent(2, 2);
				CnEvent.SendEvent(cnEvent);
				// A deferred item goes to the back and the bubble hides. sCurInfo then keeps that
				// item's duration in fTimeToStay, which the next call compares against Time.time.
				if ((int)cnEvent[0] != 5 && (this.sCurInfo.iTableID == 2 || this.sCurInfo.iTableID == 62 || this.sCurInfo.iTableID == 63 || this.sCurInfo.iTableID == 11 || this.sCurInfo.iTableID == 15))
				{
					this.bComputress = false;
					this.queCompuHelp.Enqueue(this.sCurInfo);
				}
				else
				{
					this.bComputress = true;
					// Duration becomes a deadline: a duration of 8 shown at Time.time 100 stays
					// until 108.
					this.sCurInfo.fTimeToStay = Time.time + this.sCurInfo.fTimeToStay;
					base.StartCoroutine(this.FirstUseSoundLoad("FU Sound/" + this.sCurInfo.strSoundFile + ".wav", this.sCurInfo.iTableID));
					float num2;
					float num3;
					this.BubbleStyle.CalcMinMaxWidth(new GUIContent(this.sCurInfo.strDesc), out num2, out num3);
					this.rectBubble.width = Mathf.Max(100f, Mathf.Min(300f, num3));
					this.rectBubble.height = this.BubbleSkin.box.CalcHeight(new GUIContent(this.sCurInfo.strDesc), this.rectBubble.width - 10f);
					this.rectBubble.x = 10f;
					this.rectBubble.y = (float)(Screen.height - 405) - this.rectBubble.height;
				}
			}
			else
			{
				this.bComputress = false;
			}
		}
		CnEvent cnEvent2 = new CnEvent(2, 23);
		CnEvent.SendEvent(cnEvent2);
		// Help mode comes from the event reply's first slot on every call.
		this.bHelpMode = (bool)cnEvent2[0];
	}

	public void OnGameGuidePressed()
	{
		int num = 0;
		if (this.bComputress)
		{
			// Opens the help page of the first icon whose table ID matches the shown message. If
			// no icon matches, nothing happens.
			foreach (priteLioFirstUse.sIconInfo current in this.queHelpIcons)
			{
				if (current.iTableID == this.sCurInfo.iTableID)
				{
					this.OnButtonPressed(num);
					break;
				}
				num++;
			}
		}
		else
		{
			CnEvent cnEvent = new CnEvent(2, 19);
			cnEvent[0] = 1;
			cnEvent[1] = 0;
			CnEvent.SendEvent(cnEvent);
		}
	}

	/// <summary>
	/// Returns true if a bubble was visible or a following message is now shown. A deferred message
	/// is sent back to the queue, and the sound is stopped only when no message is pending.
	/// </summary>
	public bool OnComputressExitPressed()
	{
		bool result = false;
		if (this.bComputress)
		{
			result = true;
		}
		this.bComputress = false;
		if (this.queCompuHelp.Count > 0)
		{
			this.sCurInfo = this.queCompuHelp.Dequeue();
			CnEvent cnEvent = new CnEvent(2, 2);
			CnEvent.SendEvent(cnEvent);
			if ((int)cnEvent[0] != 5 && (this.sCurInfo.iTableID == 2 || this.sCurInfo.iTableID == 62 || this.sCurInfo.iTableID == 63 || this.sCurInfo.iTableID == 11 || this.sCurInfo.iTableID == 15))
			{
				this.queCompuHelp.Enqueue(this.sCurInfo);
			}
			else
			{
				this.bComputress = true;
				this.sCurInfo.fTimeToStay = Time.time + this.sCurInfo.fTimeToStay;
				base.StartCoroutine(this.FirstUseSoundLoad("FU Sound/" + this.sCurInfo.strSoundFile + ".wav", this.sCurInfo.iTableID));
				float num;
				float num2;
				this.BubbleStyle.CalcMinMaxWidth(new GUIContent(this.sCurInfo.strDesc), out num, out num2);
				this.rectBubble.width = Mathf.Max(100f, Mathf.Min(300f, num2));
				this.rectBubble.height = this.BubbleSkin.box.CalcHeight(new GUIContent(this.sCurInfo.strDesc), this.rectBubble.width - 10f);
				this.rectBubble.x = 10f;
				this.rectBubble.y = (float)(Screen.height - 405) - this.rectBubble.height;
				result = true;
			}
		}
		else
		{
			this.StopFirstUseSound();
		}
		return result;
	}

	private IEnumerator FirstUseSoundLoad(string name, int sndId = 0)
	{
		// Yields once per frame until the asset loader can serve assets.
		while (!AssetLoader.IsReadyFor(AssetLoader.Mode.Asset))
		{
			yield return 0;
		}
		AssetLoader.ResultHolder result = new AssetLoader.ResultHolder();
		// For IDs above 73, the segment after the first '/' is moved under another prefix: with
		// clip name abc, "FU Sound/abc.wav" becomes "FFRSound^ComputressFirstUse^abc.wav".
		if (sndId > 73)
		{
			string[] array = name.Split(new char[]
			{
				'/'
			});
			name = "FFRSound^ComputressFirstUse^" + array[1];
		}
		yield return AssetLoader.RequestLoad(name, typeof(AudioClip), result);
		// If the load yields nothing, the previous clip keeps playing untouched.
		if (!(result.result == null))
		{
			Logger.Log("Firstuse sound loaded : " + name);
			if (this.SoundObject)
			{
				// Only one voice clip plays at a time; a newly loaded clip replaces the previous
				// object.
				UnityEngine.Object.Destroy(this.SoundObject);
			}
			this.SoundObject = null;
			this.SoundObject = new GameObject("FirstUseSoundObject");
			this.SoundObject.AddComponent(typeof(AudioSource));
			this.SoundObject.audio.playOnAwake = false;
			this.SoundObject.audio.loop = false;
			this.SoundObject.AddComponent(typeof(SoundShotManager));
			this.SoundObject.audio.volume = cnOption.soundOption.GetMasterVolume();
			// A rolloff of 0 keeps the clip at full volume regardless of distance. Volume is the
			// master volume at load time.
			this.SoundObject.audio.rolloffFactor = 0f;
			this.SoundObject.audio.clip = (AudioClip)result.result;
			this.SoundObject.audio.Play();
			SoundShotManager soundShotManager = this.SoundObject.GetComponent(typeof(SoundShotManager)) as SoundShotManager;
			if (soundShotManager)
			{
				soundShotManager.bUISound = true;
				soundShotManager.bPlay = true;
			}
			SoundUtil.IncSndCount(this.SoundObject);
		}
	}

	public void StopFirstUseSound()
	{
		// Unity's overloaded bool test makes a destroyed object read as false, so repeated calls
		// don't destroy it twice.
		if (this.SoundObject)
		{
			UnityEngine.Object.Destroy(this.SoundObject);
		}
	}
}
