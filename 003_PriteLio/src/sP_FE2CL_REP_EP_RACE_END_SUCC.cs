/*
 * Lays out fourteen 32-bit integers and one nested sItemReward in declared order with 4-byte
 * packing, for marshaling as a fixed 80-byte block.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using Math = System.Math;
using Random = UnityEngine.Random;

using Debug = UnityEngine.Debug;


[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 80)]
public struct sP_FE2CL_REP_EP_RACE_END_SUCC
{
    [MarshalAs(UnmanagedType.I4)]
    public int iEPRaceMode;
    [MarshalAs(UnmanagedType.I4)]
    public int iEPRaceTime;
    [MarshalAs(UnmanagedType.I4)]
    public int iEPRingCnt;
    [MarshalAs(UnmanagedType.I4)]
    public int iEPScore;
    [MarshalAs(UnmanagedType.I4)]
    public int iEPRank;
    [MarshalAs(UnmanagedType.I4)]
    public int iEPRewardFM;
    [MarshalAs(UnmanagedType.I4)]
    public int iEPTopScore;
    [MarshalAs(UnmanagedType.I4)]
    public int iEPTopRank;
    [MarshalAs(UnmanagedType.I4)]
    public int iEPTopTime;
    [MarshalAs(UnmanagedType.I4)]
    public int iEPTopRingCount;
    [MarshalAs(UnmanagedType.I4)]
    public int iFusionMatter;
    /// <summary>
    /// RewardItem starts at byte offset 44, right after the eleven ints above, and Pack = 4 caps
    /// its alignment so no padding is inserted before it.
    /// </summary>
    [MarshalAs(UnmanagedType.Struct)]
    public sItemReward RewardItem;
    /// <summary>
    /// The last three ints follow RewardItem, so their offsets shift if the size of sItemReward
    /// changes.
    /// </summary>
    [MarshalAs(UnmanagedType.I4)]
    public int iFatigue;
    [MarshalAs(UnmanagedType.I4)]
    public int iFatigue_Level;
    [MarshalAs(UnmanagedType.I4)]
    public int iEPRewardCoin;
}
