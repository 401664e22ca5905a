using UnityEngine;

/// <summary>
/// The FM "Booster" consumables plus their HUD: three boosters - quest
/// (0), monster (1) or racing (2) - each with a server-seeded time left,
/// shown as an icon cluster with a tooltip carrying the bonus and the
/// expiry in local time.
/// </summary>
public static class FMBoostManager
{
	public const int FMB_QUEST = 0;
	public const int FMB_MOB = 1;
	public const int FMB_RACE = 2;
	public const int FMB_COUNT = 3;

	// Inventory Item_Use_Type 13-15 - the three boosters. Type 16 is the
	// combo item.
	public const int ITEM_USE_TYPE_QUEST = 13;
	public const int ITEM_USE_TYPE_MOB = 14;
	public const int ITEM_USE_TYPE_RACE = 15;
	public const int ITEM_USE_TYPE_SUPER = 16;

	const string TEX_DIR = "FFRGui/FMBoost/";
	const string TEX_TRI_LEFT = TEX_DIR + "FMBoosts_hud_left_tri.png";
	const string TEX_TRI_RIGHT = TEX_DIR + "FMBoosts_hud_right_tri.png";
	const string TEX_TIP_ACTIVE = TEX_DIR + "FMBoosts_hud_active_mouseover.png";
	const string TEX_TIP_INACTIVE = TEX_DIR + "FMBoosts_hud_inactive_mouseover.png";

	static readonly string[] STEM = { "quest", "combat", "race" };
	static readonly string[] STATE = { "full", "1day", "1hour", "empty" };
	static readonly string[] TITLE = { "Mission FM", "Monster FM", "Racing" };

	// Seed: seconds remaining per booster (0 = off), the pushed bonus
	// strengths (kept at the defaults until a positive value arrives), and
	// when the seed landed - the HUD counts down locally between pushes
	// instead of polling.
	static readonly float[] seededSeconds = new float[FMB_COUNT];
	/// <summary>
	/// -1 until the first seed; haveState, not this value, gates the countdown.
	/// </summary>
	static float seededAt = -1f;
	/// <summary>
	/// Permille values: 1250 means x1.25, shown by Pct as +25%.
	/// </summary>
	static int questFMPermille = 1250;
	static int mobFMPermille = 1250;
	static int mobTarosPermille = 1250;
	static int raceFMPermille = 1250;
	static int raceCoinPermille = 1250;

	static bool haveState;
	static Texture2D triLeftTex;
	static Texture2D triRightTex;
	static Texture2D tipActiveTex;
	static Texture2D tipInactiveTex;
	static bool texLoaded;

	// Icons per booster: full / one day left / one hour left / expired.
	// The cluster is laid out in a 174px nanocom card whose Academy centre
	// and radius map it onto the screen.
	const float NANOCOM_W = 174f;
	const float ACADEMY_ORIGIN_X = 12f;
	const float ACADEMY_ORIGIN_Y = 3f;
	/// <summary>
	/// Card-space centre of the cluster artwork; Academy maps it to the card centre on screen.
	/// </summary>
	const float ACADEMY_CENTRE_X = 87f + 13.5f;
	const float ACADEMY_CENTRE_Y = 87f + 0.5f;
	const float ACADEMY_RADIUS = 93.5f;
	/// <summary>Testing calibration: screen pixels, added after centre+scale.</summary>
	const float CLUSTER_DX = 6f;
	/// <summary>
	/// Indexed [booster, state]; the state index must follow the STATE order, which IconFor's tiers
	/// assume.
	/// </summary>
	static readonly Texture2D[,] iconTex = new Texture2D[FMB_COUNT, STATE.Length];

	static Texture2D Solid(Color c)
	{
		var t = new Texture2D(1, 1);
		t.SetPixel(0, 0, c);
		t.Apply();
		return t;
	}

	static Texture2D Load(string path, Color fallback)
	{
		var tex = AssetLoadHandler.LoadCustomIfExists(path, typeof(Texture2D)) as Texture2D;
		if (tex == null)
		{
			Logger.LogError("FMBoost: missing texture " + path + " (using placeholder)");
			tex = Solid(fallback);
		}
		return tex;
	}

