using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
public class AssetLoader : MonoBehaviour
{
	string strFilenameForLoadingScreen = "";
	string strStepnameForLoadingScreen = "";
	string strGameTips = "";

    public static Hashtable m_LoadWWWClasses = new Hashtable();
	
    public bool bMusic = true;

    public Dictionary<string,string> dicDownloadFilename = new Dictionary<string,string>(5);
    void Awake()
    {
        StartCoroutine(LoadBundleManifest());
        Application.ExternalCall("MarkProgress", 1);
        m_Singleton = this;
        CachingManifest.singleton = m_AssetBundleManifest;

        MenuFrame = pMenuSkin.GetStyle("frame");
        MenuBar = pMenuSkin.GetStyle("bar");
        MenuGameTips = pMenuSkin.GetStyle("GameTips");
        MenuSLabel = pMenuSkin.GetStyle("SLabel");
        MenuSBar = pMenuSkin.GetStyle("sbar");
        MenuSBox = pMenuSkin.GetStyle("SBox");

        dicDownloadFilename.Add("FFRSound.resourceFile", "FFReborn Sound Assets");
        dicDownloadFilename.Add("FFRGui.resourceFile", "FFReborn Interface Assets");
        dicDownloadFilename.Add("FFRAvatar.resourceFile", "FFReborn Avatar Assets");
        dicDownloadFilename.Add("FFRShared.resourceFile", "FFReborn Shared Assets");
        dicDownloadFilename.Add("FFRAcademyWearables.resourceFile", "Academy Wearables");
        dicDownloadFilename.Add("FFRAcademyVehicles.resourceFile", "Academy Vehicles");
        dicDownloadFilename.Add("LobbyMusic.resourceFile", "Background Music - Lobby");
        dicDownloadFilename.Add("CharacterCreation.resourceFile","Character Gear");
        dicDownloadFilename.Add("TableData.resourceFile", "NPC Data Tables");
        dicDownloadFilename.Add("Font_kor.resourceFile", "Font Data");
        dicDownloadFilename.Add("CharacterSelection.resourceFile", "Character Selection Data");
        dicDownloadFilename.Add("CharTexture.resourceFile", "Character Textures");
        dicDownloadFilename.Add("Icons.resourceFile", "Icons");
        dicDownloadFilename.Add("DongResources_00_02.resourceFile", "Training Grounds - Null Void");
        dicDownloadFilename.Add("Effects.resourceFile", "Particle Effects");
        dicDownloadFilename.Add("Tutorial.resourceFile", "Tutorial Data");
        dicDownloadFilename.Add("TrainingGrounds.resourceFile", "Training Ground World Assets");
        dicDownloadFilename.Add("NpcTexture.resourceFile", "NPC Textures");

        dicDownloadFilename.Add("Map_00_00.unity3d", "Tech Square (Future) SW Border Map");
        dicDownloadFilename.Add("Map_01_00.unity3d", "Tech Square (Future) S Border Map");
        dicDownloadFilename.Add("Map_02_00.unity3d", "Tech Square (Future) SE Border Map");
        dicDownloadFilename.Add("Map_00_01.unity3d", "Tech Square (Future) W Border Map");
        dicDownloadFilename.Add("Map_01_01.unity3d", "Tech Square (Future) Map");
        dicDownloadFilename.Add("Map_02_01.unity3d", "Tech Square (Future) E Border Map");
        dicDownloadFilename.Add("Map_00_02.unity3d", "Tech Square (Future) NW Border Map");
        dicDownloadFilename.Add("Map_01_02.unity3d", "Tech Square (Future) N Border Map");
        dicDownloadFilename.Add("Map_02_02.unity3d", "Tech Square (Future) NE Border Map");
        dicDownloadFilename.Add("FutureMusic.resourceFile", "Background Music - Future");
        dicDownloadFilename.Add("Freearea_shared.resourceFile", "Shared Data");
        dicDownloadFilename.Add("FutureNano.resourceFile", "Nano Data");


        dicDownloadFilename.Add("FUSound.resourceFile", "Computress Voice Data");

        dicDownloadFilename.Add("DongResources_10_00.resourceFile", "Genius Grove (Future) SW Border Data");
        dicDownloadFilename.Add("Map_10_00.unity3d","Genius Grove (Future) SW Border Map");
        dicDownloadFilename.Add("DongResources_10_01.resourceFile", "Genius Grove (Future) W Border Data");
        dicDownloadFilename.Add("Map_10_01.unity3d","Genius Grove (Future) W Border Map");
        dicDownloadFilename.Add("DongResources_10_02.resourceFile", "Genius Grove (Future) NW Border Data");
        dicDownloadFilename.Add("Map_10_02.unity3d","Genius Grove (Future) NW Border Map");
        dicDownloadFilename.Add("DongResources_11_00.resourceFile", "Genius Grove (Future)  S Border Data");
        dicDownloadFilename.Add("Map_11_00.unity3d","Genius Grove (Future) S Border Map");
        dicDownloadFilename.Add("DongResources_11_01.resourceFile", "Genius Grove  (Future) Data");
        dicDownloadFilename.Add("Map_11_01.unity3d","Genius Grove  (Future) Map");
        dicDownloadFilename.Add("DongResources_11_02.resourceFile", "Pokey Oaks North (Future) Border Data");
        dicDownloadFilename.Add("Map_11_02.unity3d","Pokey Oaks North (Future) Border Map");
        dicDownloadFilename.Add("DongResources_11_03.resourceFile", "Sector V (Future) W Border Data");
        dicDownloadFilename.Add("Map_11_03.unity3d","Sector V (Future) W Border Map");
        dicDownloadFilename.Add("DongResources_11_04.resourceFile", "Sector V (Future) NW Border Data");
        dicDownloadFilename.Add("Map_11_04.unity3d","Sector V (Future) NW Border Map");

        dicDownloadFilename.Add("DongResources_12_00.resourceFile", "Pokey Oaks S. (Future) S Border Data");
        dicDownloadFilename.Add("Map_12_00.unity3d","Pokey Oaks S. (Future) S Border Map");
        dicDownloadFilename.Add("DongResources_12_01.resourceFile", "Pokey Oaks S. (Future) Data");
        dicDownloadFilename.Add("Map_12_01.unity3d","Pokey Oaks S. (Future) Map");
        dicDownloadFilename.Add("DongResources_12_02.resourceFile", "Pokey Oaks N.  (Future) Data");
        dicDownloadFilename.Add("Map_12_02.unity3d","Pokey Oaks N. (Future) Map");
        dicDownloadFilename.Add("DongResources_12_03.resourceFile", "Sector V (Future) Data");
        dicDownloadFilename.Add("Map_12_03.unity3d","Sector V  (Future) Map");
        dicDownloadFilename.Add("DongResources_12_04.resourceFile", "Sector V (Future) N Border Data");
        dicDownloadFilename.Add("Map_12_04.unity3d","Sector V (Future) N Border Map");

        dicDownloadFilename.Add("DongResources_13_00.resourceFile", "Candy Cove S(Future) Border Data");
        dicDownloadFilename.Add("Map_13_00.unity3d","Candy Cove S(Future) Border Map");
        dicDownloadFilename.Add("DongResources_13_01.resourceFile", "Candy Cove  (Future) Data");
        dicDownloadFilename.Add("Map_13_01.unity3d","Candy Cove  (The Future) Map");
        dicDownloadFilename.Add("DongResources_13_02.resourceFile", "Peach Creek Commons (Future) Data");
        dicDownloadFilename.Add("Map_13_02.unity3d","Peach Creek Commons (Future) Map");
        dicDownloadFilename.Add("DongResources_13_03.resourceFile", "Sector V (Future) E Border Data");
        dicDownloadFilename.Add("Map_13_03.unity3d","Sector V (Future) E Border Map");
        dicDownloadFilename.Add("DongResources_13_04.resourceFile", "Sector V (Future) NE Border Data");
        dicDownloadFilename.Add("Map_13_04.unity3d","Sector V (Future) NE Border Map");

        dicDownloadFilename.Add("DongResources_14_00.resourceFile", "Goat's Junk Yard (Future) S Border Data");
        dicDownloadFilename.Add("Map_14_00.unity3d","Goat's Junk Yard (Future) S Border Map");
        dicDownloadFilename.Add("DongResources_14_01.resourceFile", "Goat's Junk Yard  (Future) Data");
        dicDownloadFilename.Add("Map_14_01.unity3d","Goat's Junk Yard  (Future) Map");
        dicDownloadFilename.Add("DongResources_14_02.resourceFile", "Peach Creek Est. (Future) Data");
        dicDownloadFilename.Add("Map_14_02.unity3d","Peach Creek Est. (Future) Map");
        dicDownloadFilename.Add("DongResources_14_03.resourceFile", "Peach Creek Est. (Future) Border Data");
        dicDownloadFilename.Add("Map_14_03.unity3d","Peach Creek Est. (Future) Border Map");

        dicDownloadFilename.Add("DongResources_15_00.resourceFile", "Goat's Junk Yard (Future) SE Border Data");
        dicDownloadFilename.Add("Map_15_00.unity3d","Goat's Junk Yard (Future) SE Border Map");
        dicDownloadFilename.Add("DongResources_15_01.resourceFile", "Goat's Junk Yard (Future) E Border Data");
        dicDownloadFilename.Add("Map_15_01.unity3d","Goat's Junk Yard (Future) E Border Map");
        dicDownloadFilename.Add("DongResources_15_02.resourceFile", "Peach Creek Est. (Future) E Border Data");
        dicDownloadFilename.Add("Map_15_02.unity3d","Peach Creek Est. (Future) E Border Map");
        dicDownloadFilename.Add("DongResources_15_03.resourceFile", "Peach Creek Est. (Future) NE Border Data");
        dicDownloadFilename.Add("Map_15_03.unity3d","Peach Creek Est. (Future) NE Border Map");

        dicDownloadFilename.Add("DongResources_14_14.resourceFile", "Instanced Data 1414");
        dicDownloadFilename.Add("Map_14_14.unity3d","Instanced Map 1414");
        dicDownloadFilename.Add("DongResources_14_12.resourceFile", "Instanced Data 1412");
        dicDownloadFilename.Add("Map_14_12.unity3d","Instanced Map 1412");

        dicDownloadFilename.Add("PastMusic.resourceFile", "Background Music - Past");
        dicDownloadFilename.Add("Nano.resourceFile", "Nano Data");

        dicDownloadFilename.Add("World_shared_part1.resourceFile", "Shared World Data 5");
        dicDownloadFilename.Add("World_shared_part2.resourceFile", "Shared World Data 4");
        dicDownloadFilename.Add("World_shared_part3.resourceFile", "Shared World Data 3");
        dicDownloadFilename.Add("World_shared_part4.resourceFile", "Shared World Data 2");
        dicDownloadFilename.Add("World_shared_part5.resourceFile", "Shared World Data 1");


        dicDownloadFilename.Add("DongResources_03_01.resourceFile", "Orchid Bay SW Border Data");
        dicDownloadFilename.Add("Map_03_01.unity3d","Orchid Bay SW Border Map");
        dicDownloadFilename.Add("DongResources_04_01.resourceFile", "Orchid Bay W Border Data");
        dicDownloadFilename.Add("Map_04_01.unity3d","Orchid Bay W Border Map");

        dicDownloadFilename.Add("DongResources_05_01.resourceFile", "Bravo Beach S Border Data");
        dicDownloadFilename.Add("Map_05_01.unity3d","Bravo Beach S Border Map");
        dicDownloadFilename.Add("DongResources_06_01.resourceFile", "Bravo Beach SE Border Data");
        dicDownloadFilename.Add("Map_06_01.unity3d","Bravo Beach SE Border Map");

        dicDownloadFilename.Add("DongResources_03_02.resourceFile", "Orchid Bay Border Data");
        dicDownloadFilename.Add("Map_03_02.unity3d","Orchid Bay Border Map");
        dicDownloadFilename.Add("DongResources_04_02.resourceFile", "Orchid Bay Data");
        dicDownloadFilename.Add("Map_04_02.unity3d","Orchid Bay Map");
        dicDownloadFilename.Add("DongResources_05_02.resourceFile", "Bravo Beach Data");
        dicDownloadFilename.Add("Map_05_02.unity3d","Bravo Beach Map");
        dicDownloadFilename.Add("DongResources_06_02.resourceFile", "Bravo Beach E Border Data");
        dicDownloadFilename.Add("Map_06_02.unity3d","Bravo Beach E Border Map");

        dicDownloadFilename.Add("DongResources_01_03.resourceFile", "Townsville Park SW Border Data");
        dicDownloadFilename.Add("Map_01_03.unity3d","Townsville Park SW Border Map");
        dicDownloadFilename.Add("DongResources_02_03.resourceFile", "Townsville Park S Border Data");
        dicDownloadFilename.Add("Map_02_03.unity3d","Townsville Park S Border Map");
        dicDownloadFilename.Add("DongResources_03_03.resourceFile", "Townsville Center S Border Data");
        dicDownloadFilename.Add("Map_03_03.unity3d","Townsville Center S Border Map");
        dicDownloadFilename.Add("DongResources_04_03.resourceFile", "Marquee Row Data");
        dicDownloadFilename.Add("Map_04_03.unity3d","Marquee Row Map");
        dicDownloadFilename.Add("DongResources_05_03.resourceFile", "Morbucks Towers Data");
        dicDownloadFilename.Add("Map_05_03.unity3d","Morbucks Towers Map");
        dicDownloadFilename.Add("DongResources_06_03.resourceFile", "Offworld Plaza Data");
        dicDownloadFilename.Add("Map_06_03.unity3d","Offworld Plaza Map");
        dicDownloadFilename.Add("DongResources_07_03.resourceFile", "Offworld Plaza E Border Data");
        dicDownloadFilename.Add("Map_07_03.unity3d","Offworld Plaza E Border Data");


        dicDownloadFilename.Add("DongResources_01_04.resourceFile", "Townsville Park Border Data");
        dicDownloadFilename.Add("Map_01_04.unity3d","Townsville Park Border Map");
        dicDownloadFilename.Add("DongResources_02_04.resourceFile", "Townsville Park Data");
        dicDownloadFilename.Add("Map_02_04.unity3d","Townsville Park Map");
        dicDownloadFilename.Add("DongResources_03_04.resourceFile", "Townsville Center Data");
        dicDownloadFilename.Add("Map_03_04.unity3d","Townsville Center Map");
        dicDownloadFilename.Add("DongResources_04_04.resourceFile", "City Station Data");
        dicDownloadFilename.Add("Map_04_04.unity3d","City Station Map");
        dicDownloadFilename.Add("DongResources_05_04.resourceFile", "Mojo's Volcano Data");
        dicDownloadFilename.Add("Map_05_04.unity3d","Mojo's Volcano Map");
        dicDownloadFilename.Add("DongResources_06_04.resourceFile", "Steam Alley Data");
        dicDownloadFilename.Add("Map_06_04.unity3d","Steam Alleys Map");
        dicDownloadFilename.Add("DongResources_07_04.resourceFile", "Steam Alley E Border Data");
        dicDownloadFilename.Add("Map_07_04.unity3d","Steam Alley E Border Map");

        dicDownloadFilename.Add("DongResources_02_05.resourceFile", "City Hall W Border Data");
        dicDownloadFilename.Add("Map_02_05.unity3d","City Hall W Border Map");
        dicDownloadFilename.Add("DongResources_03_05.resourceFile", "City Hall Data");
        dicDownloadFilename.Add("Map_03_05.unity3d","City Hall Map");
        dicDownloadFilename.Add("DongResources_04_05.resourceFile", "City Point Data");
        dicDownloadFilename.Add("Map_04_05.unity3d","City Point Map");
        dicDownloadFilename.Add("DongResources_05_05.resourceFile", "Galaxy Gardens Data");
        dicDownloadFilename.Add("Map_05_05.unity3d","Galaxy Gardens Map");
        dicDownloadFilename.Add("DongResources_06_05.resourceFile", "Tech Square Data");
        dicDownloadFilename.Add("Map_06_05.unity3d","Tech Square Map");
        dicDownloadFilename.Add("DongResources_07_05.resourceFile", "Tech Square E Border Data");
        dicDownloadFilename.Add("Map_07_05.unity3d","Tech Square E Border Map");
        dicDownloadFilename.Add("DongResources_08_05.resourceFile", "Candy Cove S Border Data");
        dicDownloadFilename.Add("Map_08_05.unity3d","Candy Cove S Border Map");


        dicDownloadFilename.Add("DongResources_03_06.resourceFile", "Habitat Homes Data");
        dicDownloadFilename.Add("Map_03_06.unity3d","Habitat Homes Map");
        dicDownloadFilename.Add("DongResources_04_06.resourceFile", "Endsville Data");
        dicDownloadFilename.Add("Map_04_06.unity3d","Endsville Map");
        dicDownloadFilename.Add("DongResources_05_06.resourceFile", "Eternal Vistas Data");
        dicDownloadFilename.Add("Map_05_06.unity3d","Eternal Vistas Map");
        dicDownloadFilename.Add("DongResources_06_06.resourceFile", "Genius Grove Data");
        dicDownloadFilename.Add("Map_06_06.unity3d","Genius Grove Map");
        dicDownloadFilename.Add("DongResources_07_06.resourceFile", "Pokey Oaks South Data");
        dicDownloadFilename.Add("Map_07_06.unity3d","Pokey Oaks South Map");
        dicDownloadFilename.Add("DongResources_08_06.resourceFile", "Candy Cove Data");
        dicDownloadFilename.Add("Map_08_06.unity3d","Candy Cove Map");
        dicDownloadFilename.Add("DongResources_09_06.resourceFile", "Goat's Junk Yard Data");
        dicDownloadFilename.Add("Map_09_06.unity3d","Goat's Junk Yard Map");
        dicDownloadFilename.Add("DongResources_11_06.resourceFile", "Haunted Ridge S Border Data");
        dicDownloadFilename.Add("Map_11_06.unity3d","Haunted Ridge S Border Map");

        dicDownloadFilename.Add("DongResources_04_07.resourceFile", "Nuclear Plant Data");
        dicDownloadFilename.Add("Map_04_07.unity3d","Nuclear Plant Map\t");
        dicDownloadFilename.Add("DongResources_05_07.resourceFile", "Eternal Meadows Data");
        dicDownloadFilename.Add("Map_05_07.unity3d","Eternal Meadows Map");
        dicDownloadFilename.Add("DongResources_07_07.resourceFile", "Pokey Oaks North Data");
        dicDownloadFilename.Add("Map_07_07.unity3d","Pokey Oaks North Map");
        dicDownloadFilename.Add("DongResources_08_07.resourceFile", "Peach Creek Commons Data\t");
        dicDownloadFilename.Add("Map_08_07.unity3d","Peach Creek Commons Map");
        dicDownloadFilename.Add("DongResources_09_07.resourceFile", "Peach Creek Estates Data");
        dicDownloadFilename.Add("Map_09_07.unity3d","Peach Creek Estates Map");
        dicDownloadFilename.Add("DongResources_10_07.resourceFile", "Acorn Flats S Border Data");
        dicDownloadFilename.Add("Map_10_07.unity3d","Acorn Flats S Border Map");
        dicDownloadFilename.Add("DongResources_11_07.resourceFile", "Haunted Ridge Data");
        dicDownloadFilename.Add("Map_11_07.unity3d","Haunted Ridge Map");
        dicDownloadFilename.Add("DongResources_12_07.resourceFile", "Haunted Ridge E Border Data");
        dicDownloadFilename.Add("Map_12_07.unity3d","Haunted Ridge E Border Map");

        dicDownloadFilename.Add("DongResources_14_07.resourceFile", "Haunted Ridge E Border Data");
        dicDownloadFilename.Add("Map_14_07.unity3d","Haunted Ridge E Border Map");

        dicDownloadFilename.Add("DongResources_04_08.resourceFile", "Nuclear Plant N Border Data");
        dicDownloadFilename.Add("Map_04_08.unity3d","Nuclear Plant N Border Map");
        dicDownloadFilename.Add("DongResources_07_08.resourceFile", "Sector V Data");
        dicDownloadFilename.Add("Map_07_08.unity3d","Sector V Map");
        dicDownloadFilename.Add("DongResources_08_08.resourceFile", "Peach Creek Commons N Border Data");
        dicDownloadFilename.Add("Map_08_08.unity3d","Peach Creek Commons N Border Map");
        dicDownloadFilename.Add("DongResources_09_08.resourceFile", "Foster's Home Data");
        dicDownloadFilename.Add("Map_09_08.unity3d","Foster's Home Map");
        dicDownloadFilename.Add("DongResources_10_08.resourceFile", "Acorn Flats Data");
        dicDownloadFilename.Add("Map_10_08.unity3d","Acorn Flats Map");
        dicDownloadFilename.Add("DongResources_11_08.resourceFile", "Pimpleback Mountains Data");
        dicDownloadFilename.Add("Map_11_08.unity3d","Pimpleback Mountains Map");
        dicDownloadFilename.Add("DongResources_12_08.resourceFile", "Nowhere S Border Data");
        dicDownloadFilename.Add("Map_12_08.unity3d","Nowhere S Border Map");
        dicDownloadFilename.Add("DongResources_13_08.resourceFile", "Nowhere SE Border Data");
        dicDownloadFilename.Add("Map_13_08.unity3d","Nowhere SE Border Map");

        dicDownloadFilename.Add("DongResources_04_09.resourceFile", "Dinosaur Pass S Border Data");
        dicDownloadFilename.Add("Map_04_09.unity3d","Dinosaur Pass S Border Map");
        dicDownloadFilename.Add("DongResources_05_09.resourceFile", "Dinosaur Pass S Border Data");
        dicDownloadFilename.Add("Map_05_09.unity3d","Dinosaur Pass S Border Map");
        dicDownloadFilename.Add("DongResources_06_09.resourceFile", "Forsaken Valley S Border Data");
        dicDownloadFilename.Add("Map_06_09.unity3d","Forsaken Valley S Border Map");
        dicDownloadFilename.Add("DongResources_07_09.resourceFile", "Sector V N Border Data");
        dicDownloadFilename.Add("Map_07_09.unity3d","Sector V N Border Map");
        dicDownloadFilename.Add("DongResources_08_09.resourceFile", "Camp Kidney W Border Data");
        dicDownloadFilename.Add("Map_08_09.unity3d","Camp Kidney W Border Map");
        dicDownloadFilename.Add("DongResources_09_09.resourceFile", "Camp Kidney Data");
        dicDownloadFilename.Add("Map_09_09.unity3d","Camp Kidney Map");
        dicDownloadFilename.Add("DongResources_10_09.resourceFile", "Leakey Lake Data");
        dicDownloadFilename.Add("Map_10_09.unity3d","Leakey Lake Map");
        dicDownloadFilename.Add("DongResources_11_09.resourceFile", "Devil's Canyon Data");
        dicDownloadFilename.Add("Map_11_09.unity3d","Devil's Canyon Map");
        dicDownloadFilename.Add("DongResources_12_09.resourceFile", "Nowhere Data");
        dicDownloadFilename.Add("Map_12_09.unity3d","Nowhere Map");
        dicDownloadFilename.Add("DongResources_13_09.resourceFile", "Nowhere E Border Data");
        dicDownloadFilename.Add("Map_13_09.unity3d","Nowhere E Border Map");
        dicDownloadFilename.Add("DongResources_15_09.resourceFile", "Fuse's Lair Data");
        dicDownloadFilename.Add("Map_15_09.unity3d","Fuse's Lair Map");

        dicDownloadFilename.Add("DongResources_04_10.resourceFile", "Dinosaur Pass Border Data");
        dicDownloadFilename.Add("Map_04_10.unity3d","Dinosaur Pass Border Map");
        dicDownloadFilename.Add("DongResources_05_10.resourceFile", "Dinosaur Pass Data");
        dicDownloadFilename.Add("Map_05_10.unity3d","Dinosaur Pass Map");
        dicDownloadFilename.Add("DongResources_06_10.resourceFile", "Forsaken Valley Data");
        dicDownloadFilename.Add("Map_06_10.unity3d","Forsaken Valley Map");
        dicDownloadFilename.Add("DongResources_07_10.resourceFile", "Forsaken Valley E Border Data");
        dicDownloadFilename.Add("Map_07_10.unity3d","Forsaken Valley E Border Map");
        dicDownloadFilename.Add("DongResources_08_10.resourceFile", "Prickly Pines W Border Data");
        dicDownloadFilename.Add("Map_08_10.unity3d","Prickly Pines W Border Map");
        dicDownloadFilename.Add("DongResources_09_10.resourceFile", "Prickly Pines Data");
        dicDownloadFilename.Add("Map_09_10.unity3d","Prickly Pines Map");
        dicDownloadFilename.Add("DongResources_10_10.resourceFile", "Mt. Blackhead Data");
        dicDownloadFilename.Add("Map_10_10.unity3d","Mt. Blackhead Map");
        dicDownloadFilename.Add("DongResources_11_10.resourceFile", "Devil's Bluff Data");
        dicDownloadFilename.Add("Map_11_10.unity3d","Devil's Bluff Map");
        dicDownloadFilename.Add("DongResources_12_10.resourceFile", "Area 51.5 Data");
        dicDownloadFilename.Add("Map_12_10.unity3d","Area 51.5 Map");
        dicDownloadFilename.Add("DongResources_13_10.resourceFile", "Area 51.5 E Border Data");
        dicDownloadFilename.Add("Map_13_10.unity3d","Area 51.5 E Border Map");
        dicDownloadFilename.Add("DongResources_15_10.resourceFile", "Lower Catacombs Data");
        dicDownloadFilename.Add("Map_15_10.unity3d","Lower Catacombs Map");

        dicDownloadFilename.Add("DongResources_01_11.resourceFile", "Green Maw SW Border Data");
        dicDownloadFilename.Add("Map_01_11.unity3d","Green Maw SW Border Map");
        dicDownloadFilename.Add("DongResources_02_11.resourceFile", "Green Maw S Border Data");
        dicDownloadFilename.Add("Map_02_11.unity3d","Green Maw S Border Map");
        dicDownloadFilename.Add("DongResources_03_11.resourceFile", "Hero's Hollow S Border Data");
        dicDownloadFilename.Add("Map_03_11.unity3d","Hero's Hollow S Border Map");
        dicDownloadFilename.Add("DongResources_04_11.resourceFile", "Huntor's Crest S Border Data");
        dicDownloadFilename.Add("Map_04_11.unity3d","Huntor's Crest S Border Map");
        dicDownloadFilename.Add("DongResources_05_11.resourceFile", "Fireswamps Data");
        dicDownloadFilename.Add("Map_05_11.unity3d","Fireswamps Map");
        dicDownloadFilename.Add("DongResources_06_11.resourceFile", "Forsaken Valley N Border Data");
        dicDownloadFilename.Add("Map_06_11.unity3d","Forsaken Valley N Border Map");
        dicDownloadFilename.Add("DongResources_08_11.resourceFile", "Really Twisted Forest W Border Data");
        dicDownloadFilename.Add("Map_08_11.unity3d","Really Twisted Forest W Border Map");
        dicDownloadFilename.Add("DongResources_09_11.resourceFile", "Forgotten Falls Data");
        dicDownloadFilename.Add("Map_09_11.unity3d","Forgotten Falls Map");
        dicDownloadFilename.Add("DongResources_10_11.resourceFile", "Twisted Forest Data");
        dicDownloadFilename.Add("Map_10_11.unity3d","Twisted Forest Map");
        dicDownloadFilename.Add("DongResources_11_11.resourceFile", "The Ruins Data");
        dicDownloadFilename.Add("Map_11_11.unity3d","The Ruins Map");
        dicDownloadFilename.Add("DongResources_12_11.resourceFile", "Area 51.5 N Border Data");
        dicDownloadFilename.Add("Map_12_11.unity3d","Area 51.5 N Border Map");
        dicDownloadFilename.Add("DongResources_13_11.resourceFile", "Area 51.5 NE Border Data");
        dicDownloadFilename.Add("Map_13_11.unity3d","Area 51.5 NE Border Map");
        dicDownloadFilename.Add("DongResources_15_11.resourceFile", "Upper Catacombs Data");
        dicDownloadFilename.Add("Map_15_11.unity3d","Upper Catacombs Map");

        dicDownloadFilename.Add("DongResources_01_12.resourceFile", "Green Maw W Border Data");
        dicDownloadFilename.Add("Map_01_12.unity3d","Green Maw W Border Map");
        dicDownloadFilename.Add("DongResources_02_12.resourceFile", "Green Maw Data");
        dicDownloadFilename.Add("Map_02_12.unity3d","Green Maw Map");
        dicDownloadFilename.Add("DongResources_03_12.resourceFile", "Hero's Hollow Data");
        dicDownloadFilename.Add("Map_03_12.unity3d","Hero's Hollow Map");
        dicDownloadFilename.Add("DongResources_04_12.resourceFile", "Huntor's Crest Data");
        dicDownloadFilename.Add("Map_04_12.unity3d","Huntor's Crest Map");
        dicDownloadFilename.Add("DongResources_05_12.resourceFile", "Firepits Data");
        dicDownloadFilename.Add("Map_05_12.unity3d","Firepits Map");
        dicDownloadFilename.Add("DongResources_06_12.resourceFile", "Firepits E Border Data");
        dicDownloadFilename.Add("Map_06_12.unity3d","Firepits E Border Map");
        dicDownloadFilename.Add("DongResources_08_12.resourceFile", "Forgotten Falls W Border Data");
        dicDownloadFilename.Add("Map_08_12.unity3d","Forgotten Falls W Border Map");
        dicDownloadFilename.Add("DongResources_09_12.resourceFile", "Forgotten Falls Data");
        dicDownloadFilename.Add("Map_09_12.unity3d","Forgotten Falls Map");
        dicDownloadFilename.Add("DongResources_10_12.resourceFile", "Twisted Forest N Border Data");
        dicDownloadFilename.Add("Map_10_12.unity3d","Twisted Forest N Border Map");
        dicDownloadFilename.Add("DongResources_11_12.resourceFile", "The Ruins N Border Data");
        dicDownloadFilename.Add("Map_11_12.unity3d","The Ruins N Border Map");
        dicDownloadFilename.Add("DongResources_12_12.resourceFile", "Instanced Data 1212");
        dicDownloadFilename.Add("Map_12_12.unity3d","Instanced Map 1212");
        dicDownloadFilename.Add("DongResources_15_12.resourceFile", "Instanced Data 1512");
        dicDownloadFilename.Add("Map_15_12.unity3d","Instanced Map 1512");

        dicDownloadFilename.Add("DongResources_01_13.resourceFile", "Fuse's Lair W Border Data");
        dicDownloadFilename.Add("Map_01_13.unity3d","Fuse's Lair W Border Map");
        dicDownloadFilename.Add("DongResources_02_13.resourceFile", "Fuse's Lair Data");
        dicDownloadFilename.Add("Map_02_13.unity3d","Fuse's Lair Map");
        dicDownloadFilename.Add("DongResources_03_13.resourceFile", "The Precipice Data");
        dicDownloadFilename.Add("Map_03_13.unity3d","The Precipice Map");
        dicDownloadFilename.Add("DongResources_04_13.resourceFile", "Dark Glade Data");
        dicDownloadFilename.Add("Map_04_13.unity3d","Dark Glade Map");
        dicDownloadFilename.Add("DongResources_05_13.resourceFile", "Dark Glade E Border Data");
        dicDownloadFilename.Add("Map_05_13.unity3d","Dark Glade E Border Map");
        dicDownloadFilename.Add("DongResources_06_13.resourceFile", "Firepits NE Border Data");
        dicDownloadFilename.Add("Map_06_13.unity3d","Firepits NE Border Map");
        dicDownloadFilename.Add("DongResources_07_13.resourceFile", "Monkey Mountain W Border Data");
        dicDownloadFilename.Add("Map_07_13.unity3d","Monkey Mountain W Border Map");
        dicDownloadFilename.Add("DongResources_08_13.resourceFile", "Monkey Mountain Data");
        dicDownloadFilename.Add("Map_08_13.unity3d","Monkey Mountain Map");
        dicDownloadFilename.Add("DongResources_09_13.resourceFile", "Monkey Foothills Data");
        dicDownloadFilename.Add("Map_09_13.unity3d","Monkey Foothills Map");
        dicDownloadFilename.Add("DongResources_10_13.resourceFile", "Monkey Foothills E Border Data");
        dicDownloadFilename.Add("Map_10_13.unity3d","Monkey Foothills E Border Map");
        dicDownloadFilename.Add("DongResources_12_13.resourceFile", "Instanced Data 1213");
        dicDownloadFilename.Add("Map_12_13.unity3d","Instanced Map 1213");
        dicDownloadFilename.Add("DongResources_13_13.resourceFile", "Peach Creek Commons (Future) Border Data");
        dicDownloadFilename.Add("Map_13_13.unity3d","Peach Creek Commons (Future) Border Map");
        dicDownloadFilename.Add("DongResources_14_13.resourceFile", "Instanced Data 1413");
        dicDownloadFilename.Add("Map_14_13.unity3d","Instanced Map 1413");
        dicDownloadFilename.Add("DongResources_15_13.resourceFile", "Instanced Data 1513");
        dicDownloadFilename.Add("Map_15_13.unity3d","Instanced Map");

        dicDownloadFilename.Add("DongResources_01_14.resourceFile", "Fuse's Lair NW Border Data");
        dicDownloadFilename.Add("Map_01_14.unity3d","Fuse's Lair NW Border Map");
        dicDownloadFilename.Add("DongResources_02_14.resourceFile", "Fuse's Lair N Border Data");
        dicDownloadFilename.Add("Map_02_14.unity3d","Fuse's Lair N Border Map");
        dicDownloadFilename.Add("DongResources_03_14.resourceFile", "The Precipice N Border Data");
        dicDownloadFilename.Add("Map_03_14.unity3d","The Precipice N Border Map");
        dicDownloadFilename.Add("DongResources_04_14.resourceFile", "Dark Glade N Border Data");
        dicDownloadFilename.Add("Map_04_14.unity3d","Dark Glade N Border Map");
        dicDownloadFilename.Add("DongResources_05_14.resourceFile", "Dark Glade NE Border Data");
        dicDownloadFilename.Add("Map_05_14.unity3d","Dark Glade NE Border Map");
        dicDownloadFilename.Add("DongResources_07_14.resourceFile", "Monkey Mountain NW Border Data");
        dicDownloadFilename.Add("Map_07_14.unity3d","Monkey Mountain NW Border Map");
        dicDownloadFilename.Add("DongResources_08_14.resourceFile", "Monkey Mountain N Border Data");
        dicDownloadFilename.Add("Map_08_14.unity3d","Monkey Mountain N Border Map");
        dicDownloadFilename.Add("DongResources_09_14.resourceFile", "Monkey Foothills N Border Data");
        dicDownloadFilename.Add("Map_09_14.unity3d","Monkey Foothills N Border Map");
        dicDownloadFilename.Add("DongResources_10_14.resourceFile", "Monkey Foothills NE Border Data");
        dicDownloadFilename.Add("Map_10_14.unity3d","Monkey Foothills NE Border Map");
        dicDownloadFilename.Add("DongResources_12_14.resourceFile", "Instanced Data 1214");
        dicDownloadFilename.Add("Map_12_14.unity3d","Instanced Map 1214");
        dicDownloadFilename.Add("DongResources_13_14.resourceFile", "Instanced Data 1314");
        dicDownloadFilename.Add("Map_13_14.unity3d","Instanced Map 1314");
        dicDownloadFilename.Add("DongResources_15_14.resourceFile", "Instanced Data 1514");
        dicDownloadFilename.Add("Map_15_14.unity3d","Instanced  Map 1514");

        dicDownloadFilename.Add("DongResources_12_15.resourceFile", "Instanced Data 1215");
        dicDownloadFilename.Add("Map_12_15.unity3d","Instanced Map 1215");
        dicDownloadFilename.Add("DongResources_13_15.resourceFile", "Instanced Data 1315");
        dicDownloadFilename.Add("Map_13_15.unity3d","Instanced Map 1315");
        dicDownloadFilename.Add("DongResources_14_15.resourceFile", "Instanced Data 1415");
        dicDownloadFilename.Add("Map_14_15.unity3d","Instanced Map 1415");
        dicDownloadFilename.Add("DongResources_15_15.resourceFile", "Instanced Data 1515");
        dicDownloadFilename.Add("Map_15_15.unity3d","Instanced Map 1515");

    }


