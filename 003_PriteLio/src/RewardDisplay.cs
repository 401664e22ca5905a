/*
 * Plain data for one reward entry: title, count, icon, timing values and flags. Defaults are 1.75
 * for fDisplayTime, 0.6 for rarePopDelay, and -1 for itemType and itemId.
 */
using UnityEngine;

class RewardDisplay
{
    public string title;
    public int iCount;
    public Texture Icon;
    public float oldY;
    public float animTimer;
    public float spawnDelay;

    public bool hasSpawned;
    public float fDisplayTime = 1.75f;

    public bool IsRare;
    public float rareScaleTimer;
    public float rarePopDelay = 0.6f;
    public bool rarePopStarted;

    public int itemType = -1;  // store as int instead of enum
    public int itemId = -1;
}
