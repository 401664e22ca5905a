/*
 * Builds a fixed lookup from name strings to TextureSoundInfo records, each giving a sound type, a
 * variant count and an effect index. The static constructor fills it once, before the class is
 * first used. Several keys share identical values, so mapping another name to an existing sound is
 * just one more entry.
 */
using System.Collections.Generic;
using Models;

public static class TextureSoundInfos
{
    /// <summary>
    /// readonly fixes only the reference: entries can still be added or changed at run time, and
    /// lookups use the default case-sensitive string comparison.
    /// </summary>
    public static readonly Dictionary<string, TextureSoundInfo> Dict;
    static TextureSoundInfos()
    {

        // A duplicate key in this initializer would throw during type initialization and make the
        // whole class unusable, so each key must stay unique.
        Dictionary<string, TextureSoundInfo> sTempDict = new Dictionary<string, TextureSoundInfo>()
        {
            { "Default" , new TextureSoundInfo{ SoundType = "Default", MaxVarients=5, EffectIndex = 0 } },
            { "Grass" , new TextureSoundInfo{ SoundType = "Grass", MaxVarients=6, EffectIndex = 1 } },
            { "Tile_grass_" , new TextureSoundInfo{ SoundType = "Grass", MaxVarients=6, EffectIndex = 1 } }, //Map_WD_NewWorld
            { "WD_tile" , new TextureSoundInfo{ SoundType = "Grass", MaxVarients=6, EffectIndex = 1 } }, //Map_WD_NewWorld
            { "WD_natureTile" , new TextureSoundInfo{ SoundType = "Grass", MaxVarients=6, EffectIndex = 1 } }, //Map_WD_NewWorld
            { "tile_07" , new TextureSoundInfo{ SoundType = "Grass", MaxVarients=6, EffectIndex = 1 } }, //Map_NewWorld_WestField_Garden_ground
            { "DT_SDAT_arboretum_tile_06" , new TextureSoundInfo{ SoundType = "Grass", MaxVarients=6, EffectIndex = 1 } }, //Map_DT_SDAT_Arboretum
            { "WD_TFnatureTile" , new TextureSoundInfo{ SoundType = "Grass", MaxVarients=6, EffectIndex = 1 } }, //Map_NewWorld_WestField_Garden

            { "Tile_Ground" , new TextureSoundInfo{ SoundType = "Sand", MaxVarients=6, EffectIndex = 2 } }, //OW_Dorhala
            
            { "Tile_block" , new TextureSoundInfo{ SoundType = "Stone" , MaxVarients=6, EffectIndex = 0 } }, //Map_WD_SouthFortress
            { "DT_CPFI_fissure_tile" , new TextureSoundInfo{ SoundType = "Stone", MaxVarients=6, EffectIndex = 0 } }, //Map_DT_CPFI_Fissure
            { "Surface_01" , new TextureSoundInfo{ SoundType = "Stone" , MaxVarients=6, EffectIndex = 0 } }, //FF13_Map_Snow

            { "Tile_Road" , new TextureSoundInfo{  SoundType = "Concrete" , MaxVarients=6, EffectIndex = 0 } }, //Map_NewWorld_WestField_Sewer

            { "WD_land" , new TextureSoundInfo{  SoundType = "Mud" , MaxVarients=6, EffectIndex = 3 } }, //Map_WD_NewWorld_04
        };

        Dict = sTempDict;
    }

}
