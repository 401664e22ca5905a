/*
 * Runs the character-naming step of login. A table filled in Awake routes each incoming CnEvent,
 * by its ElementFuncNumber, to InitMode, FinalNameCheck, SubmitName or ReceivePacket. InitMode
 * must run first, since it binds the two name GUIs, the slang checker and the slot, flag and
 * character UID used later. Typed names pass through CheckNameList and FinalNameCheck, which
 * disables the GUI and sends a name-check request. ReceivePacket then reacts to the server's
 * replies, sending save, change-name, character-select, shard-select and world-enter requests in
 * turn, re-enabling the GUI on failures and switching modes once the character enters the world.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;



public class CnCharNameCreationMode : MonoBehaviour
{
    /// <summary>
    /// Each value is an index into arrayCallFunc and is the ElementFuncNumber an incoming event
    /// carries. Max only sizes the array, so a new entry goes before Max and needs a matching
    /// assignment in Awake.
    /// </summary>
    public enum FuncType
    {
        InitMode = 0,
        ReceivePacket,
        FinalNameCheck,
        SubmitName,

        Max,
    };

    public delegate void ManagerFunc(CnEvent myEvent);
    /// <summary>
    /// Dispatch table with one slot per FuncType. A slot left unassigned in Awake stays null and
    /// throws when ReceiveEvent invokes it.
    /// </summary>
    ManagerFunc[] arrayCallFunc = new ManagerFunc[(int)FuncType.Max];
    public PriteLioNameCreation guiNameCreation;   //main gui
    public PriteLioSubmitName guiSubmitName;    //SubmitName gui
    /// <summary>
    /// Set from the server's check reply, or directly from the input when random naming is on.
    /// InitMode clears both to empty.
    /// </summary>
    public string strFinalFirstName;
    public string strFinalLastName;

    /// <summary>
    /// Preset-list codes of the chosen name parts. FinalNameCheck fills them, and the save and
    /// change-name requests send them. SubmitName and SubmitName2 always pass 0 for all three.
    /// </summary>
    public int iFinalFirstNameIndex = 0;
    public int iFinalMiddleNameIndex = 0;
    public int iFinalLastNameIndex = 0;

    GameObject gManager = null;

    public int iSlotNum;
    /// <summary>
    /// Read from InitMode's event. The value 2 sends a successful check to the change-name request,
    /// and makes TempNameOk select the character instead of returning to the character mode.
    /// </summary>
    public int iNameCheckFlag;
    /// <summary>
    /// Character UID from InitMode, used by the change-name and character-select requests.
    /// </summary>
    public long iPCUID;

    public SlangChecker schecker;
    //gui 관련 끝
    public bool bFail = false;              //Name fail

    /// <summary>
    /// Save reply kept by the non-generated save-success branch, so that TempNameOk can forward it
    /// to the character mode later.
    /// </summary>
    private sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC temp;

    //리시브 이벤트 배정하기
    void Awake()
    {
        // Which method answers an event depends only on the index used here, not on the order of
        // these assignments.
        arrayCallFunc[(int)FuncType.FinalNameCheck] = FinalNameCheck;
        arrayCallFunc[(int)FuncType.ReceivePacket] = ReceivePacket;
        arrayCallFunc[(int)FuncType.InitMode] = InitMode;
        arrayCallFunc[(int)FuncType.SubmitName] = SubmitName;
    }

    public void ReceiveEvent(CnEvent myEvent)
    {
        // There is no bounds check, so an ElementFuncNumber outside 0 to Max-1 throws
        // IndexOutOfRangeException. The handler receives the same event object and can write
        // iReturn back to the sender.
        arrayCallFunc[myEvent.ElementFuncNumber](myEvent);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //Local network event
    #region Network Communication
    public void ReceivePacket(CnEvent myEvent)
    {
        // Slot 0 must hold a csSocketData, because the cast throws for any other type. A null
        // payload ends handling with iReturn left as it arrived.
        csSocketData socketData = (csSocketData)myEvent[0];

        if (socketData == null)
            return;

        uint packetType = socketData.GetPacketType();

        switch (packetType)
        {
            //9. Character name creation check response
            case (uint)PACKET_ID.P_LS2CL_REP_CHECK_CHAR_NAME_SUCC:
                {
                    Logger.Log("P_LS2CL_REP_CHECK_CHAR_NAME_SUCC");

                    // The names stored and forwarded below come from this reply, not from what was
                    // typed, so the server's form of the name is what gets saved.
                    sP_LS2CL_REP_CHECK_CHAR_NAME_SUCC resp = socketData.GetStructT<sP_LS2CL_REP_CHECK_CHAR_NAME_SUCC>(0);
                    this.strFinalFirstName = resp.szFirstName;
                    this.strFinalLastName = resp.szLastName;

                    Logger.Log("sP_CL2LS_REQ_CHECK_CHAR_NAME " + strFinalFirstName + " " + strFinalLastName);

                    // In random mode the check only validated a generated name, so nothing is
                    // saved here and the GUI continues on its own.
                    if (guiNameCreation.bRandomName)
                    {
                        //custom naming change success
                        guiNameCreation.RandomNameSucc();
                        
                    }else
                    {
                        //check for custom name

                        CnEvent tempEvent = new CnEvent((int)CnClass.E_TYPE_CHARACTERCREATION, (int)CnCharacterCreationService.FuncType.NetworkConnect);
                        // Flag 2 renames an existing character: the slot, the UID and the stored
                        // part codes go into a change-name request instead of a save.
                        if (iNameCheckFlag == 2)
                        {
							sP_CL2LS_REQ_CHANGE_CHAR_NAME change = new sP_CL2LS_REQ_CHANGE_CHAR_NAME();
							change.iPCUID
                                = this.iPCUID;
							change.iSlotNum = (sbyte)this.iSlotNum;
							change.iFNCode = this.iFinalFirstNameIndex;
							change.iLNCode = this.iFinalLastNameIndex;
							change.iMNCode = this.iFinalMiddleNameIndex;
							change.szFirstName = resp.szFirstName;
							change.szLastName = resp.szLastName;

							csSocketData tempSend = new csSocketData();
							tempSend.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_CHANGE_CHAR_NAME)),
									(uint)PACKET_ID.P_CL2LS_REQ_CHANGE_CHAR_NAME);

							tempSend.SetStruct(change);

							tempEvent[0] = tempSend;
							CnEvent.SendEvent(tempEvent);

							Logger.Log("sP_CL2LS_REQ_CHANGE_CHAR_NAME");
						} else
						if (guiNameCreation.bCheckOnly)
						{
							guiNameCreation.bCheckSucc = true;
							guiNameCreation.bGUIEnabled = true;
                            guiNameCreation.bCheckOnly = false;
							cnSystemMessageManager.SendSystemMessageBox(gameObject, 249, "", "", null); //valid name, please press OK
                        }
                        else
						{
                            // char name 체크성공, 전송
							sP_CL2LS_REQ_SAVE_CHAR_NAME param = new sP_CL2LS_REQ_SAVE_CHAR_NAME();
							param.iFNCode = this.iFinalFirstNameIndex;
							param.iLNCode = this.iFinalLastNameIndex;
							param.iMNCode = this.iFinalMiddleNameIndex;
							param.szFirstName = resp.szFirstName;
							param.szLastName = resp.szLastName;
							// Gender is sent as 1 from this screen.
							param.iGender = 1;
							param.iSlotNum = (sbyte)this.iSlotNum;

							csSocketData tempSend = new csSocketData();
							tempSend.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_SAVE_CHAR_NAME)),
									(uint)PACKET_ID.P_CL2LS_REQ_SAVE_CHAR_NAME);
							tempSend.SetStruct(param);

							tempEvent[0] = tempSend;
							CnEvent.SendEvent(tempEvent);

							Logger.Log("sP_CL2LS_REQ_SAVE_CHAR_NAME");
						}
                    }

                    // Marks the event as handled for the sender. Cases below that omit this step
                    // leave iReturn as it arrived.
                    myEvent.iReturn = 1;
                    break;
                }
            //9. Character name creation check fail
            case (uint)PACKET_ID.P_LS2CL_REP_CHECK_CHAR_NAME_FAIL:
                {
                    //custom name input fail
                    if (guiNameCreation.bRandomName)
                    {
                        // A rejected random name is replaced by a freshly generated one and is not
                        // reported to the user.
                        guiNameCreation.MakeRandomName();
                    }
                    else
                    {
                        sP_LS2CL_REP_CHECK_CHAR_NAME_FAIL resp = socketData.GetStructT<sP_LS2CL_REP_CHECK_CHAR_NAME_FAIL>(0);

                        Logger.Log(String.Format("sP_LS2CL_REP_CHECK_CHAR_NAME_FAIL : {0}", resp.iErrorCode));
                        // Re-enabled here because FinalNameCheck disabled the GUI before sending
                        // the check.
                        guiNameCreation.bGUIEnabled = true;

                        if (resp.iErrorCode == 1)
                        {
                            //You must enter a valid name.(e.g. Remember that English is case sensitive!)
                            cnSystemMessageManager.SendSystemMessageBox(gameObject, 187, "", "", null);
                        }
                        else if (resp.iErrorCode == 4)
                        {
                            cnSystemMessageManager.SendSystemMessageBox(gameObject, 228, "", "", null);
                        }
                        else if (resp.iErrorCode == 5)
                        {
                            //BAD WORD
                            cnSystemMessageManager.SendSystemMessageBox(gameObject, 229, "", "", null);
                        }
                        else
                        {
                            // Any code without its own message, such as 2 or 3, shows the raw
                            // number in a generic box.
                            cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, gameObject,
                                "", "", "Name check error. (" + resp.iErrorCode + ")");
                        }
                    }

                    myEvent.iReturn = 1;
                    break;
                }
            //11. Character name creation response
            case (uint)PACKET_ID.P_LS2CL_REP_SAVE_CHAR_NAME_SUCC:
                {
                    sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC resp = socketData.GetStructT<sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC>(0);

                    // Not generated automatically: a confirmation box is shown and resp is kept in
                    // temp, which TempNameOk later hands to the character mode.
                    if (!guiNameCreation.bGenerate) //자동 생성이 아니짐녀
                    {
                        cnSystemMessageManager.SendSystemMessageBox(gameObject, 189, "TempNameOk",
                            "", new string[]{"Player " + resp.iPC_UID});

                        temp = resp;
                    }
                    else
                    {
                        // Sends the same pair of events as TempNameOk's else branch: ChangeMode
                        // first, then InitMode carrying the reply, bGenerate and true in slots 0
                        // to 2.
                        CnEvent returnEvent = new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnModeService.FuncType.ChangeMode);
                        returnEvent[0] = (int)CnModelessDialogService.DialogType.CHARACTERSELECT;
                        myEvent.iReturn = 1;

                        //go back to select char
                        CnEvent tempEvent = new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnModeService.FuncType.InitMode, (int)CnModelessDialogService.DialogType.CHARACTER);
                        tempEvent[0] = resp;
                        tempEvent[1] = guiNameCreation.bGenerate;
                        tempEvent[2] = true;
                        CnEvent.SendEvent(returnEvent);
                        CnEvent.SendEvent(tempEvent);
                    }

                    Logger.Log("P_LS2CL_REP_SAVE_CHAR_NAME_SUCC");
                    break;
                }
            //11. Character name creation response로 인한 네임 체크 실패
            case (uint)PACKET_ID.P_LS2CL_REP_SAVE_CHAR_NAME_FAIL:
                {
                    sP_LS2CL_REP_SAVE_CHAR_NAME_FAIL resp = socketData.GetStructT<sP_LS2CL_REP_SAVE_CHAR_NAME_FAIL>(0);
                    // Every save failure re-enables the GUI and shows a box. Code 2 reuses the
                    // message shown for check-failure code 1.
                    guiNameCreation.bGUIEnabled = true;
                    if (resp.iErrorCode == 1)
                    {
                        cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, gameObject,
                            "", "", "Sorry!\nCustom names are not yet available.");
                    }
                    else if (resp.iErrorCode == 2)
                    {
                        cnSystemMessageManager.SendSystemMessageBox(gameObject, 187, "", "", null);
                    }
                    else
                    {
                        cnSystemMessageManager.SendSystemMessageBox(cnSystemMessageElement.Type.eMsg_FaileOk, gameObject,
                            "", "", "Name check error. (" + resp.iErrorCode + ")");
                    }

                    Logger.Log(String.Format("sP_LS2CL_REP_SAVE_CHAR_NAME_FAIL : {0}", resp.iErrorCode));
                    myEvent.iReturn = 1;
                    break;
                }

            //14. World enter response
            case (uint)PACKET_ID.P_FE2CL_REP_PC_ENTER_SUCC:
                {
                    Logger.Log("P_FE2CL_REP_PC_ENTER_SUCC NameCreationMode");
                    // The HUD mode is switched before the world mode is initialised with the enter
                    // reply.
                    CnEvent hud = new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnModeService.FuncType.ChangeMode);
                    hud[0] = (int)CnHUD.Type.LocalHUD;
                    CnEvent.SendEvent(hud);
                    sP_FE2CL_REP_PC_ENTER_SUCC packet = socketData.GetStructT<sP_FE2CL_REP_PC_ENTER_SUCC>(0);

                    CnEvent charMode = new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnModeService.FuncType.InitMode, (int)CnModeService.Mode.World);
                    charMode[0] = packet;
                    CnEvent.SendEvent(charMode);

                    // The server time from the enter reply sets the global frame clock.
                    GameFrame.uiServerTime = packet.uiSvrTime;
                    guiNameCreation.bGUIEnabled = true;

                    myEvent.iReturn = 1;
                    break;
                }

            //16. Character selection response
            case (uint)PACKET_ID.P_LS2CL_REP_CHAR_SELECT_SUCC:
                {                    
                    Logger.Log("P_LS2CL_REP_CHAR_SELECT_SUCC");

                    // Stays 0 for locales other than the two below.
                    int shardID = 0;

                    if (localized.local == eLocal.eLangType_Net_North)
                    {
                        // Slot 0 is preset and read back after SendEvent, so the ShardId handler
                        // can overwrite it. If the handler does not, the preset 1 (or 26 in the
                        // branch below) becomes the shard ID.
                        CnEvent shard2 = new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnLoginService.FuncType.ShardId, (int)CnLoginService.Type.NEWUSER);
                        shard2[0] = 1;
                        CnEvent.SendEvent(shard2);
                        shardID = (int)shard2[0];
                    }
                    else if (localized.local == eLocal.eLangType_Net_JP_Jpn)
                    {
                        CnEvent shard3 = new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnLoginService.FuncType.ShardId, (int)CnLoginService.Type.ENTER);
                        shard3[0] = 26;
                        CnEvent.SendEvent(shard3);
                        shardID = (int)shard3[0];
                    }

                    sP_CL2LS_REQ_SHARD_SELECT data = new sP_CL2LS_REQ_SHARD_SELECT();
                    data.ShardNum = (sbyte)(shardID);

                    // Each outgoing request in this file travels this way: a CHARACTERCREATION
                    // NetworkConnect event whose slot 0 holds a packet built with InitPacket(size,
                    // id) followed by SetStruct.
                    CnEvent tempEvent = new CnEvent((int)CnClass.E_TYPE_CHARACTERCREATION, (int)CnCharacterCreationService.FuncType.NetworkConnect);
                    csSocketData tempSend = new csSocketData();
                    tempSend.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_SHARD_SELECT)), (uint)PACKET_ID.P_CL2LS_REQ_SHARD_SELECT);
                    tempSend.SetStruct(data);
                    tempEvent[0] = tempSend;
                    CnEvent.SendEvent(tempEvent);

                    myEvent.iReturn = 1;

                    guiNameCreation.bGUIEnabled = true;
                    break;
                }

            //16. Character selection fail
            case (uint)PACKET_ID.P_LS2CL_REP_CHAR_SELECT_FAIL:
                {
                    // This case only logs and re-enables the GUI. It does not set iReturn.
                    string name = "P_LS2CL_REP_CHAR_SELECT_FAIL";
                    sP_LS2CL_REP_CHAR_SELECT_FAIL packet = socketData.GetStructT<sP_LS2CL_REP_CHAR_SELECT_FAIL>(0);
                    Logger.Log(name + packet.iErrorCode);

                    guiNameCreation.bGUIEnabled = true;

                    break;
                }

            //18. Shard server connection response
            case (uint)PACKET_ID.P_LS2CL_REP_SHARD_SELECT_SUCC:
                {
                    Logger.Log("sP_LS2CL_REP_SHARD_SELECT_SUCC");

                    sP_LS2CL_REP_SHARD_SELECT_SUCC packet = socketData.GetStructT<sP_LS2CL_REP_SHARD_SELECT_SUCC>(0);

                    // The serial key goes to the login service now and is reused below in the
                    // world-enter request.
                    long SerialKey = packet.iEnterSerialKey;
                    
                    CnEvent e = new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnLoginService.FuncType.InputSerialKey);
                    e[0] = SerialKey;
                    CnEvent.SendEvent(e);

                    // After CloseConnect, slot 0 is read as the shard number. It must hold a boxed
                    // int there, or the cast throws.
                    CnEvent shard = new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnModelessDialogService.FuncType.CloseConnect);
                    CnEvent.SendEvent(shard);
                    int iShardNum = (int)shard[0];

                    //New IP and Port
                    CnEvent returnCharacter = new CnEvent((int)CnClass.E_TYPE_CHARACTERCREATION, (int)CnCharacterCreationService.FuncType.CreateConnect);
                    // returnshard is the same object as returnCharacter, so slot 0 written through
                    // it and slot 1 written directly end up in one event.
                    CnEvent returnshard = returnCharacter;
                    int i = 0;

                    // The whole IP byte array is decoded with the platform default encoding to
                    // form the host string.
                    string tempString = System.Text.Encoding.Default.GetString(packet.g_FE_ServerIP);
                    object o = tempString;
                    returnshard[i] = (string)tempString;

                    // The port is offset by the shard number: a port of 8000 with shard 2 connects
                    // to 8002.
                    returnCharacter[1] =
                        packet.g_FE_ServerPort + iShardNum;
                    CnEvent.SendEvent(returnCharacter);


                    // An iReturn of 0 from CreateConnect is taken as a successful connection. Any
                    // other value skips the enter request.
                    if (returnCharacter.iReturn == 0)
                    {
                        CnEvent Login = new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnLoginService.FuncType.ValueOfId);
                        CnEvent.SendEvent(Login);
                        // The account ID from the login service and the serial key together form
                        // the world-enter request.
                        string Id = (string)Login[0];

                        sP_CL2FE_REQ_PC_ENTER param = new sP_CL2FE_REQ_PC_ENTER();
                        param.szID = Id;
                        param.iEnterSerialKey = SerialKey;

                        CnEvent tempEvent = new CnEvent((int)CnClass.E_TYPE_CHARACTERCREATION, (int)CnCharacterCreationService.FuncType.NetworkConnect);

                        csSocketData tempSend = new csSocketData();
                        tempSend.InitPacket(Marshal.SizeOf(typeof(sP_CL2FE_REQ_PC_ENTER)), (uint)PACKET_ID.P_CL2FE_REQ_PC_ENTER);
                        tempSend.SetStruct(param);

                        tempEvent[0] = tempSend;
                        CnEvent.SendEvent(tempEvent);
                        Logger.Log("P_CL2FE_REQ_PC_ENTER");
                    }

                    myEvent.iReturn = 1;
                    break;
                }

            //18. Shard server connection response
            case (uint)PACKET_ID.P_LS2CL_REP_SHARD_SELECT_FAIL:
                {
                    sP_LS2CL_REP_SHARD_SELECT_FAIL packet = socketData.GetStructT<sP_LS2CL_REP_SHARD_SELECT_FAIL>(0);
                    Logger.Log(String.Format("sP_LS2CL_REP_SHARD_SELECT_FAIL : {0}", packet.iErrorCode));

                    // Only codes 0, 1 and 2 show a box, each one named ShardSelectFail. Other
                    // codes are only logged.
                    switch (packet.iErrorCode)
                    {
                        case 0:
                            {
                                Logger.Log(packet.iErrorCode.ToString() + " Enter fail: Shard number error");
                                cnSystemMessageManager.SendSystemMessageBox(gameObject, 193, "ShardSelectFail", "", null);
                                break;
                            }
                        case 1:
                            {
                                Logger.Log(packet.iErrorCode.ToString() + " Enter fail: Shard connection error");
                                cnSystemMessageManager.SendSystemMessageBox(gameObject, 194, "ShardSelectFail", "", null);
                                break;
                            }
                        case 2:
                            {
                                Logger.Log(packet.iErrorCode.ToString() + " Enter fail: Selected character error");
                                cnSystemMessageManager.SendSystemMessageBox(gameObject, 195, "ShardSelectFail", "", null);
                                break;
                            }
                    }
                    break;
                }

            //Name change success packet
            case (uint)PACKET_ID.P_LS2CL_REP_CHANGE_CHAR_NAME_SUCC:
                {
                    sP_LS2CL_REP_CHANGE_CHAR_NAME_SUCC packet = socketData.GetStructT<sP_LS2CL_REP_CHANGE_CHAR_NAME_SUCC>(0);
                    // A generated name goes straight to character select. Otherwise the user first
                    // confirms a box, and TempNameOk with flag 2 then performs the same select.
                    if (!guiNameCreation.bGenerate)
                    {
                        cnSystemMessageManager.SendSystemMessageBox(gameObject, 189, "TempNameOk",
                            "", new string[]{"Player " + packet.iPC_UID});


                    }
                    else
                    {
                        CnEvent returntest = new CnEvent((int)CnClass.E_TYPE_CHARACTERCREATION, (int)CnCharacterCreationService.FuncType.NetworkConnect);
                        sP_CL2LS_REQ_CHAR_SELECT data = new sP_CL2LS_REQ_CHAR_SELECT();
                        data.iPC_UID = iPCUID;
                        csSocketData eventData = new csSocketData();
                        eventData.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_CHAR_SELECT)), (uint)PACKET_ID.P_CL2LS_REQ_CHAR_SELECT);
                        eventData.SetStruct(data);
                        returntest[0] = eventData;
                        CnEvent.SendEvent(returntest);
                        Logger.Log("sP_CL2LS_REQ_CHAR_SELECT");

                        // Leaves naming once the select request has been sent. The select reply is
                        // handled later, in ReceivePacket.
                        ExitNameCreation();
                    }

                    Logger.Log("sP_LS2CL_REP_CHANGE_CHAR_NAME_SUCC");
                    break;
                }

            //Name change fail packet
            case (uint)PACKET_ID.P_LS2CL_REP_CHANGE_CHAR_NAME_FAIL:
                {
                    string name = "P_LS2CL_REP_CHANGE_CHAR_NAME_FAIL ";
                    sP_LS2CL_REP_CHANGE_CHAR_NAME_FAIL packet = socketData.GetStructT<sP_LS2CL_REP_CHANGE_CHAR_NAME_FAIL>(0);
                    Logger.Log(name + packet.iErrorCode);

                    guiNameCreation.bGUIEnabled = true;
                    break;
                }
        }
    }
    #endregion

    /// <summary>
    /// Slots 0 to 4 hold the first name, the last name, and the first, middle and last codes. The
    /// codes are stored on the fields before any branch runs, so they persist even when nothing is
    /// sent.
    /// </summary>
    public void FinalNameCheck(CnEvent myEvent)
    {
        string strFirst = (string)myEvent[0];
        string strLast = (string)myEvent[1];
        iFinalFirstNameIndex = (int)myEvent[2];
        iFinalMiddleNameIndex = (int)myEvent[3];
        iFinalLastNameIndex = (int)myEvent[4];

        //Custom Naming
        if (guiNameCreation.bRandomName)
        {
            strFinalFirstName = strFirst;
            strFinalLastName = strLast;
            guiNameCreation.RandomNameSucc();
            return;
        }

        //Random Naming + Fixed

        if (localized.local == eLocal.eLangType_Net_North)
        {
            // An empty first name sends nothing and leaves the GUI enabled.
            if (strFirst.Length != 0)
            {
                // The GUI stays disabled until a reply handler in ReceivePacket sets bGUIEnabled
                // again.
                guiNameCreation.bGUIEnabled = false;
                //Send packet header
                CnEvent tempEvent = new CnEvent((int)CnClass.E_TYPE_CHARACTERCREATION, (int)CnCharacterCreationService.FuncType.NetworkConnect);
                sP_CL2LS_REQ_CHECK_CHAR_NAME data = new sP_CL2LS_REQ_CHECK_CHAR_NAME();
                data.iFNCode = this.iFinalFirstNameIndex;
                data.iLNCode = this.iFinalLastNameIndex;
                data.iMNCode = this.iFinalMiddleNameIndex;
                data.szFirstName = strFirst;
                data.szLastName = strLast;
                csSocketData eventData = new csSocketData();
                eventData.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_CHECK_CHAR_NAME)), (uint)PACKET_ID.P_CL2LS_REQ_CHECK_CHAR_NAME);
                eventData.SetStruct(data);
                tempEvent[0] = eventData;
                CnEvent.SendEvent(tempEvent);
            }
        }
        else if (localized.local == eLocal.eLangType_Net_JP_Jpn)
        {
            //only lastname is enough
            guiNameCreation.bGUIEnabled = false;
            //Send packet header
            CnEvent tempEvent = new CnEvent((int)CnClass.E_TYPE_CHARACTERCREATION, (int)CnCharacterCreationService.FuncType.NetworkConnect);
            // This locale sends only the last name. The first name and all part codes are forced
            // to empty and 0, whatever the caller passed.
            sP_CL2LS_REQ_CHECK_CHAR_NAME data = new sP_CL2LS_REQ_CHECK_CHAR_NAME();
            data.iFNCode = 0;
            data.iLNCode = 0;
            data.iMNCode = 0;
            data.szFirstName = "";
            data.szLastName = strLast;
            csSocketData eventData = new csSocketData();
            eventData.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_CHECK_CHAR_NAME)), (uint)PACKET_ID.P_CL2LS_REQ_CHECK_CHAR_NAME);
            eventData.SetStruct(data);
            tempEvent[0] = eventData;

            Logger.Log("sP_CL2LS_REQ_CHECK_CHAR_NAME " + strFirst + " " + strLast + " " + data.iFNCode+ " "+ data.iMNCode+ " "+ data.iLNCode);
            CnEvent.SendEvent(tempEvent);
        }
    }

    public void InitMode(CnEvent myEvent)
    {
        Logger.Log("NameCreationMode InitMode");

        // Both GUI components must sit on this GameObject, and an object tagged GlobalManager must
        // exist; otherwise the calls below hit a null reference.
        this.guiNameCreation = this.GetComponent(typeof(PriteLioNameCreation)) as PriteLioNameCreation;
        this.guiNameCreation.LoadAssets();
        this.guiSubmitName = this.GetComponent(typeof(PriteLioSubmitName)) as PriteLioSubmitName;

        gManager = GameObject.FindGameObjectWithTag("GlobalManager");

        // Looked up by name. If it is absent, schecker stays null and SubmitName2 skips its slang
        // check.
        schecker = gManager.GetComponent("SlangChecker") as SlangChecker;

        strFinalFirstName = "";
        strFinalLastName = "";

        // Event slots 0 to 2 must hold a boxed int, int and long. Any other boxed type makes the
        // unboxing cast throw.
        this.iSlotNum = (int)myEvent[0];
        this.iNameCheckFlag = (int)myEvent[1];
        this.iPCUID = (long)myEvent[2];

        // Naming starts with the submit window hidden. EnableSubmitNameWindow swaps it in later.
        this.guiSubmitName.enabled = false;

        guiNameCreation.bGUIEnabled = true;

        SoundUtil.PlayLoopSound("CC Sound/CharacterCreation_Loop.mp3");
    }

    //항상 꺼져있고, 필요할 때 키고 
    public void EnableSubmitNameWindow(bool bEnable)
    {
        // The two windows are toggled opposite each other, so after this call exactly one of them
        // is enabled.
        this.guiSubmitName.enabled = bEnable;
        this.guiNameCreation.enabled = !bEnable;
    }

    /// <summary>
    /// Handles a two-part name typed by the user. Preset combinations are rejected locally, and
    /// anything else is sent for a server check with all part codes set to 0.
    /// </summary>
    public void SubmitName(CnEvent myEvent)
    {
        string strFirst = (string)myEvent[0];
        string strLast = (string)myEvent[1];
        //CHK
        bFail = false;

        if (bFail)
        {
            Debug.Log("Name cannot be used");
            cnSystemMessageManager.SendSystemMessageBox(gameObject, 192, "", "", null);
            return;
        }


        // CheckNameList returns true only when the name is not a preset combination.
        if(CheckNameList(strFirst, strLast))
        {
            // Final Check Request here.
            CnEvent tempEvent = new CnEvent();
            tempEvent[0] = strFirst;
            tempEvent[1] = strLast;
            tempEvent[2] = 0;
            tempEvent[3] = 0;
            tempEvent[4] = 0;

            FinalNameCheck(tempEvent);
        }
        else
        {
            cnSystemMessageManager.SendSystemMessageBox(gameObject, 192, "", "", null);
        }
    }

    /// <summary>
    /// Single-name variant: the name goes in the last-name slot and the first name is left empty.
    /// The locale branch that sends only the last name checks it; under the other branch the empty
    /// first name means nothing is sent.
    /// </summary>
    public void SubmitName2(CnEvent myEvent)
    {
        string strFirst = (string)myEvent[0];

        //CHK
        bFail = false;
        // The slang check runs only when InitMode found a SlangChecker.
        if (schecker)
        {
            if (!schecker.NameCheck(strFirst))
            {
                Debug.Log("Firstname Slangcheck failed!");
                bFail = true;
            }
        }
        if (bFail)
        {
            Debug.Log("Name cannot be used");
            cnSystemMessageManager.SendSystemMessageBox(gameObject, 192, "", "", null);
            return;
        }
        // Final Check Request here.
        CnEvent tempEvent = new CnEvent();
        tempEvent[0] = "";
        tempEvent[1] = strFirst;
        tempEvent[2] = 0;
        tempEvent[3] = 0;
        tempEvent[4] = 0;

        FinalNameCheck(tempEvent);
    }

    /// <summary>
    /// Returns false when the typed name equals a preset combination from the GUI lists, compared
    /// after lowercasing both sides. Index 0 of each list is never compared.
    /// </summary>
    public bool CheckNameList( string strFirst, string strLast )
    {
        string[]	arrFirst = guiNameCreation.arrFirstName;
        string[]	arrMiddle = guiNameCreation.arrMiddleName;
        string[]	arrLast = guiNameCreation.arrLastName;

		strFirst = strFirst.ToLower();
		strLast = strLast.ToLower();

        // With no last name, only the first name is matched against the first-name list.
        if (strLast.Length == 0)
        {
            // first name 만 체크
            for (int i = 1; i < arrFirst.Length; i++)
            {
				if( string.Compare( strFirst, arrFirst[i].ToLower() ) == 0 )
                    return false;
            }
        }
        else
        {
            for (int i = 1; i < arrFirst.Length; i++)
            {
				string FirstName;

				FirstName = arrFirst[i].ToLower();

				if( string.Compare( strFirst,  FirstName) == 0 )
                {
                    for (int j = 1; j < arrMiddle.Length; j++)
                    {
						string MiddleName;

						MiddleName = arrMiddle[j].ToLower();

						// The typed last name is split into a middle-list prefix and a last-list
						// remainder. With middle "mc" and last "grath", typed "McGrath" becomes
						// "mcgrath": the prefix "mc" matches, the rest "grath" matches, and false
						// is returned. An empty middle entry matches any prefix, so the whole last
						// name is then compared. The length test keeps Substring in range.
						if( MiddleName.Length <= strLast.Length &&
							string.Compare( strLast.Substring(0, MiddleName.Length ), MiddleName ) == 0 )
                        {
                            for (int k = 1; k < arrLast.Length; k++)
                            {
								string LastName;

								LastName = arrLast[k].ToLower();

								if (string.Compare(strLast.Substring(MiddleName.Length), LastName) == 0)
                                    return false;
                            }
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Switches to select mode first, then initialises the character-select HUD.
    /// </summary>
    public void ExitNameCreation()
    {
        CnEvent tempEvent = new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnModeService.FuncType.ChangeMode);
        tempEvent[0] = (int)CnModeService.Mode.Select;
        CnEvent.SendEvent(tempEvent);
        CnEvent.SendEvent(new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnModeService.FuncType.InitMode, (int)CnHUD.Type.CHARACTERSELECT));
        
        SoundUtil.StopUIModeSound();        
    }

    /// <summary>
    /// Runs after the user confirms a saved or changed name. With flag 2 it selects the renamed
    /// character by UID and leaves naming. Otherwise it returns to the character mode with the save
    /// reply that ReceivePacket kept in temp.
    /// </summary>
    public void TempNameOk()
    {
        if (this.iNameCheckFlag == 2)
        {
            CnEvent e = new CnEvent((int)CnClass.E_TYPE_CHARACTERCREATION, (int)CnCharacterCreationService.FuncType.NetworkConnect);
            sP_CL2LS_REQ_CHAR_SELECT data = new sP_CL2LS_REQ_CHAR_SELECT();
            data.iPC_UID = this.iPCUID;
            csSocketData send = new csSocketData();
            send.InitPacket(Marshal.SizeOf(typeof(sP_CL2LS_REQ_CHAR_SELECT)),
                (uint)PACKET_ID.P_CL2LS_REQ_CHAR_SELECT);
            send.SetStruct(data);
            e[0] = send;
            CnEvent.SendEvent(e);
            Logger.Log("sP_CL2LS_REQ_CHAR_SELECT");

            ExitNameCreation();
        }
        else
        {
            CnEvent tempEvent = new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnModeService.FuncType.ChangeMode);
            tempEvent[0] = (int)CnModelessDialogService.DialogType.CHARACTERSELECT;
            CnEvent.SendEvent(tempEvent);

            CnEvent tempEvent2 = new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnModeService.FuncType.InitMode, (int)CnModelessDialogService.DialogType.CHARACTER);
            tempEvent2[0] = temp;
            tempEvent2[1] = guiNameCreation.bGenerate;
            tempEvent2[2] = true;
            CnEvent.SendEvent(tempEvent2);
        }
    }

    /// <summary>
    /// Asks the login service for the remaining tries after a shard selection failure. An iReturn
    /// of 0 sends the user back to login and world select.
    /// </summary>
    void ShardSelectFail()
    {
        CnEvent e = new CnEvent((int)CnClass.E_TYPE_CHARACTERCREATION, (int)CnLoginService.FuncType.TryCount);
        CnEvent.SendEvent(e);
        if (e.iReturn == 0)
        {
            CnEvent tempEvent = new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnModeService.FuncType.ChangeMode);
            tempEvent[0] = (int)CnModeService.Mode.Login;
            CnEvent.SendEvent(tempEvent);
            CnEvent.SendEvent(new CnEvent((int)CnClass.E_TYPE_MODESERVICE, (int)CnModeService.FuncType.InitMode, (int)CnHUD.Type.WORLDSELECT));

            // Outside the editor, focus and world updates are suspended, resolution saving is
            // turned off, and the hosting web page's HomePage function is called with this
            // GameObject.
            if (!Application.isEditor)
            {
                cnSystemMessageManager.SetFocusOUt(true);
                CnEvent.SendEvent(new CnEvent((int)CnClass.E_TYPE_OTHERS, (int)CnOthersService.FuncType.InFrame));
                WorldDataContainer.SkipUpdate(true);
                GameFrame.bSaveResolution = false;
                Application.ExternalCall("HomePage", new object[] { gameObject });
            }
        }
    }
}
