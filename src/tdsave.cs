/*
 * Saves and restores the whole game state as XML text stored under the PlayerPrefs key "TDSave".
 * SaveState lets the state prepare itself before serialization. LoadState lets it rebuild after
 * deserialization, then pushes its saved user parameters into the build configuration and copies
 * them back into the game settings.
 */
using System.Xml.Serialization;
using System.IO;
using UnityEngine;


using System.Xml;
using System.Xml.Schema;


public class TDSave {


    public TDSave() {
        Instance = this;
    }

    static TDSave Instance = null;


    public static TDPlayer GetPlayerDefByColor(PlayerColor color) {
        TdPlayerDef Player = GameState.GetPlayerDefByColor(color);
        // Wraps the definition in a new TDPlayer on every call.
        return new TDPlayer(Player);
    }
    public static bool IsAnyStateSaved() {
        return PlayerPrefs.HasKey("TDSave");
    }
    public static TdGameState LoadState() {
        // Expects the key to exist; IsAnyStateSaved checks that first.
        TdGameState w = deserializeFromPlayerPrefs<TdGameState>("TDSave");
        w.AfterRestoreSave();
        DebugLayer.SendLog("Restoring save with init round = " + w.GetRunInitNewWaveAfterRestore(), DebugLayer.MessagePriority.LEVEL_2);

        // The saved parameters must reach the build configuration before settings are copied from
        // it, otherwise the copy would not reflect the save.
        GameState.SetGameSettingInBuildConfiguration(w.GameUserParams);
        GameState.CopyGameSettingFromBuildConfiguration();

        return w;
    }
    public static void CreateAndLoadNewState() {
        TDSave.Instance = new TDSave();
    }
    public static void SaveState() {
        TdGameState state = GameState.GetState();
        state.PrepareForSave();
        serializeToPlayerPrefs<TdGameState>(state, "TDSave");
    }
    public static void DeleteState() {
        PlayerPrefs.DeleteKey("TDSave");
    }
    private static void UpdateParametersForPlayer(PlayerColor color) {
        TdPlayerDef player = GameState.GetPlayerDefByColor(color);
    }


    private static void serializeToPlayerPrefs<T>(T objectToSerialize, string key) {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        StringWriter stringWriter = new StringWriter();
        serializer.Serialize(stringWriter, objectToSerialize);

        string serializedObject = stringWriter.ToString();
        stringWriter.Close();

        PlayerPrefs.SetString(key, serializedObject);
    }

    private static T deserializeFromPlayerPrefs<T>(string key) {
        XmlSerializer serializer = new XmlSerializer(typeof(T));

        string serializedObject = PlayerPrefs.GetString(key);
        StringReader stringReader = new StringReader(serializedObject);
        XmlReaderSettings readerSettings = new XmlReaderSettings();
        // A null resolver stops the reader from fetching external resources referenced by the
        // stored XML.
        readerSettings.XmlResolver = null;
        XmlReader xmlReader = XmlReader.Create(stringReader, readerSettings);
        T deserializedObject = (T)serializer.Deserialize(xmlReader);
        xmlReader.Close();
        stringReader.Close();

        return deserializedObject;
    }
};
