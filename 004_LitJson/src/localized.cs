/*
 * Static store of region-dependent feature switches, with starting values set at declaration.
 * SetLocalState takes newline-separated text and hands lines to LocalState, which parses a
 * "Local:n" entry, sets local and then overwrites most switches from the US or KOREA preset.
 * LocalState replaces its argument with "Local:0", so the text passed in only decides how many
 * calls happen, not which region is chosen.
 */
using UnityEngine;
 
public class localized
{

    /// <summary>
    /// Starts as US; LocalState sets it to the eLocal whose numeric value is 0.
    /// </summary>
    public static eLocal local = eLocal.US ;

    /// <summary>
    /// The region names the loader and the EP synchroniser compare local with.
    /// </summary>
    public static class Local
    {
        public const eLocal ENG = eLocal.US;
        public const eLocal KOR = eLocal.KOREA;
    }
    /// <summary>
    /// Starting values mix both presets: Upsell, bankhalf, cashitem and korEnchant begin at the
    /// KOREA values, while expBartype, alarmtype, weapon and the chat switches begin at the US
    /// ones.
    /// </summary>
    public static eLocalSysInOut Upsell = eLocalSysInOut.eLocalSysOut;
    public static eBankHalf bankhalf = eBankHalf.eBankHalfOn;
    public static eSkillTarget skilltarget = eSkillTarget.eView;
    public static eExpBar expBartype = eExpBar.eCircleType;
    public static eAlarm alarmtype = eAlarm.eFullScreen;
    public static eJobMatchedWeapon weapon = eJobMatchedWeapon.eNone;
    public static eSideJump sidejump = eSideJump.eUse;
    public static eClimb climb = eClimb.eNone;
    public static eQuickSlot quickSlot = eQuickSlot.eQuick;
    public static eMonsterCard monsterCard = eMonsterCard.eUse;
    public static eItemCollection itemCollection = eItemCollection.eUse;
    public static ePlayerInspect playerInspect = ePlayerInspect.eUse;
    public static eAttendanceEvent attendanceEvent = eAttendanceEvent.eUse;
    public static eRanking ranking = eRanking.eUse;
    public static eChatModify ChatModify = eChatModify.eNone;
    public static eMacroChat MacroChat = eMacroChat.eNone;
    public static KeyCode MacroChatKey = KeyCode.LeftShift;
    public static eWpnOverheat WpnOverheat = eWpnOverheat.eNone;
    public static eUserSkill UserSkill = eUserSkill.eNone;
    public static eLevelExpansion LevelExpansion = eLevelExpansion.eNone;
    public static eWarpAwayEp WarpAwayEp = eWarpAwayEp.eNormal;
    public static eDisplayNameOption DisplayOpt = eDisplayNameOption.eHide;
    public static eUseCashItem cashitem = eUseCashItem.eUse;
    public static eXcomPos xcomPos = eXcomPos.eAny;
    public static eKorEnchant korEnchant = eKorEnchant.eUse;
    public static eDeathPenalty deadPenalty = eDeathPenalty.eNone;
    public static eCombine combine = eCombine.eUse;
    public static eChatWindowStyle chatWindowStyle = eChatWindowStyle.eSmall;
    public static eSpecRamp specRamp = eSpecRamp.eUse;
    public static eNewInv newInv = eNewInv.eUse;
    /// <summary>
    /// pvp and NanoUI are set by neither preset and keep these starting values.
    /// </summary>
    public static ePVP pvp = ePVP.eNone;



    /// <summary>
    /// Both presets also assign 450.
    /// </summary>
    public static int DefaultSpeed = 450;
	public static bool bIsFontLoad = false;
    public static string[] attachStr = { "" };
    public static string[] attachFolderNameStr = { "1us_" };
    public static eNanoUI NanoUI = eNanoUI.eAnimatedAndSelectable;

    public static void SetLocalState( string strData )
    {
        Debug.Log("SetLocalState");
        // Split on '\n' only, so text with "\r\n" endings leaves a '\r' on each line.
        string[] stringArray = strData.Split('\n');
        int i = 0;
        int length = stringArray.Length;

        for (i = 0; i < length; i++)
        {

            Debug.Log("SetLocalState: " + stringArray[i]);
            // Stops at the first line with '#' after its first character, leaving that line
            // unprocessed; a line starting with '#' has index 0 and is still processed. Example:
            // "a\nb#c\nd" handles "a" then stops at "b#c".
            if (stringArray[i].IndexOf("#") > 0)
            {
                break;
            }

            LocalState(stringArray[i]);
        }

    }