	static Dictionary<string, int> cachedError = new Dictionary<string, int>();
    public static Dictionary<string, int> bundleVersions = new Dictionary<string,int>();
    static bool m_WWWDownloadBusy = false;
    public static bool bundleManifestDone = false;
    private static Dictionary<string, UnityEngine.Object> bundleCache = null;
    public static bool kThreadedLoading = UseWWW();
	public const	bool	kForceWWWTest = false;
	public static	bool	kDisplayProgress = true;
    public static  bool bLoadMainMusic = false;
    public static bool bLoadBGM = false;
    public static bool bPastBGMLoad = false;
	public static bool	bFullScreen = true;

	public enum Mode
	{
	    Unused = -1,
		// Preloads are things we want to be fast to access, basically anything we need @ CharSelect
		CharacterCreation,
		Tutorial,
		CharacterSelection,
		
		FreeZone,
		FreeZoneComplete,
		
		PaidZone,
		PaidZoneComplete,
		
		NumberOfModes,

		// Names the callers wait on: the bundle groups they stand for.
		PhysicalBundle = CharacterCreation,
		Asset = CharacterCreation,
		AssetBundles = CharacterCreation,
		Full = CharacterSelection,
		LOAD_CHARACTER = CharacterSelection,
		FreezoneScene = FreeZone,
		Overlay = FreeZone
	}

