// The stand-in game server's setting file (gameserver.json beside the program): the players it
// holds from its start, the buses and shinies in the shard, the accounts that are staff (none by default), a new character's taros, the NPCs in the shard and the NPC groups, what each vendor
// sells, the transport routes, the attendance event, the monster cards, what a break at the smith gives, the missions' tasks, the nano powers and the channels' sizes. The server has no game tables; these stand in for them.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    public class ServerSettings
    {
        public class NpcSetting
        {
            public int Id { get; set; }
            public int Type { get; set; }
            public int HP { get; set; }
            public int X { get; set; }
            public int Y { get; set; }
            public int Z { get; set; }
            public int Angle { get; set; }
            /// <summary>The vendor this NPC runs, 0 for none.</summary>
            public int VendorId { get; set; }
        }

        public class VendorItem
        {
            public short Type { get; set; }
            public short Id { get; set; }
            public int Opt { get; set; }
            public int TimeLimit { get; set; }
            public int Price { get; set; }
            public int SellPrice { get; set; }
        }

        public class VendorSetting
        {
            public int Id { get; set; }
            public List<VendorItem> Items { get; set; } = new List<VendorItem>();
        }

        /// <summary>A transport route: where it takes the player (eTT 1 is a warp) and its fare in taros.</summary>
        public class TransportSetting
        {
            public int Id { get; set; }
            public int Type { get; set; }
            public int X { get; set; }
            public int Y { get; set; }
            public int Z { get; set; }
            public int Cost { get; set; }
        }

        /// <summary>One day of the attendance event: its reward (an item and/or taros) and the level it needs.</summary>
        public class AttendanceDay
        {
            public short Day { get; set; }
            public short Rare { get; set; }
            public short Type { get; set; }
            public short Id { get; set; }
            public int Opt { get; set; }
            public int Taros { get; set; }
            public int ReqLevel { get; set; }
        }

        /// <summary>The attendance event; none when it has no days.</summary>
        public class AttendanceSetting
        {
            public string Title { get; set; }
            public string Desc { get; set; }
            public List<AttendanceDay> Days { get; set; } = new List<AttendanceDay>();
        }

        /// <summary>A monster card: the NPC type whose kills count for it, how many unlock it and its card item.</summary>
        public class MonsterCardSetting
        {
            public int CardId { get; set; }
            public int NpcType { get; set; }
            public int KillsRequired { get; set; }
            public short ItemType { get; set; }
            public short ItemId { get; set; }
        }

        /// <summary>An item: its type, its id in that type's table and its option (a general item's count).</summary>
        public class ItemSetting
        {
            public short Type { get; set; }
            public short Id { get; set; }
            public int Opt { get; set; }
        }

        /// <summary>What a chest (item type 9) of the chest table's id ChestId holds: the item it turns into when opened.</summary>
        public class ChestSetting : ItemSetting
        {
            public short ChestId { get; set; }
        }

        /// <summary>What breaking one item at the smith gives, and its fee in taros.</summary>
        public class BreakSetting : ItemSetting
        {
            public int Taros { get; set; }
        }

        /// <summary>
        /// A player the server holds from its start, as a live server's players are: an account
        /// (password as given) and its character in the first slot, past its tutorial.
        /// </summary>
        public class PlayerSetting
        {
            public string Id { get; set; }
            public string Password { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            /// <summary>The bag's items, from its first slot.</summary>
            public List<ItemSetting> Items { get; set; } = new List<ItemSetting>();
            /// <summary>The bank's items, from its first slot.</summary>
            public List<ItemSetting> Bank { get; set; } = new List<ItemSetting>();
            /// <summary>The kills counted for the monster cards so far, by card id.</summary>
            public Dictionary<int, int> CardKills { get; set; } = new Dictionary<int, int>();
            /// <summary>The warp locations registered at transport NPCs so far, location n as bit n - 1.</summary>
            public int WarpLocations { get; set; }
            /// <summary>The missions cleared so far.</summary>
            public List<int> ClearedMissions { get; set; } = new List<int>();
        }

        /// <summary>
        /// A mission task: the NPC type it hunts and how many kills end it (none: it ends at once), and its reward
        /// (taros, fusion matter, items), as the client's mission table names them.
        /// </summary>
        public class TaskSetting
        {
            public int Id { get; set; }
            public int EnemyType { get; set; }
            public int Kills { get; set; }
            public int Taros { get; set; }
            public int FusionMatter { get; set; }
            public List<ItemSetting> Items { get; set; } = new List<ItemSetting>();
            /// <summary>The mission whose last task this is: its end clears the mission (0: another task follows).</summary>
            public int Mission { get; set; }
        }

        /// <summary>
        /// A nano power, by its skill (the client's skill table): its kind as the client reads the result (1 damage,
        /// 3 to 5 and 8 damage and debuff, 2 heal), how much it deals or heals, the nano stamina a use takes and the
        /// time buff it puts on (the client's eCSTB number, 0 none): a debuff's on its target, any other's on the user
        /// while the nano is out.
        /// </summary>
        public class NanoPowerSetting
        {
            public int Skill { get; set; }
            public int Type { get; set; }
            public int Value { get; set; }
            public int Stamina { get; set; }
            public int Buff { get; set; }
        }

        public List<PlayerSetting> Players { get; set; } = new List<PlayerSetting>();
        /// <summary>
        /// A bus (a transport of type 3, its row in the client's transportation table) or a shiny
        /// (its row in the shiny table) standing in the shard, in server units.
        /// </summary>
        public class ThingSetting
        {
            public int Id { get; set; }
            public int Type { get; set; }
            public int X { get; set; }
            public int Y { get; set; }
            public int Z { get; set; }
        }

        public List<ThingSetting> Buses { get; set; } = new List<ThingSetting>();
        public List<ThingSetting> Shinies { get; set; } = new List<ThingSetting>();
        public List<string> StaffAccounts { get; set; } = new List<string>();
        public int StartTaros { get; set; }
        public List<NpcSetting> Npcs { get; set; } = new List<NpcSetting>();
        /// <summary>An NPC group, as the client's NPC group table has it: the NPC types of its members.</summary>
        public class NpcGroupSetting
        {
            public int Id { get; set; }
            public List<int> Members { get; set; } = new List<int>();
        }

        public List<NpcGroupSetting> NpcGroups { get; set; } = new List<NpcGroupSetting>();
        /// <summary>The combiner's fee in taros (the stand-in has no item prices to reckon it from).</summary>
        public int CombineTaros { get; set; }
        /// <summary>The smith's fee in taros for an enchantment.</summary>
        public int EnchantTaros { get; set; }
        public List<VendorSetting> Vendors { get; set; } = new List<VendorSetting>();
        public List<TransportSetting> Transports { get; set; } = new List<TransportSetting>();
        /// <summary>
        /// A warp NPC's warp row (by the number of the client's warp table): where it takes the player, and the item
        /// (type and id) the player must hold in the bag for it (ItemId 0: none).
        /// </summary>
        public class NpcWarpSetting
        {
            public int Id { get; set; }
            public int X { get; set; }
            public int Y { get; set; }
            public int Z { get; set; }
            public short ItemType { get; set; }
            public short ItemId { get; set; }
        }

        public List<NpcWarpSetting> NpcWarps { get; set; } = new List<NpcWarpSetting>();
        public AttendanceSetting Attendance { get; set; } = new AttendanceSetting();
        public List<MonsterCardSetting> MonsterCards { get; set; } = new List<MonsterCardSetting>();
        public BreakSetting Break { get; set; } = new BreakSetting();
        public List<TaskSetting> Tasks { get; set; } = new List<TaskSetting>();

        /// <summary>What a monster of an NPC type gives the player whose attack fells it.</summary>
        public class KillRewardSetting
        {
            public int NpcType { get; set; }
            public int Taros { get; set; }
            public int FusionMatter { get; set; }
        }

        public List<KillRewardSetting> KillRewards { get; set; } = new List<KillRewardSetting>();
        public List<NanoPowerSetting> NanoPowers { get; set; } = new List<NanoPowerSetting>();
        public List<ChestSetting> Chests { get; set; } = new List<ChestSetting>();
        /// <summary>What using a general item does, by its id: its kind as the client reads the result (2 heals the user) and how much.</summary>
        public class ItemPowerSetting
        {
            public short Id { get; set; }
            public int Type { get; set; }
            public int Value { get; set; }
        }

        public List<ItemPowerSetting> ItemPowers { get; set; } = new List<ItemPowerSetting>();
        /// <summary>The general items that are recustomize tickets (item type 17 in the client's table), by id.</summary>
        public List<short> RecustomizeTickets { get; set; } = new List<short>();
        /// <summary>
        /// A bus's route: the stops (server X, Y, Z) it drives to in turn from where it stands, at a speed in server
        /// units a second, and back to its start; it drives while someone rides it.
        /// </summary>
        public class BusRouteSetting
        {
            public int BusId { get; set; }
            public int Speed { get; set; }
            public List<int[]> Stops { get; set; } = new List<int[]>();
        }

        public List<BusRouteSetting> BusRoutes { get; set; } = new List<BusRouteSetting>();
        /// <summary>The message of the day a player gets on entering the shard (none when empty).</summary>
        public string Motd { get; set; } = "";
        /// <summary>The Providence jets in turn (ship 1, 2), each docked where it stands (server units); Type: the body it belongs to.</summary>
        public List<ThingSetting> Jets { get; set; } = new List<ThingSetting>();
        /// <summary>How many players fill a channel (BUSY), by channel number; 0 closes it. A channel not named is never full.</summary>
        public Dictionary<int, int> ChannelSizes { get; set; } = new Dictionary<int, int>();

        public static ServerSettings Load(string path)
        {
            if (!File.Exists(path)) return new ServerSettings();
            return JsonSerializer.Deserialize<ServerSettings>(File.ReadAllText(path));
        }
    }
}
