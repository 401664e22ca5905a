using System;
using UnityEngine;

/// <summary>
/// The player's controls. Each action has a key, an alternative key and a gamepad button; each
/// axis reads the engine's input axis of its name (flipped when the player asked) and, for the
/// movement axes, the movement keys too. Bindings are kept in PlayerPrefs (WriteMappings /
/// LoadMappings). Remap* binds the next key pressed, refusing one that another action already uses
/// (bSameKey tells the caller why).
/// </summary>
public static class ConfigurableInput
{
	public enum Key
	{
		Forward, Backward, TurnRight, TurnLeft, SideRight, SideLeft, Jump, Run,
		NanoCom, Inventory, Journal, Email, Map,
		CameraUp, CameraDown, CameraLeft, CameraRight, ZoomIn, ZoomOut,
		Attack, SwitchWeapon, NanoAction, NanoBoost, NanoSummon0, NanoSummon1, NanoSummon2, Vehicle,
		Escape, Menu, TURN, SkillKey, MoveSkill1, MoveSkill2, MoveSkill3, Tab, Videofile, ViewBackward,
		CYCLE_MENU, BANK, MORESKILLS, NanoBook, NanoSettings,
		Max,
		// Other names the callers use for the same actions.
		MOVE_FORWARD = Forward, MOVE_BACKWARD = Backward, MOVE_LEFT = SideLeft, MOVE_RIGHT = SideRight,
		CAM_LEFT = CameraLeft, CAM_RIGHT = CameraRight, ViewLeft = CameraLeft, ViewRight = CameraRight,
		CAM_INC_DIST = ZoomIn, CAM_DEC_DIST = ZoomOut, Key_Jump = Jump, Spacebar = Jump, AutoRun = Run,
		Inverntory = Inventory, I = Inventory, NanoMyStuff = Inventory, NanoJournal = Journal, NanoInbox = Email,
		NanoMap = Map, Attack2 = TURN, Mouse_Right = TURN, WeaponChange = SwitchWeapon, VehicleToggle = Vehicle,
		UseNano1 = NanoSummon0, UseNano2 = NanoSummon1, UseNano3 = NanoSummon2, Nano_Charge = NanoBoost,
		NanoSystem = Menu, eMenu = Menu, RightBumper = Tab,
		Cancel = Escape, Esc = Escape, ESC = Escape, EscKey = Escape, Keyboard_Esc = Escape, UI_ESCAPE = Escape,
		UI_Cancel = Escape, UIBACK = Escape, KEY_CANCEL = Escape, Exit = Escape, Back = Escape, TradeClose = Escape,
	}

	public enum Axis
	{
		Horizontal, Vertical, MouseX, MouseY, MouseScrollWheel, FireLeft, FireRight, Vehicle,
		Max,
		// Other names the callers use for the same axes.
		LeftRight = Horizontal, BACK_FORWARD = Vertical, Look_Horizontal = MouseX, mouse_x = MouseX,
		Look_Vertical = MouseY, mouse_y = MouseY, RightJoystickY = MouseY,
		MouseScroll = MouseScrollWheel, mouse_scrollwheel = MouseScrollWheel, Mouse_ScrollWheel = MouseScrollWheel,
		ScrollWheel = MouseScrollWheel, Scroll = MouseScrollWheel, eScroll = MouseScrollWheel, Wheel = MouseScrollWheel,
		MouseWheel = MouseScrollWheel, MouseZ = MouseScrollWheel, ChatScroll = MouseScrollWheel,
	}

	// The engine's input axis behind each Axis; a gamepad's stick is the same name with "Pad ".
	static readonly string[] AxisNames = { "Horizontal", "Vertical", "Mouse X", "Mouse Y", "Mouse ScrollWheel", "Fire1", "Fire2", "Fire3" };

