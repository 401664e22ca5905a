// Stand-in for the game's login (LS) and shard (FE) server, on one port of 127.0.0.1. It frames,
// encrypts and lays out every packet with the client's own code (csSocketData, csSocketManager's
// cipher, the cn_protocol_* structs) and keeps the accounts and characters made during its run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// The client's cipher, run with the key of one connection: the two steps of csSocketManager's
    /// Encrypt_Data and Decrypt_Data, in their order, with the key handed in, so that no static
    /// key or direction flag of a client in the same process is touched.
    /// </summary>
    public class SessionCipher : csSocketManager
    {
        static readonly Func<ulong, byte[], int, int> Xor = Step<Func<ulong, byte[], int, int>>("Encrypt_xor_64bit");
        static readonly Func<int, byte[], int, int> ByteChange = Step<Func<int, byte[], int, int>>("Encrypt_byte_change_A");

        static T Step<T>(string name) where T : Delegate
        {
            return (T)typeof(csSocketManager).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).CreateDelegate(typeof(T));
        }

        // The block size that Encrypt_Data and Decrypt_Data compute.
        static int ERSize(int size) { return ((size % (int)(DefaultERSize / 2 + 1)) * 2) + (int)DefaultERSize; }

        public static ulong Default { get { return DefaultKey; } }

        public static void Encrypt(byte[] data, int size, ulong key)
        {
            ByteChange(ERSize(size), data, Xor(key, data, size));
        }

        public static void Decrypt(byte[] data, int size, ulong key)
        {
            Xor(key, data, ByteChange(ERSize(size), data, size));
        }
    }

    public class Character
    {
        public long Uid;
        public int Id;
        public sbyte Slot;
        public short Level = 1;
        public sPCStyle Style;
        public sPCStyle2 Style2;
        public sOnItem Items;
        // A new character starts in the middle of dong (12, 2) of the free zone, whose map the data folder holds
        // (server units: client metres × 100; a dong is 512 m).
        public const int StartX = 640000, StartY = 128000;
        public int X = StartX, Y = StartY, Z, Angle;
        public int HP = GameService.StartHP;
        public int Taros;
        public int BatteryW, BatteryN;
        public int FusionMatter;
        public sItemBase[] Inven = new sItemBase[GameService.InvenSlots];
        public sItemBase[] Worn = new sItemBase[12];
        public sItemBase[] Bank = new sItemBase[GameService.BankSlots];
        /// <summary>Newest first.</summary>
        public List<Email> Mail = new List<Email>();
        public List<int> Tasks = new List<int>();
        /// <summary>The kills counted for each task in play, by task id.</summary>
        public Dictionary<int, int> TaskKills = new Dictionary<int, int>();
        public int DoNotDisturb, BlockInspect, BlockBuddyWarp;
        public int AttendanceClaimed, AttendanceStreak;
        /// <summary>The nano bank by nano id (its index), the three nano slots and the active one.</summary>
        public sNano[] Nanos = new sNano[42];
        public short[] NanoSlots = new short[3];
        public short ActiveNano = -1;
        public DateTime LastAttendance;
        /// <summary>Kills and unlock of each monster card, by card id.</summary>
        public Dictionary<int, sMonsterCardState> Cards = new Dictionary<int, sMonsterCardState>();
        /// <summary>The dyed items' colours, by slot: worn 0..11, then the bag from 12.</summary>
        public Dictionary<int, int> Dye = new Dictionary<int, int>();
        /// <summary>The buy-back list: items sold to vendors and what they fetched.</summary>
        public List<Tuple<sItemBase, int>> Sold = new List<Tuple<sItemBase, int>>();
        /// <summary>The items registered to the item collection.</summary>
        public List<sItemBase> Collection = new List<sItemBase>();
        /// <summary>The quick bar's eight slots.</summary>
        public sQuickSlot[] QuickSlots = new sQuickSlot[8];
        /// <summary>The warp locations registered at transport NPCs, location n as bit n - 1.</summary>
        public int WarpLocations;
        /// <summary>The guide (5, the first guide, until changed at the guide changer) and the changes made.</summary>
        public short Mentor = 5, MentorCount;
        /// <summary>When the ring race running started, null when none is.</summary>
        public DateTime? RaceStarted;
        /// <summary>The missions cleared, sent as the enter reply's quest flags.</summary>
        public List<int> ClearedMissions = new List<int>();
        /// <summary>The special states staff set (1 the staff marker, 2 invisible, 4 invulnerable, 64 muted), as the client's Status reads them.</summary>
        public sbyte SpecialState;

        public string Name { get { return Style.szFirstName + " " + Style.szLastName; } }

        /// <summary>The place and facing a move, jump or ride reports, kept for the other players and the next login.</summary>
        public Character At(int x, int y, int z, int angle)
        {
            X = x; Y = y; Z = z; Angle = angle;
            return this;
        }
    }

    public class Account
    {
        public string Id, Password;
        public sbyte LastSlot;
        public List<Character> Characters = new List<Character>();

        public Character Find(long uid)
        {
            return Characters.Find(c => c.Uid == uid);
        }
    }

    /// <summary>
    /// One client connection: the key the client encrypts with now, the key it decrypts game
    /// server replies with, and the type of the last packet it sent (the client decrypts with
    /// FEKey after sending a game server packet, else with its own key).
    /// </summary>
    public class Session
    {
        public Stream Stream;
        public ulong Key = SessionCipher.Default;
        public ulong FEKey;
        public uint LastType;
        public Account Account;
        public Character Selected;
        public bool InWorld;
    }

    public partial class GameService : IDisposable
    {
        public const int DefaultPort = 23000;
        /// <summary>
        /// Inventory slots, as many as the enter reply's aInven holds.
        /// </summary>
        public const int InvenSlots = 50;
        /// <summary>
        /// HP of a new character: the level-1 maximum of the client's avatar table (m_iMaxHP).
        /// </summary>
        public const int StartHP = 450;

        readonly TcpListener listener;
        readonly object gate = new object();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<long, Tuple<Account, Character, ulong>> pendingEnters = new Dictionary<long, Tuple<Account, Character, ulong>>();
        readonly System.Random random = new System.Random();
        long nextUid = 1;
        int nextId = 1;
        volatile bool running;

        public Action<string> Log = s => { };
        public int Port { get; private set; }

        readonly ServerSettings settings;

        public GameService(int port, ServerSettings settings = null)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            this.settings = settings ?? new ServerSettings();
            foreach (ServerSettings.NpcSetting n in this.settings.Npcs) npcs[n.Id] = new Npc(n);
            foreach (ServerSettings.PlayerSetting p in this.settings.Players) AddPlayer(p);
            foreach (ServerSettings.PlayerSetting p in this.settings.Players) Keep(accounts[p.Id].Characters[0], p);
        }

        public void Start()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            running = false;
            listener.Stop();
        }

        void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            var session = new Session { Stream = client.GetStream() };
            try
            {
                using (client)
                {
                    byte[] head = new byte[4];
                    while (running && ReadFully(session.Stream, head, 4))
                    {
                        if (IsHttp(head)) { ServeHttp(session.Stream, head); return; }
                        uint size = BitConverter.ToUInt32(head, 0);
                        if (size < 4 || size > 8192) return;
                        var packet = new csSocketData();
                        if (!ReadFully(session.Stream, packet.m_PacketData, (int)size)) return;
                        packet.m_iPacketSize = size;
                        lock (gate)
                        {
                            SessionCipher.Decrypt(packet.m_PacketData, (int)size, session.Key);
                            session.LastType = packet.GetPacketType();
                            Handle(session, packet);
                        }
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                lock (gate) Leave(session);
            }
        }

        static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        /// <summary>
        /// csSocketData.GetStructT and SetStruct marshal through one static buffer, which a client
        /// in the same process (the tests) uses at the same time; the server marshals through its own.
        /// </summary>
        static T Get<T>(csSocketData p, int offset) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            if (p.m_iPacketSize < 4 + offset + size) throw new IOException("short packet");
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(p.m_PacketData, 4 + offset, buffer, size);
                return Marshal.PtrToStructure<T>(buffer);
            }
            finally { Marshal.FreeHGlobal(buffer); }
        }

        static void Put(csSocketData p, object body, int offset)
        {
            int size = Marshal.SizeOf(body.GetType());
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(body, buffer, false);
                Marshal.Copy(buffer, p.m_PacketData, 4 + offset, size);
            }
            finally { Marshal.FreeHGlobal(buffer); }
        }

        void Send(Session session, uint type, object body)
        {
            var packet = new csSocketData();
            packet.InitPacket(Marshal.SizeOf(body.GetType()), type);
            Put(packet, body, 0);
            Write(session, packet);
            Log(string.Format("  -> 0x{0:X8} {1}", type, body.GetType().Name));
        }

        void Send(Session session, csSocketData packet)
        {
            Write(session, packet);
            Log(string.Format("  -> 0x{0:X8}", packet.GetPacketType()));
        }

        /// <summary>
        /// A reply whose reader reads no body. csSocket.Update takes a packet only while more than
        /// 8 bytes are buffered, so a lone reply of type alone would never be read: it carries one
        /// zero int.
        /// </summary>
        void SendBare(Session session, uint type)
        {
            var packet = new csSocketData();
            packet.InitPacket(4, type);
            Put(packet, 0, 0);
            Send(session, packet);
        }

        /// <summary>
        /// Frames [size][type + body] as csSocket.Send does, encrypted with the key the client
        /// will decrypt it with. Encrypts a copy, so that one packet can go to several players.
        /// </summary>
        void Write(Session session, csSocketData packet)
        {
            int size = (int)packet.m_iPacketSize;
            byte[] frame = new byte[size + 4];
            BitConverter.GetBytes((uint)size).CopyTo(frame, 0);
            byte[] data = new byte[size];
            Array.Copy(packet.m_PacketData, data, size);
            SessionCipher.Encrypt(data, size, session.LastType >= 0x13000000u ? session.FEKey : session.Key);
            Array.Copy(data, 0, frame, 4, size);
            try { session.Stream.Write(frame, 0, frame.Length); }
            catch (IOException) { }             // another player's connection that has gone
            catch (ObjectDisposedException) { }
        }

        static ulong ServerTime()
        {
            return (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        void Handle(Session s, csSocketData p)
        {
            uint type = p.GetPacketType();
            Log(string.Format("<-  0x{0:X8}", type));
            switch ((P_CL2LS)type)
            {
                case P_CL2LS.REQ_LOGIN: Login(s, Get<sP_CL2LS_REQ_LOGIN>(p, 0)); return;
                case P_CL2LS.REQ_SHARD_LIST_INFO: Send(s, (uint)P_LS2CL.REP_SHARD_LIST_INFO_SUCC, ChannelList()); return;
                case P_CL2LS.REQ_SERVER_SELECT:
                    if (s.Account == null) return;
                    foreach (Character c in s.Account.Characters) Send(s, (uint)P_LS2CL.REP_CHAR_INFO, CharInfo(c));
                    return;
                case P_CL2LS.REQ_CHECK_CHAR_NAME: CheckName(s, Get<sP_CL2LS_REQ_CHECK_CHAR_NAME>(p, 0)); return;
                case P_CL2LS.REQ_SAVE_CHAR_NAME: SaveName(s, Get<sP_CL2LS_REQ_SAVE_CHAR_NAME>(p, 0)); return;
                case P_CL2LS.REQ_CHANGE_CHAR_NAME: ChangeName(s, Get<sP_CL2LS_REQ_CHANGE_CHAR_NAME>(p, 0)); return;
                case P_CL2LS.REQ_CHAR_CREATE: Create(s, Get<sP_CL2LS_REQ_CHAR_CREATE>(p, 0)); return;
                case P_CL2LS.REQ_SAVE_CHAR_TUTOR:
                    {
                        var req = Get<sP_CL2LS_REQ_SAVE_CHAR_TUTOR>(p, 0);
                        Character c = s.Account == null ? null : s.Account.Find(req.iPC_UID);
                        if (c != null) c.Style2.iTutorialFlag = req.iTutorialFlag;
                        return;
                    }
                case P_CL2LS.REQ_CHAR_SELECT:
                    {
                        var req = Get<sP_CL2LS_REQ_CHAR_SELECT>(p, 0);
                        s.Selected = s.Account == null ? null : s.Account.Find(req.iPC_UID);
                        if (s.Selected == null)
                        {
                            Send(s, (uint)P_LS2CL.REP_CHAR_SELECT_FAIL, new sP_LS2CL_REP_CHAR_SELECT_FAIL { iErrorCode = 1 });
                            return;
                        }
                        s.Account.LastSlot = s.Selected.Slot;
                        Send(s, (uint)P_LS2CL.REP_CHAR_SELECT_SUCC, new sP_LS2CL_REP_CHAR_SELECT_SUCC());
                        return;
                    }
                case P_CL2LS.REQ_CHAR_DELETE:
                    {
                        var req = Get<sP_CL2LS_REQ_CHAR_DELETE>(p, 0);
                        Character c = s.Account == null ? null : s.Account.Find(req.iPC_UID);
                        if (c == null)
                        {
                            Send(s, (uint)P_LS2CL.REP_CHAR_DELETE_FAIL, new sP_LS2CL_REP_CHAR_DELETE_FAIL { iErrorCode = 1 });
                            return;
                        }
                        s.Account.Characters.Remove(c);
                        Send(s, (uint)P_LS2CL.REP_CHAR_DELETE_SUCC, new sP_LS2CL_REP_CHAR_DELETE_SUCC { iSlotNum = c.Slot });
                        return;
                    }
                case P_CL2LS.REQ_SHARD_SELECT: ShardSelect(s, Get<sP_CL2LS_REQ_SHARD_SELECT>(p, 0).ShardNum); return;
            }
            switch ((P_CL2FE)type)
            {
                case P_CL2FE.REQ_PC_ENTER: Enter(s, Get<sP_CL2FE_REQ_PC_ENTER>(p, 0)); return;
                case P_CL2FE.REQ_PC_LOADING_COMPLETE: LoadingComplete(s); return;
            }
            if (s.InWorld) HandleWorld(s, type, p);
            // Keep-alive answers and duplicate-exit requests need no reply here.
        }

        void Login(Session s, sP_CL2LS_REQ_LOGIN req)
        {
            string id = (req.szID ?? "").Trim();
            string password = req.szPassword ?? "";
            Account account;
            accounts.TryGetValue(id, out account);
            int error = -1;
            if (id.Length == 0 || password.Trim().Length == 0)
                error = 11;                 // ID or password too short
            else if (req.iLoginType == 3 && account != null)
                error = 15;                 // registration: the ID is taken
            else if (account != null && account.Password != password)
                error = 2;                  // the ID and password do not match
            if (error >= 0)
            {
                Send(s, (uint)P_LS2CL.REP_LOGIN_FAIL, new sP_LS2CL_REP_LOGIN_FAIL { iErrorCode = error, szID = id });
                return;
            }
            if (account == null)
            {
                account = new Account { Id = id, Password = password };
                accounts[id] = account;
            }
            s.Account = account;
            ulong time = ServerTime();
            var succ = new sP_LS2CL_REP_LOGIN_SUCC
            {
                iCharCount = (sbyte)account.Characters.Count,
                iSlotNum = account.LastSlot,
                // No billing here: every account is unpaid.
                iPaymentFlag = 0,
                uiSvrTime = time,
                szID = id,
            };
            Send(s, (uint)P_LS2CL.REP_LOGIN_SUCC, succ);
            // The client changes keys as it reads this reply (CnLoginMode.ReceivePacket).
            s.Key = csSocketManager.Creat_64Bit_Key(time, succ.iCharCount + 1, succ.iSlotNum + 1);
            s.FEKey = csSocketManager.Creat_64Bit_Key(SessionCipher.Default, req.iClientVerC, 1);
        }

        bool NameTaken(string first, string last, Character except)
        {
            foreach (Account a in accounts.Values)
                foreach (Character c in a.Characters)
                    if (c != except && c.Style.szFirstName == first && c.Style.szLastName == last) return true;
            return false;
        }

        void CheckName(Session s, sP_CL2LS_REQ_CHECK_CHAR_NAME req)
        {
            if (NameTaken(req.szFirstName, req.szLastName, null))
                Send(s, (uint)P_LS2CL.REP_CHECK_CHAR_NAME_FAIL, new sP_LS2CL_REP_CHECK_CHAR_NAME_FAIL { iErrorCode = 4 }); // taken (the client's message 228)
            else
                Send(s, (uint)P_LS2CL.REP_CHECK_CHAR_NAME_SUCC, new sP_LS2CL_REP_CHECK_CHAR_NAME_SUCC { szFirstName = req.szFirstName, szLastName = req.szLastName });
        }

        /// <summary>
        /// Slots 3 and 4 are for paying accounts (PriteLioCharSelection locks them while
        /// iPaymentFlag is 0); every account here is unpaid, so only slots 1 and 2 take a character.
        /// </summary>
        const int FreeSlots = 2;

        void SaveName(Session s, sP_CL2LS_REQ_SAVE_CHAR_NAME req)
        {
            if (s.Account == null || NameTaken(req.szFirstName, req.szLastName, null)
                || req.iSlotNum < 1 || req.iSlotNum > FreeSlots
                || s.Account.Characters.Exists(c => c.Slot == req.iSlotNum))
            {
                Send(s, (uint)P_LS2CL.REP_SAVE_CHAR_NAME_FAIL, new sP_LS2CL_REP_SAVE_CHAR_NAME_FAIL { iErrorCode = 1 });
                return;
            }
            var character = new Character { Uid = nextUid++, Id = nextId++, Slot = req.iSlotNum, Taros = settings.StartTaros };
            character.Style.iPC_UID = character.Uid;
            character.Style.iNameCheck = 1;
            character.Style.iGender = req.iGender;
            character.Style.szFirstName = req.szFirstName;
            character.Style.szLastName = req.szLastName;
            s.Account.Characters.Add(character);
            Send(s, (uint)P_LS2CL.REP_SAVE_CHAR_NAME_SUCC, new sP_LS2CL_REP_SAVE_CHAR_NAME_SUCC
            {
                iPC_UID = character.Uid,
                iSlotNum = character.Slot,
                iGender = req.iGender,
                szFirstName = req.szFirstName,
                szLastName = req.szLastName,
            });
        }

        void ChangeName(Session s, sP_CL2LS_REQ_CHANGE_CHAR_NAME req)
        {
            Character c = s.Account == null ? null : s.Account.Find(req.iPCUID);
            if (c == null || NameTaken(req.szFirstName, req.szLastName, c))
            {
                Send(s, (uint)P_LS2CL.REP_CHANGE_CHAR_NAME_FAIL, new sP_LS2CL_REP_CHANGE_CHAR_NAME_FAIL { iPC_UID = req.iPCUID, iSlotNum = req.iSlotNum, iErrorCode = 1 });
                return;
            }
            c.Style.szFirstName = req.szFirstName;
            c.Style.szLastName = req.szLastName;
            c.Style.iNameCheck = 1;
            Send(s, (uint)P_LS2CL.REP_CHANGE_CHAR_NAME_SUCC, new sP_LS2CL_REP_CHANGE_CHAR_NAME_SUCC
            {
                iPC_UID = c.Uid,
                iSlotNum = c.Slot,
                szFirstName = c.Style.szFirstName,
                szLastName = c.Style.szLastName,
            });
        }

        /// <summary>
        /// Gives the named character its look: the request's style less the UID, name and name
        /// check the server keeps.
        /// </summary>
        void Create(Session s, sP_CL2LS_REQ_CHAR_CREATE req)
        {
            Character c = s.Account == null ? null : s.Account.Find(req.PCStyle.iPC_UID);
            if (c == null)
            {
                Send(s, (uint)P_LS2CL.REP_CHAR_CREATE_FAIL, new sP_LS2CL_REP_CHAR_CREATE_FAIL { iErrorCode = 1 });
                return;
            }
            sPCStyle look = req.PCStyle;
            look.iPC_UID = c.Uid;
            look.szFirstName = c.Style.szFirstName;
            look.szLastName = c.Style.szLastName;
            look.iNameCheck = c.Style.iNameCheck;
            c.Style = look;
            c.Items = req.sOn_Item;
            c.Worn = Equip(c);
            c.Style2.iAppearanceFlag = 1;
            Send(s, (uint)P_LS2CL.REP_CHAR_CREATE_SUCC, new sP_LS2CL_REP_CHAR_CREATE_SUCC
            {
                iLevel = c.Level,
                sPC_Style = c.Style,
                sPC_Style2 = c.Style2,
                sOn_Item = c.Items,
            });
        }

        /// <summary>
        /// The items a new character wears as equip slots (the slot number is the item type): 0 hand, 1 upper body,
        /// 2 lower body, 3 feet, 4 head, 5 face, 6 back.
        /// </summary>
        static sItemBase[] Equip(Character c)
        {
            var equip = new sItemBase[12];
            short[] ids = { c.Items.iEquipHandID, c.Items.iEquipUBID, c.Items.iEquipLBID, c.Items.iEquipFootID, c.Items.iEquipHeadID, c.Items.iEquipFaceID, c.Items.iEquipBackID };
            for (int i = 0; i < ids.Length; i++)
            {
                equip[i].iType = (short)i;
                equip[i].iID = ids[i];
            }
            return equip;
        }

        static sP_LS2CL_REP_CHAR_INFO CharInfo(Character c)
        {
            return new sP_LS2CL_REP_CHAR_INFO
            {
                iSlot = c.Slot,
                iLevel = c.Level,
                sPC_Style = c.Style,
                sPC_Style2 = c.Style2,
                iX = c.X,
                iY = c.Y,
                iZ = c.Z,
                aEquip = c.Worn,
                aiDyeColors = new int[12],
            };
        }

        /// <summary>
        /// The shard is this server: its address fills the 16-byte field as hexadecimal IPv4 text,
        /// which the client reads whole (padding would end up inside the address).
        /// </summary>
        public static byte[] AddressField(IPAddress address)
        {
            byte[] b = address.GetAddressBytes();
            string text = string.Format("0x{0:x14}", ((uint)b[0] << 24) | ((uint)b[1] << 16) | ((uint)b[2] << 8) | b[3]);
            return Encoding.ASCII.GetBytes(text);
        }

        /// <summary>The character enters the shard in the channel chosen on the server list.</summary>
        void ShardSelect(Session s, int channel)
        {
            if (s.Selected == null)
            {
                Send(s, (uint)P_LS2CL.REP_SHARD_SELECT_FAIL, new sP_LS2CL_REP_SHARD_SELECT_FAIL { iErrorCode = 1 });
                return;
            }
            channels[s.Selected] = channel >= 1 && channel <= Channels ? channel : 1;
            long serial;
            do serial = random.Next(1, int.MaxValue) * 4096L + random.Next(4096); while (pendingEnters.ContainsKey(serial));
            pendingEnters[serial] = Tuple.Create(s.Account, s.Selected, s.FEKey);
            Send(s, (uint)P_LS2CL.REP_SHARD_SELECT_SUCC, new sP_LS2CL_REP_SHARD_SELECT_SUCC
            {
                g_FE_ServerIP = AddressField(IPAddress.Loopback),
                g_FE_ServerPort = Port,
                iEnterSerialKey = serial,
            });
        }

        void Enter(Session s, sP_CL2FE_REQ_PC_ENTER req)
        {
            Tuple<Account, Character, ulong> entry;
            if (!pendingEnters.TryGetValue(req.iEnterSerialKey, out entry) || entry.Item1.Id != (req.szID ?? "").Trim())
            {
                Send(s, (uint)P_FE2CL.REP_PC_ENTER_FAIL, new sP_FE2CL_REP_PC_ENTER_FAIL { iErrorCode = 1 });
                return;
            }
            pendingEnters.Remove(req.iEnterSerialKey);
            s.Account = entry.Item1;
            s.Selected = entry.Item2;
            s.FEKey = entry.Item3;
            Character c = s.Selected;
            var load = new sPCLoadData2CL
            {
                iUserLevel = settings.StaffAccounts.Contains(s.Account.Id) ? StaffUserLevel : NormalUserLevel,
                PCStyle = c.Style,
                PCStyle2 = c.Style2,
                iLevel = c.Level,
                iMentor = c.Mentor,
                iMentorCount = c.MentorCount,
                iHP = c.HP,
                iCandy = c.Taros,
                iBatteryW = c.BatteryW,
                iBatteryN = c.BatteryN,
                iFusionMatter = c.FusionMatter,
                iFirstUseFlag1 = FirstUseFlags(c)[0], iFirstUseFlag2 = FirstUseFlags(c)[1],
                iSpecialState = c.SpecialState,
                iX = c.X,
                iY = c.Y,
                iZ = c.Z,
                iAngle = c.Angle,
                aEquip = c.Worn,
                aInven = (sItemBase[])c.Inven.Clone(),
                aQInven = new sItemBase[50],
                aNanoBank = c.Nanos,
                aNanoSlots = c.NanoSlots,
                iActiveNanoSlotNum = c.ActiveNano,
                aRunningQuest = RunningQuests(c),
                aQuestFlag = QuestFlags(c),
                aWyvernLocationFlag = new long[2],
                iWarpLocationFlag = c.WarpLocations,
                iFatigue_Level = 1,
            };
            ulong time = ServerTime();
            Send(s, (uint)P_FE2CL.REP_PC_ENTER_SUCC, new sP_FE2CL_REP_PC_ENTER_SUCC { iID = c.Id, PCLoadData2CL = load, uiSvrTime = time });
            // As GameFrame does on reading the reply.
            s.Key = csSocketManager.Creat_64Bit_Key(time, c.Id + 1, load.iFusionMatter + 1);
            SendMotd(s);
        }
    }
}