    public enum eStep
    {
        Preload,
        Tutorial,
        Future,
        Past,
        Max
    }


    string m_StreamingError = null;
    public static AssetLoader m_Singleton;
    public CachingManifest m_AssetBundleManifest = null;
    GameObject cso = null;

    public Texture LoadTexture;
    public Texture BackTexture;



    public static bool[] m_CurrentStreamCompleted = new bool[(int)AssetLoader.Mode.NumberOfModes];

    public static bool ms_LoadPayzone = false;
    public static bool ms_LoadFreezone = true;

    public static int m_DebugLevel = 0;

    private static Shader[] ms_PreloadedShaders;

	static string	baseUrl_		= "";
	static bool		hasBaseUrl_		= false;

	public static string BaseUrl
	{
		get{return baseUrl_;}
		set{baseUrl_ = value;}
	}

	public static bool HasBaseUrl
	{
		get{return hasBaseUrl_;}
		set{hasBaseUrl_ = value;}
	}

    public GUISkin pMenuSkin;
	GUIStyle MenuFrame;
	GUIStyle MenuBar;
	GUIStyle MenuGameTips;
	GUIStyle MenuSLabel;
	GUIStyle MenuSBar;
	GUIStyle MenuSBox;

	Color loadColor;

    static public IEnumerator LoadBundleManifest()
    {
        WWW fetchManifest = new WWW("http://" + ResourceLocator.GetAddress() + "/ff/bundleManifest.json");
        yield return fetchManifest;

        if (!String.IsNullOrEmpty(fetchManifest.error))
        {
            Logger.LogError("Failed to get manifest: " + fetchManifest.error);
            bundleManifestDone = true;
            yield break;
        }

        try
        {
            LitJson.JsonData bundleInfo = LitJson.JsonMapper.ToObject(Encoding.UTF8.GetString(fetchManifest.bytes));

            for (int n = 0; n < bundleInfo.Count; n++)
            {
                string name = (string)bundleInfo[n]["Name"];
                int version = (int)bundleInfo[n]["Version"];
                bundleVersions[name] = version;
            }
        }
        catch (Exception e)
        {
            Logger.LogError("LoadBundleManifest ERR: " + e);
        }
        bundleManifestDone = true;
    }

