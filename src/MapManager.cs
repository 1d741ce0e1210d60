/*
 * Holds the shared array of minigame maps and serves lookups, random picks, images and labels for
 * them. The singleton's constructor fills one Map for each Minigame value 0 to 7. SaveMapList
 * stores the array through Serializer under "MapList", and LoadMapList decodes that PlayerPrefs
 * entry from Base64 and replaces the array. Each Map carries its active and checked flags and
 * four-slot coin and superpower awards.
 */
using UnityEngine;
using System;						// To serilization
using System.IO;					// To serilization
using System.Collections.Generic;	// To iteree by List<T> class.
using System.Linq;
using System.Text;

/// <summary>
/// Marked serializable so the map array can go through Serializer; both constructors reset the
/// award arrays to zero coins and no superpowers.
/// </summary>
[Serializable]
public class Map
{
    public bool IsActive; //czy mini gra jest aktywna, jak nie nie bedzie widoczna do wyboru na tablicy!
    public bool IsChecked; //czy gra jest zaznaczona w FPG?
    public Minigame name = Minigame.NoName;
    public int[] WinCoins = new int[4] { 0, 0, 0, 0 };
    public TdSuperpower[] WinSuperPowers = new[] { TdSuperpower.None, TdSuperpower.None, TdSuperpower.None, TdSuperpower.None};
    
    public Map()
    {
        name = Minigame.NoName;
        IsChecked = false;
        WinCoins.Fill(0);
        WinSuperPowers.Fill(TdSuperpower.None);
    }

    public Map(Minigame minigame)
    {
        name = minigame;
        IsChecked = false;
        WinCoins.Fill(0);
        WinSuperPowers.Fill(TdSuperpower.None);
    }
}

/// <summary>
/// Klasa pozwala na pobranie danych o minigrach a także administrowanie nimi
/// </summary>
public class MapManager : Singleton<MapManager>
{
    /// <summary>
    /// One map per Minigame value 0 to 7 until LoadMapList swaps in the stored array.
    /// </summary>
    public Map[] mapList = new Map[8];

    protected MapManager()
    {
        for (int e = 0; e < 8; ++e)
        {
            mapList[e] = new Map((Minigame)e);
        }
    }

    /// <summary>
    /// Metoda przekazuje dane o mini grze
    /// </summary>
    /// <param name="minigame"></param>
    /// <returns></returns>
    public static Map GetMap(Minigame minigame)
    {
        // Linear search that returns the first map with that name, or null when none matches.
        foreach (var map in Instance.mapList)
        {
            if (map.name == minigame)
            {
                return map;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds a new Map on each call instead of returning an entry of mapList.
    /// </summary>
    public static Map GetMainSceneMap()
    {
        return new Map(Minigame.Main);
    }

    public static Map GetTowerDefenceMap()
    {
        return new Map(Minigame.TowerDefense);
    }

    /// <summary>
    /// Loads the image from Resources by the enum's name; a missing asset gives null.
    /// </summary>
    public static Texture2D GetMiniGameImage(Minigame minigame)
    {
        return Resources.Load("games/game_selMini_" + minigame.ToString()) as Texture2D;
    }

    /// <summary>
    /// Gets the funny label for concret Minigame.
    /// </summary>
    /// <returns>The funny label for Minigame.</returns>
    /// <param name="minigame">Choosen minigame.</param>
    public static string GetFunnyLabelForMiniGame (Minigame minigame)
    {
        // Returns an empty string when the text asset is missing. Otherwise it splits on
        // Environment.NewLine and returns one of the resulting lines chosen at random.
        TextAsset textFile = Resources.Load("games/game_fun_" + minigame.ToString ()) as TextAsset;

        if (!textFile) return string.Empty;

        string text = textFile.text;
        string[] lines = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

        System.Random rnd = new System.Random();
        int val = rnd.Next (0, lines.Length);

        return lines.Length > 0 ? lines [val] : string.Empty;
    }

    /// <summary>
    /// Picks uniformly among maps with IsActive set. If none is active it logs a warning and
    /// returns the first map in the list.
    /// </summary>
    public static Map GetRandomMap()
    {
        Map returnMap;
        System.Random rnd = new System.Random();

        List<Map> activeMapsList = new List<Map>();

        foreach (var map in Instance.mapList)
        {
            if (map.IsActive)
            {
                activeMapsList.Add(map);
            }
        }

        if (activeMapsList.Count > 0)
        {
            returnMap = activeMapsList[rnd.Next(0, activeMapsList.Count)];
            
        }
        else
        {
            DebugLayer.SendWarning("<Map Manager> Can't create random, because all games are inactive! [Force] Get first of map list", DebugLayer.MessagePriority.LEVEL_ALL);
            returnMap = Instance.mapList[0];
        }

        return returnMap;
    }

    public static void SaveMapList()
    {
        Serializer.Save("MapList", Instance.mapList);
    }

    public static void LoadMapList()
    {
        // A missing or empty "MapList" entry keeps the current array; otherwise the value must be
        // Base64 that Serializer.bf can turn back into a Map array.
        if (PlayerPrefs.HasKey("MapList"))
        {
            string loadedString = PlayerPrefs.GetString("MapList");
            if (!String.IsNullOrEmpty(loadedString))
            {
                MemoryStream memStr = new MemoryStream(Convert.FromBase64String(loadedString));

                Instance.mapList = (Map[])Serializer.bf.Deserialize(memStr);
            }
        }
    }
}
