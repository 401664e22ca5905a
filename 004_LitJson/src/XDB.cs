using UnityEngine;
using System;
using System.IO;
#if !NO_MYSQL
using System.Data;
using System.Collections.Generic;
using System.Text;
using MySql.Data;
using MySql.Data.MySqlClient;
#endif

public class XDB : AssetData
{
    private struct Config
    {
        public static string UserName = "xdb_user";
        public static string Password = "PASSWORD_PLACEHOLDER";
        // The server's address comes from the setting XDB/address.txt in the data folder when it is
        // there (e.g. "127.0.0.1" or "127.0.0.1;Port=3307").
        public static string Url = File.Exists(Application.dataPath + "/XDB/address.txt") ? File.ReadAllText(Application.dataPath + "/XDB/address.txt").Trim() : "xdb-server.example";
        public static string DatabaseName = "XDB";
        public static string Pooling = "false";
    }


    #region IDbConnection
#if !NO_MYSQL
    private IDbConnection connection = null;


    public bool HasConnection()
    {
        return connection != null;
    }


    public bool IsStateOpen()
    {
        return this.HasConnection() && (connection.State == ConnectionState.Open);
    }


    public ConnectionState State
    {
        get
        {
            if (this.HasConnection())
                return connection.State;
            else
                return ConnectionState.Closed;

        }
    }


    public static string GetConnectionString()
    {
        return "Server=" + Config.Url
                + ";Database=" + Config.DatabaseName
                + ";User ID=" + Config.UserName
                + ";Password=" + Config.Password
                + ";Pooling=" + Config.Pooling
                + "";
    }


    public byte[] ToByteArray(string tableName)
    {
        List<byte> outputByteArray = new List<byte>();
        List<byte> typeArray = new List<byte>();
        List<byte> stringArray = new List<byte>();
        stringArray.Add(System.Text.Encoding.ASCII.GetBytes("#")[0]);

        List<byte> header = this.GetHeader(tableName);
        outputByteArray.AddRange(header);
        IDbCommand cmd = connection.CreateCommand();
        string sql = "SELECT * FROM `" + XDB.Config.DatabaseName + "`.`" + tableName.Replace("`", "``") + "` ORDER BY ID";
        cmd.CommandText = sql;
        IDataReader reader = cmd.ExecuteReader();
        int fieldCount = reader.FieldCount - 1;
        outputByteArray.AddRange(BitConverter.GetBytes(fieldCount));

        List<byte> recordsAsBytes = new List<byte>();

        for (int i = 1; i < reader.FieldCount; i++)
        {
            // With the way we're making our XDTs, we don't use the ID field
            // so we skip the first column.
            string typeName = reader.GetDataTypeName(i).ToUpper();
            switch (typeName)
            {
                case "FLOAT":
                    typeArray.Add((byte)DataType.Float);
                    break;
                case "INT":
                    typeArray.Add((byte)DataType.Int);
                    break;
                case "VARCHAR":
                    typeArray.Add((byte)DataType.String);
                    break;
                case "TEXT":
                case "BLOB":
                    typeArray.Add((byte)DataType.TextArea);
                    break;
                default:
                    throw new Exception("Unknown field type read from XDB");
            }
        }

        for (int i = 1; i < reader.FieldCount; i++)  // With the way we're making our XDTs, we don't use the ID field
        {                                           // so we skip the first column.
            string name = reader.GetName(i);         
            byte[] nameLength = BitConverter.GetBytes(name.Length);
            byte[] nameArray = System.Text.Encoding.ASCII.GetBytes(name);
            stringArray.AddRange(nameLength);
            stringArray.AddRange(nameArray);
        }

        int rows = 0;

        while (reader.Read())
        {
            rows++;

            for (int i = 1; i < reader.FieldCount; i++)
            { // With the way we're making our XDTs, we don't use the ID field
              // so we skip the first column.
              
                string typeName = reader.GetDataTypeName(i).ToUpper();
                switch (typeName)
                {
                    case "FLOAT":
                        {
                            float val = reader.IsDBNull(i) ? 0f : float.Parse(reader[i].ToString());
                            recordsAsBytes.AddRange(BitConverter.GetBytes(val));
                            break;
                        }
                    case "INT":
                        {
                            int val = reader.IsDBNull(i) ? 0 : int.Parse(reader[i].ToString());
                            recordsAsBytes.AddRange(BitConverter.GetBytes(val));
                            break;
                        }
                    case "VARCHAR":
                        {
                            string val = ((reader[i]).GetType()) == typeof(System.DBNull) ? "null" : (string)reader[i];
                            byte[] stringAsBytes = Encoding.ASCII.GetBytes(val);
                            byte[] stringLen = BitConverter.GetBytes(stringAsBytes.Length);
                            recordsAsBytes.AddRange(stringLen);
                            recordsAsBytes.AddRange(stringAsBytes);
                            break;
                        }
                    case "TEXT":
                    case "BLOB":
                        {
                            string val = ((reader[i]).GetType()) == typeof(System.DBNull) ? "null" : (string)reader[i];
                            byte[] stringAsBytes = Encoding.Unicode.GetBytes(val);
                            // A wide string's length counts UTF-16 code units, as the reader reads it.
                            byte[] stringLen = BitConverter.GetBytes(val.Length);
                            recordsAsBytes.AddRange(stringLen);
                            recordsAsBytes.AddRange(stringAsBytes);
                            break;
                        }
                    default:
                        throw new Exception("Unknown field type read from XDB");
                }
            }
        }

        reader.Close();
        cmd.Dispose();

        outputByteArray.AddRange(typeArray);
        outputByteArray.AddRange(BitConverter.GetBytes(rows));
        outputByteArray.AddRange(recordsAsBytes);
        outputByteArray.AddRange(stringArray);

        return outputByteArray.ToArray();
    }

