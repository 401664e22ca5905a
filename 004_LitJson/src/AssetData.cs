/*
 * Turns binary table files into typed element arrays held by table script objects. A Reader parses
 * one table: a fixed header with a format check and a table version, one type byte per column,
 * then each row read column by column into a TempData list of boxed values. Each Create method
 * takes already loaded Readers, walks every row with a column cursor j, unboxes the values in a
 * fixed column order, and stores the built element in a script array. Trailing or inserted columns
 * are read only when the reader's m_iTableVersion passes that method's test, so the casts, the
 * column order and the version tests must all match the file.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

/// <summary>
/// Holds the Reader and TempData row types, the Create conversion routines, the column type codes,
/// and an instance-level list of table names exposed through Table and FileName.
/// </summary>
public class AssetData
{
    /// <summary>
    /// One table row. Values sit boxed in DataField in column order: INT columns as Int32, FLOAT as
    /// Single, STRING and WSTRING as string. Readers of a row must cast each value to the exact
    /// type it was stored with, because unboxing to another numeric type throws
    /// InvalidCastException.
    /// </summary>
    public class TempData
    {
        /// <summary>
        /// Filled only by appending in Reader.LoadTableData, so position k holds the k-th column
        /// whose type byte was recognised.
        /// </summary>
        public ArrayList DataField = new ArrayList();

        public object this[int index]
        {
            get
            {
                // ArrayList throws ArgumentOutOfRangeException for an index at or past Count. A
                // Create method that expects more columns than a row holds, for example an
                // optional column read from an older-version table, fails at this point.
                return DataField[index];
            }
            set
            {
                // An index at or past Count appends at the end rather than at that index. With
                // Count 2, setting this[5] stores the value at position 2, so writes past the end
                // must come in ascending order with no gaps to land where the caller expects.
                if (DataField.Count <= index)
                    DataField.Add(value);
                else
                    DataField[index] = value;
            }
        }

        /// <summary>
        /// Counts only the values actually stored. A column with an unrecognised type byte adds
        /// nothing, so this can be smaller than the reader's m_iFieldSize.
        /// </summary>
        public int GetCount()
        {
            return DataField.Count;
        }
    }

    static public XdtTableScript GetTableScript()
    {
        return null;
    }

    protected static XdtTableScript LoadData(SortedDictionary<string, AssetData.Reader> xdtlist)
    {
        return null;
    }

    /// <summary>
    /// Fills seven script arrays, each from its own reader. Every array is one slot longer than its
    /// reader's row count, and row i is stored at i + 1, so slot 0 stays null and element numbers
    /// start at 1. Example: a bus reader with 3 rows produces an array of length 4 with elements at
    /// 1, 2 and 3. The readers must already hold loaded rows, since only m_iTableSize and the row
    /// indexer are used.
    /// </summary>
    private static void CreateTransportTable(TransportationTableScript script, AssetData.Reader bus, AssetData.Reader busmesh, AssetData.Reader warp, AssetData.Reader warpstring, AssetData.Reader broomstick, AssetData.Reader broomstickstring, AssetData.Reader icon)
    {
        script.m_pTransportationData = new TransportationElement[bus.m_iTableSize + 1];
        // Bus rows have 11 int columns in exactly the order assigned below. j is the column
        // cursor; it is reset to 0 for every row and advanced once per read, so inserting or
        // removing one read shifts every later field by one column.
        for (int i = 0; i < bus.m_iTableSize; i++)
        {
            int j = 0;
            TransportationElement e = new TransportationElement();
            // The (int) cast unboxes a stored Int32. If the file typed this column as FLOAT or as
            // a string, the cast throws InvalidCastException and the whole conversion stops.
            e.m_iVehicleID = (int)bus[i][j++];
            e.m_iNPCID = (int)bus[i][j++];
            e.m_iLocalString = (int)bus[i][j++];
            e.m_iMoveType = (int)bus[i][j++];
            e.m_iStartLocation = (int)bus[i][j++];
            e.m_iEndLocation = (int)bus[i][j++];
            e.m_iCost = (int)bus[i][j++];
            e.m_iSpeed = (int)bus[i][j++];
            e.m_iMesh = (int)bus[i][j++];
            e.m_iSound = (int)bus[i][j++];
			// The route number is the eleventh and last column read, index 10, so a bus row with
			// fewer columns throws here.
			e.m_iRouteNum = (int)bus[i][j++];
            // Stored one slot up; nothing in this method writes slot 0 of any array.
            script.m_pTransportationData[i + 1] = e;
        }

        script.m_pTransportationMeshData = new MeshNameElement[busmesh.m_iTableSize + 1];
        for (int i = 0; i < busmesh.m_iTableSize; i++)
        {
            int j = 0;
            MeshNameElement e = new MeshNameElement();

            // The male model string is column 0 in every mesh-table version.
            e.m_pstrMMeshModelString = (string)busmesh[i][j++];
            // Version 1 mesh tables hold only the model string. The row is stored right away and
            // the five texture and female-model members keep their defaults. Any other version, 0
            // included, reads six string columns, indexes 0 to 5.
            if (busmesh.m_iTableVersion == 1)
            {
                script.m_pTransportationMeshData[i + 1] = e;
                continue;
            }

            e.m_pstrMTextureString = (string)busmesh[i][j++];
            e.m_pstrMTextureString2 = (string)busmesh[i][j++];
            e.m_pstrFMeshModelString = (string)busmesh[i][j++];
            e.m_pstrFTextureString = (string)busmesh[i][j++];
            e.m_pstrFTextureString2 = (string)busmesh[i][j++];


            script.m_pTransportationMeshData[i + 1] = e;
        }

        // Warp-location rows have six int columns, or seven when the warp reader's version is 3 or
        // more.
        script.m_pTransportationWarpLocation = new TransportLocationElement[warp.m_iTableSize + 1];
        for (int i = 0; i < warp.m_iTableSize; i++)
        {
            int j = 0;
            TransportLocationElement e = new TransportLocationElement();
            e.m_iLocationID = (int)warp[i][j++];
            e.m_iNPCID = (int)warp[i][j++];
            e.m_iXpos = (int)warp[i][j++];
            e.m_iYpos = (int)warp[i][j++];
            e.m_iZpos = (int)warp[i][j++];
            e.m_iIcon = (int)warp[i][j++];
			// Zone is the seventh column, index 6. For tables before version 3, m_iZone is not
			// assigned here. Reading it from a six-column row would throw, which is why the read
			// is gated.
			if(warp.m_iTableVersion >= 3)
			{
				e.m_iZone = (int)warp[i][j++];
			}
			
            script.m_pTransportationWarpLocation[i + 1] = e;
        }

        // Warp strings have exactly two string columns, name and info. A zero-length string in the
        // file arrives as the text "null" rather than a null reference (see LoadTableData).
        script.m_pTransportationWarpString = new TransportationStringElement[warpstring.m_iTableSize + 1];
        for (int i = 0; i < warpstring.m_iTableSize; i++)
        {
            int j = 0;
            TransportationStringElement e = new TransportationStringElement();
            e.m_pstrLocationName = (string)warpstring[i][j++];
            e.m_pstrLocationInfo = (string)warpstring[i][j++];
            script.m_pTransportationWarpString[i + 1] = e;
        }

        // Broomstick locations use the same six- or seven-column layout as warp locations and
        // build the same element type, but they are stored in their own array.
        script.m_pBroomstickLocation = new TransportLocationElement[broomstick.m_iTableSize + 1];
        for (int i = 0; i < broomstick.m_iTableSize; i++)
        {
            int j = 0;
            TransportLocationElement e = new TransportLocationElement();
            e.m_iLocationID = (int)broomstick[i][j++];
            e.m_iNPCID = (int)broomstick[i][j++];
            e.m_iXpos = (int)broomstick[i][j++];
            e.m_iYpos = (int)broomstick[i][j++];
            e.m_iZpos = (int)broomstick[i][j++];
            e.m_iIcon = (int)broomstick[i][j++];
			// The test reads the broomstick reader's own version, not the warp reader's, so the
			// two tables can be on different versions.
			if(broomstick.m_iTableVersion >= 3)
			{
				e.m_iZone = (int)broomstick[i][j++];
			}
            script.m_pBroomstickLocation[i + 1] = e;
        }

        // Same two-string layout as the warp strings.
        script.m_pBroomstickString = new TransportationStringElement[broomstickstring.m_iTableSize + 1];
        for (int i = 0; i < broomstickstring.m_iTableSize; i++)
        {
            int j = 0;
            TransportationStringElement e = new TransportationStringElement();
            e.m_pstrLocationName = (string)broomstickstring[i][j++];
            e.m_pstrLocationInfo = (string)broomstickstring[i][j++];
            script.m_pBroomstickString[i + 1] = e;
        }

        // Icon rows are two ints, type then number. The same pair layout recurs in every icon
        // table below.
        script.m_pTransIcon = new IconElement[icon.m_iTableSize + 1];
        for (int i = 0; i < icon.m_iTableSize; i++)
        {
            int j = 0;
            IconElement e = new IconElement();
            e.m_iIconType = (int)icon[i][j++];
            e.m_iIconNumber = (int)icon[i][j++];
            script.m_pTransIcon[i + 1] = e;
        }
    }
	/// <summary>
	/// Each status row has exactly 22 int columns. They are copied in order into m_iConditionMap[0]
	/// to [21], so the element's map must already exist with at least 22 slots. A row with fewer
	/// than 22 values throws during the copy.
	/// </summary>
	private static void CreateStatusTable(StatusTableScript script, AssetData.Reader data)
	{
		script.m_pConditionData = new StatusElement[data.m_iTableSize + 1];
		for(int i = 0 ; i < data.m_iTableSize ; ++i)
		{
			int j = 0;
			StatusElement e = new StatusElement();
			for(int k = 0 ; k < 22 ; ++k)
			{
				// k indexes the map and j indexes the row. Both start at 0 and advance together,
				// so they stay equal here: column 5 goes to map slot 5.
				e.m_iConditionMap[k] = (int)data[i][j++];
			}

			script.m_pConditionData[i+1] = e;
		}
	}

    /// <summary>
    /// Builds four arrays: skills, buffs, skill icons and skill strings. A skill row has 44 int
    /// columns: six scalars; value groups A, B and C, each a type column followed by four values;
    /// six more scalars; four battery-drain values; three timing columns; four durations; and seven
    /// trailing columns.
    /// </summary>
    private static void CreateSkillTable(SkillTableScript script, AssetData.Reader skill, AssetData.Reader skillicon, AssetData.Reader buff, AssetData.Reader str)
    {
        script.m_pSkillData = new SkillElement[skill.m_iTableSize + 1];
        for (int i = 0; i < skill.m_iTableSize; i++)
        {
            int j = 0;
            SkillElement s = new SkillElement();
            s.m_iSkillNumber = (int)skill[i][j++];
            s.m_iSkillType = (int)skill[i][j++];
            s.m_iEffectTarget = (int)skill[i][j++];
            s.m_iEffectType = (int)skill[i][j++];
            s.m_iTargetType = (int)skill[i][j++];
            s.m_iValueA_Type = (int)skill[i][j++];
            // Group A's type sits at column 5 and its four values at columns 6 to 9. Group B
            // follows at 10 to 14 and group C at 15 to 19, each as a type column and then four
            // values.
            for (int k = 0; k < 4; ++k)
                s.m_iValueA[k] = (int)skill[i][j++];
            s.m_iValueB_Type = (int)skill[i][j++];
            for (int k = 0; k < 4; ++k)
                s.m_iValueB[k] = (int)skill[i][j++];
            s.m_iValueC_Type = (int)skill[i][j++];
            for (int k = 0; k < 4; ++k)
                s.m_iValueC[k] = (int)skill[i][j++];
            s.m_iEffectRange = (int)skill[i][j++];
            s.m_iEffectAngle = (int)skill[i][j++];
            s.m_iEffectArea = (int)skill[i][j++];
            s.m_iCoolTime = (int)skill[i][j++];
            s.m_iTargetNumber = (int)skill[i][j++];
            s.m_iBatteryDrainType = (int)skill[i][j++];
            // Battery-drain use occupies columns 26 to 29, right after the drain type at column
            // 25.
            for (int k = 0; k < 4; ++k)
                s.m_iBatteryDrainUse[k] = (int)skill[i][j++];
            s.m_iInitialTime = (int)skill[i][j++];
            s.m_iDeleverTime = (int)skill[i][j++];
            s.m_iDelayTime = (int)skill[i][j++];
            // Four durations at columns 33 to 36; the seven columns from DB type to cool type then
            // close the row at indexes 37 to 43.
            for (int k = 0; k < 4; ++k)
                s.m_iDurationTime[k] = (int)skill[i][j++];
            s.m_iDBType = (int)skill[i][j++];
            s.m_iIcon = (int)skill[i][j++];
            s.m_iEffect = (int)skill[i][j++];
            s.m_iTargetEffect = (int)skill[i][j++];
            s.m_iBuffEffect = (int)skill[i][j++];
            s.m_iSound = (int)skill[i][j++];
            s.m_iCoolType = (int)skill[i][j++];
            script.m_pSkillData[i + 1] = s;
        }

        // -------------------- SkillBuffTable
        script.m_pSkillBuffData = new SkillBuffElement[buff.m_iTableSize + 1];
        // Buff rows have four int columns, plus a fifth cash-icon column from version 3. For older
        // tables, m_iBuffCashIcon is not assigned here.
        for (int i = 0; i < buff.m_iTableSize; i++)
        {
            int j = 0;
            SkillBuffElement s = new SkillBuffElement();
            s.m_iBuffNumber = (int)buff[i][j++];
            s.m_iBuffEffect = (int)buff[i][j++];
            s.m_iBuffEffectInstant = (int)buff[i][j++];
            s.m_iBuffIcon = (int)buff[i][j++];
            if (buff.m_iTableVersion >= 3)
                s.m_iBuffCashIcon = (int)buff[i][j++];
            script.m_pSkillBuffData[i + 1] = s;
        }

        // ------------- SKILLIconTable -------------
        script.m_pSkillIconData = new IconElement[skillicon.m_iTableSize + 1];
        // Icon pairs, filled after the buff array even though the icon reader comes earlier in the
        // parameter list. Each loop writes its own array from its own reader, so the loop order
        // has no effect on the result.
        for (int i = 0; i < skillicon.m_iTableSize; i++)
        {
            int j = 0;
            IconElement t = new IconElement();
            t.m_iIconType = (int)skillicon[i][j++];
            t.m_iIconNumber = (int)skillicon[i][j++];
            script.m_pSkillIconData[i + 1] = t;
        }

        //   -------------String Table -------------
        script.m_pSkillStringData = new StringTableElement[str.m_iTableSize + 1];
        // Skill strings read only two string columns, with no version test. This differs from the
        // three-plus-optional layout that most other string tables in this class use.
        for (int i = 0; i < str.m_iTableSize; i++)
        {
            int j = 0;
            StringTableElement s = new StringTableElement();
            s.m_strName = (string)str[i][j++];
            s.m_strComment = (string)str[i][j++];
            script.m_pSkillStringData[i + 1] = s;
        }
    }

    /// <summary>
    /// Parameters come in the order shiny, mesh, string, but the arrays are filled shiny, string,
    /// mesh. Each loop uses a separate reader and array, so the order does not matter.
    /// </summary>
    private static void CreateShinyTable(ShinyTableScript script, AssetData.Reader shiny, AssetData.Reader shinymesh, AssetData.Reader shinystring)
    {
        script.m_pShinyData = new ShinyElement[shiny.m_iTableSize + 1];
        for (int i = 0; i < shiny.m_iTableSize; i++)
        {
            int j = 0;
            ShinyElement s = new ShinyElement();
            // Nine int columns per shiny row, indexes 0 to 8, ending with the get-effect column.
            s.m_iShinyID = (int)shiny[i][j++];
            s.m_iShinyName = (int)shiny[i][j++];
            s.m_iRegenTime = (int)shiny[i][j++];
            s.m_iDropNumber = (int)shiny[i][j++];
            s.m_iSkillNumber = (int)shiny[i][j++];
            s.m_iDurationTime = (int)shiny[i][j++];
            s.m_iMesh = (int)shiny[i][j++];
            s.m_iExinctionEffect = (int)shiny[i][j++];
            s.m_iGetEffect = (int)shiny[i][j++];
            script.m_pShinyData[i + 1] = s;
        }

        //   -------------String Table -------------
        script.m_pShinyStringData = new StringTableElement[shinystring.m_iTableSize + 1];
        for (int i = 0; i < shinystring.m_iTableSize; i++)
        {
            int j = 0;
            StringTableElement s = new StringTableElement();
            // String rows always have three strings. Version 2 adds a fourth string and version 3
            // adds an int extra number. Example: a version 3 row has five columns, with the int at
            // index 4.
            s.m_strName = (string)shinystring[i][j++];
            s.m_strComment = (string)shinystring[i][j++];
            s.m_strComment1 = (string)shinystring[i][j++];
            if (shinystring.m_iTableVersion >= 2)
                s.m_strComment2 = (string)shinystring[i][j++];

            // The version tests stack. A version 3 table passes both the >= 2 and >= 3 tests and
            // reads both optional columns. A version 2 table reads only the fourth string.
            if (shinystring.m_iTableVersion >= 3)
                s.m_iExtraNumber = (int)shinystring[i][j++];

            script.m_pShinyStringData[i + 1] = s;
        }

        //   -------------ShinyMesh Table -------------
        script.m_pShinyMeshData = new MeshNameElement[shinymesh.m_iTableSize + 1];
        for (int i = 0; i < shinymesh.m_iTableSize; i++)
        {
            int j = 0;
            MeshNameElement s = new MeshNameElement();

            s.m_pstrMMeshModelString = (string)shinymesh[i][j++];
            // Same early exit as the other mesh tables: a version 1 row has only the model string.
            if (shinymesh.m_iTableVersion == 1)
            {
                script.m_pShinyMeshData[i + 1] = s;
                continue;
            }

            s.m_pstrMTextureString = (string)shinymesh[i][j++];
            s.m_pstrMTextureString2 = (string)shinymesh[i][j++];
            s.m_pstrFMeshModelString = (string)shinymesh[i][j++];
            s.m_pstrFTextureString = (string)shinymesh[i][j++];
            s.m_pstrFTextureString2 = (string)shinymesh[i][j++];
			script.m_pShinyMeshData[i + 1] = s;
        }
    }

    /// <summary>
    /// Fills seven arrays: nano, nano strings, nano meshes, nano icons, tunes, tune strings and
    /// tune icons. A nano row has 23 int columns.
    /// </summary>
    private static void CreateNanoTable(NanoTableScript script, AssetData.Reader nano, AssetData.Reader nanostring, AssetData.Reader nanomesh, AssetData.Reader nanoicon, AssetData.Reader tune, AssetData.Reader tunestring, AssetData.Reader tuneicon)
    {
        script.m_pNanoData = new NanoElement[nano.m_iTableSize + 1];
        for (int i = 0; i < nano.m_iTableSize; i++)
        {
            int j = 0;
            NanoElement n = new NanoElement();
            n.m_iNanoNumber = (int)nano[i][j++];
            n.m_iNanoName = (int)nano[i][j++];
            n.m_iComment = (int)nano[i][j++];
            n.m_iNanoBattery1 = (int)nano[i][j++];
            n.m_iNanoBattery2 = (int)nano[i][j++];
            n.m_iNanoBattery3 = (int)nano[i][j++];
            n.m_iNanoDrain = (int)nano[i][j++];
            n.m_iBatteryRecharge = (int)nano[i][j++];
            n.m_iStyle = (int)nano[i][j++];
            n.m_iNanoSet = (int)nano[i][j++];
            n.m_iPower = (int)nano[i][j++];
            n.m_iAccuracy = (int)nano[i][j++];
            n.m_iProtection = (int)nano[i][j++];
            n.m_iDodge = (int)nano[i][j++];
            n.m_iNeedQItemID = (int)nano[i][j++];
            n.m_iNeedFusionMatterCnt = (int)nano[i][j++];
            // Three tune slots occupy columns 16 to 18, between the fusion-matter count at index
            // 15 and the mesh column at index 19.
            for (int k = 0; k < 3; ++k)
                n.m_iTune[k] = (int)nano[i][j++];
            n.m_iMesh = (int)nano[i][j++];
            n.m_iIcon1 = (int)nano[i][j++];
            n.m_iEffect1 = (int)nano[i][j++];
            // Sound is column 22, the last of the 23.
            n.m_iSound = (int)nano[i][j++];
            script.m_pNanoData[i + 1] = n;
        }
        // ------------- NanoStringTable -------------
        script.m_pNanoStringData = new StringTableElement[nanostring.m_iTableSize + 1];
        // Nano strings follow the shared layout: three strings, a fourth string from version 2, an
        // int from version 3.
        for (int i = 0; i < nanostring.m_iTableSize; i++)
        {
            int j = 0;
            StringTableElement s = new StringTableElement();
            s.m_strName = (string)nanostring[i][j++];
            s.m_strComment = (string)nanostring[i][j++];
            s.m_strComment1 = (string)nanostring[i][j++];
            if (nanostring.m_iTableVersion >= 2)
                s.m_strComment2 = (string)nanostring[i][j++];
            if (nanostring.m_iTableVersion >= 3)
                s.m_iExtraNumber = (int)nanostring[i][j++];
            script.m_pNanoStringData[i + 1] = s;
        }

        // ------------- NanoMeshTable -------------
        script.m_pNanoMeshData = new MeshNameElement[nanomesh.m_iTableSize + 1];
        // Mesh rows, with the version 1 single-column case handled as in the other mesh loops.
        for (int i = 0; i < nanomesh.m_iTableSize; i++)
        {
            int j = 0;
            MeshNameElement s = new MeshNameElement();
            s.m_pstrMMeshModelString = (string)nanomesh[i][j++];
            if (nanomesh.m_iTableVersion == 1)
            {
                script.m_pNanoMeshData[i + 1] = s;
                continue;
            }

            s.m_pstrMTextureString = (string)nanomesh[i][j++];
            s.m_pstrMTextureString2 = (string)nanomesh[i][j++];
            s.m_pstrFMeshModelString = (string)nanomesh[i][j++];
            s.m_pstrFTextureString = (string)nanomesh[i][j++];
            s.m_pstrFTextureString2 = (string)nanomesh[i][j++];
            script.m_pNanoMeshData[i + 1] = s;
        }

        // ------------- NanoIconTable -------------
        script.m_pNanoIconData = new IconElement[nanoicon.m_iTableSize + 1];
        for (int i = 0; i < nanoicon.m_iTableSize; i++)
        {
            int j = 0;
            IconElement t = new IconElement();
            t.m_iIconType = (int)nanoicon[i][j++];
            t.m_iIconNumber = (int)nanoicon[i][j++];
            script.m_pNanoIconData[i + 1] = t;
        }

        //   -------------NanoTuneTable -------------
        script.m_pNanoTuneData = new NanoTuneElement[tune.m_iTableSize + 1];
        // Tune rows have seven int columns, with the skill ID last at index 6.
        for (int i = 0; i < tune.m_iTableSize; i++)
        {
            int j = 0;
            NanoTuneElement n = new NanoTuneElement();
            n.m_iTuneNumber = (int)tune[i][j++];
            n.m_iTuneName = (int)tune[i][j++];
            n.m_iComment = (int)tune[i][j++];
            n.m_iReqFusionMatter = (int)tune[i][j++];
            n.m_iReqItemID = (int)tune[i][j++];
            n.m_iReqItemCount = (int)tune[i][j++];
            n.m_iSkillID = (int)tune[i][j++];
            script.m_pNanoTuneData[i + 1] = n;
        }

        //   -------------NanoTuneString Table -------------
        script.m_pNanoTuneStringData = new StringTableElement[tunestring.m_iTableSize + 1];
        // Tune strings use the same version-gated string layout, checked against the tune-string
        // reader's own version.
        for (int i = 0; i < tunestring.m_iTableSize; i++)
        {
            int j = 0;
            StringTableElement s = new StringTableElement();
            s.m_strName = (string)tunestring[i][j++];
            s.m_strComment = (string)tunestring[i][j++];
            s.m_strComment1 = (string)tunestring[i][j++];
            if (tunestring.m_iTableVersion >= 2)
                s.m_strComment2 = (string)tunestring[i][j++];
            if (tunestring.m_iTableVersion >= 3)
                s.m_iExtraNumber = (int)tunestring[i][j++];
            script.m_pNanoTuneStringData[i + 1] = s;
        }

        //   -------------NanoTuneIcon Table -------------
        script.m_pNanoTuneIconData = new IconElement[tuneicon.m_iTableSize + 1];
        // Tune icons are type and number pairs.
        for (int i = 0; i < tuneicon.m_iTableSize; i++)
        {
            int j = 0;
            IconElement t = new IconElement();
            t.m_iIconType = (int)tuneicon[i][j++];
            t.m_iIconNumber = (int)tuneicon[i][j++];
            script.m_pNanoTuneIconData[i + 1] = t;
        }

    }

    /// <summary>
    /// Builds the mission, journal, mission-string and reward arrays. Mission rows are the widest
    /// layout in this class and are read strictly from left to right. Several groups are
    /// interleaved pairs or triples, so the order of reads inside each loop body decides which
    /// column lands in which member.
    /// </summary>
    private static void CreateMissionTable(MissionTableScript script,
							AssetData.Reader mission,
							AssetData.Reader stringdata,
							AssetData.Reader journal,
							AssetData.Reader reward)
    {
        script.m_pMissionData = new MissionElement[mission.m_iTableSize + 1];
        for (int i = 0; i < mission.m_iTableSize; ++i)
        {
            MissionElement s = new MissionElement();
            int j = 0;
            s.m_iHMissionType = (int)mission[i][j++];
            s.m_iHMissionID = (int)mission[i][j++];
            s.m_iHMissionName = (int)mission[i][j++];
            s.m_iHTaskType = (int)mission[i][j++];
            s.m_iHTaskID = (int)mission[i][j++];
            s.m_iHNPCID = (int)mission[i][j++];
            s.m_iHJournalNPCID = (int)mission[i][j++];
            s.m_iHTerminatorNPCID = (int)mission[i][j++];
            s.m_iHDifficultyType = (int)mission[i][j++];
            // Four barker text IDs at columns 9 to 12. The current-objective column follows at 13
            // and the required instance at 14.
            for (int k = 0; k < 4; ++k)
                s.m_iHBarkerTextID[k] = (int)mission[i][j++];
            s.m_iHCurrentObjective = (int)mission[i][j++];
            s.m_iRequireInstanceID = (int)mission[i][j++];

            // Only a table of exactly version 8 carries the repeat-flag and minimum-level columns,
            // at indexes 15 and 16. For any other version these two members are not assigned here,
            // and the level minimum is read from index 15 instead of 17.
            if (mission.m_iTableVersion == 8)
            {
                s.m_iRepeatflag = (int)mission[i][j++];
                s.m_iKorStReqLvlMin = (int)mission[i][j++];
            }

            s.m_iCTRReqLvMin = (int)mission[i][j++];
            s.m_iCTRReqLvMax = (int)mission[i][j++];
            // Five nano requirements read back to back.
            for (int k = 0; k < 5; ++k)
                s.m_iCSTRReqNano[k] = (int)mission[i][j++];

            s.m_iCSTReqGuide = (int)mission[i][j++];
            for (int k = 0; k < 2; ++k)
                s.m_iCSTReqMission[k] = (int)mission[i][j++];
            s.m_iCSTEntranceGroupMin = (int)mission[i][j++];
            s.m_iCSTEntranceGroupMax = (int)mission[i][j++];

            // Item ID and needed count alternate per slot. The columns run ID0, count0, ID1,
            // count1, ID2, count2, not all the IDs followed by all the counts.
            for (int k = 0; k < 3; ++k)
            {
                s.m_iCSTItemID[k] = (int)mission[i][j++];
                s.m_iCSTItemNumNeeded[k] = (int)mission[i][j++];
            }
            s.m_iCSTTrigger = (int)mission[i][j++];
            s.m_iCSUCheckTimer = (int)mission[i][j++];
            // Enemy ID and kill count pairs, interleaved the same way as the item pairs above.
            for (int k = 0; k < 3; ++k)
            {
                s.m_iCSUEnemyID[k] = (int)mission[i][j++];
                s.m_iCSUNumToKill[k] = (int)mission[i][j++];
            }
            for (int k = 0; k < 3; ++k)
            {
                s.m_iCSUItemID[k] = (int)mission[i][j++];
                s.m_iCSUItemNumNeeded[k] = (int)mission[i][j++];
            }
            s.m_iCSUDEFNPCID = (int)mission[i][j++];
            s.m_iCSUDEFNPCAI = (int)mission[i][j++];
            s.m_iCSUDEPNPCFollow = (int)mission[i][j++];
            s.m_iSTGrantTimer = (int)mission[i][j++];
            // Triples of item ID, needed count and drop rate, three slots and nine columns, in the
            // order ID0, count0, rate0, ID1 and so on.
            for (int k = 0; k < 3; ++k)
            {
                s.m_iSTItemID[k] = (int)mission[i][j++];
                s.m_iSTItemNumNeeded[k] = (int)mission[i][j++];
                s.m_iSTItemDropRate[k] = (int)mission[i][j++];
            }
            s.m_iSTGrantWayPoint = (int)mission[i][j++];
            s.m_iSTSpawnMonsterID = (int)mission[i][j++];
            s.m_iSTSpwanLocation = (int)mission[i][j++];
            s.m_iSTMessageType = (int)mission[i][j++];
            s.m_iSTMessageTextID = (int)mission[i][j++];
            s.m_iSTMessageSendNPC = (int)mission[i][j++];
            s.m_iSTDialogBubble = (int)mission[i][j++];
            s.m_iSTDialogBubbleNPCID = (int)mission[i][j++];
            s.m_iSTJournalIDAdd = (int)mission[i][j++];
            // The only string column in a mission row. The cast throws if the file types it as INT
            // or FLOAT, and an empty value arrives as the text "null".
            s.m_pstrSTScript = (string)mission[i][j++];
            s.m_iSTNanoID = (int)mission[i][j++];
            // The second column read only for version 8. It sits between the nano ID and the
            // reward column, so in a version 8 row the reward column and everything after it sit
            // two places further right than in other versions.
            if (mission.m_iTableVersion == 8)
            {
                s.m_iKorSuccRewardID = (int)mission[i][j++];
            }
            s.m_iSUReward = (int)mission[i][j++];
            s.m_iSUOutgoingMission = (int)mission[i][j++];
            s.m_iSUOutgoingTask = (int)mission[i][j++];

            // Success item and instance-name pairs, interleaved.
            for (int k = 0; k < 3; ++k)
            {
                s.m_iSUItem[k] = (int)mission[i][j++];
                s.m_iSUInstancename[k] = (int)mission[i][j++];
            }
            s.m_iSUMessageType = (int)mission[i][j++];
            s.m_iSUMessagetextID = (int)mission[i][j++];
            s.m_iSUMessageSendNPC = (int)mission[i][j++];
            s.m_iSUDialogBubble = (int)mission[i][j++];
            s.m_iSUDialogBubbleNPCID = (int)mission[i][j++];
            s.m_iSUJournaliDAdd = (int)mission[i][j++];
            s.m_iFOutgoingMission = (int)mission[i][j++];
            s.m_iFOutgoingTask = (int)mission[i][j++];

            // Failure-item ID and count pairs, interleaved like the other item groups.
            for (int k = 0; k < 3; ++k)
            {
                s.m_iFItemID[k] = (int)mission[i][j++];
                s.m_iFItemNumNeeded[k] = (int)mission[i][j++];
            }

            s.m_iFMessageType = (int)mission[i][j++];
            s.m_iFMessageTextID = (int)mission[i][j++];
            s.m_iFMessageSendNPC = (int)mission[i][j++];
            s.m_iFDialogBubble = (int)mission[i][j++];
            s.m_iFDialogBubbleNPCID = (int)mission[i][j++];
            s.m_iFJournalIDAdd = (int)mission[i][j++];

            // Four delete-item IDs and five mentor-email IDs are the last nine columns of the row.
            for (int k = 0; k < 4; ++k)
                s.m_iDelItemID[k] = (int)mission[i][j++];
            for (int k = 0; k < 5; ++k)
                s.m_iMentorEmailID[k] = (int)mission[i][j++];
            script.m_pMissionData[i + 1] = s;
        }

        // Journal rows have six int columns, all of them text or summary IDs.
        script.m_pJournalData = new JournalElement[journal.m_iTableSize + 1];
        for (int i = 0; i < journal.m_iTableSize; ++i)
        {
            JournalElement s = new JournalElement();
            int j = 0;
            s.m_iMissionSummary = (int)journal[i][j++];
            s.m_iDetaileMissionDesc = (int)journal[i][j++];
            s.m_iMissionCompleteSummary = (int)journal[i][j++];
            s.m_iDetaileMissionCompleteSummary = (int)journal[i][j++];
            s.m_iTaskSummary = (int)journal[i][j++];
            s.m_iDetailedTaskDesc = (int)journal[i][j++];
            script.m_pJournalData[i + 1] = s;
        }

        // Mission strings read only column 0 of each row, so any further columns in the file are
        // ignored.
        script.m_pMissionStringData = new NameStringElement[stringdata.m_iTableSize + 1];
        for (int i = 0; i < stringdata.m_iTableSize; ++i)
        {
            NameStringElement s = new NameStringElement();
            s.m_pstrNameString = (string)stringdata[i][0];
            script.m_pMissionStringData[i + 1] = s;
        }

        // Reward rows: the ID, four (item ID, item type) pairs, a choice column, four more pairs,
        // a second choice column, then cash and fusion matter. That is 1 + 8 + 1 + 8 + 1 + 2 = 21
        // columns.
        script.m_pRewardData = new RewardElement[reward.m_iTableSize + 1];
        for (int i = 0; i < reward.m_iTableSize; ++i)
        {
            RewardElement s = new RewardElement();
            int j = 0;
            s.m_iMissionRewardID = (int)reward[i][j++];
            for (int k = 0; k < 4; ++k)
            {
                s.m_iMissionRewardItemID[k] = (int)reward[i][j++];
                s.m_iMissionRewarItemType[k] = (int)reward[i][j++];
            }
            s.m_iBox1Choice = (int)reward[i][j++];
            for (int k = 0; k < 4; ++k)
            {
                s.m_iMissionRewardItemID2[k] = (int)reward[i][j++];
                s.m_iMissionRewardItemType2[k] = (int)reward[i][j++];
            }
            s.m_iBox2Choice = (int)reward[i][j++];
            s.m_iCash = (int)reward[i][j++];
            s.m_iFusionMatter = (int)reward[i][j++];

            script.m_pRewardData[i + 1] = s;
        }
    }

    /// <summary>
    /// Message rows have a string first and then an int button type. Swapping these column types in
    /// the file would make both casts throw.
    /// </summary>
    private static void CreateMessageTable(MessageTableScript script, AssetData.Reader data)
    {
        script.m_pMessageData = new MessageElement[data.m_iTableSize + 1];
        for (int i = 0; i < data.m_iTableSize; ++i)
        {
            int j = 0;
            MessageElement s = new MessageElement();
            s.m_szString = (string)data[i][j++];
            s.m_iButtonType = (int)data[i][j++];
            script.m_pMessageData[i + 1] = s;
        }
    }

    /// <summary>
    /// Builds the instance, warp and warp-name arrays. Instance rows keep only a few columns and
    /// step over the rest.
    /// </summary>
    private static void CreateInstanceTable(InstanceTableScript script, AssetData.Reader insdata, AssetData.Reader warpdata, AssetData.Reader stringdata)
    {
        script.m_pInstanceData = new InstanceElement[insdata.m_iTableSize + 1];
        for (int i = 0; i < insdata.m_iTableSize; ++i)
        {
            int j = 0;
            InstanceElement s = new InstanceElement();
            // Skipped columns advance j without a read, so their types are never checked. Traced
            // from here: index 0 is skipped, ZoneX is 1, ZoneY 2, 3 is skipped, the name ID is 4,
            // 5 to 7 are skipped, IsEP is 8, 9 to 13 are skipped, ScoreMax is 14, 15 to 22 are
            // skipped, and SortIndex is 23.
            j++; // m_iNumber 
            s.m_iZoneX = (int)insdata[i][j++];
            s.m_iZoneY = (int)insdata[i][j++];
            j++; // 	m_Type						
            s.m_iInstanceNameID = (int)insdata[i][j++];
            j++; // m_iHudNum;

            j++; // m_pInstanceNameString;
            j++; // 	mdescription;
            s.m_iIsEP = (int)insdata[i][j++];
            // Jumps five columns at once, indexes 9 to 13, of which the one named in the trailing
            // comment is the first.
            j = j + 5; // 	m_iPartyMin;
            s.m_ScoreMax = (int)insdata[i][j++];
            // Eight columns skipped, indexes 15 to 22, so the optional sort column falls at index
            // 23.
            j = j + 8; // 	m_iRegenTime;

            // Tables before version 5 have no sort column, so SortIndex is set to 0 explicitly
            // instead of keeping whatever the element started with.
            if (insdata.m_iTableVersion >= 5)
                s.m_SortIndex = (int)insdata[i][j++];
            else
                s.m_SortIndex = 0;

            script.m_pInstanceData[i + 1] = s;
        }

        // Warp rows have 15 int columns, or 16 from version 4. In that case a mission ID is
        // inserted after the task-limit column at index 10, which moves the four item-limit
        // columns and the cost one place right.
        script.m_pWarpData = new WarpElement[warpdata.m_iTableSize + 1];
        for (int i = 0; i < warpdata.m_iTableSize; ++i)
        {
            int j = 0;
            WarpElement s = new WarpElement();
            s.m_iWarpNumber = (int)warpdata[i][j++];
            s.m_iWarpGroupType = (int)warpdata[i][j++];
            s.m_iNpcNumber = (int)warpdata[i][j++];
            s.m_iIsInstance = (int)warpdata[i][j++];
            s.m_iToMapNum = (int)warpdata[i][j++];
            s.m_iToX = (int)warpdata[i][j++];
            s.m_iToY = (int)warpdata[i][j++];
            s.m_iToZ = (int)warpdata[i][j++];
            s.m_iLimit_Level = (int)warpdata[i][j++];
            s.m_iLimit_TaskID = (int)warpdata[i][j++];
            if (warpdata.m_iTableVersion >= 4)
                s.m_iMissionID = (int)warpdata[i][j++];
            s.m_iLimit_ItemType = (int)warpdata[i][j++];
            s.m_iLimit_ItemID = (int)warpdata[i][j++];
            s.m_iLimit_UseItemType = (int)warpdata[i][j++];
            s.m_iLimit_UseItemID = (int)warpdata[i][j++];
            s.m_iCost = (int)warpdata[i][j++];
            script.m_pWarpData[i + 1] = s;
        }

        // Warp names keep only column 0, like the other single-name tables.
        script.m_pWarpNameData = new NameStringElement[stringdata.m_iTableSize + 1];
        for (int i = 0; i < stringdata.m_iTableSize; ++i)
        {
            NameStringElement s = new NameStringElement();
            s.m_pstrNameString = (string)stringdata[i][0];
            script.m_pWarpNameData[i + 1] = s;
        }
    }

    /// <summary>
    /// Guide rows have 41 int columns: a name index, 36 quest columns at indexes 1 to 36, then
    /// select, two login-mail columns and level-up at 37 to 40.
    /// </summary>
    private static void CreateGuideTable(GuideTableScript script, AssetData.Reader table, AssetData.Reader stringtable)
    {
        script.m_pGuideData = new GuideElement[table.m_iTableSize + 1];
        for (int i = 0; i < table.m_iTableSize; ++i)
        {
            int j = 0;
            GuideElement s = new GuideElement();
            s.m_iNameIndex = (int)table[i][j++];
            for (int k = 0; k < 36; ++k)
                s.m_iQuest[k] = (int)table[i][j++];
            s.m_iSelect = (int)table[i][j++];
            s.m_iLoginNomail = (int)table[i][j++];
            s.m_iLoginMail = (int)table[i][j++];
            s.m_iLevelUp = (int)table[i][j++];
            script.m_pGuideData[i + 1] = s;
        }

        // Guide strings put an int number before the string, the reverse of the message table's
        // order.
        script.m_pGuideStringData = new GuideStringElement[stringtable.m_iTableSize + 1];
        for (int i = 0; i < stringtable.m_iTableSize; ++i)
        {
            int j = 0;
            GuideStringElement s = new GuideStringElement();
            s.m_iNum = (int)stringtable[i][j++];
            s.m_pszString = (string)stringtable[i][j++];
            script.m_pGuideStringData[i + 1] = s;
        }
    }
    /// <summary>
    /// The avatar, NPC and nano animation readers share one four-column layout (int state, string
    /// sequence, string next motion, int end flag) and fill three separate arrays.
    /// </summary>
    private static void CreateAnimationTable(AnimationTableScript script, AssetData.Reader atable, AssetData.Reader npctable, AssetData.Reader nanotable)
    {
        script.m_pAvatarData = new AnimationElement[atable.m_iTableSize + 1];
        for (int i = 0; i < atable.m_iTableSize; ++i)
        {
            int j = 0;
            AnimationElement s = new AnimationElement();
            s.m_iAniState = (int)atable[i][j++];
            s.m_szSequenceName = (string)atable[i][j++];
            s.m_szNextMotion = (string)atable[i][j++];
            s.m_iEndOfSequence = (int)atable[i][j++];
            script.m_pAvatarData[i + 1] = s;
        }

        script.m_pNpcData = new AnimationElement[npctable.m_iTableSize + 1];
        for (int i = 0; i < npctable.m_iTableSize; ++i)
        {
            int j = 0;
            AnimationElement s = new AnimationElement();
            s.m_iAniState = (int)npctable[i][j++];
            s.m_szSequenceName = (string)npctable[i][j++];
            s.m_szNextMotion = (string)npctable[i][j++];
            s.m_iEndOfSequence = (int)npctable[i][j++];
            script.m_pNpcData[i + 1] = s;
        }

        script.m_pNanoData = new AnimationElement[nanotable.m_iTableSize + 1];
        for (int i = 0; i < nanotable.m_iTableSize; ++i)
        {
            int j = 0;
            AnimationElement s = new AnimationElement();
            s.m_iAniState = (int)nanotable[i][j++];
            s.m_szSequenceName = (string)nanotable[i][j++];
            s.m_szNextMotion = (string)nanotable[i][j++];
            s.m_iEndOfSequence = (int)nanotable[i][j++];
            script.m_pNanoData[i + 1] = s;
        }
    }

    /// <summary>
    /// Quest items have six int columns; strings and icons follow in the shared layouts.
    /// </summary>
    private static void CreateQuestItemTable(QuestItemTableScript script, AssetData.Reader itemtable, AssetData.Reader itemstring, AssetData.Reader itemicon)
    {
        script.m_pItemData = new QuestItemElement[itemtable.m_iTableSize + 1];
        for (int i = 0; i < itemtable.m_iTableSize; ++i)
        {
            int j = 0;
            QuestItemElement s = new QuestItemElement();
            s.m_iItemNumber = (int)itemtable[i][j++];
            s.m_iItemName = (int)itemtable[i][j++];
            s.m_iComment = (int)itemtable[i][j++];
            s.m_iQuestStart = (int)itemtable[i][j++];
            s.m_iDelete = (int)itemtable[i][j++];
            s.m_iIcon = (int)itemtable[i][j++];
            script.m_pItemData[i + 1] = s;
        }

        // Version-gated string layout, tested against the item-string reader's own version.
        script.m_pItemStringData = new StringTableElement[itemstring.m_iTableSize + 1];
        for (int i = 0; i < itemstring.m_iTableSize; ++i)
        {
            int j = 0;
            StringTableElement s = new StringTableElement();
            s.m_strName = (string)itemstring[i][j++];
            s.m_strComment = (string)itemstring[i][j++];
            s.m_strComment1 = (string)itemstring[i][j++];

            if (itemstring.m_iTableVersion >= 2)
                s.m_strComment2 = (string)itemstring[i][j++];

            if (itemstring.m_iTableVersion >= 3)
                s.m_iExtraNumber = (int)itemstring[i][j++];

            script.m_pItemStringData[i + 1] = s;
        }

        // Icon pairs for the quest items.
        script.m_pItemIconData = new IconElement[itemicon.m_iTableSize + 1];
        for (int i = 0; i < itemicon.m_iTableSize; ++i)
        {
            int j = 0;
            IconElement t = new IconElement();
            t.m_iIconType = (int)itemicon[i][j++];
            t.m_iIconNumber = (int)itemicon[i][j++];
            script.m_pItemIconData[i + 1] = t;
        }
    }

    /// <summary>
    /// Chest items have nine int columns, plus a chest-check column from version 4.
    /// </summary>
    private static void CreateChestItemTable(ChestItemTableScript script, AssetData.Reader itemtable, AssetData.Reader itemstring, AssetData.Reader itemicon)
    {
        script.m_pItemData = new ChestItemElement[itemtable.m_iTableSize + 1];
        for (int i = 0; i < itemtable.m_iTableSize; ++i)
        {
            int j = 0;
            ChestItemElement s = new ChestItemElement();
            s.m_iItemNumber = (int)itemtable[i][j++];
            s.m_iItemName = (int)itemtable[i][j++];
            s.m_iChestDesc = (int)itemtable[i][j++];
            s.m_iTradeAble = (int)itemtable[i][j++];
            s.m_iItemPrice = (int)itemtable[i][j++];
            s.m_iItemSellPrice = (int)itemtable[i][j++];
            s.m_iSellAble = (int)itemtable[i][j++];
            s.m_iStackNumber = (int)itemtable[i][j++];
            // The stack size just read from the row is replaced with 9999. The read on the line
            // before still advanced j, so the icon column is taken from index 8 as the layout
            // requires.
            s.m_iStackNumber = 9999;
            s.m_iIcon = (int)itemtable[i][j++];
            // The optional chest-check column is index 9 and is read only from version 4 tables.
            if (itemtable.m_iTableVersion >= 4)
                s.m_iChestCheck = (int)itemtable[i][j++];
            script.m_pItemData[i + 1] = s;
        }

        script.m_pItemStringData = new StringTableElement[itemstring.m_iTableSize + 1];
        for (int i = 0; i < itemstring.m_iTableSize; ++i)
        {
            int j = 0;
            StringTableElement s = new StringTableElement();
            s.m_strName = (string)itemstring[i][j++];
            s.m_strComment = (string)itemstring[i][j++];
            s.m_strComment1 = (string)itemstring[i][j++];

            if (itemstring.m_iTableVersion >= 2)
                s.m_strComment2 = (string)itemstring[i][j++];

            if (itemstring.m_iTableVersion >= 3)
                s.m_iExtraNumber = (int)itemstring[i][j++];

            script.m_pItemStringData[i + 1] = s;
        }

        script.m_pItemIconData = new IconElement[itemicon.m_iTableSize + 1];
        for (int i = 0; i < itemicon.m_iTableSize; ++i)
        {
            int j = 0;
            IconElement t = new IconElement();
            t.m_iIconType = (int)itemicon[i][j++];
            t.m_iIconNumber = (int)itemicon[i][j++];
            script.m_pItemIconData[i + 1] = t;
        }
    }

    /// <summary>
    /// General items have 13 int columns, indexes 0 to 12 ending with the icon, plus a cash column
    /// at index 13 from version 5.
    /// </summary>
    private static void CreateGeneralItemTable(GeneralItemTableScript script, AssetData.Reader itemtable, AssetData.Reader itemstring, AssetData.Reader itemicon)
    {
        script.m_pItemData = new GeneralItemElement[itemtable.m_iTableSize + 1];
        for (int i = 0; i < itemtable.m_iTableSize; ++i)
        {
            int j = 0;
            GeneralItemElement s = new GeneralItemElement();
            s.m_iItemNumber = (int)itemtable[i][j++];
            s.m_iItemName = (int)itemtable[i][j++];
            s.m_iComment = (int)itemtable[i][j++];
            s.m_iTradeAble = (int)itemtable[i][j++];
            s.m_iItemPrice = (int)itemtable[i][j++];
            s.m_iItemSellPrice = (int)itemtable[i][j++];
            s.m_iSellAble = (int)itemtable[i][j++];
            s.m_iStackNumber = (int)itemtable[i][j++];
            s.m_iBatteryRecharge = (int)itemtable[i][j++];
            s.m_iItemType = (int)itemtable[i][j++];
            s.m_iStimPackAttri = (int)itemtable[i][j++];
            s.m_iLinkSkill = (int)itemtable[i][j++];
            s.m_iIcon = (int)itemtable[i][j++];
            if (itemtable.m_iTableVersion >= 5)
                s.m_iCash = (int)itemtable[i][j++];
            script.m_pItemData[i + 1] = s;
        }

        // Same string layout as the other item tables: three strings, then optional columns by
        // version.
        script.m_pItemStringData = new StringTableElement[itemstring.m_iTableSize + 1];
        for (int i = 0; i < itemstring.m_iTableSize; ++i)
        {
            int j = 0;
            StringTableElement s = new StringTableElement();
            s.m_strName = (string)itemstring[i][j++];
            s.m_strComment = (string)itemstring[i][j++];
            s.m_strComment1 = (string)itemstring[i][j++];

            if (itemstring.m_iTableVersion >= 2)
                s.m_strComment2 = (string)itemstring[i][j++];

            if (itemstring.m_iTableVersion >= 3)
                s.m_iExtraNumber = (int)itemstring[i][j++];

            script.m_pItemStringData[i + 1] = s;
        }

        script.m_pItemIconData = new IconElement[itemicon.m_iTableSize + 1];
        for (int i = 0; i < itemicon.m_iTableSize; ++i)
        {
            int j = 0;
            IconElement t = new IconElement();
            t.m_iIconType = (int)itemicon[i][j++];
            t.m_iIconNumber = (int)itemicon[i][j++];
            script.m_pItemIconData[i + 1] = t;
        }
    }

    /// <summary>
    /// Emote rows have six int columns. Emote textures are loaded with the mesh-name layout, so a
    /// version 1 texture table yields only the first string.
    /// </summary>
    private static void CreateEmoteTable(EmoteTableScript script, AssetData.Reader edata, AssetData.Reader tdata)
    {
        script.m_pEmoteAnimationData = new EmoteAnimationElement[edata.m_iTableSize + 1];
        for (int i = 0; i < edata.m_iTableSize; ++i)
        {
            int j = 0;
            EmoteAnimationElement s = new EmoteAnimationElement();
            s.m_iEmoteNumber = (int)edata[i][j++];
            s.m_iUser = (int)edata[i][j++];
            s.m_iAvatarAnimation = (int)edata[i][j++];
            s.m_iNanoAnimation = (int)edata[i][j++];
            s.m_iTexture = (int)edata[i][j++];
            s.m_iDuration = (int)edata[i][j++];
            script.m_pEmoteAnimationData[i + 1] = s;
        }

        // Texture names land in MeshNameElement members named for meshes. This is the same
        // structure that mesh tables use, reused here for textures.
        script.m_pEmoteTextureData = new MeshNameElement[tdata.m_iTableSize + 1];
        for (int i = 0; i < tdata.m_iTableSize; ++i)
        {
            int j = 0;
            MeshNameElement s = new MeshNameElement();

            s.m_pstrMMeshModelString = (string)tdata[i][j++];
            if (tdata.m_iTableVersion == 1)
            {
                script.m_pEmoteTextureData[i + 1] = s;
                continue;
            }

            s.m_pstrMTextureString = (string)tdata[i][j++];
            s.m_pstrMTextureString2 = (string)tdata[i][j++];
            s.m_pstrFMeshModelString = (string)tdata[i][j++];
            s.m_pstrFTextureString = (string)tdata[i][j++];
            s.m_pstrFTextureString2 = (string)tdata[i][j++];
            script.m_pEmoteTextureData[i + 1] = s;
        }
    }

    /// <summary>
    /// Avatar rows have 19 int columns, from power through duration time. The bonus column is added
    /// only when the version is exactly 4.
    /// </summary>
    private static void CreateAvatarTable(AvatarTableScript script, AssetData.Reader adata, AssetData.Reader gdata)
    {
        script.m_pAvatarData = new AvatarElement[adata.m_iTableSize + 1];
        for (int i = 0; i < adata.m_iTableSize; ++i)
        {
            int j = 0;
            AvatarElement s = new AvatarElement();
            s.m_iPower = (int)adata[i][j++];
            s.m_iAccuracy = (int)adata[i][j++];
            s.m_iProtection = (int)adata[i][j++];
            s.m_iDodge = (int)adata[i][j++];

            s.m_iRunSpeed = (int)adata[i][j++];
            s.m_iSwimSpeed = (int)adata[i][j++];
            s.m_iJumpHeight = (int)adata[i][j++];
            s.m_iJumpDistance = (int)adata[i][j++];

            s.m_iViewAngle = (int)adata[i][j++];
            s.m_iViewDistance = (int)adata[i][j++];
            s.m_iAtkRange = (int)adata[i][j++];
            s.m_iAtkAngle = (int)adata[i][j++];
            s.m_iEffectArea = (int)adata[i][j++];

            s.m_iTargetMode = (int)adata[i][j++];
            s.m_iTargetNumber = (int)adata[i][j++];
            s.m_iInitialTime = (int)adata[i][j++];
            s.m_iDeliverTime = (int)adata[i][j++];
            s.m_iDelayTime = (int)adata[i][j++];
            s.m_iDurationTime = (int)adata[i][j++];

            // This is an exact match, not a lower bound. A table of version 5 or above would not
            // read the bonus column and would leave m_iBonusUp unassigned.
            if (adata.m_iTableVersion == 4)
            {
                s.m_iBonusUp = (int)adata[i][j++];
            }
            script.m_pAvatarData[i + 1] = s;
        }

        // Growth rows have 13 int columns. Their stat order (accuracy, dodge, power, protection)
        // differs from the avatar rows' order (power, accuracy, protection, dodge), so the two
        // loops cannot share a reader.
        script.m_pAvatarGrowData = new AvatarGrowElement[gdata.m_iTableSize + 1];
        for (int i = 0; i < gdata.m_iTableSize; ++i)
        {
            int j = 0;

            AvatarGrowElement s = new AvatarGrowElement();
            s.m_iLevel = (int)gdata[i][j++];

            s.m_iHpUp = (int)gdata[i][j++];
            s.m_iMaxHP = (int)gdata[i][j++];

            s.m_iAccuracy = (int)gdata[i][j++];
            s.m_iDodge = (int)gdata[i][j++];
            s.m_iPower = (int)gdata[i][j++];
            s.m_iProtection = (int)gdata[i][j++];

            s.m_iReqBlob_NanoCreate = (int)gdata[i][j++];
            s.m_iReqBlob_NanoTune = (int)gdata[i][j++];

            s.m_iFMLimit = (int)gdata[i][j++];
            s.m_iMobFM = (int)gdata[i][j++];

            s.m_iNanoQuestTaskID = (int)gdata[i][j++];
            s.m_iNanoID = (int)gdata[i][j++];

            // Again an exact version match: only version 5 tables add the bonus and death
            // fusion-matter columns, at indexes 13 and 14.
            if (gdata.m_iTableVersion == 5)
            {
                s.m_iBonusFM = (int)gdata[i][j++];
                s.m_iDeathFM = (int)gdata[i][j++];
            }

            script.m_pAvatarGrowData[i + 1] = s;
        }
    }

    /// <summary>
    /// Fills seven arrays. The first, second and third chat levels share a 33-column int layout: a
    /// string index, two condition numbers, and 30 next-item links.
    /// </summary>
    private static void CreateChatTable(ChatTableScript script, AssetData.Reader fdata, AssetData.Reader sdata, AssetData.Reader tdata, AssetData.Reader chat, AssetData.Reader chatstring, AssetData.Reader classdata, AssetData.Reader emote)
    {
        script.m_pFirstChatData = new ChatTableElement[fdata.m_iTableSize + 1];
        for (int i = 0; i < fdata.m_iTableSize; ++i)
        {
            int j = 0;
            ChatTableElement s = new ChatTableElement();
            s.m_iItemStringIndex = (int)fdata[i][j++];
            s.m_iItemConditionNum = (int)fdata[i][j++];
            s.m_iItemConditionNum2 = (int)fdata[i][j++];
            // The 30 links occupy columns 3 to 32 and fill m_iNextItem[0] to [29], so that array
            // needs at least 30 slots.
            for (int k = 0; k < 30; ++k)
                s.m_iNextItem[k] = (int)fdata[i][j++];
            script.m_pFirstChatData[i + 1] = s;
        }

        script.m_pSecondChatData = new ChatTableElement[sdata.m_iTableSize + 1];
        for (int i = 0; i < sdata.m_iTableSize; ++i)
        {
            int j = 0;
            ChatTableElement s = new ChatTableElement();
            s.m_iItemStringIndex = (int)sdata[i][j++];
            s.m_iItemConditionNum = (int)sdata[i][j++];
            s.m_iItemConditionNum2 = (int)sdata[i][j++];
            for (int k = 0; k < 30; ++k)
                s.m_iNextItem[k] = (int)sdata[i][j++];
            script.m_pSecondChatData[i + 1] = s;
        }

        script.m_pThirdChatData = new ChatTableElement[tdata.m_iTableSize + 1];
        for (int i = 0; i < tdata.m_iTableSize; ++i)
        {
            int j = 0;
            ChatTableElement s = new ChatTableElement();
            s.m_iItemStringIndex = (int)tdata[i][j++];
            s.m_iItemConditionNum = (int)tdata[i][j++];
            s.m_iItemConditionNum2 = (int)tdata[i][j++];
            for (int k = 0; k < 30; ++k)
                s.m_iNextItem[k] = (int)tdata[i][j++];
            script.m_pThirdChatData[i + 1] = s;
        }

        // Chat strings reuse MeshNameElement and keep their text in the mesh-model member. A
        // version 1 table gives one string per row, and other versions give six.
        script.m_pChatStringData = new MeshNameElement[chatstring.m_iTableSize + 1];
        for (int i = 0; i < chatstring.m_iTableSize; ++i)
        {

            int j = 0;
            MeshNameElement s = new MeshNameElement();
            s.m_pstrMMeshModelString = (string)chatstring[i][j++];
            if (chatstring.m_iTableVersion == 1)
            {
                script.m_pChatStringData[i + 1] = s;
                continue;
            }
            s.m_pstrMTextureString = (string)chatstring[i][j++];
            s.m_pstrMTextureString2 = (string)chatstring[i][j++];
            s.m_pstrFMeshModelString = (string)chatstring[i][j++];
            s.m_pstrFTextureString = (string)chatstring[i][j++];
            s.m_pstrFTextureString2 = (string)chatstring[i][j++];
            script.m_pChatStringData[i + 1] = s;
        }

        // Menu chat rows have ten int columns, spread over ten separately named fields rather than
        // an array.
        script.m_pMenuChatData = new MenuChatTableElement[chat.m_iTableSize + 1];
        for (int i = 0; i < chat.m_iTableSize; ++i)
        {
            int j = 0;
            MenuChatTableElement s = new MenuChatTableElement();
            s.m_iChatNum1 = (int)chat[i][j++];
            s.m_iChatNum2 = (int)chat[i][j++];
            s.m_iChatNum3 = (int)chat[i][j++];
            s.m_iChatNum4 = (int)chat[i][j++];
            s.m_iChatNum5 = (int)chat[i][j++];
            s.m_iChatNum6 = (int)chat[i][j++];
            s.m_iChatNum7 = (int)chat[i][j++];
            s.m_iChatNum8 = (int)chat[i][j++];
            s.m_iChatNum9 = (int)chat[i][j++];
            s.m_iChatNum10 = (int)chat[i][j++];
            script.m_pMenuChatData[i + 1] = s;
        }

        // Class rows pair a chat string ID with a linked chat number.
        script.m_pMenuChatClassData = new MenuChatClassElement[classdata.m_iTableSize + 1];
        for (int i = 0; i < classdata.m_iTableSize; ++i)
        {
            int j = 0;
            MenuChatClassElement s = new MenuChatClassElement();
            s.m_iChatString = (int)classdata[i][j++];
            s.m_iLinkChatNum = (int)classdata[i][j++];
            script.m_pMenuChatClassData[i + 1] = s;
        }

        // Emote links have a single int column per row.
        script.m_pMenuChatEmoteData = new MenuChatEmoteElement[emote.m_iTableSize + 1];
        for (int i = 0; i < emote.m_iTableSize; ++i)
        {
            int j = 0;
            MenuChatEmoteElement s = new MenuChatEmoteElement();
            s.m_iLinkEmoteNum = (int)emote[i][j++];
            script.m_pMenuChatEmoteData[i + 1] = s;
        }
    }
    /// <summary>
    /// The first, middle and last name tables each read only column 0 as the name string and fill
    /// their own array.
    /// </summary>
    private static void CreateNameTable(NameTableScript script, AssetData.Reader firstname, AssetData.Reader midname, AssetData.Reader lastname)
    {
        script.m_pFirstName = new NameStringElement[firstname.m_iTableSize + 1];
        for (int i = 0; i < firstname.m_iTableSize; ++i)
        {
            NameStringElement s = new NameStringElement();
            s.m_pstrNameString = (string)firstname[i][0];
            script.m_pFirstName[i + 1] = s;
        }

        script.m_pMiddleName = new NameStringElement[midname.m_iTableSize + 1];
        for (int i = 0; i < midname.m_iTableSize; ++i)
        {
            NameStringElement s = new NameStringElement();
            s.m_pstrNameString = (string)midname[i][0];
            script.m_pMiddleName[i + 1] = s;
        }

        script.m_pLastName = new NameStringElement[lastname.m_iTableSize + 1];
        for (int i = 0; i < lastname.m_iTableSize; ++i)
        {
            NameStringElement s = new NameStringElement();
            s.m_pstrNameString = (string)lastname[i][0];
            script.m_pLastName[i + 1] = s;
        }
    }

    /// <summary>
    /// Rejects item tables below version 5 by logging and returning before any array is assigned.
    /// In that case the script keeps whatever arrays it already had, and the string, icon, sound
    /// and mesh readers are not touched.
    /// </summary>
    private static void CreateEquipTable(EquipmentItemTableScript script, AssetData.Reader itemtable, AssetData.Reader itemstring, AssetData.Reader itemicon, AssetData.Reader itemsound, AssetData.Reader itemcmesh)
    {
		if(itemtable.m_iTableVersion < 5)
        {
            Debug.Log("itemtable can not convert table. because not match version");
            return;
        }

        // A version 5 row has 41 int columns: 15 item and requirement columns, nine combat
        // columns, ten stat boosts, three gain boosts, then mesh, icon, effect and sound.
        script.m_pItemData = new ItemElement[itemtable.m_iTableSize + 1];
        for (int i = 0; i < itemtable.m_iTableSize; i++)
        {
            int j = 0;
            ItemElement e = new ItemElement();
            e.m_iItemNumber = (int)itemtable[i][j++];
            e.m_iItemName = (int)itemtable[i][j++];
            e.m_iComment = (int)itemtable[i][j++];

            e.m_iTradeAble = (int)itemtable[i][j++];
            e.m_iItemPrice = (int)itemtable[i][j++];
            e.m_iItemSellPrice = (int)itemtable[i][j++];
            e.m_iSellAble = (int)itemtable[i][j++];
            e.m_iStackNumber = (int)itemtable[i][j++];
            e.m_iEquipLoc = (int)itemtable[i][j++];
            e.m_iEquipType = (int)itemtable[i][j++];

            e.m_ibattery = (int)itemtable[i][j++];
            e.m_iBatteryDrain = (int)itemtable[i][j++];

            e.m_iMinReqLev = (int)itemtable[i][j++];
            e.m_iReqSex = (int)itemtable[i][j++];
            e.m_iMentor = (int)itemtable[i][j++];

            {
                // The nine combat columns are indexes 15 to 23. The bare braces around them only
                // group these lines and do not change how j advances.
                e.m_iAtkRange = (int)itemtable[i][j++];
                e.m_iAtkAngle = (int)itemtable[i][j++];
                e.m_iEffectArea = (int)itemtable[i][j++];

                e.m_iTargetMode = (int)itemtable[i][j++];
                e.m_iTargetNumber = (int)itemtable[i][j++];
                e.m_iInitalTime = (int)itemtable[i][j++];
                e.m_iDeliverTime = (int)itemtable[i][j++];
                e.m_iDelayTime = (int)itemtable[i][j++];
                e.m_iDurationTime = (int)itemtable[i][j++];
            }

            // Ten stat-up columns at indexes 24 to 33, followed by three gain columns at 34 to 36.
            e.m_iUp_power = (int)itemtable[i][j++];
            e.m_iUp_accuracy = (int)itemtable[i][j++];
            e.m_iUp_protection = (int)itemtable[i][j++];
            e.m_iUp_dodge = (int)itemtable[i][j++];
            e.m_iUp_runSpeed = (int)itemtable[i][j++];
            e.m_iUp_swimSpeed = (int)itemtable[i][j++];
            e.m_iUp_jumpHeight = (int)itemtable[i][j++];
            e.m_iUp_jumpDistance = (int)itemtable[i][j++];
            e.m_iUp_atkRate = (int)itemtable[i][j++];
            e.m_iUp_effectArea = (int)itemtable[i][j++];

            e.m_iUp_addFusionMatter = (int)itemtable[i][j++];
            e.m_iUp_addCandy = (int)itemtable[i][j++];
            e.m_iUp_addItemfind = (int)itemtable[i][j++];

            e.m_iMesh = (int)itemtable[i][j++];
            e.m_iIcon = (int)itemtable[i][j++];
            e.m_iEffect1 = (int)itemtable[i][j++];
            e.m_iSound1 = (int)itemtable[i][j++];

            // The version gates add up. Version 6 adds rarity, 7 adds three ratio columns, 8 adds
            // a second effect and sound, and 9 adds the cash flag. A version 9 row therefore has
            // 41 + 1 + 3 + 2 + 1 = 48 columns.
            if (itemtable.m_iTableVersion >= 6)
            {
                e.m_iRarity = (int)itemtable[i][j++];
            }


            if (itemtable.m_iTableVersion >= 7)
            {
                e.m_iPointRat = (int)itemtable[i][j++];
                e.m_iGroupRat = (int)itemtable[i][j++];
                e.m_iDefenseRat = (int)itemtable[i][j++];
            }

            if (itemtable.m_iTableVersion >= 8)
            {
                e.m_iEffect2 = (int)itemtable[i][j++];
                e.m_iSound2 = (int)itemtable[i][j++];
            }
            if (itemtable.m_iTableVersion >= 9)
            {
                e.m_iCashAble = (int)itemtable[i][j++];
            }

            script.m_pItemData[i + 1] = e;
        }

        // -------------------- ItemStringTable -------------------

        script.m_pItemStringData = new StringTableElement[itemstring.m_iTableSize + 1];
        // Item strings follow the shared version-gated string layout.
        for (int i = 0; i < itemstring.m_iTableSize; i++)
        {

            int j = 0;
            StringTableElement s = new StringTableElement();
            s.m_strName = (string)itemstring[i][j++];
            s.m_strComment = (string)itemstring[i][j++];
            s.m_strComment1 = (string)itemstring[i][j++];

            if (itemstring.m_iTableVersion >= 2)
                s.m_strComment2 = (string)itemstring[i][j++];

            if (itemstring.m_iTableVersion >= 3)
                s.m_iExtraNumber = (int)itemstring[i][j++];

            script.m_pItemStringData[i + 1] = s;
        }


        // -------------------- MeshTable -----------------------
        script.m_pItemMeshData = new MeshNameElement[itemcmesh.m_iTableSize + 1];
        // Mesh rows: one string for version 1, otherwise six strings for the male and female model
        // and texture names.
        for (int i = 0; i < itemcmesh.m_iTableSize; i++)
        {
            int j = 0;
            MeshNameElement s = new MeshNameElement();

            s.m_pstrMMeshModelString = (string)itemcmesh[i][j++];
            if (itemcmesh.m_iTableVersion == 1)
            {
                script.m_pItemMeshData[i + 1] = s;
                continue;
            }
            s.m_pstrMTextureString = (string)itemcmesh[i][j++];
            s.m_pstrMTextureString2 = (string)itemcmesh[i][j++];
            s.m_pstrFMeshModelString = (string)itemcmesh[i][j++];
            s.m_pstrFTextureString = (string)itemcmesh[i][j++];
            s.m_pstrFTextureString2 = (string)itemcmesh[i][j++];

            script.m_pItemMeshData[i + 1] = s;
        }


        // ------------------- icon table --------------------
        script.m_pItemIconData = new IconElement[itemicon.m_iTableSize + 1];
        // Icon pairs for equipment.
        for (int i = 0; i < itemicon.m_iTableSize; i++)
        {
            int j = 0;
            IconElement s = new IconElement();
            s.m_iIconType = (int)itemicon[i][j++];
            s.m_iIconNumber = (int)itemicon[i][j++];
            script.m_pItemIconData[i + 1] = s;
        }

        //--------------------- Sound Table -------------------
        script.m_pItemSoundData = new SoundElement[itemsound.m_iTableSize + 1];
        // Sound rows have three string columns with no version test.
        for (int i = 0; i < itemsound.m_iTableSize; i++)
        {
            int j = 0;
            SoundElement s = new SoundElement();
            s.m_pstrSoundString1 = (string)itemsound[i][j++];
            s.m_pstrSoundString2 = (string)itemsound[i][j++];
            s.m_pstrSoundString3 = (string)itemsound[i][j++];
            script.m_pItemSoundData[i + 1] = s;
        }
    }


    /// <summary>
    /// Only NPC tables of version 16 or 17 are converted. Any other version logs its number and
    /// returns before any array is set, and the six companion readers go unread.
    /// </summary>
    private static void CreateNpc(NpcTableScript script, AssetData.Reader npctable, AssetData.Reader npcstring, AssetData.Reader npcicon, AssetData.Reader npcbarker, AssetData.Reader npcmesh, AssetData.Reader npcGroup, AssetData.Reader serstring)
    {

        if (npctable.m_iTableVersion != 17 && npctable.m_iTableVersion != 16)
        {
            Debug.Log("can not convert npc table. because not match version " + npctable.m_iTableVersion);
            return;
        }

        script.m_pNpcData = new NpcTableElement[npctable.m_iTableSize + 1];
        for (int i = 0; i < npctable.m_iTableSize; ++i)
        {
            int j = 0;
            NpcTableElement s = new NpcTableElement();
            s.m_iNpcNumber = (int)npctable[i][j++];
            s.m_iDifficulty = (int)npctable[i][j++];
            s.m_iNpcName = (int)npctable[i][j++];
            s.m_iComment = (int)npctable[i][j++];
            s.m_iTeam = (int)npctable[i][j++];
            s.m_iNpcLevel = (int)npctable[i][j++];

            s.m_iNpcType = (int)npctable[i][j++];
            s.m_iHNpc = (int)npctable[i][j++];
            s.m_iHNpcNum = (int)npctable[i][j++];

            s.m_iNpcStyle = (int)npctable[i][j++];
            s.m_iLegStyle = (int)npctable[i][j++];

            s.m_iAiType = (int)npctable[i][j++];

            s.m_iHP = (int)npctable[i][j++];
            s.m_iHPRegen = (int)npctable[i][j++];

            s.m_iDropType = (int)npctable[i][j++];
            s.m_iRegenTime = (int)npctable[i][j++];
            s.m_iHeight = (int)npctable[i][j++];
            s.m_iRadius = (int)npctable[i][j++];
			// This column and the three animation speeds further down must be typed FLOAT in the
			// file. Unboxing a stored Int32 as float throws InvalidCastException.
			s.m_fScale = (float)npctable[i][j++];

            s.m_iPower = (int)npctable[i][j++];
            s.m_iAccuracy = (int)npctable[i][j++];
            s.m_iProtection = (int)npctable[i][j++];
            s.m_iDodge = (int)npctable[i][j++];
            s.m_iWalkSpeed = (int)npctable[i][j++];
            s.m_iRunSpeed = (int)npctable[i][j++];

            s.m_fAnimationSpeed = (float)npctable[i][j++];
            s.m_fWalkAnimationSpeed = (float)npctable[i][j++];
            s.m_fRunAnimationSpeed = (float)npctable[i][j++];

            s.m_iSwimSpeed = (int)npctable[i][j++];
            s.m_iJumpHeight = (int)npctable[i][j++];

            s.m_iJumpDistance = (int)npctable[i][j++];

            s.m_iSightRange = (int)npctable[i][j++];
            s.m_iIdleRange = (int)npctable[i][j++];
            s.m_iCombatRange = (int)npctable[i][j++];

            s.m_iAtkRange = (int)npctable[i][j++];
            s.m_iAtkAngle = (int)npctable[i][j++];
            s.m_iEffectArea = (int)npctable[i][j++];
            s.m_iTargetMode = (int)npctable[i][j++];
            s.m_iTargetNumber = (int)npctable[i][j++];
            s.m_iInitalTime = (int)npctable[i][j++];
            s.m_iDeliverTime = (int)npctable[i][j++];
            s.m_iDelayTime = (int)npctable[i][j++];
            s.m_iDurationTime = (int)npctable[i][j++];

            // From here the NPC row holds skill blocks. The mega and corruption blocks have four
            // and three columns, each active skill has four (ID, probability, animation, string),
            // and the support skill has three.
            s.m_iMegaType = (int)npctable[i][j++];
            s.m_iMegaTypeProb = (int)npctable[i][j++];
            s.m_iMegaAni = (int)npctable[i][j++];
            s.m_iMegaString = (int)npctable[i][j++];
            s.m_iCorruptionType = (int)npctable[i][j++];
            s.m_iCorruptionTypeProb = (int)npctable[i][j++];
            s.m_iCorruptionString = (int)npctable[i][j++];
            s.m_iActiveSkill1 = (int)npctable[i][j++];
            s.m_iActiveSkill1Prob = (int)npctable[i][j++];
            s.m_iActiveSkill1Ani = (int)npctable[i][j++];
            s.m_iActiveSkill1String = (int)npctable[i][j++];
            s.m_iActiveSkill2 = (int)npctable[i][j++];
            s.m_iActiveSkill2Prob = (int)npctable[i][j++];
            s.m_iActiveSkill2Ani = (int)npctable[i][j++];
            s.m_iActiveSkill2String = (int)npctable[i][j++];
            s.m_iSupportSkill = (int)npctable[i][j++];
            s.m_iSupportSkillAni = (int)npctable[i][j++];
            s.m_iSupportSkillString = (int)npctable[i][j++];

            s.m_iPassiveBuff = (int)npctable[i][j++];

            s.m_iMesh = (int)npctable[i][j++];
            s.m_iIcon1 = (int)npctable[i][j++];
            s.m_iMapIcon = (int)npctable[i][j++];

            s.m_iEffect = (int)npctable[i][j++];
            s.m_iSound = (int)npctable[i][j++];
            s.m_iBarkerType = (int)npctable[i][j++];
            s.m_iBarkerNumber = (int)npctable[i][j++];
			
			// Version 17 appends a service number as the final column. Version 16 rows end at the
			// barker number, and m_iServiceNumber is not assigned for them.
			if (npctable.m_iTableVersion >= 17)
				s.m_iServiceNumber = (int)npctable[i][j++];

            script.m_pNpcData[i + 1] = s;
        }

        // -------------------- NpcStringTable -------------------

        script.m_pNpcStringData = new StringTableElement[npcstring.m_iTableSize + 1];
        // NPC strings use the shared string layout, gated on the string reader's own version.
        for (int i = 0; i < npcstring.m_iTableSize; ++i)
        {

            int j = 0;
            StringTableElement s = new StringTableElement();
            s.m_strName = (string)npcstring[i][j++];
            s.m_strComment = (string)npcstring[i][j++];
            s.m_strComment1 = (string)npcstring[i][j++];

            if (npcstring.m_iTableVersion >= 2)
                s.m_strComment2 = (string)npcstring[i][j++];

            if (npcstring.m_iTableVersion >= 3)
                s.m_iExtraNumber = (int)npcstring[i][j++];

            script.m_pNpcStringData[i + 1] = s;
        }

        // -------------------- NpcBarkerTable -------------------
        script.m_pNpcBarkerData = new StringTableElement[npcbarker.m_iTableSize + 1];
        // Barker texts use the same layout as NPC strings but come from their own reader and fill
        // their own array.
        for (int i = 0; i < npcbarker.m_iTableSize; ++i)
        {

            int j = 0;
            StringTableElement s = new StringTableElement();
            s.m_strName = (string)npcbarker[i][j++];
            s.m_strComment = (string)npcbarker[i][j++];
            s.m_strComment1 = (string)npcbarker[i][j++];

            if (npcbarker.m_iTableVersion >= 2)
                s.m_strComment2 = (string)npcbarker[i][j++];

            if (npcbarker.m_iTableVersion >= 3)
                s.m_iExtraNumber = (int)npcbarker[i][j++];

            script.m_pNpcBarkerData[i + 1] = s;
        }


        // -------------------- MeshTable -----------------------
        script.m_pNpcMeshData = new MeshNameElement[npcmesh.m_iTableSize + 1];
        // NPC meshes follow the mesh layout with the version 1 single-string exit.
        for (int i = 0; i < npcmesh.m_iTableSize; i++)
        {
            int j = 0;
            MeshNameElement s = new MeshNameElement();

            s.m_pstrMMeshModelString = (string)npcmesh[i][j++];
            if (npcmesh.m_iTableVersion == 1)
            {
                script.m_pNpcMeshData[i + 1] = s;
                continue;
            }
            s.m_pstrMTextureString = (string)npcmesh[i][j++];
            s.m_pstrMTextureString2 = (string)npcmesh[i][j++];
            s.m_pstrFMeshModelString = (string)npcmesh[i][j++];
            s.m_pstrFTextureString = (string)npcmesh[i][j++];
            s.m_pstrFTextureString2 = (string)npcmesh[i][j++];

            script.m_pNpcMeshData[i + 1] = s;
        }


        // ------------------- icon table --------------------
        script.m_pNpcIconData = new IconElement[npcicon.m_iTableSize + 1];
        // Icon pairs for NPCs.
        for (int i = 0; i < npcicon.m_iTableSize; i++)
        {
            int j = 0;
            IconElement s = new IconElement();
            s.m_iIconType = (int)npcicon[i][j++];
            s.m_iIconNumber = (int)npcicon[i][j++];
            script.m_pNpcIconData[i + 1] = s;
        }

        // ------------------- NPC_Group table --------------------
        script.m_pNpcGroupData = new NpcGroupTableElement[npcGroup.m_iTableSize + 1];
        // Group rows list five member columns, read into five separately named fields.
        for (int i = 0; i < npcGroup.m_iTableSize; i++)
        {
            int j = 0;
            NpcGroupTableElement s = new NpcGroupTableElement();
            s.iMember1 = (int)npcGroup[i][j++];
            s.iMember2 = (int)npcGroup[i][j++];
            s.iMember3 = (int)npcGroup[i][j++];
            s.iMember4 = (int)npcGroup[i][j++];
            s.iMember5 = (int)npcGroup[i][j++];
            script.m_pNpcGroupData[i + 1] = s;
        }

		//------------------- NPC_Service table --------------------
		script.m_pNpcServiceData = new ServiceString[serstring.m_iTableSize + 1];
		// Service rows hold an int member number first and then the service string.
		for (int i = 0; i < serstring.m_iTableSize; i++)
		{
			int j = 0;
			ServiceString s = new ServiceString();
			s.iMember = (int)serstring[i][j++];
			s.m_strService = (string)serstring[i][j++];
			script.m_pNpcServiceData[i + 1] = s;
		}
    }

    /// <summary>
    /// XCom rows have eight int columns. The warp number is read only when the version is exactly
    /// 2, so a version 3 table would leave it unassigned.
    /// </summary>
    private static void CreateXcomTable(XComTableScript script, AssetData.Reader data)
    {
        script.m_pXComData = new XComElement[data.m_iTableSize + 1];
        for (int i = 0; i < data.m_iTableSize; ++i)
        {
            int j = 0;
            XComElement e = new XComElement();
            e.m_iXcomNumber = (int)data[i][j++];
            e.m_iXpos = (int)data[i][j++];
            e.m_iYpos = (int)data[i][j++];
            e.m_iZpos = (int)data[i][j++];
            e.m_iZone = (int)data[i][j++];
            e.m_iFree = (int)data[i][j++];
            e.m_iRegenRangeMin = (int)data[i][j++];
            e.m_iRegenRangeMax = (int)data[i][j++];

            if (data.m_iTableVersion == 2)
                e.m_iWarpNumber = (int)data[i][j++];

            script.m_pXComData[i + 1] = e;
        }
    }

    /// <summary>
    /// Vendor rows have five int columns: NPC, sort number, item type, item ID and price.
    /// </summary>
    private static void CreateVendorTable(VendorTableScript script, AssetData.Reader data)
    {
        script.m_pItemData = new VendorItemElement[data.m_iTableSize + 1];
        for (int i = 0; i < data.m_iTableSize; ++i)
        {
            int j = 0;
            VendorItemElement e = new VendorItemElement();

            e.m_iNpcNumber = (int)data[i][j++];
            e.m_iSortNumber = (int)data[i][j++];
            e.m_iItemType = (int)data[i][j++];
            e.m_iitemID = (int)data[i][j++];
            e.m_iSellCost = (int)data[i][j++];

            script.m_pItemData[i + 1] = e;
        }
    }

    /// <summary>
    /// Creation rows have eleven int columns: five male outfit parts, five female parts in the same
    /// order, then the weapon.
    /// </summary>
    private static void CreateCreationItemTable(CreationItemTableScript script, AssetData.Reader data)
    {
        script.m_pCreationItemData = new CreationItemElement[data.m_iTableSize + 1];
        for (int i = 0; i < data.m_iTableSize; ++i)
        {
            int j = 0;
            CreationItemElement e = new CreationItemElement();

            e.m_iShirtM = (int)data[i][j++];
            e.m_iPantsM = (int)data[i][j++];
            e.m_iShoesM = (int)data[i][j++];
            e.m_iHairM = (int)data[i][j++];
            e.m_iFaceM = (int)data[i][j++];

            e.m_iShirtF = (int)data[i][j++];
            e.m_iPantsF = (int)data[i][j++];
            e.m_iShoesF = (int)data[i][j++];
            e.m_iHairF = (int)data[i][j++];
            e.m_iFaceF = (int)data[i][j++];

            e.m_iWeapon = (int)data[i][j++];
            script.m_pCreationItemData[i + 1] = e;
        }
    }

	/// <summary>
	/// First-use rows have five int columns. Their strings use the shared version-gated layout.
	/// </summary>
	private static void CreateFirstUseTable(FirstUseTableScript script, AssetData.Reader data, AssetData.Reader stringdata)
	{
		script.m_pFirstUseData = new FirstUseTableElement[data.m_iTableSize + 1];
		for (int i = 0; i < data.m_iTableSize; ++i)
		{
			int j = 0;
			FirstUseTableElement s = new FirstUseTableElement();
			s.m_iString = (int)data[i][j++];
			s.m_iCompDuration = (int)data[i][j++];
			s.m_iIconDuration = (int)data[i][j++];
			s.m_iHelpSub = (int)data[i][j++];
			s.m_iHelpMain = (int)data[i][j++];
			script.m_pFirstUseData[i + 1] = s;
		}

		script.m_pFirstUseString = new StringTableElement[stringdata.m_iTableSize + 1];
		for (int i = 0; i < stringdata.m_iTableSize; ++i)
		{
			int j = 0;
			StringTableElement s = new StringTableElement();
			s.m_strName = (string)stringdata[i][j++];
			s.m_strComment = (string)stringdata[i][j++];
			s.m_strComment1 = (string)stringdata[i][j++];

			if (stringdata.m_iTableVersion >= 2)
				s.m_strComment2 = (string)stringdata[i][j++];

			if (stringdata.m_iTableVersion >= 3)
				s.m_iExtraNumber = (int)stringdata[i][j++];

			script.m_pFirstUseString[i + 1] = s;
		}
	}

    /// <summary>
    /// Rules rows have four ints: a string ID, an image, and the previous and next links.
    /// </summary>
    private static void CreateRulesTable(RulesTableScript script, AssetData.Reader data, AssetData.Reader stringdata)
    {
        script.m_pRulesData = new RulesTableElement[data.m_iTableSize + 1];
        for (int i = 0; i < data.m_iTableSize; ++i)
        {
            int j = 0;
            RulesTableElement s = new RulesTableElement();
            s.m_iString = (int)data[i][j++];
            s.m_iImage = (int)data[i][j++];
            s.m_iPrev = (int)data[i][j++];
            s.m_iNext = (int)data[i][j++];
            script.m_pRulesData[i + 1] = s;
        }

        script.m_pRulesString = new StringTableElement[stringdata.m_iTableSize + 1];
        for (int i = 0; i < stringdata.m_iTableSize; ++i)
        {
            int j = 0;
            StringTableElement s = new StringTableElement();
            s.m_strName = (string)stringdata[i][j++];
            s.m_strComment = (string)stringdata[i][j++];
            s.m_strComment1 = (string)stringdata[i][j++];

            if (stringdata.m_iTableVersion >= 2)
                s.m_strComment2 = (string)stringdata[i][j++];

            if (stringdata.m_iTableVersion >= 3)
                s.m_iExtraNumber = (int)stringdata[i][j++];

            script.m_pRulesString[i + 1] = s;
        }
    }

    /// <summary>
    /// Fills five arrays. Help entries and help pages are two-column int rows, page descriptions
    /// are four ints, and both string readers use the shared layout, each gated on its own version.
    /// </summary>
    private static void CreateHelpTable(HelpTableScript script,
                            AssetData.Reader data, AssetData.Reader stringdata,
                            AssetData.Reader data1, AssetData.Reader data2, AssetData.Reader stringdata1)
    {
        script.m_pHelpData = new HelpTableElement[data.m_iTableSize + 1];
        for (int i = 0; i < data.m_iTableSize; ++i)
        {
            int j = 0;
            HelpTableElement s = new HelpTableElement();
            s.m_iTitleStartString = (int)data[i][j++];
            s.m_iSubEndString = (int)data[i][j++];
            script.m_pHelpData[i + 1] = s;
        }

        script.m_pHelpString = new StringTableElement[stringdata.m_iTableSize + 1];
        for (int i = 0; i < stringdata.m_iTableSize; ++i)
        {
            int j = 0;
            StringTableElement s = new StringTableElement();
            s.m_strName = (string)stringdata[i][j++];
            s.m_strComment = (string)stringdata[i][j++];
            s.m_strComment1 = (string)stringdata[i][j++];

            if (stringdata.m_iTableVersion >= 2)
                s.m_strComment2 = (string)stringdata[i][j++];

            if (stringdata.m_iTableVersion >= 3)
                s.m_iExtraNumber = (int)stringdata[i][j++];
            script.m_pHelpString[i + 1] = s;
        }

        script.m_pHelpPageData = new HelpPageTableElement[data1.m_iTableSize + 1];
        for (int i = 0; i < data1.m_iTableSize; ++i)
        {
            int j = 0;
            HelpPageTableElement s = new HelpPageTableElement();
            s.m_iStartContent = (int)data1[i][j++];
            s.m_iEndContent = (int)data1[i][j++];
            script.m_pHelpPageData[i + 1] = s;
        }

        script.m_pHelpPageDescData = new HelpPageDescTableElement[data2.m_iTableSize + 1];
        for (int i = 0; i < data2.m_iTableSize; ++i)
        {
            int j = 0;
            HelpPageDescTableElement s = new HelpPageDescTableElement();
            s.m_iType = (int)data2[i][j++];
            s.m_iSize = (int)data2[i][j++];
            s.m_iColor = (int)data2[i][j++];
            s.m_iString = (int)data2[i][j++];
            script.m_pHelpPageDescData[i + 1] = s;
        }

        // The page-string loop tests stringdata1's version, independently of the first help string
        // reader.
        script.m_pHelpPageString = new StringTableElement[stringdata1.m_iTableSize + 1];
        for (int i = 0; i < stringdata1.m_iTableSize; ++i)
        {
            int j = 0;
            StringTableElement s = new StringTableElement();
            s.m_strName = (string)stringdata1[i][j++];
            s.m_strComment = (string)stringdata1[i][j++];
            s.m_strComment1 = (string)stringdata1[i][j++];

            if (stringdata1.m_iTableVersion >= 2)
                s.m_strComment2 = (string)stringdata1[i][j++];

            if (stringdata1.m_iTableVersion >= 3)
                s.m_iExtraNumber = (int)stringdata1[i][j++];
            script.m_pHelpPageString[i + 1] = s;
        }
    }

    /// <summary>
    /// Groups cutscene rows by event number. It takes event, line and text from columns 0, 1 and 2.
    /// Unlike the other tables, the result has no empty slot 0: there is one element per distinct
    /// event, not per row.
    /// </summary>
    private static void CutSceneTable(CutSceneTableScript script, AssetData.Reader data)
    {
        Dictionary<Int32, Int32> countlist = new Dictionary<Int32, Int32>();
        // First pass: counts rows per event. Example: rows with events 7, 7, 9 give the counts 7 →
        // 2 and 9 → 1.
        for (int i = 0; i < data.m_iTableSize; ++i)
        {
            int eventnum = (int)data[i][0];
            int linenum = (int)data[i][1];
            if (countlist.ContainsKey(eventnum))
                countlist[eventnum]++;
            else
                countlist.Add(eventnum, 1);
        }
        Dictionary<Int32, Int32>.Enumerator e = countlist.GetEnumerator();
        // One element per dictionary entry. For the example above this is two elements: event 7
        // gets a text array of length 2 and event 9 one of length 1.
        script.m_SceneData = new CutSceneElement[countlist.Count];
        for (int i = 0; i < script.m_SceneData.Length; ++i)
        {
            if (!e.MoveNext()) break;
            script.m_SceneData[i] = new CutSceneElement();
            script.m_SceneData[i].m_iEvent = e.Current.Key;
            script.m_SceneData[i].m_TextElement = new CutSceneTableElement[e.Current.Value];
        }

        // Second pass: each row's line number and text go to AddSceneTableElement under its event
        // number, so the arrays sized above must exist before this loop runs.
        for (int i = 0; i < data.m_iTableSize; ++i)
        {
            int eventnum = (int)data[i][0];
            int linenum = (int)data[i][1];
            string text = (string)data[i][2];
            script.AddSceneTableElement(eventnum, new CutSceneTableElement { m_iLine = linenum, m_strText = text });
        }
    }
    /// <summary>
    /// Combining rows are mixed: an int level gap, five float columns, then two ints. Each cast
    /// must match that column's stored type.
    /// </summary>
    private static void CreateCombiningTable(CombiningTableScript script, AssetData.Reader data)
    {
        script.m_pCombiningData = new CombiningElement[data.m_iTableSize + 1];
        for (int i = 0; i < data.m_iTableSize; ++i)
        {
            int j = 0;
            CombiningElement e = new CombiningElement();
            e.m_iLevelGap = (int)data[i][j++];
            e.m_fSameGrade = (float)data[i][j++];
            e.m_fOneGrade = (float)data[i][j++];
            e.m_fTwoGrade = (float)data[i][j++];
            e.m_fThreeGrade = (float)data[i][j++];
            e.m_fLevelGapStandard = (float)data[i][j++];
            e.m_iLookConstant = (int)data[i][j++];
            e.m_iStatConstant = (int)data[i][j++];
            script.m_pCombiningData[i + 1] = e;
        }
    }

    /// <summary>
    /// The white, black and name filter tables each read one string per row into separate arrays.
    /// </summary>
    private static void CreateFilterTable(FilterTableScript script, AssetData.Reader whiteFilter, AssetData.Reader blackFilter, AssetData.Reader nameFilter)
    {
        script.m_pWhiteFilterData = new FilterElement[whiteFilter.m_iTableSize + 1];
        for (int i = 0; i < whiteFilter.m_iTableSize; ++i)
        {
            int j = 0;
            FilterElement e = new FilterElement();
            e.m_strText = (string)whiteFilter[i][j++];
            script.m_pWhiteFilterData[i + 1] = e;
        }

        script.m_pBlackFilterData = new FilterElement[blackFilter.m_iTableSize + 1];
        for (int i = 0; i < blackFilter.m_iTableSize; ++i)
        {
            int j = 0;
            FilterElement e = new FilterElement();
            e.m_strText = (string)blackFilter[i][j++];
            script.m_pBlackFilterData[i + 1] = e;
        }

        script.m_pNameFilterData = new FilterElement[nameFilter.m_iTableSize + 1];
        for (int i = 0; i < nameFilter.m_iTableSize; ++i)
        {
            int j = 0;
            FilterElement e = new FilterElement();
            e.m_strText = (string)nameFilter[i][j++];
            script.m_pNameFilterData[i + 1] = e;
        }
    }

    /// <summary>
    /// Class types have 11 int columns, class strings have two strings, weapon types have eight
    /// ints, and class icons are pairs.
    /// </summary>
    private static void CreateClassTable(ClassTableScript script, AssetData.Reader classType, AssetData.Reader classString, AssetData.Reader classWpnType, AssetData.Reader classIcon)
    {
        script.m_pClassTypeData = new ClassTypeElement[classType.m_iTableSize + 1];
        for (int i = 0; i < classType.m_iTableSize; ++i)
        {
            int j = 0;
            ClassTypeElement e = new ClassTypeElement();
            e.m_iClassNum = (int)classType[i][j++];
            e.m_iClassName = (int)classType[i][j++];
            e.m_iWpnType1 = (int)classType[i][j++];
            e.m_iWpnType2 = (int)classType[i][j++];
            e.m_iBasicWpn = (int)classType[i][j++];
            e.m_iBonusHP = (int)classType[i][j++];
            e.m_iBonusPow = (int)classType[i][j++];
            e.m_iBonusAcc = (int)classType[i][j++];
            e.m_iBonusPro = (int)classType[i][j++];
            e.m_iBonusDod = (int)classType[i][j++];
            e.m_iIcon = (int)classType[i][j++];
            script.m_pClassTypeData[i + 1] = e;
        }

        //   -------------String Table -------------
        script.m_pClassString = new StringTableElement[classString.m_iTableSize + 1];
        for (int i = 0; i < classString.m_iTableSize; i++)
        {
            int j = 0;
            StringTableElement s = new StringTableElement();
            s.m_strName = (string)classString[i][j++];
            s.m_strComment = (string)classString[i][j++];
            script.m_pClassString[i + 1] = s;
        }

        script.m_pClassWpnTypeData = new ClassWpnTypeElement[classWpnType.m_iTableSize + 1];
        for (int i = 0; i < classWpnType.m_iTableSize; ++i)
        {
            int j = 0;
            ClassWpnTypeElement e = new ClassWpnTypeElement();
            e.m_iWpnType = (int)classWpnType[i][j++];
            e.m_iRateOfFire = (int)classWpnType[i][j++];
            e.m_iOverheatMax = (int)classWpnType[i][j++];
            e.m_iOverheatUse = (int)classWpnType[i][j++];
            e.m_iUnuseCool = (int)classWpnType[i][j++];
            e.m_iUseCool = (int)classWpnType[i][j++];
            e.m_iCoolTime = (int)classWpnType[i][j++];
            e.m_iOverheatEffect = (int)classWpnType[i][j++];
            script.m_pClassWpnTypeData[i + 1] = e;
        }

        script.m_pClassIconData = new IconElement[classIcon.m_iTableSize + 1];
        for (int i = 0; i < classIcon.m_iTableSize; i++)
        {
            int j = 0;
            IconElement s = new IconElement();
            s.m_iIconType = (int)classIcon[i][j++];
            s.m_iIconNumber = (int)classIcon[i][j++];
            script.m_pClassIconData[i + 1] = s;
        }
    }

    private static void CreateEnchantTable(EnchantTableScript script, AssetData.Reader data)
    {
        script.m_pEnchantData = new EnchantElement[data.m_iTableSize + 1];
        for (int i = 0; i < data.m_iTableSize; ++i)
        {
            int j = 0;
            EnchantElement e = new EnchantElement();
            e.m_iEnchantGrade = (int)data[i][j++];
            e.m_iCost = (int)data[i][j++];
            e.m_iClass = (int)data[i][j++];
            e.m_iWpnMatter = (int)data[i][j++];
            e.m_iCostumeMatter = (int)data[i][j++];
            e.m_iProbability = (int)data[i][j++];
            e.m_iOffenceUp = (int)data[i][j++];
            e.m_iDefenceUp = (int)data[i][j++];
            e.m_iFailType = (int)data[i][j++];
            e.m_iNoDropProb = (int)data[i][j++];
            e.m_iOneDropProb = (int)data[i][j++];
            e.m_iTwoDropProb = (int)data[i][j++];
            e.m_iThreeDropProb = (int)data[i][j++];
            e.m_iFourDropProb = (int)data[i][j++];
            script.m_pEnchantData[i + 1] = e;
        }
    }

    /// <summary>
    /// Fills eight arrays. Charging rows have eight int columns, with the two tick values also read
    /// through int casts. Manager rows have eight ints.
    /// </summary>
    private static void CreateClassSkillTable(ClassSkillTableScript script, AssetData.Reader classCharging, AssetData.Reader classManager, AssetData.Reader classSkill, AssetData.Reader classString, AssetData.Reader classBuff, AssetData.Reader classIcon, AssetData.Reader classSound, AssetData.Reader classCondition)
    {
        script.m_pClassSkillChargingElement = new ClassSkillChargingElement[classCharging.m_iTableSize + 1];
        for (int i = 0; i < classCharging.m_iTableSize; ++i)
        {
            int j = 0;
            ClassSkillChargingElement e = new ClassSkillChargingElement();
            e.m_iMax = (int)classCharging[i][j++];
            e.m_iStandard = (int)classCharging[i][j++];
            e.m_fTickplus = (int)classCharging[i][j++];
            e.m_fTickminus = (int)classCharging[i][j++];
            e.m_iAttackplus = (int)classCharging[i][j++];
            e.m_iDefensplus = (int)classCharging[i][j++];
            e.m_iDeadline = (int)classCharging[i][j++];
            e.m_iDeaddown = (int)classCharging[i][j++];
            script.m_pClassSkillChargingElement[i + 1] = e;
        }
        script.m_pSkillManagerData = new ClassSkillManagerElement[classManager.m_iTableSize + 1];
        for (int i = 0; i < classManager.m_iTableSize; ++i)
        {
            int j = 0;
            ClassSkillManagerElement e = new ClassSkillManagerElement();
            e.m_iPriority = (int)classManager[i][j++];
            e.m_iSkillbutton = (int)classManager[i][j++];
            e.m_iSkillNumber = (int)classManager[i][j++];
            e.m_iConditionChar = (int)classManager[i][j++];
            e.m_iConditionSkill = (int)classManager[i][j++];
            e.m_iKeyMintime = (int)classManager[i][j++];
            e.m_iKeyMaxtime = (int)classManager[i][j++];
            e.m_iMotionSkipTime = (int)classManager[i][j++];
            script.m_pSkillManagerData[i + 1] = e;
        }

        // A class skill row repeats the 44-column layout of the plain skill table and then adds
        // ten class-specific int columns, from class type to animation time, for 54 in all.
        script.m_pSkillData = new ClassSkilElement[classSkill.m_iTableSize + 1];
        for (int i = 0; i < classSkill.m_iTableSize; ++i)
        {
            int j = 0;
            ClassSkilElement e = new ClassSkilElement();
            e.m_iSkillNumber = (int)classSkill[i][j++];
            e.m_iSkillType = (int)classSkill[i][j++];
            e.m_iEffectTarget = (int)classSkill[i][j++];
            e.m_iEffectType = (int)classSkill[i][j++];
            e.m_iTargetType = (int)classSkill[i][j++];
            e.m_iValueA_Type = (int)classSkill[i][j++];
            for (int k = 0; k < 4; ++k)
                e.m_iValueA[k] = (int)classSkill[i][j++];
            e.m_iValueB_Type = (int)classSkill[i][j++];
            for (int k = 0; k < 4; ++k)
                e.m_iValueB[k] = (int)classSkill[i][j++];
            e.m_iValueC_Type = (int)classSkill[i][j++];
            for (int k = 0; k < 4; ++k)
                e.m_iValueC[k] = (int)classSkill[i][j++];
            e.m_iEffectRange = (int)classSkill[i][j++];
            e.m_iEffectAngle = (int)classSkill[i][j++];
            e.m_iEffectArea = (int)classSkill[i][j++];
            e.m_iCoolTime = (int)classSkill[i][j++];
            e.m_iTargetNumber = (int)classSkill[i][j++];
            e.m_iBatteryDrainType = (int)classSkill[i][j++];
            for (int k = 0; k < 4; ++k)
                e.m_iBatteryDrainUse[k] = (int)classSkill[i][j++];
            e.m_iInitialTime = (int)classSkill[i][j++];
            e.m_iDeleverTime = (int)classSkill[i][j++];
            e.m_iDelayTime = (int)classSkill[i][j++];
            for (int k = 0; k < 4; ++k)
                e.m_iDurationTime[k] = (int)classSkill[i][j++];
            e.m_iDBType = (int)classSkill[i][j++];
            e.m_iIcon = (int)classSkill[i][j++];
            e.m_iEffect = (int)classSkill[i][j++];
            e.m_iTargetEffect = (int)classSkill[i][j++];
            e.m_iBuffEffect = (int)classSkill[i][j++];
            e.m_iSound = (int)classSkill[i][j++];
            e.m_iCoolType = (int)classSkill[i][j++];
            e.m_iClassType = (int)classSkill[i][j++];
            e.m_iClassNum = (int)classSkill[i][j++];
            e.m_iWpnType = (int)classSkill[i][j++];
            e.m_iDisCharging = (int)classSkill[i][j++];
            e.m_iPlusCharging = (int)classSkill[i][j++];
            e.m_iMoveType = (int)classSkill[i][j++];
            e.m_iMoveSpeed = (int)classSkill[i][j++];
            e.m_iJumpPower = (int)classSkill[i][j++];
            e.m_iSkillLevel = (int)classSkill[i][j++];
            e.m_iAnimationTime = (int)classSkill[i][j++];
            script.m_pSkillData[i + 1] = e;
        }

        // Class skill strings have six string columns with no version test.
        script.m_pSkillString = new ClassSkillString[classString.m_iTableSize + 1];
        for (int i = 0; i < classString.m_iTableSize; i++)
        {
            int j = 0;
            ClassSkillString s = new ClassSkillString();
            s.m_SkillName = (string)classString[i][j++];
            s.m_ClassName = (string)classString[i][j++];
            s.m_WpnName = (string)classString[i][j++];
            s.m_skillAccount1 = (string)classString[i][j++];
            s.m_skillAccount2 = (string)classString[i][j++];
            s.m_animationName = (string)classString[i][j++];
            script.m_pSkillString[i + 1] = s;
        }

        // Class buffs have three columns; they lack the plain buff table's icon and cash-icon
        // columns.
        script.m_pSkillBuffElement = new ClassSkillBuffElement[classBuff.m_iTableSize + 1];
        for (int i = 0; i < classBuff.m_iTableSize; ++i)
        {
            int j = 0;
            ClassSkillBuffElement e = new ClassSkillBuffElement();
            e.m_iBuffNumber = (int)classBuff[i][j++];
            e.m_iBuffEffect = (int)classBuff[i][j++];
            e.m_iBuffEffectInstant = (int)classBuff[i][j++];
            script.m_pSkillBuffElement[i + 1] = e;
        }

        script.m_pSkillIconData = new IconElement[classIcon.m_iTableSize + 1];
        for (int i = 0; i < classIcon.m_iTableSize; i++)
        {
            int j = 0;
            IconElement s = new IconElement();
            s.m_iIconType = (int)classIcon[i][j++];
            s.m_iIconNumber = (int)classIcon[i][j++];
            script.m_pSkillIconData[i + 1] = s;
        }

        script.m_pSkillSound = new SoundElement[classSound.m_iTableSize + 1];
        for (int i = 0; i < classSound.m_iTableSize; ++i)
        {
            int j = 0;
            SoundElement e = new SoundElement();
            e.m_pstrSoundString1 = (string)classSound[i][j++];
            e.m_pstrSoundString2 = (string)classSound[i][j++];
            e.m_pstrSoundString3 = (string)classSound[i][j++];
            script.m_pSkillSound[i + 1] = e;
        }

        // Condition rows have four int columns: index, battle, move and jump.
        script.m_pClassSkillCondition = new ClassSkillConditionElement[classCondition.m_iTableSize + 1];
        for (int i = 0; i < classCondition.m_iTableSize; ++i)
        {
            int j = 0;
            ClassSkillConditionElement e = new ClassSkillConditionElement();
            e.m_iIndex = (int)classCondition[i][j++];
            e.m_iBattleCondition = (int)classCondition[i][j++];
            e.m_iMoveCondition = (int)classCondition[i][j++];
            e.m_iJumpCondition = (int)classCondition[i][j++];
            script.m_pClassSkillCondition[i + 1] = e;
        }
    }

    /// <summary>
    /// Skill-book rows have 15 int columns, with cash and preceding skill last and no version
    /// gates.
    /// </summary>
    private static void CreateSkillBookTable(SkillBookTableScript script, AssetData.Reader itemtable, AssetData.Reader classString, AssetData.Reader classIcon)
    {
        script.m_pSkillBookElement = new SkilBookItemElement[itemtable.m_iTableSize + 1];
        for (int i = 0; i < itemtable.m_iTableSize; i++)
        {
            int j = 0;
            SkilBookItemElement e = new SkilBookItemElement();
            e.m_iItemNumber = (int)itemtable[i][j++];
            e.m_iItemName = (int)itemtable[i][j++];
            e.m_iComment = (int)itemtable[i][j++];
            e.m_iTradeAble = (int)itemtable[i][j++];
            e.m_iItemPrice = (int)itemtable[i][j++];
            e.m_iItemSellPrice = (int)itemtable[i][j++];
            e.m_iSellAble = (int)itemtable[i][j++];
            e.m_iStackNumber = (int)itemtable[i][j++];
            e.m_iClassNumber = (int)itemtable[i][j++];
            e.m_iMinLevel = (int)itemtable[i][j++];
            e.m_iSkillPrev = (int)itemtable[i][j++];
            e.m_iSkillLearn = (int)itemtable[i][j++];
            e.m_iIcon = (int)itemtable[i][j++];
            e.m_iCash = (int)itemtable[i][j++];
            e.m_iPrecedeSkill = (int)itemtable[i][j++];
            script.m_pSkillBookElement[i + 1] = e;
        }

        //   -------------String Table -------------
        script.m_pSkillBookString = new StringTableElement[classString.m_iTableSize + 1];
        // Skill-book strings read exactly three strings, with no optional columns.
        for (int i = 0; i < classString.m_iTableSize; i++)
        {
            int j = 0;
            StringTableElement s = new StringTableElement();
            s.m_strName = (string)classString[i][j++];
            s.m_strComment = (string)classString[i][j++];
            s.m_strComment1 = (string)classString[i][j++];
            script.m_pSkillBookString[i + 1] = s;
        }
        script.m_pSkillBookIconData = new IconElement[classIcon.m_iTableSize + 1];
        for (int i = 0; i < classIcon.m_iTableSize; i++)
        {
            int j = 0;
            IconElement t = new IconElement();
            t.m_iIconType = (int)classIcon[i][j++];
            t.m_iIconNumber = (int)classIcon[i][j++];
            script.m_pSkillBookIconData[i + 1] = t;
        }
    }

    /// <summary>
    /// One parsed table: the column count and types from the header, the table version, and the
    /// rows as TempData in file order. It must be loaded through LoadFile or LoadFromReader before
    /// a Create method reads m_iTableSize and the rows.
    /// </summary>
    public class Reader
    {
        /// <summary>
        /// Number of columns in each row as declared in the header; LoadTableData reads this many
        /// type entries per row.
        /// </summary>
        public int m_iFieldSize;
        /// <summary>
        /// Row count from the header. The Create methods loop to this value and size their arrays
        /// one larger.
        /// </summary>
        public int m_iTableSize;

        /// <summary>
        /// One type byte per column, holding the ValueDefines codes 1 to 4.
        /// </summary>
        public byte[] m_FieldTypeArray;
        /// <summary>
        /// Type names derived from m_FieldTypeArray after loading. An entry stays null for a type
        /// byte outside 1 to 4.
        /// </summary>
        public string[] m_FieldNameArray;
        /// <summary>
        /// Set from the header on every load, even when the load then returns false.
        /// </summary>
        public int m_iTableVersion;

        public ArrayList m_TableData = new ArrayList();

        public TempData this[int index]
        {
            get
            {
                return (TempData)m_TableData[index];
            }
            set
            {
                // Same append-at-end rule as TempData's indexer: an index past Count adds at
                // position Count, not at that index.
                if (m_TableData.Count <= index)
                    m_TableData.Add(value);
                else
                    m_TableData[index] = value;
            }
        }

        /// <summary>
        /// Reads one row. For each column, in order, it reads a value of the type the header gave
        /// and then appends the finished row to m_TableData. A type byte outside 1 to 4 reads
        /// nothing and adds nothing, so the row comes out shorter, every later value moves one
        /// position left, and the byte stream is misread from that column on.
        /// </summary>
        public virtual void LoadTableData(System.IO.BinaryReader data)
        {
            TempData tempData = new TempData();

            for (int j = 0; j < m_iFieldSize; ++j)
            {
                byte fieldtype = m_FieldTypeArray[j];

                switch (fieldtype)
                {
                    case (byte)ValueDefines.INT:
                        {
                            // BinaryReader reads four bytes as a little-endian Int32.
                            int value = data.ReadInt32();
                            tempData.DataField.Add(value);
                        }
                        break;

                    case (byte)ValueDefines.FLOAT:
                        {
                            // Four bytes read as a little-endian single-precision float.
                            float value = data.ReadSingle();
                            tempData.DataField.Add(value);
                        }
                        break;

                    case (byte)ValueDefines.STRING:
                        {
                            // Strings carry an Int32 byte-length prefix. A length of zero stores
                            // the text "null" and reads no bytes, so callers see "null" rather
                            // than a null reference or an empty string.
                            Int32 size = data.ReadInt32();
                            if (size == 0) { tempData.DataField.Add("null"); break; }

                            byte[] temp = new byte[size];
                            temp = data.ReadBytes(size);
                            // Decoded with Encoding.Default, so the result depends on what that
                            // encoding is on the running platform.
                            string value = Encoding.Default.GetString(temp);
                            tempData.DataField.Add(value);
                        }
                        break;

                    case (byte)ValueDefines.WSTRING:
                        {
                            // For WSTRING the prefix counts UTF-16 code units, so a size of 5
                            // reads 10 bytes, decoded as little-endian UTF-16 through
                            // Encoding.Unicode. A zero size gives "null" as for STRING.
                            Int32 size = data.ReadInt32();
                            if (size == 0) { tempData.DataField.Add("null"); break; }

                            byte[] temp = new byte[size * 2];
                            temp = data.ReadBytes(size * 2);
                            string value = Encoding.Unicode.GetString(temp);
                            tempData.DataField.Add(value);
                        }
                        break;
                }
            }

            m_TableData.Add(tempData);
        }

        /// <summary>
        /// Parses a table taken from an XDB container by name, wrapping the returned stream in a
        /// BinaryReader.
        /// </summary>
        public bool LoadFile(XDB xdb, string tableName)
        {
            System.IO.BinaryReader binReader = new System.IO.BinaryReader(xdb.ToMemoryStream(tableName));
            return LoadFromReader(ref binReader);
        }

        /// <summary>
        /// Opens the named file for reading and parses it. On success LoadFromReader closes the
        /// BinaryReader, and with it the file stream.
        /// </summary>
        public bool LoadFile(XDT xdt, string filename)
        {
            System.IO.FileStream stream = new System.IO.FileStream(filename, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read);
            if (stream == null) return false;

            System.IO.BinaryReader binReader = new System.IO.BinaryReader(stream);
            return LoadFromReader(ref binReader);
        }

        /// <summary>
        /// Header layout: a 32-byte note block, an Int32 format check, the Int32 table version, and
        /// six reserved Int32s, 64 bytes in all. Only when the check value is above 2 do the column
        /// count, one type byte per column, the row count and the rows follow.
        /// </summary>
        public bool LoadFromReader(ref System.IO.BinaryReader data)
        {
            // Clearing first lets a reload replace old rows. A rejected file also leaves the
            // reader with no rows and its version updated.
            m_TableData.Clear();

            int[] unusedIntArray = new int[6];

            data.ReadBytes(32);                 // for note variable

            int chkType = data.ReadInt32();     // for version check

            m_iTableVersion = data.ReadInt32(); // Table Version Read

            for (int i = 0; i < 6; ++i) // reserve for using
            {
                unusedIntArray[i] = data.ReadInt32();
            }

            // Check Version
            if (chkType <= 2)                   // this is not migrated
            {
                // A check value of 0, 1 or 2 returns false after the header has been consumed, and
                // the reader is not closed on this path.
                return false; // no migration
            }

            m_iFieldSize = data.ReadInt32();
            m_FieldTypeArray = new byte[m_iFieldSize];
            m_FieldTypeArray = data.ReadBytes(m_iFieldSize);

            m_iTableSize = data.ReadInt32();

            // Rows come right after the row count. The column names are built afterwards from the
            // type bytes alone.
            for (int i = 0; i < m_iTableSize; ++i)
            {
                LoadTableData(data);
            }

            m_FieldNameArray = new string[m_iFieldSize];
            for (int i = 0; i < m_iFieldSize; ++i)
            {
                switch (m_FieldTypeArray[i])
                {
                    case (byte)ValueDefines.INT:
                        m_FieldNameArray[i] = "int";
                        break;
                    case (byte)ValueDefines.FLOAT:
                        m_FieldNameArray[i] = "float";
                        break;
                    case (byte)ValueDefines.STRING:
                        m_FieldNameArray[i] = "string";
                        break;
                    case (byte)ValueDefines.WSTRING:
                        m_FieldNameArray[i] = "wstring";
                        break;
                }
            }

            // Closing here also closes the underlying stream, so the BinaryReader cannot be reused
            // after a successful load.
            data.Close();
            return true;
        }
    };

    /// <summary>
    /// Table and FileName both return the same SourceName array, not a copy, so changing an element
    /// through either property changes the instance's list.
    /// </summary>
    public string[] Table
    {
        get { return SourceName; }
    }

    public string[] FileName
    {
        get { return SourceName; }
    }

    /// <summary>
    /// Private type codes that LoadTableData and LoadFromReader compare with the file's type bytes
    /// through (byte) casts; they must match the values the files were written with.
    /// </summary>
    enum ValueDefines
    {
        INT = 1,
        FLOAT = 2,
        STRING = 3,
        WSTRING = 4
    }

    public enum Source : int
    {
        XDB = 0,
        XDT = 1,
    }

    /// <summary>
    /// Public byte constants carrying the same four codes as ValueDefines, usable outside the class
    /// without a cast.
    /// </summary>
    public struct FieldType
    {
        public const byte INT = 1;
        public const byte FLOAT = 2;
        public const byte STRING = 3;
        public const byte WSTRING = 4;
    }

    /// <summary>
    /// Instance array of table names in the fixed order written here, handed out by Table and
    /// FileName.
    /// </summary>
    string[] SourceName = { "ChatTable1st", "ChatTable2nd", "ChatTable3rd", "AITable", "AvatarGrowTable", "AvatarTable", "BarkerTable", 
						   "ChatString", "ChatTable","ChestChangeTable","ChestIconTable","ClassIcon","ClassSkill_BuffEffect","ClassSkill_Charging","ClassSkill_Icon","ClassSkill_Manager","ClassSkill_Skill","ClassSkill_Sound","ClassSkill_String","ClassString","ClassType",
						   "ClassTable","ClassWpnType","CombatAggroTable","CombatConstantsTable","CombiningTable","Condition_Character","CutSceneText","Description","DescriptionString","DescriptionTable","EmoteLink","EmoteTable","EmoteTexture","EnchantStuffItem",
						   "EnchantTable","FilterTable","FirstNameTable","FirstUseString","FirstUseTable","FreeZoneTable","GroupConstantsTable","GuideStringTable","GuideTable","HelpString","HelpTable","InstanceTable","ItemBackIcon","ItemBackMesh",
						   "ItemBackSound","ItemBackString","ItemBackTable","ItemChestString","ItemChestTable","ItemCreationTable","ItemDropTable","ItemFaceIcon","ItemFaceMesh","ItemFaceSound","ItemFaceString","ItemFaceTable","ItemGeneralIcon","ItemGeneralString","ItemGeneralTable",
						   "ItemGlassIcon","ItemGlassMesh","ItemGlassSound","ItemGlassString","ItemGlassTable","ItemHatIcon","ItemHatMesh","ItemHatSound","ItemHatString","ItemHatTable","ItemHeadIcon","ItemHeadMesh","ItemHeadSound","ItemHeadString","ItemHeadTable",
						   "ItemPantsIcon","ItemPantsMesh","ItemPantsSound","ItemPantsString","ItemPantsTable","ItemQuestIcon","ItemQuestString","ItemQuestTable","ItemShirtIcon","ItemShirtMesh","ItemShirtSound","ItemShirtString","ItemShirtTable","ItemShoesIcon","ItemShoesMesh",
						   "ItemShoesSound","ItemShoesString","ItemShoesTable","ItemSkillBookIcon","ItemSkillBookString","ItemSkillBookTable","ItemVehicleIcon","ItemVehicleMesh","ItemVehicleSound","ItemVehicleString","ItemVehicleTable","ItemWpnIcon","ItemWpnMesh","ItemWpnSound","ItemWpnString","ItemWpnTable","Journal_ID",
						   "LastNameTable","LVDiffRevise","M","MiddleNameTable","MissionField","MissionStringTable","Mob","NamefilterTable","NameString","Nano","NanoIcon","NanoMesh","NanoString","NanoTable","NanoTuneIcon","NanoTuneString","NanoTuneTable","NpcGroup","NpcIcon","NpcMesh","NpcString",
						   "NpcTable","Reward","RulesString","RulesTable","ServiceString","ShinyMesh","ShinyString","ShinyTable","SkillBuffEffect","SkillConstantsTable","SkillIcon","SkillString","SkillTable","StatusTable","SystemMessage",
						   "TransIcon","TransportationMesh","TransportationTable","TransportationWarpString","TransportationWyvernString","UnfilterTable","VendorTable","WarpLocationTable","WarpTable","WyvernLocationTable","XComTable"
                            };
}
