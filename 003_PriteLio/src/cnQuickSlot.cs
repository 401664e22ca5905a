/*
 * Draws an eight-slot quick bar and triggers slot use from both keyboard and mouse. Update reads
 * keys each frame. For a slot whose InventoryManagerScript.QuickItem entry is positive, it sends a
 * CnEvent carrying the slot index and records the press time with PunchSlot. OnOwnGUI runs
 * DoQuick, which draws each slot's icon, cooldown, count and key label. Both paths share
 * punchStart, so a key press makes that slot shrink and recover on the following drawn frames.
 */
using System;
using UnityEngine;

public class cnQuickSlot : MonoBehaviour
{
	private InventoryManagerScript mInventoryManagerScript;
	public GameObject mInventoryManager;

	public Rect QuickPanelRect;

	public Rect EquippedContentRect;

	public Rect RectQuickSlotBG;

	public Texture QuickSlotBG;

	private GUIStyle countStyle;

	private GUIStyle keyStyle;

	private const float PunchDuration = 0.18f;

	/// <summary>
	/// Largest fractional shrink: at the animation's midpoint a slot is drawn at 1 - 0.22 = 78%
	/// size.
	/// </summary>
	private const float PunchDepth = 0.22f;

	/// <summary>
	/// Time.time of the last key press per slot, indexed 0 to 7 like QuickItem. Start fills it with
	/// -999 so no slot animates before its first press.
	/// </summary>
	private float[] punchStart = new float[8];

	/// <summary>
	/// Gap in pixels between slots. DoQuick sets it to 1 before any PunchRect call, and PunchRect
	/// reads it to find a slot's centre.
	/// </summary>
	public int df;

	public int bsize;

	/// <summary>
	/// Caption per slot index, matching Update's keys: slots 0 to 5 are Alpha5 to Alpha0, and slots
	/// 6 and 7 are minus and equals.
	/// </summary>
	private static readonly string[] keyLabels = new string[]
	{
		"5",
		"6",
		"7",
		"8",
		"9",
		"0",
		"-",
		"="
	};

	public void OnOwnGUI(bool bEnClick)
	{
		this.DoQuick(bEnClick);
	}

	private void Start()
	{
		this.QuickPanelRect = new Rect(6f, 114f, 300f, 100f);
		this.EquippedContentRect = new Rect(0f, 0f, 300f, 39f);
		this.RectQuickSlotBG = new Rect(0f, 110f, 290f, 39f);
		this.mInventoryManager = GlobalManager.GetManager(11);
		this.mInventoryManagerScript = (InventoryManagerScript)this.mInventoryManager.GetComponent(typeof(InventoryManagerScript));
		for (int i = 0; i < 8; i++)
		{
			this.punchStart[i] = -999f;
		}
	}

	private void PunchSlot(int slot)
	{
		this.punchStart[slot] = Time.time;
	}

	/// <summary>
	/// Returns a size factor that dips along half a sine wave. With 0.09 s elapsed, 0.09/0.18 = 0.5
	/// and sin(π/2) = 1, giving 0.78. Outside 0 to 0.18 s it returns 1.
	/// </summary>
	private float PunchScale(int slot)
	{
		float num = Time.time - this.punchStart[slot];
		if (num < 0f || num >= 0.18f)
		{
			return 1f;
		}
		return 1f - 0.22f * Mathf.Sin(num / 0.18f * 3.1415927f);
	}

	/// <summary>
	/// Scales a rect about the centre of the slot's square, so a slot's icon, cooldown and labels
	/// shrink together. For slot 2 with bsize 34 and df 1, the centre is (87, 17). At scale 0.78,
	/// the icon rect (70, 0, 34, 34) becomes about (73.7, 3.7, 26.5, 26.5).
	/// </summary>
	private Rect PunchRect(Rect r, int slot)
	{
		float num = this.PunchScale(slot);
		if (num >= 0.9999f)
		{
			return r;
		}
		float num2 = (float)slot * (float)(this.bsize + this.df) + (float)this.bsize * 0.5f;
		float num3 = (float)this.bsize * 0.5f;
		return new Rect(num2 + (r.x - num2) * num, num3 + (r.y - num3) * num, r.width * num, r.height * num);
	}

