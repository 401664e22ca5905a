// Runs the client's table export: XDT.WriteAll reads every table of the XDB database (its address from
// the data folder's XDB/address.txt) and writes one .xdt file per table under the output folder; each
// file is then read back with the client's reader and summarised.
// Usage: XdbExport <data folder> <output folder>
using System;
using System.IO;

static class Program
{
    static int Main(string[] args)
    {
        UnityEngine.Application.dataPath = Path.GetFullPath(args[0]);
        Directory.CreateDirectory(args[1]);
        Directory.SetCurrentDirectory(args[1]);
        bool ok = XDT.WriteAll();
        int tables = 0, rows = 0;
        foreach (string file in Directory.GetFiles(".", "*.xdt", SearchOption.AllDirectories))
        {
            AssetData.Reader reader = new AssetData.Reader();
            if (!reader.LoadFile(new XDT(), file)) { Console.WriteLine("unreadable: " + file); ok = false; continue; }
            tables++;
            rows += reader.m_iTableSize;
            if (reader.m_iTableSize > 0)
                Console.WriteLine(Path.GetFileNameWithoutExtension(file) + ": " + reader.m_iTableSize + " rows, first: " + string.Join(" | ", reader[0].DataField.ToArray()));
        }
        Console.WriteLine("exported " + tables + " tables, " + rows + " rows under " + Path.GetFullPath("."));
        return ok ? 0 : 1;
    }
}
