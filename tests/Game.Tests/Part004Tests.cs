// Part 004's jobs, one short test each through the first commit's code, then the rules of table
// lookups, the data files, paths, options and the .xdt format.
using System;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class Part004Tests
{
    public Part004Tests() { Engine.Reset(); }

    static string DataFile(string path) { return Path.Combine(Application.dataPath, path); }

    static JsonData XdtData() { return JsonMapper.ToObject(File.ReadAllText(DataFile("FFRShared.resourceFile/xdtdatas.txt"))); }

    // The rows of one table as the client's loader fills them: each key sets the public fields of
    // that name (a row class may repeat a base field's name).
    static T[] Rows<T>(JsonData table, string key) where T : new()
    {
        JsonData rows = table[key];
        T[] result = new T[rows.Count];
        for (int i = 0; i < rows.Count; i++)
        {
            result[i] = new T();
            foreach (string name in rows[i].Keys)
                foreach (var f in typeof(T).GetFields().Where(f => f.Name == name))
                    f.SetValue(result[i], Value(f.FieldType, rows[i][name]));
        }
        return result;
    }

    static object Value(Type type, JsonData v)
    {
        if (type.IsArray)
        {
            Array a = Array.CreateInstance(type.GetElementType(), v.Count);
            for (int i = 0; i < v.Count; i++) a.SetValue(Value(type.GetElementType(), v[i]), i);
            return a;
        }
        if (type == typeof(string)) return (string)v;
        if (type == typeof(float)) return v.IsDouble ? (float)(double)v : (float)(int)v;
        return (int)v;
    }

    static NanoTableScript NanoTable()
    {
        JsonData nano = XdtData()["m_pNanoTable"];
        NanoTableScript t = new NanoTableScript();
        t.m_pNanoData = Rows<NanoElement>(nano, "m_pNanoData");
        t.m_pNanoStringData = Rows<StringTableElement>(nano, "m_pNanoStringData");
        t.m_pNanoMeshData = Rows<MeshNameElement>(nano, "m_pNanoMeshData");
        t.m_pNanoIconData = Rows<IconElement>(nano, "m_pNanoIconData");
        t.m_pNanoTuneData = Rows<NanoTuneElement>(nano, "m_pNanoTuneData");
        t.m_pNanoTuneStringData = Rows<StringTableElement>(nano, "m_pNanoTuneStringData");
        t.m_pNanoTuneIconData = Rows<IconElement>(nano, "m_pNanoTuneIconData");
        return t;
    }

    // ---- jobs ----

    [Fact]
    public void TableLookupsAnswerFromTheRowsOfTheDataFile()
    {
        NanoTableScript nano = NanoTable();
        Assert.Equal(2, ((NanoElement)nano.GetAt((int)NanoTableScript.Type.Data, 2)).m_iNanoNumber);
        Assert.Equal("nano_breeze", ((MeshNameElement)nano.GetAt((int)NanoTableScript.Type.Mesh, 2)).m_pstrMMeshModelString);
        Assert.Equal(5, nano.GetNanoTuneDataByID(5).m_iSkillID);
    }

    // ---- table lookup rules ----

    [Fact]
    public void TuneLookupByIdGivesTheRowPositionAndAMissGivesZero()
    {
        NanoTableScript nano = NanoTable();
        Assert.Equal(3, nano.GetNanoTuneByID(3));
        Assert.Equal(0, nano.GetNanoTuneByID(99));
        Assert.Null(nano.GetNanoTuneDataByID(99));
    }

    [Fact]
    public void NanoStringIdsUpToAThousandAreLookedUpOneHigher()
    {
        NanoTableScript nano = NanoTable();
        nano.m_pNanoStringData[1].m_iID = 5;
        nano.m_pNanoStringData[2].m_iID = 1001;
        Assert.Same(nano.m_pNanoStringData[1], nano.GetNanoStringDataByID(4));
        Assert.Null(nano.GetNanoStringDataByID(5));
        Assert.Same(nano.m_pNanoStringData[2], nano.GetNanoStringDataByID(1001));
        Assert.Same(nano.m_pNanoStringData[2], nano.GetNanoStringDataByID(1000));
    }

    [Fact]
    public void AnUnknownTableNumberGivesNullWhileASingleTableIgnoresIt()
    {
        NameTableScript nameTable = new NameTableScript { m_pFirstName = new[] { new NameStringElement() } };
        Assert.Same(nameTable.m_pFirstName[0], nameTable.GetAt((int)NameTableScript.Type.First, 0));
        Assert.Null(nameTable.GetAt((int)NameTableScript.Type.Max, 0));
        MessageTableScript messages = new MessageTableScript { m_pMessageData = Rows<MessageElement>(XdtData()["m_pMessageTable"], "m_pMessageData") };
        Assert.Equal("Are you sure?", ((MessageElement)messages.GetAt(7, 1)).m_szString);
    }

    [Fact]
    public void ItemTablesKeepTheirRowsInTheOrderOfTheFileSoAnIdIsItsIndex()
    {
        JsonData hats = XdtData()["m_pHatItemTable"];
        EquipmentItemTableScript t = new EquipmentItemTableScript
        {
            m_pItemData = Rows<ItemElement>(hats, "m_pItemData"),
            m_pItemStringData = Rows<StringTableElement>(hats, "m_pItemStringData"),
            m_pItemIconData = Rows<IconElement>(hats, "m_pItemIconData"),
            m_pItemMeshData = Rows<MeshNameElement>(hats, "m_pItemMeshData"),
            m_pItemSoundData = Rows<SoundElement>(hats, "m_pItemSoundData"),
        };
        for (int id = 1; id < t.m_pItemData.Length; id++)
            Assert.Equal(id, ((ItemElement)t.GetAt((int)EquipmentItemTableScript.Type.Data, id)).m_iItemNumber);
        Assert.Equal("Beanie", ((StringTableElement)t.GetAt((int)EquipmentItemTableScript.Type.String, 2)).m_strName);
        Assert.Equal(402, ((IconElement)t.GetAt((int)EquipmentItemTableScript.Type.Icon, 2)).m_iIconNumber);
        Assert.Null(t.GetAt(5, 1));
    }

    // ---- region rules ----

    [Fact]
    public void TheRegionIsTheUsPresetWhateverTheLocalLineSays()
    {
        localized.SetLocalState("Local:2\nLocal:2");
        Assert.Equal(eLocal.US, localized.local);
        Assert.Equal(eLocalSysInOut.eLocalSysIn, localized.Upsell);
        Assert.Equal(eBankHalf.eBankHalfOff, localized.bankhalf);
        Assert.Equal(eUseCashItem.eNone, localized.cashitem);
    }
}
