using UnityEngine;

public class cnNanoMessage : cnSystemMessageElement 
{
    /// <summary>
    /// The order of these values sets their numbers, so adding a new entry in the middle shifts
    /// every value after it.
    /// </summary>
    public enum NanoComType
    {
        eBtn_None = 0,

        eBtn_TradeDecline,
        eBtn_BuddyDecline,
        eBtn_GroupDecline,
        eBtn_ClubDecline,

        eBtn_BuddyAccept,
        eBtn_RecallPoint,
        eBtn_OK,

        // 기타 등 (토글이 없이 요청메시지로서 바로 올라갈수 있는 나노 타입)
        eBtn_Etc,
        eBtn_Npc,
        eBtn_Nano,

        // 토글을 했을 경우에 사용하는 나노 타입
        eBtn_YesNo,
        eBtn_Trade,
        eBtn_Buddy,
        eBtn_Group,
        eBtn_Club,
        eBtn_Skill,

        /// <summary>
        /// Max counts the real entries and is not itself a button type.
        /// </summary>
        Max,
    };

    public string TitleString;
    public string soundName;
    /// <summary>
    /// fMaxTimer holds the message's timer limit.
    /// </summary>
    public float fMaxTimer;

    /// <summary>
    /// InputObject is not typed, so whatever reads it must cast it to the type the message expects.
    /// </summary>
    public object InputObject;
}