	static void EnsureTextures()
	{
		if (texLoaded)
			return;
		// Set first so missing files log only once instead of every frame.
		texLoaded = true;
		triLeftTex = Load(TEX_TRI_LEFT, new Color(0.35f, 0.85f, 1f, 0.8f));
		triRightTex = Load(TEX_TRI_RIGHT, new Color(0.35f, 0.85f, 1f, 0.8f));
		tipActiveTex = Load(TEX_TIP_ACTIVE, new Color(0f, 0.05f, 0.11f, 0.92f));
		tipInactiveTex = Load(TEX_TIP_INACTIVE, new Color(0f, 0.05f, 0.11f, 0.92f));
		// Tints stand in until the icon art arrives - the slots already
		// load the file names the art will carry.
		Color[] fallback = {
			new Color(0.45f, 0.85f, 1f), new Color(1f, 0.6f, 0.25f), new Color(0.6f, 1f, 0.45f)
		};
		for (int o = 0; o < FMB_COUNT; o++)
			for (int i = 0; i < STATE.Length; i++)
				iconTex[o, i] = Load(TEX_DIR + "FMBoosts_hud_" + STEM[o] + "_" + STATE[i] + ".png",
					i == 3 ? new Color(0.35f, 0.35f, 0.35f) : fallback[o]);
	}

	const int TIER_FULL_SECONDS = 3 * 60 * 60; // 10800
	const int TIER_MID_SECONDS = 60 * 60;      // 3600

	/// <summary>Tooltip layout from FMBoosts_hud_active_mouseover.png (274x237).</summary>
	const float TIP_ACTIVE_W = 274f;
	const float TIP_ACTIVE_H = 237f;
	const float TIP_INACTIVE_W = 249f;
	const float TIP_INACTIVE_H = 97f;
	const float STAT_LABEL_SHIFT = 24f;

	/// <summary>
	/// Full icon above three hours left, then the 1-day icon above one
	/// hour, then the 1-hour icon, then empty once expired.
	/// </summary>
	static Texture2D IconFor(int type)
	{
		int sec = SecondsLeft(type);
		int tier;
		// Example: 10801s is full, 10800s is 1-day, 3600s is 1-hour, 0 is empty.
		if (sec > TIER_FULL_SECONDS)
			tier = 0;
		else if (sec > TIER_MID_SECONDS)
			tier = 1;
		else if (sec > 0)
			tier = 2;
		else
			tier = 3;
		return iconTex[type, tier];
	}

	/// <summary>
	/// Item use types 13-16: the three boosters and the combo item.
	/// </summary>
	public static bool IsBoosterItemType(int itemUseType)
	{
		return itemUseType >= ITEM_USE_TYPE_QUEST && itemUseType <= ITEM_USE_TYPE_SUPER;
	}

	public static void SeedFromInfo(sP_FE2CL_REP_FM_BOOST_INFO info)
	{
		seededSeconds[FMB_QUEST] = info.iQuestTimeLeft;
		seededSeconds[FMB_MOB] = info.iMobTimeLeft;
		seededSeconds[FMB_RACE] = info.iRaceTimeLeft;
		// Zero or negative pushed values keep the last known strength rather than showing a bonus
		// under 100%.
		if (info.iQuestFMPermille > 0) questFMPermille = info.iQuestFMPermille;
		if (info.iMobFMPermille > 0) mobFMPermille = info.iMobFMPermille;
		if (info.iMobTarosPermille > 0) mobTarosPermille = info.iMobTarosPermille;
		if (info.iRaceFMPermille > 0) raceFMPermille = info.iRaceFMPermille;
		if (info.iRaceCoinPermille > 0) raceCoinPermille = info.iRaceCoinPermille;
		seededAt = Time.realtimeSinceStartup;
		haveState = true;
	}

	public static int SecondsLeft(int type)
	{
		if (!haveState || type < 0 || type >= FMB_COUNT)
			return 0;
		// Counts down locally from the last seed using realtime, which keeps running while the
		// game is paused.
		float left = seededSeconds[type] - (Time.realtimeSinceStartup - seededAt);
		return left > 0f ? (int)left : 0;
	}