	static readonly KeyCode[] DefaultKeys = {
		KeyCode.W, KeyCode.S, KeyCode.D, KeyCode.A, KeyCode.E, KeyCode.Q, KeyCode.Space, KeyCode.R,
		KeyCode.N, KeyCode.I, KeyCode.J, KeyCode.L, KeyCode.M,
		KeyCode.PageUp, KeyCode.PageDown, KeyCode.Home, KeyCode.End, KeyCode.Equals, KeyCode.Minus,
		KeyCode.Mouse0, KeyCode.X, KeyCode.F, KeyCode.B, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.V,
		KeyCode.Escape, KeyCode.Escape, KeyCode.Mouse1, KeyCode.G, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Tab, KeyCode.F12, KeyCode.Z,
		KeyCode.Return, KeyCode.K, KeyCode.U, KeyCode.P, KeyCode.O };
	static readonly KeyCode[] DefaultAltKeys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.LeftArrow };
	static readonly KeyCode[] DefaultPadKeys = {
		KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.JoystickButton0, KeyCode.JoystickButton8,
		KeyCode.None, KeyCode.JoystickButton3, KeyCode.None, KeyCode.None, KeyCode.JoystickButton6,
		KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None,
		KeyCode.JoystickButton2, KeyCode.JoystickButton5, KeyCode.JoystickButton1, KeyCode.JoystickButton4, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.JoystickButton9,
		KeyCode.JoystickButton7 };

	static KeyCode[] ms_Keys = new KeyCode[(int)Key.Max];
	static KeyCode[] ms_AltKeys = new KeyCode[(int)Key.Max];
	static KeyCode[] ms_PadKeys = new KeyCode[(int)Key.Max];
	static bool[] ms_AxisFlip = new bool[(int)Axis.Max];

	public static float CameraSensitivity = 5.0f;
	public static int iJoyType = 0;
	public static string[] PadName = { "No Gamepad", "Xbox Controller", "PlayStation Controller" };
	/// <summary>
	/// Set when a Remap was refused because the key is bound to another action.
	/// </summary>
	public static bool bSameKey = false;

	/// <summary>
	/// True in a frame with any key or button held: the client counts idle time while it is false.
	/// </summary>
	public static bool bInputUpdate { get { return Input.anyKey; } }

	static ConfigurableInput()
	{
		ResetMappings();
		ResetPadMap();
		LoadMappings();
	}

	public static int NumKeys() { return (int)Key.Max; }

	public static bool GetKey(Key key) { return Held(ms_Keys[(int)key]) || Held(ms_AltKeys[(int)key]) || PadHeld(key); }
	public static bool GetAltKey(Key key) { return Held(ms_AltKeys[(int)key]); }
	public static bool GetKeyDown(Key key)
	{
		KeyCode k = ms_Keys[(int)key], a = ms_AltKeys[(int)key], p = PadKey(key);
		return (k != KeyCode.None && Input.GetKeyDown(k)) || (a != KeyCode.None && Input.GetKeyDown(a)) || (p != KeyCode.None && Input.GetKeyDown(p));
	}
	public static bool GetKeyUp(Key key)
	{
		KeyCode k = ms_Keys[(int)key], a = ms_AltKeys[(int)key], p = PadKey(key);
		return (k != KeyCode.None && Input.GetKeyUp(k)) || (a != KeyCode.None && Input.GetKeyUp(a)) || (p != KeyCode.None && Input.GetKeyUp(p));
	}

	/// <summary>
	/// The axis with the keys that drive it: the turn keys for Horizontal, forward and back for
	/// Vertical, clamped to -1..1.
	/// </summary>
	public static float GetAxis(Axis axis)
	{
		float v = GetAxisOnly(axis) + GetPadAxisOnly(axis);
		if (axis == Axis.Horizontal)
			v += (GetKey(Key.TurnRight) ? 1f : 0f) - (GetKey(Key.TurnLeft) ? 1f : 0f);
		else if (axis == Axis.Vertical)
			v += (GetKey(Key.Forward) ? 1f : 0f) - (GetKey(Key.Backward) ? 1f : 0f);
		return Mathf.Clamp(v, -1f, 1f);
	}

	public static float GetAxisOnly(Axis axis)
	{
		// Without a gamepad the movement axes are the player's keys alone, which GetAxis adds: the
		// axis by itself (the nanocom's pad shortcuts) is still.
		if (iJoyType == 0 && (axis == Axis.Horizontal || axis == Axis.Vertical))
			return 0f;
		float v = Input.GetAxis(AxisNames[(int)axis]);
		return ms_AxisFlip[(int)axis] ? -v : v;
	}

	/// <summary>
	/// The gamepad's stick for the axis; nothing without a gamepad chosen.
	/// </summary>
	public static float GetPadAxisOnly(Axis axis)
	{
		if (iJoyType == 0)
			return 0f;
		float v = Input.GetAxis("Pad " + AxisNames[(int)axis]);
		return ms_AxisFlip[(int)axis] ? -v : v;
	}

	public static void SetAxisFlip(Axis axis, bool flip) { ms_AxisFlip[(int)axis] = flip; }
	public static bool GetAxisFlip(Axis axis) { return ms_AxisFlip[(int)axis]; }

	public static string GetKeyName(Key key) { return Name(ms_Keys[(int)key]); }
	public static string GetAltKeyName(Key key) { return Name(ms_AltKeys[(int)key]); }
	public static string GetPadKeyName(Key key) { return Name(ms_PadKeys[(int)key]); }

	/// <summary>
	/// The action that uses the key as its key, alternative key or pad button; null when none does.
	/// </summary>
	public static Key? WhatIsBoundTo(KeyCode code)
	{
		if (code == KeyCode.None)
			return null;
		for (int i = 0; i < (int)Key.Max; i++)
			if (ms_Keys[i] == code || ms_AltKeys[i] == code || ms_PadKeys[i] == code)
				return (Key)i;
		return null;
	}

	public static bool RemapKey(Key key) { return Remap(ms_Keys, key, false); }
	public static bool RemapAltKey(Key key) { return Remap(ms_AltKeys, key, false); }
	public static bool RemapPadKey(Key key) { return Remap(ms_PadKeys, key, true); }

	public static void ResetMappings()
	{
		for (int i = 0; i < (int)Key.Max; i++)
		{
			ms_Keys[i] = i < DefaultKeys.Length ? DefaultKeys[i] : KeyCode.None;
			ms_AltKeys[i] = i < DefaultAltKeys.Length ? DefaultAltKeys[i] : KeyCode.None;
		}
	}

	public static void ResetPadMap()
	{
		for (int i = 0; i < (int)Key.Max; i++)
			ms_PadKeys[i] = i < DefaultPadKeys.Length ? DefaultPadKeys[i] : KeyCode.None;
	}

	/// <summary>
	/// Camera sensitivity, axis flips and the gamepad choice back to their defaults.
	/// </summary>
	public static void ResetInputControl()
	{
		CameraSensitivity = 5.0f;
		iJoyType = 0;
		for (int i = 0; i < ms_AxisFlip.Length; i++)
			ms_AxisFlip[i] = false;
	}

	public static void WriteMappings()
	{
		for (int i = 0; i < (int)Key.Max; i++)
		{
			string name = ((Key)i).ToString();
			PlayerPrefs.SetInt("Key " + name, (int)ms_Keys[i]);
			PlayerPrefs.SetInt("Alt Key " + name, (int)ms_AltKeys[i]);
			PlayerPrefs.SetInt("Pad Key " + name, (int)ms_PadKeys[i]);
		}
		for (int i = 0; i < (int)Axis.Max; i++)
			PlayerPrefs.SetInt("Flip " + ((Axis)i).ToString(), ms_AxisFlip[i] ? 1 : 0);
		PlayerPrefs.SetFloat("Camera Sensitivity", CameraSensitivity);
		PlayerPrefs.SetInt("Joy Type", iJoyType);
	}

	/// <summary>
	/// Reads what WriteMappings saved; what was never saved keeps its current binding.
	/// </summary>
	public static void LoadMappings()
	{
		for (int i = 0; i < (int)Key.Max; i++)
		{
			string name = ((Key)i).ToString();
			ms_Keys[i] = (KeyCode)PlayerPrefs.GetInt("Key " + name, (int)ms_Keys[i]);
			ms_AltKeys[i] = (KeyCode)PlayerPrefs.GetInt("Alt Key " + name, (int)ms_AltKeys[i]);
			ms_PadKeys[i] = (KeyCode)PlayerPrefs.GetInt("Pad Key " + name, (int)ms_PadKeys[i]);
		}
		for (int i = 0; i < (int)Axis.Max; i++)
			ms_AxisFlip[i] = PlayerPrefs.GetInt("Flip " + ((Axis)i).ToString(), ms_AxisFlip[i] ? 1 : 0) != 0;
		CameraSensitivity = PlayerPrefs.GetFloat("Camera Sensitivity", CameraSensitivity);
		iJoyType = PlayerPrefs.GetInt("Joy Type", iJoyType);
	}

	/// <summary>
	/// Binds the key pressed in this frame (a joystick button for the pad) to the action and says
	/// so; false while nothing is pressed or when the key is another action's (bSameKey).
	/// </summary>
	static bool Remap(KeyCode[] map, Key key, bool pad)
	{
		foreach (KeyCode code in Enum.GetValues(typeof(KeyCode)))
		{
			bool isPad = code >= KeyCode.JoystickButton0 && code <= KeyCode.JoystickButton19;
			if (isPad != pad || !Input.GetKeyDown(code))
				continue;
			Key? owner = WhatIsBoundTo(code);
			if (owner.HasValue && owner.Value != key)
			{
				bSameKey = true;
				return false;
			}
			map[(int)key] = code;
			return true;
		}
		return false;
	}

	static KeyCode PadKey(Key key) { return iJoyType == 0 ? KeyCode.None : ms_PadKeys[(int)key]; }
	static bool PadHeld(Key key) { return Held(PadKey(key)); }
	static bool Held(KeyCode code) { return code != KeyCode.None && Input.GetKey(code); }
	static string Name(KeyCode code) { return code == KeyCode.None ? null : code.ToString(); }
}
