/*
 * Adds tiles of a 32 by 16 grid to the singleton CachingManifest, keeping both of its free-zone
 * arrays consistent. For each tile, RegisterTile appends the tile's x,y pair to the flat
 * coordinate array if it is absent. It then sets the version on the tile's map and resource
 * records, appending any record that is missing. Arrays are never resized in place; a longer copy
 * replaces the field. RegisterTile160 applies this to a 2 by 2 block of tiles.
 */
using System;
using UnityEngine;

public static class ExpandedGridSupport
{
    public const int GridWidth = 32;
    public const int GridHeight = 16;
    public const int GridSlotCount = 512;

    /// <summary>
    /// Tile (16,0) takes the caller's versions and its three neighbours take fixed versions. Each
    /// call checks its own input, so invalid caller versions skip only the first tile.
    /// </summary>
    public static void RegisterTile160(int mapVersion, int dongVersion)
    {
        RegisterTile(16, 0, mapVersion, dongVersion);
        RegisterTile(17, 0, 3251, 813);
        RegisterTile(16, 1, 3256, 813);
        RegisterTile(17, 1, 3254, 813);
    }

    public static void RegisterTile(int tileX, int tileY, int mapVersion, int dongVersion)
    {
        // Valid indexes are 0..31 for x and 0..15 for y, so tileX 32 returns without changing
        // anything.
        if (tileX < 0 || tileX >= GridWidth || tileY < 0 || tileY >= GridHeight)
        {
            return;
        }
        if (mapVersion <= 0 || dongVersion <= 0)
        {
            return;
        }

        CachingManifest manifest = CachingManifest.singleton;
        if (manifest == null)
        {
            return;
        }

        // Pairs are stored flat as x,y. The bound i + 1 < count ignores a trailing odd element.
        int[] coordinates = manifest.m_FreeZoneCoordinates;
        int count = coordinates == null ? 0 : coordinates.Length;
        bool coordinateFound = false;
        for (int i = 0; i + 1 < count; i += 2)
        {
            if (coordinates[i] == tileX && coordinates[i + 1] == tileY)
            {
                coordinateFound = true;
                break;
            }
        }
        if (!coordinateFound)
        {
            // With count 4, the new array has length 6 and the tile lands at indexes 4 and 5.
            int[] newCoordinates = new int[count + 2];
            if (count > 0)
            {
                Array.Copy(coordinates, newCoordinates, count);
            }
            newCoordinates[count] = tileX;
            newCoordinates[count + 1] = tileY;
            manifest.m_FreeZoneCoordinates = newCoordinates;
        }

        // Coordinates are zero-padded to two digits, so tile (16,0) yields Map_16_00.unity3d and
        // DongResources_16_00.resourceFile.
        string mapFile = "Map_" + tileX.ToString("00") + "_" + tileY.ToString("00") + ".unity3d";
        string dongFile = "DongResources_" + tileX.ToString("00") + "_" + tileY.ToString("00") + ".resourceFile";
        CachingManifest.Data[] records = manifest.m_FreeZoneComplete;
        int recordCount = records == null ? 0 : records.Length;
        bool mapFound = false;
        bool dongFound = false;

        // Matching records are updated in place and null slots are skipped. The loop does not
        // break, so duplicate names all receive the version.
        for (int i = 0; i < recordCount; i++)
        {
            CachingManifest.Data record = records[i];
            if (record == null)
            {
                continue;
            }
            if (record.fileName == mapFile)
            {
                record.version = mapVersion;
                mapFound = true;
            }
            else if (record.fileName == dongFile)
            {
                record.version = dongVersion;
                dongFound = true;
            }
        }

        // This ranges from 0 to 2, and the records array grows by exactly that many slots.
        int missingCount = (mapFound ? 0 : 1) + (dongFound ? 0 : 1);
        if (missingCount == 0)
        {
            return;
        }

        CachingManifest.Data[] newRecords = new CachingManifest.Data[recordCount + missingCount];
        if (recordCount > 0)
        {
            Array.Copy(records, newRecords, recordCount);
        }
        int next = recordCount;
        if (!mapFound)
        {
            // When both records are missing, the map record is placed before the resource record.
            newRecords[next++] = MakeData(mapFile, mapVersion);
        }
        if (!dongFound)
        {
            newRecords[next] = MakeData(dongFile, dongVersion);
        }
        manifest.m_FreeZoneComplete = newRecords;
    }

    private static CachingManifest.Data MakeData(string fileName, int version)
    {
        CachingManifest.Data data = new CachingManifest.Data();
        data.fileName = fileName;
        data.version = version;
        return data;
    }
}