	public static bool IsActive(int type)
	{
		return SecondsLeft(type) > 0;
	}

	/// <summary>
	/// All three active: the tooltips carry the upgraded title.
	/// </summary>
	public static bool AreAllActive()
	{
		return IsActive(FMB_QUEST) && IsActive(FMB_MOB) && IsActive(FMB_RACE);
	}

	/// <summary>
	/// permille-to-percent bonus string: 1330 shows as +33%.
	/// </summary>
	static string Pct(int permille)
	{
		// Integer division truncates toward zero: 1255 shows as +25%, and 995 shows as +0%.
		int pct = (permille - 1000) / 10;
		return (pct >= 0 ? "+" : "") + pct + "%";
	}

	public static void RenderHud()
	{
		EnsureTextures();

		Color oldColor = GUI.color;
		GUI.color = Color.white;

		// Decorative triangles beside the cluster.
		GUI.DrawTexture(Academy(156f, 123f, 18f, 26f), triRightTex);
		GUI.DrawTexture(Academy(87f, 177f, 19f, 15f), triLeftTex);

		int hovered = -1;
		Rect hoveredRect = new Rect();
		// The last hovered slot drawn wins; the order matters only if slot rects overlap.
		DrawSlot(FMB_RACE, Academy(149f, 149f, 22f, 22f), ref hovered, ref hoveredRect);
		DrawSlot(FMB_MOB, Academy(130f, 163f, 22f, 22f), ref hovered, ref hoveredRect);
		DrawSlot(FMB_QUEST, Academy(108f, 173f, 22f, 22f), ref hovered, ref hoveredRect);

		// Tooltip is drawn after every slot so it sits on top of the icons.
		if (hovered >= 0)
			DrawTooltip(hovered, hoveredRect);

		GUI.color = oldColor;
	}

	/// <summary>
	/// One slot of the cluster: Race FM upper-right, Monster FM in the
	/// middle, Mission FM lower-left. Records the slot under the mouse.
	/// </summary>
	static void DrawSlot(int type, Rect slot, ref int hovered, ref Rect hoveredRect)
	{
		GUI.DrawTexture(slot, IconFor(type));
		if (slot.Contains(Event.current.mousePosition))
		{
			hovered = type;
			hoveredRect = slot;
		}
	}

	/// <summary>
	/// 174px-card space to screen: the card anchored to the top-right
	/// corner, the Academy centre mapped to the card centre, and offsets
	/// scaled by NANOCOM_W / (2 x ACADEMY_RADIUS). Authored as top-left +
	/// size, drawn around the same centre.
	/// </summary>
	static Rect Academy(float x, float y, float w, float h)
	{
		// 174 / 187 = 0.93048126; this must be updated if NANOCOM_W or ACADEMY_RADIUS changes.
		const float SCALE = 0.93048126f; // NANOCOM_W / (2 * ACADEMY_RADIUS)
		// The card's centre sits half a card in from the right edge and half a card down from the
		// top.
		float left = Screen.width - NANOCOM_W * 0.5f + (ACADEMY_ORIGIN_X + x + w * 0.5f - ACADEMY_CENTRE_X) * SCALE + CLUSTER_DX;
		float top = NANOCOM_W * 0.5f + (ACADEMY_ORIGIN_Y + y + h * 0.5f - ACADEMY_CENTRE_Y) * SCALE;
		float width = w * SCALE;
		float height = h * SCALE;
		return new Rect(left - width * 0.5f, top - height * 0.5f, width, height);
	}

