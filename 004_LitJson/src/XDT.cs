/*
 * Exports database tables to .xdt files and reads them back. WriteAll opens the shared static XDB
 * connection, calls Write for each name in its Table list, then closes it, and Write relies on
 * that open connection. LoadData reads each name in FileName from the tables folder and passes the
 * sorted readers to AssetData.LoadData.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

public class XDT : AssetData
{
    static XDB xdb = new XDB();
  #region FileOutput
    protected static bool Write(string tableName, string path)
    {
        Logger.LogWarning("No Database connection is open.");

        // Appends a separator, so a folder "Out" and the table "AITable" give "Out/AITable.xdt"
        // rather than "OutAITable.xdt".
        if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
            path += Path.DirectorySeparatorChar.ToString();

        string filePath = path + tableName + ".xdt";

        byte[] output = xdb.ToByteArray(tableName);

        // File.Open with FileMode.CreateNew throws if the file exists, so any earlier export is
        // deleted first.
        if (File.Exists(filePath))
            File.Delete(filePath);

        using (BinaryWriter writer = new BinaryWriter(File.Open(filePath, FileMode.CreateNew)))
            writer.Write(output);

        return File.Exists(filePath);
    }


    public static bool WriteAll()
    {
        bool allSucceeded = true;

        if (!Directory.Exists(BuildOptions.XdtTablesPath))
            Directory.CreateDirectory(BuildOptions.XdtTablesPath);

        xdb.OpenConnection();
        foreach(string tableName in xdb.Table)
            allSucceeded &= Write(tableName, BuildOptions.XdtTablesPath);

        xdb.CloseConnection();

        return allSucceeded;
    }
  #endregion

    public static XdtTableScript LoadData()
    {
        // Load tables
        SortedDictionary<string, AssetData.Reader> readers = new SortedDictionary<string, AssetData.Reader>();
        XDT xdt = new XDT();

        foreach (string tableName in xdt.FileName)
        {
            string path = BuildOptions.XdtTablesPath + tableName + ".xdt";
            Logger.LogWarning("READING XDT: " + path);
            AssetData.Reader reader = new AssetData.Reader();
            // Stops at the first file that fails to load and returns null, dropping the readers
            // already read.
            if (!reader.LoadFile(xdt, path))
            {
                Logger.LogWarning("Failed to load " + path);
                return null;
            }
            readers.Add(tableName, reader);
        }

        return AssetData.LoadData(readers);
    }
}