    /// <summary>
    /// Behaves like every other LocalState call, since LocalState ignores its argument.
    /// </summary>
    public static void SetEditerMode()
    {
        LocalState( "Local:0" );        
    }


    private static void LocalState( string strType ) 
    {
        Debug.Log("LocalState");


        // Overwrites the caller's text, so every call parses "Local:0" whatever was passed.
        strType = "Local:0";

        if( strType.Length == 0 ) 
            return;


        // The part before ':' picks the setting and only "Local" is handled; the part after must
        // parse as an int or Convert.ToInt32 throws.
        string[] stringValues = strType.Split(':');
        string switchOn = stringValues[0];

        if (switchOn == "Local")
        {
            local = (eLocal)System.Convert.ToInt32(stringValues[1]);
            Debug.Log("Local " + local);

    
            // Both presets assign the same set of switches; any region other than US or KOREA
            // leaves them all unchanged.
            if (local == eLocal.US)
            {
                // US keeps macro chat, overheat, user skill, level expansion, cash item, enchant
                // and death penalty at eNone, and uses the circle exp bar, full-screen alarm and
                // small chat window.
                Upsell=eLocalSysInOut.eLocalSysIn;
                bankhalf=eBankHalf.eBankHalfOff;
                skilltarget = eSkillTarget.eView;
                expBartype =eExpBar.eCircleType;
                alarmtype=eAlarm.eFullScreen;
                weapon =eJobMatchedWeapon.eNone;
                sidejump = eSideJump.eUse;
                climb = eClimb.eNone;
                quickSlot = eQuickSlot.eQuick;
                monsterCard = eMonsterCard.eUse;
                itemCollection = eItemCollection.eUse;
                playerInspect = ePlayerInspect.eUse;
                attendanceEvent = eAttendanceEvent.eUse;
                ranking = eRanking.eUse;
                ChatModify = eChatModify.eNone;
                MacroChat = eMacroChat.eNone;
                MacroChatKey = KeyCode.LeftShift;
                WpnOverheat = eWpnOverheat.eNone;
                UserSkill = eUserSkill.eNone;
                LevelExpansion = eLevelExpansion.eNone;
                WarpAwayEp=eWarpAwayEp.eNormal;
                DisplayOpt=eDisplayNameOption.eHide;
                cashitem=eUseCashItem.eNone;
                xcomPos=eXcomPos.eAny;
                korEnchant=eKorEnchant.eNone;
                deadPenalty=eDeathPenalty.eNone;
                combine=eCombine.eUse;
                specRamp = eSpecRamp.eUse;
                DefaultSpeed = 450;
                chatWindowStyle = eChatWindowStyle.eSmall;
                newInv = eNewInv.eUse;

            }
            else if (local == eLocal.KOREA)
            {
                // KOREA differs from US in upsell, bank, exp bar, alarm, weapon, chat, overheat,
                // skill, level, warp, name display, cash item, xcom, enchant, penalty, combine and
                // chat window; the other switches match.
                Upsell=eLocalSysInOut.eLocalSysOut;
                bankhalf=eBankHalf.eBankHalfOn;
                skilltarget = eSkillTarget.eView;
                expBartype =eExpBar.eBarType;
                alarmtype=eAlarm.eMinimap;
                weapon =eJobMatchedWeapon.eUseJob;
                sidejump = eSideJump.eUse;
                climb = eClimb.eNone;
                quickSlot = eQuickSlot.eQuick;
                monsterCard = eMonsterCard.eUse;
                itemCollection = eItemCollection.eUse;
                playerInspect = ePlayerInspect.eUse;
                attendanceEvent = eAttendanceEvent.eUse;
                ranking = eRanking.eUse;
                ChatModify = eChatModify.eModifyType1;
                MacroChat = eMacroChat.eUse;
                MacroChatKey = KeyCode.LeftShift;
                WpnOverheat = eWpnOverheat.eUse;
                UserSkill = eUserSkill.eUse;
                LevelExpansion = eLevelExpansion.eUse;
                WarpAwayEp = eWarpAwayEp.eCancel;
                DisplayOpt = eDisplayNameOption.eView;
                cashitem = eUseCashItem.eUse;
                xcomPos = eXcomPos.eInDong;
                korEnchant = eKorEnchant.eUse;
                deadPenalty = eDeathPenalty.eUse;
                combine = eCombine.eNone;
                specRamp = eSpecRamp.eUse;
                DefaultSpeed = 450;
                chatWindowStyle = eChatWindowStyle.eLarge;
                newInv = eNewInv.eUse;
            }

        }

    }
}