    static float fReadProgress = 0.0f;
    static bool bReadProgress = false;

    static float CalculateProgress(CachingManifest.Data [] manifests)
    {
        float count = 0.0f;
        for (int n = 0; n < manifests.Length; n++)
        {
            string fileName = manifests[n].fileName;
            if (m_LoadWWWClasses[fileName] != null)
                count++;
        }

        count += fReadProgress;

        if (manifests.Length > 0)
            return count / (float)manifests.Length;

        return 0.0f;
    }

    static public float GetProgressFor(Mode mode)
    {
        if (!UseWWW())
            return 1.0f;

        if (m_CurrentStreamCompleted[(int)mode])
            return 1.0f;

        switch (mode)
        {
            case Mode.CharacterCreation:
                return CalculateProgress(m_Singleton.m_AssetBundleManifest.m_CharacterCreation);
            case Mode.Tutorial:
                return CalculateProgress(m_Singleton.m_AssetBundleManifest.m_Tutorial);
            case Mode.CharacterSelection:
                return CalculateProgress(m_Singleton.m_AssetBundleManifest.m_CharacterSelection);
            case Mode.FreeZone:
                return CalculateProgress(m_Singleton.m_AssetBundleManifest.m_FreeZone);
            case Mode.FreeZoneComplete:
                return CalculateProgress(m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete);
            case Mode.PaidZone:
                return CalculateProgress(m_Singleton.m_AssetBundleManifest.m_PaidZone);
            case Mode.PaidZoneComplete:
                return CalculateProgress(m_Singleton.m_AssetBundleManifest.m_PaidZoneComplete);
            default:
                Debug.LogError("Unknown is ready mode");
                return 0f;
        }

    }