    public MemoryStream ToMemoryStream(string tableName)
    {
        return new MemoryStream(this.ToByteArray(tableName));
    }

    public bool OpenConnection()
    {
        if (connection != null)
            this.CloseConnection();
        
        connection = new MySqlConnection(GetConnectionString());
        connection.Open();

        Logger.Log("Open connection to " 
            + Config.Url + "." + Config.DatabaseName
            + ": " + (IsStateOpen() ? "Success" : "Fail"));

        return IsStateOpen();
    }

    public List<byte> GetHeader(string tableName)
    {
        List<byte> output = new List<byte>();
        byte[] label = System.Text.Encoding.ASCII.GetBytes("Zenderix data export file");
        byte[] labelPad = new byte[32 - label.Length];
        byte[] format = BitConverter.GetBytes(3);

        if (BaseOptions.IsDebug && GetTableVersion(tableName) == -1)
            throw new Exception("Invalid table version for table: " + tableName);

        byte[] version = BitConverter.GetBytes(GetTableVersion(tableName));
        byte[] versionPad = new byte[24];

        output.AddRange(label);
        output.AddRange(labelPad);
        output.AddRange(format);
        output.AddRange(version);
        output.AddRange(versionPad);

        return output;
    }

    public static int GetTableVersion(string tableName)
    {
        if(!string.IsNullOrEmpty(tableName))
            switch (tableName)
        {
                case "ChatTable1st":
                return 1;
                case "ChatTable2nd":
                return 1;
                case "ChatTable3rd":
                return 1;
                case "AITable":
                return 1;
                case "AvatarGrowTable":
                return 4;
                case "AvatarTable":
                return 3;
                case "BarkerTable":
                return 2;
                case "ChatTable":
                return 1;
                case "ChatString":
                return 1;
                case "ChestChangeTable":
                return 2;
                case "ChestIconTable":
                return 1;
                case "ClassIcon":
                return 1;
                case "ClassSkill_BuffEffect":
                return 2;
                case "ClassSkill_Charging":
                return 1;
                case "ClassSkill_Icon":
                return 1;
                case "ClassSkill_Manager":
                return 1;
                case "ClassSkill_Skill":
                return 5;
                case "ClassSkill_Sound":
                return 1;
                case "ClassSkill_String":
                return 1;
                case "ClassString":
                return 1;
                case "ClassTable":
                return 1;
                case "ClassType":
                return 1;
                case "ClassWpnType":
                return 1;
                case "CombatAggroTable":
                return 1;
                case "CombatConstantsTable":
                return 3;
                case "CombiningTable":
                return 1;
                case "Condition_Character":
                return 1;
                case "CutSceneText":
                return 1;
                case "Description":
                return 1;
                case "DescriptionString":
                return 1;
                case "DescriptionTable":
                return 1;
                case "EmoteLink":
                return 1;
                case "EmoteTable":
                return 1;
                case "EmoteTexture":
                return 1;
                case "EnchantStuffItem":
                return 1;
                case "EnchantTable":
                return 1;
                case "FilterTable":
                return 1;
                case "FirstNameTable":
                return 1;
                case "FirstUseString":
                return 1;
                case "FirstUseTable":
                return 1;
                case "FreeZoneTable":
                return 1;
                case "GroupConstantsTable":
                return 1;
                case "GuideStringTable":
                return 1;
                case "GuideTable":
                return 2;
                case "HelpString":
                return 1;
                case "HelpTable":
                return 1;
                case "InstanceTable":
                return 5;
                case "ItemBackIcon":
                return 1;
                case "ItemBackMesh":
                return 2;
                case "ItemBackSound":
                return 1;
                case "ItemBackString":
                return 1;
                case "ItemBackTable":
                return 9;
                case "ItemChestString":
                return 1;
                case "ItemChestTable":
                return 4;
                case "ItemCreationTable":
                return 2;
                case "ItemDropTable":
                return 3;
                case "ItemFaceIcon":
                return 1;
                case "ItemFaceMesh":
                return 2;
                case "ItemFaceSound":
                return 1;
                case "ItemFaceString":
                return 1;
                case "ItemFaceTable":
                return 9;
                case "ItemGeneralIcon":
                return 1;
                case "ItemGeneralString":
                return 1;
                case "ItemGeneralTable":
                return 5;
                case "ItemGlassIcon":
                return 1;
                case "ItemGlassMesh":
                return 2;
                case "ItemGlassSound":
                return 1;
                case "ItemGlassString":
                return 1;
                case "ItemGlassTable":
                return 9;
                case "ItemHatIcon":
                return 1;
                case "ItemHatMesh":
                return 2;
                case "ItemHatSound":
                return 1;
                case "ItemHatString":
                return 1;
                case "ItemHatTable":
                return 9;
                case "ItemHeadIcon":
                return 1;
                case "ItemHeadMesh":
                return 2;
                case "ItemHeadSound":
                return 1;
                case "ItemHeadString":
                return 1;
                case "ItemHeadTable":
                return 9;
                case "ItemPantsIcon":
                return 1;
                case "ItemPantsMesh":
                return 2;
                case "ItemPantsSound":
                return 1;
                case "ItemPantsString":
                return 1;
                case "ItemPantsTable":
                return 9;
                case "ItemQuestIcon":
                return 1;
                case "ItemQuestString":
                return 1;
                case "ItemQuestTable":
                return 2;
                case "ItemShirtIcon":
                return 1;
                case "ItemShirtMesh":
                return 2;
                case "ItemShirtSound":
                return 1;
                case "ItemShirtString":
                return 1;
                case "ItemShirtTable":
                return 9;
                case "ItemShoesIcon":
                return 1;
                case "ItemShoesMesh":
                return 2;
                case "ItemShoesSound":
                return 1;
                case "ItemShoesString":
                return 1;
                case "ItemShoesTable":
                return 9;
                case "ItemSkillBookIcon":
                return 1;
                case "ItemSkillBookString":
                return 1;
                case "ItemSkillBookTable":
                return 5;
                case "ItemVehicleIcon":
                return 1;
                case "ItemVehicleMesh":
                return 2;
                case "ItemVehicleSound":
                return 1;
                case "ItemVehicleString":
                return 1;
                case "ItemVehicleTable":
                return 9;
                case "ItemWpnIcon":
                return 1;
                case "ItemWpnMesh":
                return 2;
                case "ItemWpnSound":
                return 1;
                case "ItemWpnString":
                return 1;
                case "ItemWpnTable":
                return 9;
                case "Journal_ID":
                return 1;
                case "LastNameTable":
                return 1;
                case "LVDiffRevise":
                return 1;
                case "M":
                return 1;
                case "MiddleNameTable":
                return 1;
                case "MissionField":
                return 8;
                case "MissionStringTable":
                return 1;
                case "Mob":
                return 1;
                case "NamefilterTable":
                return 1;
                case "NameString":
                return 1;
                case "Nano":
                return 1;
                case "NanoIcon":
                return 1;
                case "NanoMesh":
                return 2;
                case "NanoString":
                return 1;
                case "NanoTable":
                return 4;
                case "NanoTuneIcon":
                return 1;
                case "NanoTuneString":
                return 1;
                case "NanoTuneTable":
                return 3;
                case "NpcGroup":
                return 1;
                case "NpcIcon":
                return 1;
                case "NpcMesh":
                return 2;
                case "NpcString":
                return 3;
                case "NpcTable":
                return 17;
                case "Reward":
                return 1;
                case "RulesString":
                return 1;
                case "RulesTable":
                return 1;
                case "ServiceString":
                return 1;
                case "ShinyMesh":
                return 2;
                case "ShinyString":
                return 1;
                case "ShinyTable":
                return 1;
                case "SkillBuffEffect":
                return 3;
                case "SkillConstantsTable":
                return 1;
                case "SkillIcon":
                return 1;
                case "SkillString":
                return 1;
                case "SkillTable":
                return 5;
                case "StatusTable":
                return 1;
                case "SystemMessage":
                return 1;
                case "TransIcon":
                return 1;
                case "TransportationMesh":
                return 2;
                case "TransportationTable":
                return 2;
                case "TransportationWarpString":
                return 1;
                case "TransportationWyvernString":
                return 1;
                case "UnfilterTable":
                return 1;
                case "VendorTable":
                return 4;
                case "WarpLocationTable":
                return 3;
                case "WarpTable":
                return 4;
                case "WyvernLocationTable":
                return 3;
                case "XComTable":
                return 1;
        }

        throw new Exception("Version not known for table: " + tableName);
    }

    public void CloseConnection()
    {
        if (connection != null)
            connection.Close();

        connection = null;
    }

    public static XdtTableScript LoadData()
    {
        // Load tables
        SortedDictionary<string, AssetData.Reader> readers = new SortedDictionary<string, AssetData.Reader>();
        XDB xdb = new XDB();
        xdb.OpenConnection();

        foreach (string tableName in xdb.Table)
        {
            Logger.Log("Reading " + tableName);
            AssetData.Reader reader = new AssetData.Reader();
            reader.LoadFile(xdb, tableName);
            readers.Add(tableName, reader);
        }

        xdb.CloseConnection();

        return AssetData.LoadData(readers);
    }
  #endif
#endregion
}
