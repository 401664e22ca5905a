/*
 * Loads the nano section of a parsed JSON table document into the shared default tables, then
 * reads nano entries back for display. LoadTable must run first. It fills
 * m_pDefaultTables.m_pNanoTable from the m_pNanoTable JSON object and stores the entry count in
 * Cached.MaxNanoCount. The getters fetch the table at index 9 through TableContainer.GetTable.
 * GetNanoEventData also uses the table at index 12 to resolve skill strings. Lookup failures come
 * back as a logged null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CustomData;
using LitJson;

namespace CustomXDT.Tables
{
    public static class NanoTable
    {
        /// <summary>
        /// xdtJson must be given even though it defaults to null: a null document makes the first
        /// indexer throw, and the catch only logs it. A null XDTAsset returns early and leaves
        /// every existing array untouched.
        /// </summary>
        public static void LoadTable(TableContainer tableContainer, JsonData xdtJson = null)
        {
            if (tableContainer.CustomXDTManager.XDTAsset == null)
            {
                Logger.LogError("LoadTable() XDTAsset == null");
                return;
            }
            
            // Sub-arrays are assigned one at a time. If a step throws, arrays already assigned
            // keep their new data, later ones keep their old data, and MaxNanoCount is not
            // updated.
            try
            {
                var m_pNanoTable = xdtJson["m_pNanoTable"];
                
                JsonData m_pNanoData = m_pNanoTable["m_pNanoData"];
                // Each LoadJsonDataToArray call gets a callback that logs with the element type,
                // so an error message names the kind of sub-array it came from.
                tableContainer.m_pDefaultTables.m_pNanoTable.m_pNanoData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<NanoElement>(m_pNanoData,
                        ex => Logger.LogError("LoadTable ERROR (NanoElement): " + ex));

                JsonData m_pNanoStringData = m_pNanoTable["m_pNanoStringData"];
                tableContainer.m_pDefaultTables.m_pNanoTable.m_pNanoStringData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(m_pNanoStringData,
                        ex => Logger.LogError("LoadTable ERROR (StringTableElement): " + ex));

                JsonData m_pNanoMeshData = m_pNanoTable["m_pNanoMeshData"];
                tableContainer.m_pDefaultTables.m_pNanoTable.m_pNanoMeshData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<MeshNameElement>(m_pNanoMeshData,
                        ex => Logger.LogError("LoadTable ERROR (MeshNameElement): " + ex));

                JsonData m_pNanoIconData = m_pNanoTable["m_pNanoIconData"];
                tableContainer.m_pDefaultTables.m_pNanoTable.m_pNanoIconData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<IconElement>(m_pNanoIconData,
                        ex => Logger.LogError("LoadTable ERROR (IconElement): " + ex));

                JsonData m_pNanoTuneData = m_pNanoTable["m_pNanoTuneData"];
                tableContainer.m_pDefaultTables.m_pNanoTable.m_pNanoTuneData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<NanoTuneElement>(m_pNanoTuneData,
                        ex => Logger.LogError("LoadTable ERROR (NanoTuneElement): " + ex));

                JsonData m_pNanoTuneStringData = m_pNanoTable["m_pNanoTuneStringData"];
                tableContainer.m_pDefaultTables.m_pNanoTable.m_pNanoTuneStringData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<StringTableElement>(m_pNanoTuneStringData,
                        ex => Logger.LogError("LoadTable ERROR (StringTableElement): " + ex));
                JsonData m_pNanoTuneIconData = m_pNanoTable["m_pNanoTuneIconData"];
                tableContainer.m_pDefaultTables.m_pNanoTable.m_pNanoTuneIconData =
                    tableContainer.CustomXDTManager.LoadJsonDataToArray<IconElement>(m_pNanoTuneIconData,
                        ex => Logger.LogError("LoadTable ERROR (m_pNanoTuneIconData): " + ex));
                //将总数量保存为常量
                Cached.MaxNanoCount = tableContainer.m_pDefaultTables.m_pNanoTable.m_pNanoData.Length;
            }
            catch (Exception ex)
            {
                Logger.LogError("NanoTable Load ERR: " + ex);
            }
        }
        
        //获取纳米芯片的数量
        //step1 先获取容器   step2获取纳米数据
        public static int GetTotalNanoCount()
        {
            // A null from GetTable yields 0. A non-null table of another type makes the explicit
            // cast throw InvalidCastException instead.
            NanoTableScript t = (NanoTableScript) TableContainer.GetTable(9);
            if (t == null)
            {
                return 0;
            }
            return t.m_pNanoData.Length;

        }

        //获取芯片的游戏脚本
        public static NanoTableScript GetNanoTable()
        {
            // Returns whatever GetTable gives for index 9, including null; callers must check.
            var t = (NanoTableScript) TableContainer.GetTable(9);

            return t;
        }

        /// <summary>
        /// 获取纳米芯片的简介 要展示的事件信息（仅用于纳米事件预览信息）
        /// </summary>
        public static NanoEventData GetNanoEventData(int nanoNumber)
        {
            // Any exception in the body, such as a nanoNumber outside m_pNanoData, is logged and
            // becomes a null return.
            try
            {
                Logger.LogWarning("GetNanoEventData: " + nanoNumber);
                NanoTableScript nanoTable = (NanoTableScript) TableContainer.GetTable(9);
                SkillTableScript skillTable = (SkillTableScript) TableContainer.GetTable(12);
                if (nanoTable == null || skillTable == null)
                {
                    Logger.LogError("nanoTable || skillTable  null");
                    return null;
                }

                // nanoNumber is a position in m_pNanoData, and the entry's m_iNanoName is in turn
                // a position in m_pNanoStringData. For example, m_iNanoName 3 selects the fourth
                // string row.
                NanoElement nanoData = nanoTable.m_pNanoData[nanoNumber];
                var nanoStrData = nanoTable.m_pNanoStringData[nanoData.m_iNanoName];
                
                
                //必要的技能需要加载的信息：不过因为g_TableContainer中的技能是按照弧光新视界排序的 需要进行匹配转换
                //技能台词 技能音源资产 技能特效
                Dictionary<int, string> nanoSkillVOStr = new Dictionary<int, string>();//台词
             Dictionary<int, string> nanoSkillBaseSoundData = new Dictionary<int, string>();//音源
             
             Dictionary<int, string> nanoSkillEffectData = new Dictionary<int, string>();//特效路径


                // The loop index i keys all three dictionaries, not the tune ID. Keys are
                // therefore 0..n-1 in tune order, and Add never meets a duplicate. A nano with no
                // tunes yields three empty dictionaries.
                for (int i = 0; i < nanoData.m_iTune.Length; i++)
                {
                    int iTune = nanoData.m_iTune[i];
                    // Tunes are found by ID through the table's helper, not by array position as
                    // the nano entry is.
                    NanoTuneElement tuneData = nanoTable.GetNanoTuneDataByID(iTune);
                    if (tuneData == null)
                    {
                        Logger.LogWarning("nanoTuneElement not found tuneIndex: " + iTune);
                    }
                    var nanoTuneStrData = nanoTable.GetNanoTuneStringDataByID(iTune);
                    string nanoTuneStrName = nanoTuneStrData.m_strName;//英文名
                    nanoSkillVOStr.Add(i , nanoTuneStrData.m_strComment2);
                    
                    Logger.LogWarning("m_iSkillID: " + tuneData.m_iSkillID );

                    
                    // The tune's m_iSkillID links into the index-12 skill table. That skill's
                    // string row supplies both the sound asset name and the effect path below.
                    var nanoSkillStrData = skillTable.GetSkillStringDataByID(tuneData.m_iSkillID);
                    if (nanoSkillStrData == null)
                    {
                        Logger.LogError("nanoSkillStrData == null");
                    }
                    // Keeps the text before the first underscore, e.g. "abc_12_x" gives "abc". A
                    // comment with no underscore is kept whole.
                    string nanoSkillSoundAssetName = nanoSkillStrData.m_strComment.Split('_')[0];
                    // Takes the first run of digits, e.g. "fx/a1203_b7" gives "1203". With no
                    // digits the match fails and Value is the empty string.
                    string nanoSkillEffectPath = Regex.Match(nanoSkillStrData.m_strComment1, @"\d+").Value;
                    nanoSkillBaseSoundData.Add(i, nanoSkillSoundAssetName);
                    nanoSkillEffectData.Add(i, nanoSkillEffectPath);
                    //技能效果台词 第二行是说明
                    //技能音源数据 在第一行
                    //技能特效路径 在第二行
                }

                NanoEventData nanoDataLocal = new NanoEventData()
                {
                    m_pNanoData = nanoData,
                    m_pNanoStringData = nanoStrData,
                    NanoSkillVOStr = nanoSkillVOStr,
                    NanoSkillBaseSoundData = nanoSkillBaseSoundData,
                    NanoSkillEffectData = nanoSkillEffectData

                };
                return nanoDataLocal;
            }
            catch (Exception ex)
            {
                Logger.LogError("GetNanoData ERR: " + ex);
            }

            return null;
        }
        
        //获取纳米芯片的简介 要展示的纳米芯片基本信息
        public static NanoData GetNanoData(int nanoNumber)
        {
            // Same lookup as GetNanoEventData without the tune loop. The skill table is still
            // required, so a missing skill table also returns null.
            try
            {
                NanoTableScript nanoTable = (NanoTableScript) TableContainer.GetTable(9);
                SkillTableScript skillTable = (SkillTableScript) TableContainer.GetTable(12);
                if (nanoTable == null || skillTable == null)
                {
                    Logger.LogError("nanoTable || skillTable  null");
                    return null;
                }

                NanoElement nanoData = nanoTable.m_pNanoData[nanoNumber];
                var nanoStrData = nanoTable.m_pNanoStringData[nanoData.m_iNanoName];

                NanoData nanoDataLocal = new NanoData()
                {
                    m_pNanoData = nanoData,
                    m_pNanoStringData = nanoStrData,
                };
                return nanoDataLocal;
            }
            catch (Exception ex)
            {
                Logger.LogError("GetNanoData ERR: " + ex);
            }

            return null;
        }

        //获取纳米芯片的描述
        public static string GetSkillStr(int nanoNumber)
        {
           // There is no catch here, so a null from GetNanoData surfaces at the caller as a
           // NullReferenceException. The text is m_strComment2 of the nano's name string row.
           return  NanoTable.GetNanoData(nanoNumber).m_pNanoStringData.m_strComment2;
        }
    }
}