	static void DrawTooltip(int type, Rect anchor)
	{
		int sec = SecondsLeft(type);
		if (sec <= 0)
		{
			// Expired boost: a slim "item rental finished" card.
			GUI.DrawTexture(Clamp(new Rect(anchor.x - TIP_INACTIVE_W, anchor.y - 48.5f + 14f, TIP_INACTIVE_W, TIP_INACTIVE_H)), tipInactiveTex);
			return;
		}

		Rect r = Clamp(new Rect(anchor.x - TIP_ACTIVE_W, anchor.y - 118.5f + 84f, TIP_ACTIVE_W, TIP_ACTIVE_H));
		GUI.DrawTexture(r, tipActiveTex);

		GUIStyle white = Style("fmboost_white", 10, Color.white);
		GUIStyle blue = Style("fmboost_blue", 8, new Color(0.78f, 1f, 1f));
		GUIStyle small = Style("fmboost_small", 8, Color.white);
		GUIStyle yellow = Style("fmboost_yellow", 8, new Color(1f, 0.92f, 0.45f));

		// The width shrinks by STAT_LABEL_SHIFT because DrawStatRow draws labels that far left of
		// c.x.
		Rect c = new Rect(r.x + 18f, r.y + 20f, r.width - STAT_LABEL_SHIFT, 18f);
		GUI.Label(c, TITLE[type], white);
		c.y += 15f;
		GUI.Label(c, AreAllActive() ? "Booster DX" : "Booster", white);

		c.y += 40f;
		GUI.Label(c, "INFO", white);
		c.x += 45f;
		c.y += 18f;
		DrawStatRow(ref c, blue, small, "Type", "Booster");
		if (type == FMB_QUEST)
			DrawStatRow(ref c, blue, small, "Mission FM", Pct(questFMPermille));
		if (type == FMB_MOB)
		{
			DrawStatRow(ref c, blue, small, "Monster FM", Pct(mobFMPermille));
			DrawStatRow(ref c, blue, small, "Taros", Pct(mobTarosPermille));
		}
		if (type == FMB_RACE)
		{
			DrawStatRow(ref c, blue, small, "Race FM", Pct(raceFMPermille));
			DrawStatRow(ref c, blue, small, "Race Coin", Pct(raceCoinPermille));
		}
		c.x -= 45f;
		c.width = r.width - 48f;
		GUI.Label(c, "RENTAL PERIOD", white);
		c.y += 30f;
		c.x += 30f;
		c.width = r.width - 48f;
		DrawTimeRemaining(c, sec, yellow);
	}

	static void DrawStatRow(ref Rect c, GUIStyle label, GUIStyle value, string name, string text)
	{
		GUI.Label(new Rect(c.x - STAT_LABEL_SHIFT, c.y, 112f, c.height), name, label);
		GUI.Label(new Rect(c.x + 90f, c.y, 80f, c.height), text, value);
		c.y += 20f;
	}

	static void DrawTimeRemaining(Rect r, int secondsLeft, GUIStyle style)
	{
		// DateTime.Now is already local time, so ToLocalTime leaves it as it is.
		System.DateTime dt = System.DateTime.Now.AddSeconds(secondsLeft);
		dt = dt.ToLocalTime();
		Rect dateRect = r;
		dateRect.y -= 10f;
		GUI.Label(dateRect, "Expires " + dt.ToString("MMMM d, yyyy"), style);
		Rect timeRect = r;
		timeRect.y += 10f;
		GUI.Label(timeRect, "At " + dt.ToString("hh:mm tt ") + TimeZoneName(dt), style);
	}

	public static string TimeZoneName(System.DateTime dt)
	{
		string standardName = System.TimeZone.CurrentTimeZone.StandardName;
		// A multi-word zone name is shortened to its initials; a single-word name is shown
		// unchanged.
		string[] parts = standardName.Split(' ');
		if (parts.Length == 1)
			return standardName;
		string zoneName = "";
		for (int i = 0; i < parts.Length; i++)
			if (parts[i].Length >= 1)
				zoneName += parts[i][0];
		return zoneName;
	}

	static Rect Clamp(Rect r)
	{
		if (r.x < 0f) r.x = 0f;
		if (r.y < 0f) r.y = 0f;
		// Only the bottom edge is clamped; a tooltip taller than the screen would end up at a
		// negative y.
		if (r.y + r.height > Screen.height) r.y = Screen.height - r.height;
		return r;
	}

	/// <summary>Upper-left aligned, no padding, no word wrap.</summary>
	static GUIStyle Style(string key, int size, Color color)
	{
		GUIStyle style = CachedElements.Fonts.CreateTextStyle(
			key, size, color, TextAnchor.UpperLeft,
			CachedElements.Fonts.GetRectOffset(new Vector4(0f, 0f, 0f, 0f)));
		style.wordWrap = false;
		return style;
	}
}
