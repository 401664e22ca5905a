/*
 * Plain data record for a skill warhead: ids, type, crash kind, flags, and start, target and bound
 * vectors.
 */
using UnityEngine;

public class sWarheadInfo {

    public enum CrashType{
        Npc = 0,
        OtherPc = 1,
        PcOtherPc = 2
    };

    public int          iSkillID;
    public int          iID;
    public int          iType;
    /// <summary>
    /// Stored as an int, so CrashType values need a cast.
    /// </summary>
    public int          iCrashType;
    public bool         bUpdate;
    public bool         bOther;
    public bool         bWpnBoost;
    public Vector3      kStartPos;
    public Vector3      kToPos;
    public Vector3      kBound;
};