	private void Update()
	{
		// No slot fires while a chat or other input field is active, so typed digits are not taken
		// as hotkeys.
		if (PriteLioChat.IsInputEnabled() || Cached.AnyInputActive)
		{
			return;
		}
		if (localized.MacroChat == eMacroChat.attack && Input.GetKey(localized.MacroChatKey))
		{
			return;
		}
		// Minus and equals are read from the typed character stream. A match returns at once, even
		// when the slot is empty, so no other key is checked that frame.
		string inputString = Input.inputString;
		if (inputString.IndexOf('=') >= 0)
		{
			if (InventoryManagerScript.QuickItem[7] > 0)
			{
				CnEvent.SendEvent(new CnEvent(11, 16)
				{
					[0] = 7
				});
				this.PunchSlot(7);
			}
			return;
		}
		if (inputString.IndexOf('-') >= 0)
		{
			if (InventoryManagerScript.QuickItem[6] > 0)
			{
				CnEvent.SendEvent(new CnEvent(11, 16)
				{
					[0] = 6
				});
				this.PunchSlot(6);
			}
			return;
		}
		// The else-if chain fires at most one slot per frame. The keypad minus and equals branches
		// reach slots 6 and 7 too.
		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			if (InventoryManagerScript.QuickItem[0] > 0)
			{
				CnEvent.SendEvent(new CnEvent(11, 16)
				{
					[0] = 0
				});
				this.PunchSlot(0);
				Debug.Log("UseQuick 1");
			}
		}
		else if (Input.GetKeyDown(KeyCode.Alpha6))
		{
			if (InventoryManagerScript.QuickItem[1] > 0)
			{
				CnEvent.SendEvent(new CnEvent(11, 16)
				{
					[0] = 1
				});
				this.PunchSlot(1);
				Debug.Log("UseQuick 2");
			}
		}
		else if (Input.GetKeyDown(KeyCode.Alpha7))
		{
			if (InventoryManagerScript.QuickItem[2] > 0)
			{
				CnEvent.SendEvent(new CnEvent(11, 16)
				{
					[0] = 2
				});
				this.PunchSlot(2);
				Debug.Log("UseQuick 3");
			}
		}
		else if (Input.GetKeyDown(KeyCode.Alpha8))
		{
			if (InventoryManagerScript.QuickItem[3] > 0)
			{
				CnEvent.SendEvent(new CnEvent(11, 16)
				{
					[0] = 3
				});
				this.PunchSlot(3);
				Debug.Log("UseQuick 4");
			}
		}
		else if (Input.GetKeyDown(KeyCode.Alpha9))
		{
			if (InventoryManagerScript.QuickItem[4] > 0)
			{
				CnEvent.SendEvent(new CnEvent(11, 16)
				{
					[0] = 4
				});
				this.PunchSlot(4);
				Debug.Log("UseQuick 5");
			}
		}
		else if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			if (InventoryManagerScript.QuickItem[5] > 0)
			{
				CnEvent.SendEvent(new CnEvent(11, 16)
				{
					[0] = 5
				});
				this.PunchSlot(5);
			}
		}
		else if (Input.GetKeyDown(KeyCode.KeypadMinus))
		{
			if (InventoryManagerScript.QuickItem[6] > 0)
			{
				CnEvent.SendEvent(new CnEvent(11, 16)
				{
					[0] = 6
				});
				this.PunchSlot(6);
			}
		}
		else if (Input.GetKeyDown(KeyCode.KeypadEquals))
		{
			if (InventoryManagerScript.QuickItem[7] > 0)
			{
				CnEvent.SendEvent(new CnEvent(11, 16)
				{
					[0] = 7
				});
				this.PunchSlot(7);
			}
		}
	}

	/// <summary>
	/// The background is drawn outside both groups. Slot i starts at x = i*(bsize+df), so slot 3
	/// starts at 105.
	/// </summary>
	private void DoQuick(bool bEnClick)
	{
		GUI.DrawTexture(this.RectQuickSlotBG, this.QuickSlotBG);
		GUI.BeginGroup(this.QuickPanelRect);
		GUI.BeginGroup(this.EquippedContentRect);
		this.df = 1;
		this.bsize = 34;
		for (int i = 0; i < 8L; i++)
		{
			Rect position = this.PunchRect(new Rect((float)(i * (this.bsize + this.df)), 0f, (float)this.bsize, (float)this.bsize), i);
			Rect position2;
			if (InventoryManagerScript.QuickItem[i] > 0)
			{
				Texture texture = InventoryManagerScript.QuickInfo[i].t;
				// Type 9 entries with no icon borrow the texture held by cnDisplayMapName, when an
				// instance exists.
				if (texture == null && InventoryManagerScript.QuickInfo[i].type == 9)
				{
					cnDisplayMapName cnDisplayMapName = cnDisplayMapName.Instance();
					if (cnDisplayMapName != null)
					{
						texture = cnDisplayMapName.CrateTexture;
					}
				}
				if (texture != null)
				{
					GUIStyle style = this.mInventoryManagerScript.FFSlot;
					// Saves GUI.enabled so the greyed state for an empty entry does not carry over
					// into later slots or the caller.
					bool enabled = GUI.enabled;
					if (InventoryManagerScript.QuickInfo[i].bEmpty)
					{
						GUI.enabled = false;
					}
					// The button is drawn even when clicks are not allowed, but it sends the use
					// event only when bEnClick is true. A click does not start the punch
					// animation.
					if (GUI.Button(position, new GUIContent(texture), style) && bEnClick)
					{
						CnEvent.SendEvent(new CnEvent(11, 16)
						{
							[0] = i
						});
					}
					GUI.enabled = enabled;
					MonsterCardManager.DrawMobOverlay(position, InventoryManagerScript.QuickInfo[i].type, InventoryManagerScript.QuickItem[i]);
					// Type 9 entries get no cooldown overlay. The overlay rect is inset 1 pixel on
					// each side.
					if (InventoryManagerScript.QuickInfo[i].type != 9)
					{
						GameCondition.QuickItemCool(this.PunchRect(new Rect((float)(i * (this.bsize + this.df) + 1), 1f, (float)(this.bsize - 2), (float)(this.bsize - 2)), i), InventoryManagerScript.QuickItem[i]);
					}
					int count = InventoryManagerScript.QuickInfo[i].count;
					if (count > 0)
					{
						// The style is copied from the skin once and cached, so the skin's own
						// enchantlevel style stays unchanged.
						if (this.countStyle == null)
						{
							this.countStyle = new GUIStyle(this.mInventoryManagerScript.FFGuiSkin.GetStyle("enchantlevel"));
							this.countStyle.alignment = TextAnchor.LowerRight;
							this.countStyle.normal.background = null;
							this.countStyle.normal.textColor = Color.white;
						}
						Rect position3 = this.PunchRect(new Rect((float)(i * (this.bsize + this.df)), (float)(this.bsize - 14), (float)(this.bsize - 2), 13f), i);
						Color color = GUI.color;
						// The count is drawn black one pixel down and right, then white on top,
						// giving a shadow; GUI.color is restored afterwards.
						GUI.color = Color.black;
						GUI.Label(new Rect(position3.x + 1f, position3.y + 1f, position3.width, position3.height), count.ToString(), this.countStyle);
						GUI.color = Color.white;
						GUI.Label(position3, count.ToString(), this.countStyle);
						GUI.color = color;
					}
				}
				else
				{
					GUI.Button(position, new GUIContent(""), this.mInventoryManagerScript.FFSlotEmpty);
				}
			}
			else
			{
				GUI.Button(position, new GUIContent(""), this.mInventoryManagerScript.FFSlotEmpty);
			}
			if (this.keyStyle == null)
			{
				this.keyStyle = new GUIStyle(this.mInventoryManagerScript.FFGuiSkin.GetStyle("enchantlevel"));
				this.keyStyle.alignment = TextAnchor.UpperLeft;
				this.keyStyle.normal.background = null;
				this.keyStyle.normal.textColor = new Color(0.1804f, 0.8118f, 0.7333f);
			}
			// The key caption is drawn for every slot, filled or not, with the same shadow
			// technique as the count.
			position2 = this.PunchRect(new Rect((float)(i * (this.bsize + this.df) + 2), 0f, (float)(this.bsize - 2), 13f), i);
			Color color2 = GUI.color;
			GUI.color = Color.black;
			GUI.Label(new Rect(position2.x + 1f, position2.y + 1f, position2.width, position2.height), cnQuickSlot.keyLabels[i], this.keyStyle);
			GUI.color = new Color(0.1804f, 0.8118f, 0.7333f);
			GUI.Label(position2, cnQuickSlot.keyLabels[i], this.keyStyle);
			GUI.color = color2;
		}
		GUI.EndGroup();
		GUI.EndGroup();
	}
}