    static public float GetProgress(eStep step)
    {
        if (!UseWWW())
            return 1.0f;

        switch (step)
        {
            case eStep.Preload:
                {
                    float count = 0.0f;
                    int countTot = 0;
                    countTot += m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_CharacterCreation[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }
                    countTot += m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_CharacterSelection[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }

                    count += fReadProgress;

                    if (countTot != 0)
                        return count / (float)countTot;
                    else
                        return 0.0f;
                }
            case eStep.Tutorial:
                {
                    float count = 0.0f;
                    int countTot = 0;
                    countTot += m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_CharacterCreation[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }
                    countTot += m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_CharacterSelection[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }
                    countTot += m_Singleton.m_AssetBundleManifest.m_Tutorial.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_Tutorial.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_Tutorial[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }

                    count += fReadProgress;

                    if (countTot != 0)
                        return count / (float)countTot;
                    else
                        return 0.0f;
                }

            case eStep.Future:
                {
                    float count = 0.0f;
                    int countTot = 0;
                    countTot += m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_CharacterCreation[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }
                    countTot += m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_CharacterSelection[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }
                    countTot += m_Singleton.m_AssetBundleManifest.m_Tutorial.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_Tutorial.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_Tutorial[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }
                    countTot += m_Singleton.m_AssetBundleManifest.m_FreeZone.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_FreeZone.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_FreeZone[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }
                    countTot += m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }

                    count += fReadProgress;

                    if (countTot != 0)
                        return count / (float)countTot;
                    else
                        return 0.0f;
                }
            case eStep.Past:
                {
                    float count = 0.0f;
                    int countTot = 0;
                    countTot += m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_CharacterCreation.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_CharacterCreation[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }
                    countTot += m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_CharacterSelection.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_CharacterSelection[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }
                    countTot += m_Singleton.m_AssetBundleManifest.m_Tutorial.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_Tutorial.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_Tutorial[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }
                    countTot += m_Singleton.m_AssetBundleManifest.m_FreeZone.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_FreeZone.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_FreeZone[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }
                    countTot += m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }
                    countTot += m_Singleton.m_AssetBundleManifest.m_PaidZone.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_PaidZone.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_PaidZone[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }
                    countTot += m_Singleton.m_AssetBundleManifest.m_PaidZoneComplete.Length;
                    for (int n = 0; n < m_Singleton.m_AssetBundleManifest.m_PaidZoneComplete.Length; n++)
                    {
                        string fileName = m_Singleton.m_AssetBundleManifest.m_PaidZoneComplete[n].fileName;
                        if (m_LoadWWWClasses[fileName] != null)
                            count++;
                    }

                    count += fReadProgress;

                    if (countTot != 0)
                        return count / (float)countTot;
                    else
                        return 0.0f;
                }
            default:
                return 0f;
        }
    }


	static public bool IsFullLoaded()
	{
	    return true;
	}

    static public bool IsWWWLoaded(string url)
    {
        return m_LoadWWWClasses.Contains(url);
    }

    static public bool IsReadyFor(Mode mode)
    {
        if (!UseWWW())
            return true;

        return m_CurrentStreamCompleted[(int)mode];
    }

    static public Coroutine RequestLoadWWW(string path, int version)
    {
        return m_Singleton.StartCoroutine(m_Singleton.LoadWWW(path, version, false));
    }

    static public Coroutine RequestLoad(string path,System.Type t,ResultHolder rh)
    {
        return m_Singleton.StartCoroutine(m_Singleton.RequestedLoadHandler(path,t,rh));
    }

    static public UnityEngine.Object RequestImmediateLoad(string path, System.Type t)
    {
        try
        {
            if (!Application.isPlaying)
                throw new System.Exception("Must not use AssetLoader.Load during building process ");

            if (path.Contains("null"))
                return null;

            if (!UseWWW())
                return Load(path, t);

            string wwwName;
            string resourceName;

            ResourceLocator.LocateWWWResource(path, out wwwName, out resourceName);

            AssetBundle bundle = (AssetBundle)m_LoadWWWClasses[wwwName];
            if (bundle != null)
            {
                if (kThreadedLoading)
                {
                    UnityEngine.Object asset = bundle.Load(resourceName, t);
                    if (asset != null)
                    {
                        return asset;
                    }
                    Logger.LogError("Thread Failed to load " + path + " - OBJECT WAS: " + resourceName + " in " + wwwName);
                }
                else
                {
                    UnityEngine.Object www = bundle.Load(resourceName, t);
                    if (www != null)
                    {
                        return www;
                    }
                    Logger.LogError("Obj Failed to load " + path + " - OBJECT WAS: " + resourceName + " in " + wwwName);
                }
            }
            else
                Logger.LogError("AssetBundel Failed to load " + path + " - URL Asset bundle has not been loaded WAS: " + wwwName);
        }
        catch (Exception e)
        {
            Logger.LogError("RequestImmediateLoad ERR: " + e);
        }

        return null;
    }

    static public UnityEngine.Object LoadIfAvailable(string path, System.Type type)
    {
        if (Application.isEditor)
        {
            if (!System.IO.File.Exists(path))
            {
                Logger.LogWarning("Could not find asset at path " + path);
                return null;
            }

            return AssetLoader.Load(path, type);
        }

        string wwwName;
        string resourceName;

        ResourceLocator.LocateWWWResource(path, out wwwName, out resourceName);

        if (wwwName != "invalid.resourceFile")
        {
            return AssetLoader.Load(path, type);
        }
        else
        {
            Logger.LogWarning("Could not find " + path + " in any asset bundle");
            return null;
        }
        
    }

    static UnityEngine.Object LoadFromCustomResource(AssetBundle assetBundle, string path, bool isCustomCache, System.Type customType = null, bool overwriteAssetExt = true)
    {

        try
        {
            UnityEngine.Object content;
            if (isCustomCache && CustomResourceHandler.TryGetCachedAsset(path, out content))
            {
                Logger.LogWarning("cached asset retrived");
                return content;
            }
            if (overwriteAssetExt)
            {
                if (path.EndsWith(".nif")) path = path.Replace(".nif", ".fbx");
                else if (path.EndsWith(".dds")) path = path.Replace(".dds", ".png");
            }

            string[] pathsplit = path.Split('^');
            if (pathsplit.Length <= 1)
            {
                pathsplit = path.Split('/');
            }
            string assetName = pathsplit[pathsplit.Length - 1].Split('.')[0];

            content = null;
            System.Type SType = Helpers.PathHelper.GetAssetTypeFromPath(path, customType);
            if (SType != null)
            {
                content = assetBundle.Load(assetName, SType);
            }

            if (content != null)
            {
                if (isCustomCache) CustomResourceHandler.CacheAsset(path, content, isCustomCache);
                return content;
            }

            //  Start fallback loading method
            Dictionary<string, UnityEngine.Object> assetList = new Dictionary<string, UnityEngine.Object>();
            UnityEngine.Object[] assets = assetBundle.LoadAll();
            if (assets != null && assets.Length > 0)
            {
                foreach (UnityEngine.Object i in assets)
                {
                    if (!assetList.ContainsKey(i.name))
                        assetList[i.name] = i;
                }
                if (assetList.TryGetValue(assetName, out content))
                {
                    CustomResourceHandler.CacheAsset(path, content, isCustomCache);
                    return content;
                }
                else
                {
                    Logger.LogError("Asset: " + path + " not found...");
                }
            }
        }
        catch (Exception e)
        {
            Logger.LogError("LoadFromCustomResource ERR Path: " + "(" + path + "):  "+ e);
        }
        return null;
    }

    static public Texture2D NullTexture()
    {
        return AssetLoader.LoadCustom("FFRGui/Common/Dot.png", typeof(Texture2D)) as Texture2D;
    }
    
    static public UnityEngine.Object LoadCustom(string path, System.Type type, bool isCustomCache = true, bool overwriteAssetExt = true)
    {
        return AssetLoader.Load(path, type, isCustomCache, true, overwriteAssetExt);
    }

    static public UnityEngine.Object LoadCustom(string path)
    {
        return LoadCustom(path, typeof(Texture2D));
    }

    static public UnityEngine.Object Load(string path, System.Type type, bool isCustomCache = true, bool isCustomAsset = false, bool overwriteAssetExt = true)
    {
		if (!Application.isPlaying)
			throw new System.Exception("Must not use AssetLoader.Load during building process ");

        
        if (path.Contains("null"))
            return null;

        UnityEngine.Object result;
        if (CustomResourceHandler.CachedAssets.TryGetValue(path, out result)) return result;

        if (UseWWW())
        {
            string wwwName;
            string resourceName;

            ResourceLocator.LocateWWWResource(path, out wwwName, out resourceName);

            AssetBundle bundle = (AssetBundle)m_LoadWWWClasses[wwwName];
            if (bundle != null)
            {
                UnityEngine.Object www = bundle.Load(resourceName, type);
                if (www != null)
                {
                    return www;
                }

                if (path.Contains("^") || isCustomAsset)
                {
                    return LoadFromCustomResource(bundle, path, isCustomCache, type, overwriteAssetExt);
                }
                else
                    Logger.LogError("Failed to load " + path + " - OBJECT WAS: " + resourceName + " in " + wwwName);
            }
            else
                Logger.LogError("Failed to load " + path + " - AssetBundle could not be loaded : " + wwwName);
        }
		else
		{
            string gpath = "Assets/priteLioSkin/" + path;
            UnityEngine.Object r = Resources.LoadAssetAtPath(gpath, type);
			if (r != null)
			{
				return r;
			}

            string bpath = "Assets/_ExternalAssets/" + path;
			UnityEngine.Object external = Resources.LoadAssetAtPath(bpath, type);
			if (external != null)
			{
				return external;
			}

			string ppath = "Assets/_BuildProducts/" + path;
			UnityEngine.Object bp = Resources.LoadAssetAtPath(ppath, type);
			if (bp != null)
			{
				return bp;
			}

			string p2path = "Assets/_BuildProducts/Player/" + path;
			UnityEngine.Object bpp = Resources.LoadAssetAtPath(p2path, type);
			if (bpp != null)
			{
				return bpp;
			}

            if (path.IndexOf("FreezoneSharedAssets") == 0 ||
                path.IndexOf("TutorialAssets") == 0 ||
				path.IndexOf("CharacterCreationAssets") == 0 ||
				path.IndexOf("CharacterSelectionAssets") == 0 )
			{
				string spath = "Assets/" + path;
				UnityEngine.Object sp = Resources.LoadAssetAtPath(spath, type);
				if (sp != null)
				{
					return sp;
				}
			}

            if (path.IndexOf("FreezoneSharedAssets") == 0 )
			{
				string npath = "Assets/" + path;
				UnityEngine.Object np = Resources.LoadAssetAtPath(npath, type);
				if (np != null)
				{
					return np;
				}
			}

			Logger.LogError("Failed to load " + path);
		}
        return null;
    }

    static public AssetBundleRequest RequestPreload(string path, System.Type t)
    {
        if (UseWWW())
        {
            string wwwName;
            string resourceName;

            ResourceLocator.LocateWWWResource(path, out wwwName, out resourceName);

            AssetBundle bundle = (AssetBundle)m_LoadWWWClasses[wwwName];
            if (bundle != null)
            {
                if (kThreadedLoading) return bundle.LoadAsynchronous(resourceName, t, -1);
            }
        }
        return null;
    }

    public class ResultHolder
    {
        public UnityEngine.Object result = null;
    }

    public IEnumerator RequestedLoadHandler(string path, System.Type t, ResultHolder rh)
    {
        UnityEngine.Object cacheRes;
        if (path.Contains("^") && CustomResourceHandler.CachedAssets.TryGetValue(path, out cacheRes))
        {
            rh.result = cacheRes;
            yield break;
        }

        if (!Application.isPlaying) throw new System.Exception("Must not use AssetLoader.Load during building process ");

        if (path.Contains("null"))
        {
            rh.result = null;
            yield break;
        }

        if (!UseWWW())
        {
            rh.result = AssetLoader.Load(path, t);
            yield return 0;
            yield break;
        }

        string wwwName = null;
        string resourceName = null;
        AssetBundle bundle = null;
        bool locateFailed = false;

        try
        {
            ResourceLocator.LocateWWWResource(path, out wwwName, out resourceName);
            bundle = (AssetBundle)m_LoadWWWClasses[wwwName];
        }
        catch (Exception e)
        {
            Logger.LogError("[AssetLoad] locate failed for " + path + ": " + e.Message);
            locateFailed = true;
        }

        if (locateFailed)
        {
            rh.result = null;
            yield break;
        }

        if (bundle != null)
        {
            UnityEngine.Object where;

            if (path.Contains("^"))
            {
                // A throw from the custom-resource path is logged and
                // treated as a failed load.
                try
                {
                    where = LoadFromCustomResource(bundle, path, true, t, true);
                }
                catch (Exception e)
                {
                    Logger.LogError("[AssetLoad] custom load threw for " + path + ": " + e.Message);
                    where = null;
                }
                if (where == null)
                {
                    Logger.LogError("RequestedLoadHandler CUSTOM ASSET FAIL: " + path);
                }
                rh.result = where;
                yield break;
            }
            else if (kThreadedLoading)
            {
                // Fail fast if the bundle lacks the resource, and give up
                // on the async load after a 20s deadline.
                if (!bundle.Contains(resourceName))
                {
                    Logger.LogError("[AssetLoad] bundle " + wwwName + " does not contain '" + resourceName + "' (path " + path + ")");
                    rh.result = null;
                    yield break;
                }
                AssetBundleRequest assetBundleRequest = bundle.LoadAsynchronous(resourceName, t, 0);
                const float assetLoadTimeoutSec = 20f;
                float fDeadline = Time.realtimeSinceStartup + assetLoadTimeoutSec;
                while (!assetBundleRequest.isDone)
                {
                    if (Time.realtimeSinceStartup > fDeadline)
                    {
                        Logger.LogError("[AssetLoad] async load timed out: " + path + " ('" + resourceName + "' in " + wwwName + ")");
                        rh.result = null;
                        yield break;
                    }
                    yield return 0;
                }
                where = assetBundleRequest.asset;
                assetBundleRequest = null;
            }
            else
            {
                where = bundle.Load(resourceName, t);
            }

            if (where != null)
            {
                rh.result = where;
                yield break;
            }
            else
            {
                Logger.LogError("Failed to load " + path + " - OBJECT WAS: " + resourceName + " in " + wwwName + " type " + t);
            }
        }
        else
            Logger.LogError("Failed to load " + path + " - URL Asset bundle has not been loaded WAS: " + wwwName);
    }

    public static bool UseWWW()
    {
        return !Application.isEditor;
    }

	public static string GetFullUrl(string url)
	{
		if (Application.isEditor)
		{
			return "http://assets.example/unity/unstable/" + url;
		}

        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            return BaseUrl + url;
        }

        string httpReq = BaseUrl + url;
        Logger.LogWarning("BaseUrl: " + httpReq);
        return httpReq;
	}

	// This function is not pretty, but it's absolutely essential. It handles preloading all the shaders
	// we need and their only reference otherwise is itemprops, so they get unique-hashed weirdly
	// and if they aren't preloaded they cause frame hitches in-game.
	static void PreloadShaders()
	{
		ms_PreloadedShaders = new Shader[40];
		
		// Terrain shaders
		ms_PreloadedShaders[0] = Shader.Find("Hidden/TerrainEngine/Splatmap/Lightmap-BaseMap");
		ms_PreloadedShaders[1] = Shader.Find("Hidden/TerrainEngine/Splatmap/Lightmap-FirstPass");
		ms_PreloadedShaders[2] = Shader.Find("Hidden/TerrainEngine/Splatmap/Lightmap-AddPass");
		ms_PreloadedShaders[3] = Shader.Find("Hidden/TerrainEngine/Splatmap/Lightmap-BlendPass");	
		ms_PreloadedShaders[5] = Shader.Find("Hidden/TerrainEngine/Details/BillboardWavingDoublePass");
		ms_PreloadedShaders[6] = Shader.Find("Hidden/TerrainEngine/Details/Vertexlit");
		ms_PreloadedShaders[7] = Shader.Find("Hidden/TerrainEngine/Details/WavingDoublePass");
		ms_PreloadedShaders[8] = Shader.Find("Hidden/TerrainEngine/Details/BillboardWavingDoublePass");
		ms_PreloadedShaders[9] = Shader.Find("Hidden/TerrainEngine/Details/Vertexlit");
		ms_PreloadedShaders[10] = Shader.Find("Hidden/TerrainEngine/Details/WavingDoublePass");

		// Character shaders
		ms_PreloadedShaders[11] = Shader.Find("Skin_DirLight_AmbLight");
		ms_PreloadedShaders[12] = Shader.Find("Skin_DirLight_AmbLight_blendOneOne");
		ms_PreloadedShaders[13] = Shader.Find("Skin_DirLight_AmbLight_blendSrcalphaInvsrcalpha");
		ms_PreloadedShaders[14] = Shader.Find("Skin_DirLight_AmbLight_blendSrcalphaInvsrcalphaTest");
		ms_PreloadedShaders[15] = Shader.Find("Skin_DirLight_AmbLight_cullOff");
		ms_PreloadedShaders[16] = Shader.Find("Skin_DirLight_AmbLight_blendSrcalphaInvsrcalpha_cullOff");
		ms_PreloadedShaders[17] = Shader.Find("Skin_DirLight_AmbLight_blendSrcalphaInvsrcalpha_zwriteOff");
		ms_PreloadedShaders[18] = Shader.Find("Skin_DirLight_AmbLight_blendSrcalphaInvsrcalphaTest_cullOff");
		ms_PreloadedShaders[19] = Shader.Find("ToonShading");
		ms_PreloadedShaders[20] = Shader.Find("ToonShading_blendOneOne");
		ms_PreloadedShaders[21] = Shader.Find("ToonShading_blendSrcalphaInvsrcalpha");
		ms_PreloadedShaders[22] = Shader.Find("ToonShading_blendSrcalphaInvsrcalphaTest");
		ms_PreloadedShaders[23] = Shader.Find("shadow");
		ms_PreloadedShaders[24] = Shader.Find("SkinnedToonShading");
		ms_PreloadedShaders[25] = Shader.Find("SkinnedToonShading_blendOneOne");
		ms_PreloadedShaders[26] = Shader.Find("SkinnedToonShading_blendSrcalphaInvsrcalpha");
		ms_PreloadedShaders[27] = Shader.Find("SkinnedToonShading_blendSrcalphaInvsrcalphaTest");
		ms_PreloadedShaders[28] = Shader.Find("SkinnedToonShading_blendSrcalphaInvsrcalphaTest_cullOff");
		ms_PreloadedShaders[29] = Shader.Find("SkinnedToonShading_cullOff");
		ms_PreloadedShaders[30] = Shader.Find("SkinnedToonShading_vertexColorAD");
		ms_PreloadedShaders[31] = Shader.Find("SkinnedToonShadingWithOutline");

		cnOption.Apply();
	}

	IEnumerator PreloadEffects()
	{
		yield return 0;
	}

    static public WWW DownloadMusicWWW(string musicName)
    {
        return new WWW(GetFullUrl("bgm/" + musicName));
    }

    string LoadLocalWWW(string name, int version)
    {
        string lname = string.Copy(name);
        if (name.IndexOf("DongResources_") >= 0)
        {
            lname = lname.Replace("DongResources_", "DongResources" + localized.attachFolderNameStr[(int)localized.local]);
            WWW www = new WWW(lname);
            if (www.error == null && www.assetBundle)
            {
                Debug.Log("LoadLoacalWWW " + lname);
                return lname;
            }
        }
        else if (name.IndexOf("Map_") >= 0)
        {
            lname = lname.Replace("Map_", "Map" + localized.attachFolderNameStr[(int)localized.local]);
            WWW www = new WWW(lname);
            if (www.error == null && www.assetBundle)
            {
                Debug.Log("LoadLoacalWWW " + lname);
                return lname;
            }
        }

        return name;
    }

    IEnumerator LoadWWW(string name, int version, bool bCheckProgress)
    {
        while (!bundleManifestDone)
        {
            yield return 0;
        }

        while (m_WWWDownloadBusy)
        {
            yield return 0;
        }

        if (m_LoadWWWClasses[name] != null)
        {
            yield break;
        }

        m_WWWDownloadBusy = true;
        try
        {
            var enumerator = LoadWWWCore(name, version, bCheckProgress);
            while (enumerator.MoveNext())
            {
                yield return enumerator.Current;
            }
        }
        finally
        {
            m_WWWDownloadBusy = false;
        }
    }

    IEnumerator LoadWWWCore(string name, int version, bool bCheckProgress)
    {
        if (bCheckProgress)
        {
            strFilenameForLoadingScreen = name;
            string _strFilenameForLoadingScreen = strFilenameForLoadingScreen;
            if (dicDownloadFilename.TryGetValue(strFilenameForLoadingScreen, out _strFilenameForLoadingScreen))
            {
                strFilenameForLoadingScreen = _strFilenameForLoadingScreen;
            }
        }

		string fullUrl = GetFullUrl(name);

        if (bundleVersions.ContainsKey(name))
            version = bundleVersions[name];

        Logger.LogWarning("LoadWWW: " + name + " fullUrl: " + fullUrl + " version: " + version);

        WWWCached www = null;

        int retryCount = 0;
        while (m_LoadWWWClasses[name] == null)
        {
            float startTime = Time.time;
            fReadProgress = 0.0f;

            if (fullUrl.IndexOf("Map") >= 0 || fullUrl.IndexOf("DongResources") >= 0)
            {
                Debug.Log("LoadWWW " + fullUrl);
            }

            www = new WWWCached(fullUrl, version);
            www.useLowPriorityDecompression = true;

            while (!www.isDone)
            {
                if (bCheckProgress)
                {
                    bReadProgress = !www.isDownloading;
                    if (www.isDownloading)
                        fReadProgress = www.progress;
                    else
                    {
                        fReadProgress = Mathf.Max(fReadProgress, Mathf.Min(1.0f, Time.time - startTime));
                    }
                }
                yield return 0;
            }

			m_LoadWWWClasses[name] = www.assetBundle;
            Logger.Log("m_LoadWWWClasses[name] = www.assetBundle " + name);

            if (m_LoadWWWClasses[name] == null)
            {
                Logger.Log("Try:" + (++retryCount).ToString() + " " + fullUrl);
                // logging this down to level: Log as it continues to fire throughout the run; and on lesser equipment this
                // causes significant filling of the error log
                if (name.Contains(".ogg"))
                {
                    // skip these; do not bother retrying on Ogg files
                    yield break;
                }
                
                if (retryCount > 20)
				{
                    if ((localized.local != localized.Local.ENG) && (fullUrl.IndexOf(localized.attachFolderNameStr[(int)localized.local]) > 0))
                        break;
                    else if (www.error != null)
                    {
                        Logger.LogError(www.error + ", please retry in a few minutes.");
                        m_StreamingError = www.error + ", please retry in a few minutes.";
                    }
                    else
                        m_StreamingError = "All connections busy, please retry in a few minutes.";
                    yield break;
                }
#if UNITY_WEBPLAYER || UNITY_WEBGL
                if (www.error == "Server returned error")
                    yield break;
#endif
                www = null;
            }

            www = null;
        }
        if (m_LoadWWWClasses[name] != null)
            Logger.Log("loaded m_LoadWWWClasses[name] = www.assetBundle " + name);
        
    }
    public static Coroutine LoadBundleOnDemand(string name)
    {
        if (m_LoadWWWClasses[name] != null)
            return null;
        if (!bundleVersions.ContainsKey(name))
            return null;

        return m_Singleton.StartCoroutine(m_Singleton.LoadWWW(name, 0, false));
    }

    static string GetPercent(float percent)
    {
        return Mathf.RoundToInt(percent * 100.0f).ToString() + "%";
    }

    eStep GetCurrentStep()
    {
        eStep step = eStep.Max;
        if (!IsReadyFor(Mode.CharacterCreation) || !IsReadyFor(Mode.CharacterSelection))
            step = eStep.Preload;
        else if (!IsReadyFor(Mode.Tutorial))
            step = eStep.Tutorial;
        else if (!IsReadyFor(Mode.FreeZone) || !IsReadyFor(Mode.FreeZoneComplete))
            step = eStep.Future;
        else if (!IsReadyFor(Mode.PaidZone) || !IsReadyFor(Mode.PaidZoneComplete))
            step = eStep.Past;
        return step;
    }

    bool SetStepName(Mode mode, bool bShortNames)
    {
        if (IsReadyFor(mode))
            return false;

        switch (mode)
        {
            case Mode.CharacterCreation:
                strStepnameForLoadingScreen = bShortNames ? "LOADING CHAR CREATION ASSETS" : "LOADING CHARACTER CREATION ASSETS";
                break;
            case Mode.CharacterSelection:
                strStepnameForLoadingScreen = bShortNames ? "LOADING CHAR SELECTION ASSETS" : "LOADING CHARACTER SELECTION ASSETS";
                break;
            case Mode.Tutorial:
                strStepnameForLoadingScreen = "LOADING TUTORIAL ASSETS";
                break;
            case Mode.FreeZone:
                strStepnameForLoadingScreen = "LOADING FUTURE ZONE ASSETS";
                break;
            case Mode.FreeZoneComplete:
                strStepnameForLoadingScreen = "LOADING FUTURE ZONE AREA";
                break;
            case Mode.PaidZone:
                strStepnameForLoadingScreen = "LOADING PAST ZONE ASSETS";
                break;
            default:
                strStepnameForLoadingScreen = "LOADING PAST ZONE AREA";
                break;
        }
        return true;
    }

    bool FindPendingStep(bool bShortNames, out eStep progressStep)
    {
        Mode[] order = { Mode.CharacterCreation, Mode.CharacterSelection, Mode.Tutorial,
                         Mode.FreeZone, Mode.FreeZoneComplete, Mode.PaidZone, Mode.PaidZoneComplete };

        if (ms_LoadPayzone)
        {
            progressStep = eStep.Past;
            for (int n = 0; n < order.Length; n++)
            {
                if (SetStepName(order[n], bShortNames))
                    return true;
            }
        }

        if (ms_LoadFreezone)
        {
            progressStep = eStep.Future;
            for (int n = 0; n < 5; n++)
            {
                if (SetStepName(order[n], bShortNames))
                    return true;
            }
        }

        progressStep = eStep.Preload;
        if (SetStepName(Mode.CharacterCreation, bShortNames) || SetStepName(Mode.CharacterSelection, bShortNames))
            return true;

        progressStep = eStep.Tutorial;
        return SetStepName(Mode.Tutorial, bShortNames);
    }

    void FullScreen()
    {
        GUI.BeginGroup(new Rect(Screen.width / 2 - 254, Screen.height / 2 - 154, 509, 309));

        eStep progressStep;
        if (FindPendingStep(false, out progressStep))
        {
            DrawPercent(GetProgress(progressStep));
            return;
        }

        strStepnameForLoadingScreen = "";
        GUI.EndGroup();
    }

    void MiniScreen()
    {
        GUI.BeginGroup(new Rect(Screen.width - 160, 361, 150, 30));

        eStep progressStep;
        if (FindPendingStep(true, out progressStep))
        {
            DrawPercentMini(GetProgress(progressStep));
            return;
        }

        strStepnameForLoadingScreen = "";
        GUI.EndGroup();
    }

    void OnGUI()
    {
        DrawAll();
    }

    void DrawAll()
    {
        GUI.skin = pMenuSkin;

        if (m_StreamingError != null)
        {
            Rect errorRect = new Rect(Screen.width / 2 - 100, Screen.height / 2 - 50, 300, 120);
            errorRect = GUI.Window(0, errorRect, ErrorPopup, "Could not load all assets.");
        }

        if (!kDisplayProgress || !UseWWW())
            return;

        if (bLoadingFromGameframe)
            loadColor = Color.white;

        if (loadColor.a > 0.0f)
        {
            GUI.depth = 5;
            GUI.color = loadColor;
            Rect screenRect = new Rect(0, 0, Screen.width, Screen.height);
            if (LoadTexture)
            {
                GUI.DrawTexture(screenRect, BackTexture);
                GUI.DrawTexture(screenRect, LoadTexture, ScaleMode.ScaleToFit);
            }
            else
                Logger.Log("!!!!!!!!!!!!!!!!!!LoadTexture Not Loaded");

            loadColor.a = Mathf.Max(0.0f, loadColor.a - 2.0f * Time.deltaTime);
            GUI.color = Color.white;
        }

        FirstPassOnly.GlobalUIScaler.ApplyUIScale(FirstPassOnly.GlobalUIScaler.GUIAnchor.Center);

        if (bFullScreen && !DongLoader.IsReadyForPlay())
        {
            FullScreen();
            return;
        }
        MiniScreen();
    }

    void DrawPercent(float percent)
    {
        GUI.Box(new Rect(0, 0, 509, 309), "", MenuFrame);

        if (bSetLocalState && strGameTips.Equals(""))
        {
            if ((localized.bIsFontLoad && localized.local != localized.Local.ENG) || localized.local == localized.Local.ENG)
            {
                PriteLioLoadingScreenTips tips = GetComponent(typeof(PriteLioLoadingScreenTips)) as PriteLioLoadingScreenTips;
                if (tips)
                    strGameTips = tips.RandomPickTips();
            }
        }
        GUI.TextArea(new Rect(120, 62, 350, 112), strGameTips, MenuGameTips);

        string fileName = strFilenameForLoadingScreen;
        if (bReadProgress)
            GUI.Label(new Rect(29, 196, 450, 19), "VERIFYING " + fileName);
        else
            GUI.Label(new Rect(29, 196, 450, 19), "DOWNLOADING " + fileName);

        GUI.BeginGroup(new Rect(30, 217, 448, 17));
        GUI.Box(new Rect(0, 0, 15 + 448 * fReadProgress, 17), "", MenuBar);
        GUI.EndGroup();

        GUI.Label(new Rect(29, 236, 450, 19), strStepnameForLoadingScreen);

        GUI.BeginGroup(new Rect(30, 257, 448, 17));
        GUI.Box(new Rect(0, 0, 15 + 448 * percent, 17), "", MenuBar);
        GUI.EndGroup();

        GUI.EndGroup();
    }

    void DrawPercentMini(float percent)
    {
        GUI.depth = 30;
        string label = strStepnameForLoadingScreen + " " + GetPercent(percent);
        GUI.Label(new Rect(0, 0, 150, 10), label, MenuSLabel);

        GUI.BeginGroup(new Rect(10, 15, 130, 8));
        GUI.Box(new Rect(0, 0, 130, 8), "", MenuSBox);
        GUI.Box(new Rect(1, 1, 128 * percent, 6), "", MenuSBar);
        GUI.EndGroup();

        GUI.EndGroup();
    }

    IEnumerator DownloadGroup(CachingManifest.Data[] manifests, Mode mode)
    {
        for (int n = 0; n < manifests.Length; n++)
        {
            CachingManifest.Data cachingFile = manifests[n];

            if (localized.local != localized.Local.ENG)
            {
                if ((cachingFile.fileName.IndexOf("Map_") >= 0) || (cachingFile.fileName.IndexOf("DongResources_") >= 0))
                {
                    if (GetLocalMapWWWName(cachingFile.fileName) != null)
                        continue;                
                }
                else if (cachingFile.fileName.IndexOf("Font_") >= 0)
                {
                    if (cachingFile.fileName.IndexOf(localized.attachStr[(int) localized.local]) < 0)
                    continue;                                    
                }
            }
            else
                if ((cachingFile.fileName.IndexOf("2kor") >= 0) ||(cachingFile.fileName.IndexOf("Font_") >= 0))
                
                    continue;

            yield return StartCoroutine(LoadWWW(cachingFile.fileName, cachingFile.version, true));
        }
        if (m_StreamingError == null)
        {
            if (mode != Mode.Unused)
                m_CurrentStreamCompleted[(int)mode] = true;
        }
        else
        {
            while (true) yield return 0;
        }
    }


    IEnumerator DownloadDongs(int[] allDongs, CachingManifest.Data[] manifests, Mode mode)
    {
        // Download all our Dongs!
        string dongStr = DongLoader.GetBestWWWDownloadDong(allDongs);
        while (dongStr != null)
        {
            string dongName = dongStr.Replace("Map","DongResources") + ".resourceFile";
            yield return StartCoroutine(LoadWWW(dongName, m_AssetBundleManifest.GetVersion(dongName), true));

            dongName = dongStr + ".unity3d";
            yield return StartCoroutine(LoadWWW(dongName, m_AssetBundleManifest.GetVersion(dongName), true));


            dongStr = DongLoader.GetBestWWWDownloadDong(allDongs);
        }

        if (m_StreamingError == null)
        {
            int count = manifests.Length;
            for (int n = 0; n < count; n++)
            {
                CachingManifest.Data cachingFile = manifests[n];

                if (localized.local != localized.Local.ENG)
                {
                    if ((cachingFile.fileName.IndexOf("Map_") >= 0)
                    || (cachingFile.fileName.IndexOf("DongResources_") >= 0))
                        continue;
                }
                else if (cachingFile.fileName.IndexOf("2kor") >= 0)
                    continue;

                if (m_LoadWWWClasses.Contains(cachingFile.fileName))
                    continue;

                m_StreamingError = "Streaming failed: zone didn't complete download correctly " + cachingFile.fileName;
                Debug.LogError(m_StreamingError);
            }
        }
        if (m_StreamingError == null)
        {
            m_CurrentStreamCompleted[(int)mode] = true;
        }
        else
        {
            while (true) yield return 0;
        }
	}

    IEnumerator RepopulateManifestArr()
    {
        foreach (var man in CustomResourceHandler.GenerateCustomManifests())
        {
            CachingManifest.Data[] arr = m_AssetBundleManifest.m_CharacterCreation;
            Array.Resize(ref arr, arr.Length + 1);
            arr[arr.Length - 1] = man;
            m_AssetBundleManifest.m_CharacterCreation = arr;
        }
        
        yield return null;
    }

    void AddToFreeZone(string fileName)
    {
        List<CachingManifest.Data> data = new List<CachingManifest.Data>();
        if (m_AssetBundleManifest.m_FreeZone != null)
        {
            for (int i = 0; i < m_AssetBundleManifest.m_FreeZone.Length; i++)
                data.Add(m_AssetBundleManifest.m_FreeZone[i]);
        }
        CachingManifest.Data newData = new CachingManifest.Data();
        newData.fileName = fileName;
        newData.version = 0;
        data.Add(newData);
        m_AssetBundleManifest.m_FreeZone = data.ToArray();

    }

	IEnumerator Start()
	{
        StartCoroutine(RepopulateManifestArr());

		PreloadShaders();

        cso = GameObject.Find("CharSelectionMode");
        // Approach these delicately, we don't want to hammer the launcher - it's really slow emitting the assetInfo.txt
        while (!HasBaseUrl)
        {
            yield return new WaitForSeconds(0.01f);
        }

        if (!UseWWW())
        {
            ActorShadowCaster.PreloadAssets();
            bLoadMainMusic = true;
            bLoadBGM = true;
            bPastBGMLoad = true;
            yield break;
        }
        AddToFreeZone("Nano.resourceFile");
        yield return StartCoroutine(DownloadGroup(m_AssetBundleManifest.m_CharacterCreation, Mode.CharacterCreation));
        bLoadMainMusic = true;
        yield return 0;
        // Populate character selection now, to mask the incredibly high latency
        yield return StartCoroutine(DownloadGroup(m_AssetBundleManifest.m_CharacterSelection, Mode.CharacterSelection));

        yield return 0;

        ActorShadowCaster.PreloadAssets();

        yield return 0;
        
        // Now, release/free-up any unused assets
        Application.PreloadAndGarbageCollect();

        yield return 0;

		m_CurrentStreamCompleted[(int)Mode.CharacterSelection] = true;

        yield return StartCoroutine(DownloadGroup(m_AssetBundleManifest.m_Tutorial, Mode.Tutorial));

        yield return 0;

        ActorShadowCaster.PreloadAssets();

        yield return 0;

        // Now, release/free-up any unused assets
        Application.PreloadAndGarbageCollect();
        yield return 0;

#if VTRN_BUILD_MODE_DEBUG
        if (localized.local != localized.Local.ENG)
        {
            while (!localized.bIsFontLoad)
            {
                yield return 0;
            }
        }        
#endif

        yield return 0;

        while (!ms_LoadFreezone)
        {
            yield return 0;
        }

        yield return StartCoroutine(DownloadGroup(m_AssetBundleManifest.m_FreeZone, Mode.FreeZone));
        bLoadBGM = true;
        yield return 0;

        if (MapOverlay.EditorMode)
        {
            m_CurrentStreamCompleted[(int)Mode.FreeZoneComplete] = true;
        }
        else
        {
            // The custom tiles from 16,0 on join the free zone at the versions the bundle manifest gives.
            int mapVersion, dongVersion;
            bundleVersions.TryGetValue("Map_16_00.unity3d", out mapVersion);
            bundleVersions.TryGetValue("DongResources_16_00.resourceFile", out dongVersion);
            ExpandedGridSupport.RegisterTile160(mapVersion, dongVersion);
            yield return StartCoroutine(DownloadDongs(m_AssetBundleManifest.m_FreeZoneCoordinates, m_AssetBundleManifest.m_FreeZoneComplete, Mode.FreeZoneComplete));
        }

        while (!ms_LoadPayzone)
        {
            yield return 0;
        }

        yield return StartCoroutine(DownloadGroup(m_AssetBundleManifest.m_PaidZone, Mode.PaidZone));
        bPastBGMLoad = true;
        if (MapOverlay.EditorMode)
        {
            m_CurrentStreamCompleted[(int)Mode.PaidZoneComplete] = true;
        }
        else
        {
            yield return StartCoroutine(DownloadDongs(m_AssetBundleManifest.m_PaidZoneCoordinates, m_AssetBundleManifest.m_PaidZoneComplete, Mode.PaidZoneComplete));
        }
		
        yield break;
	}

    static string FindName(CachingManifest.Data[] manifests, string name)
    {
        string str = name.IndexOf("Map") < 0 ?     // not map
                     name.Replace("DongResources_", "DongResources" + localized.attachFolderNameStr[(int)localized.local]) :
                     name.Replace("Map_", "Map" + localized.attachFolderNameStr[(int)localized.local]);

        int count = manifests.Length;
        for (int n = 0; n < count; n++)
        {
            string src = manifests[n].fileName;
            if (src.IndexOf(str) >= 0)
                return str;
        }
        return null;
    }

    public static UnityEngine.Object LoadSourceAsset(string path, System.Type type)
    {
        if(Application.isPlaying)
        {
            Debug.LogError("LoadSourceAsset cant be called in playmode");
            return null;
        }
        string bpath = "Assets/_ExternalAssets/" + path;
        UnityEngine.Object external = Resources.LoadAssetAtPath(bpath,type);
        if (external != null)
        {
            return external;
        }
        return null;
    }

	void ErrorPopup(int windowID)
	{
		GUILayout.Label(m_StreamingError);
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button("OK", GUILayout.MaxWidth(50)))
		{
			m_StreamingError = null;
			if (!Application.isEditor)
				Application.ExternalCall("HomePage", gameObject);
		}
	}

	static public IEnumerator DoBaseUrlLookup()
	{
		if (HasBaseUrl)
			yield break;
		
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			// Ask where to load our True Asset Path from
			string url = "assetInfo.php";
			Logger.Log("Requesting to " + url);
			WWW www = new WWW(url);
			yield return www;
			
			int retryCount = 0;
			while (www.error != null)
			{
				++retryCount;
				www = new WWW(url);
				
				if (retryCount > 5)
				{
					HasBaseUrl = true;
					yield break;
				}
				
				yield return new WaitForSeconds(0.5f);
				yield return www;
			}
            
			if (www.data.Length == 0 || www.error != null)
			{
				Debug.LogError("*** assetInfo.txt has a zero length.  Using default (relative) pathing.");
				HasBaseUrl = true;
				baseUrl_ = Application.dataPath + "/";
			}
			else
			{
				baseUrl_ = www.data;
				HasBaseUrl = true;
				Logger.Log("Resources base url is: '" + baseUrl_ + "'.");
			}
		}
		else
		{
			HasBaseUrl = true;
		}
	}

    public static string GetLocalMapWWWName(string name)
    {
        string result = FindName(m_Singleton.m_AssetBundleManifest.m_Tutorial, name);
        if (result == null)
            result = FindName(m_Singleton.m_AssetBundleManifest.m_FreeZoneComplete, name);
        if (result == null)
            result = FindName(m_Singleton.m_AssetBundleManifest.m_PaidZoneComplete, name);
        return result;
    }

    public static bool bSetLocalState = false;
    public static bool bLoadingFromGameframe = false;
}
