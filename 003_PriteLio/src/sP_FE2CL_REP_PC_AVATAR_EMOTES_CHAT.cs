/*
 * Marshals a sender ID and an emote code, both 32-bit ints, in an 8-byte sequential layout.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 8)]
public struct sP_FE2CL_REP_PC_AVATAR_EMOTES_CHAT
{
    [MarshalAs(UnmanagedType.I4)]
    public int iID_From;
    [MarshalAs(UnmanagedType.I4)]
    public int iEmoteCode;
}
