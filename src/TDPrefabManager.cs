/*
 * Holds prefabs assigned in the Unity inspector for unit models, icons, effects and labels, and
 * hands out copies through static methods. The constructor publishes the object as the static
 * Instance, and OnDestroy clears it only while it is still that object. Every static method reads
 * Instance, so it needs a live manager in the scene or it dereferences null. Models and operation
 * units are chosen by TdObject and PlayerColor. The model getters switch on the four colors, while
 * the WithOperations arrays are indexed by the color's enum value.
 */
using UnityEngine;

public class TDPrefabManager : MonoBehaviour
{
    /// <summary>
    /// Folder prefixes for Resources.Load paths of sound clips; the scaled MakeExplosion appends a
    /// clip name to CLASH_SOUNDS_PATH.
    /// </summary>
    public const string CLASH_SOUNDS_PATH = "Clash/";
    public const string SPENDING_SOUNDS_PATH = "Spending/";
    public const string PLANNING_SOUNDS_PATH = "Planning/";
    public const string FRAMEWORK_SOUNDS_PATH = "FrameWork/";
    public const string GLOBAL_SOUNDS_PATH = "Global/";
    private static TDPrefabManager Instance = null;

    public GameObject RedFighter;
    public GameObject GreenFighter;
    public GameObject BlueFighter;
    public GameObject YellowFighter;

    public GameObject RedBomber;
    public GameObject GreenBomber;
    public GameObject BlueBomber;
    public GameObject YellowBomber;

    public GameObject RedArtilery;
    public GameObject GreenArtilery;
    public GameObject BlueArtilery;
    public GameObject YellowArtilery;

    public MissileScript Missile;

    public GameObject UnitIconLevel;
    public GameObject UnitIconInsignia;
    public GameObject UnitIconStar;

    public TDcounterClass Counter;
    public TDcounterClass Counter3D;

    public FxCriticalPlane CriticalShoot;

    public GameObject Explosion;

    public GameObject Ricochet;

    public GameObject WaveLabel;

    public GameObject[] FighterIcons = new GameObject[4];
    public GameObject[] BomberIcons = new GameObject[4];
    public GameObject[] ArtileryIcons = new GameObject[4];
    /// <summary>
    /// Indexed by (int)PlayerColor in the WithOperations getters below.
    /// </summary>
    public UnitWithOperations[] FightersWithOperations = new UnitWithOperations[4];
    public UnitWithOperations[] BombersWithOperations = new UnitWithOperations[4];
    public UnitWithOperations[] ArtileryWithOperations = new UnitWithOperations[4];

    private TDPrefabManager()
    {
        Instance = this;
    }

    /// <summary>
    /// Always logs. It clears Instance and sends the debug-layer message only when this object is
    /// the current Instance, so destroying a stale manager leaves a newer one registered.
    /// </summary>
    private void OnDestroy()
    {
        Debug.Log("OnDestroy TDPrefab");
        if (Instance == this)
        {
            Instance = null;
            DebugLayer.SendLog("OnDestroy TDPrefab", DebugLayer.MessagePriority.LEVEL_ALL);
        }
    }

    public static TDPrefabManager GetInstance()
    {
        return Instance;
    }

    /// <summary>
    /// Dispatches on unit type; any type other than artillery, bomber or fighter returns null
    /// without instantiating anything.
    /// </summary>
    public static GameObject GetInstanceOfUnitModel(TdObject type, PlayerColor color)
    {
        switch (type)
        {
            case TdObject.tdoArtilery:
                return GetInstanceOfArtileryModel(color);
            case TdObject.tdoBomber:
                return GetInstanceOfBomberModel(color);
            case TdObject.tdoFighter:
                return GetInstanceOfFighterModel(color);
        }
        return null;
    }

    /// <summary>
    /// Returns a new copy of the wave label prefab on each call.
    /// </summary>
    public static GameObject GetInstanceOfWaveLabel()
    {
        return (GameObject) Instantiate(Instance.WaveLabel);
    }

    /// <summary>
    /// Returns a new copy of that color's fighter prefab; any color other than the four listed
    /// returns null.
    /// </summary>
    public static GameObject GetInstanceOfFighterModel(PlayerColor color)
    {
        switch (color)
        {
            case PlayerColor.Red:
                return (GameObject) Instantiate(Instance.RedFighter);
            case PlayerColor.Green:
                return (GameObject) Instantiate(Instance.GreenFighter);
            case PlayerColor.Blue:
                return (GameObject) Instantiate(Instance.BlueFighter);
            case PlayerColor.Yellow:
                return (GameObject) Instantiate(Instance.YellowFighter);
        }
        return null;
    }

    public static GameObject GetInstanceOfBomberModel(PlayerColor color)
    {
        switch (color)
        {
            case PlayerColor.Red:
                return (GameObject) Instantiate(Instance.RedBomber);
            case PlayerColor.Green:
                return (GameObject) Instantiate(Instance.GreenBomber);
            case PlayerColor.Blue:
                return (GameObject) Instantiate(Instance.BlueBomber);
            case PlayerColor.Yellow:
                return (GameObject) Instantiate(Instance.YellowBomber);
        }
        return null;
    }

    public static GameObject GetInstanceOfArtileryModel(PlayerColor color)
    {
        switch (color)
        {
            case PlayerColor.Red:
                return (GameObject) Instantiate(Instance.RedArtilery);
            case PlayerColor.Green:
                return (GameObject) Instantiate(Instance.GreenArtilery);
            case PlayerColor.Blue:
                return (GameObject) Instantiate(Instance.BlueArtilery);
            case PlayerColor.Yellow:
                return (GameObject) Instantiate(Instance.YellowArtilery);
        }
        return null;
    }

    /// <summary>
    /// Works like GetInstanceOfUnitModel but returns operation-carrying units; an unmatched type
    /// falls through to a null return.
    /// </summary>
    public static UnitWithOperations GetUnitWithOperations(TdObject UnitType, PlayerColor Color)
    {
        switch (UnitType)
        {
            case TdObject.tdoFighter:
                return GetFighterWithOperations(Color);
            case TdObject.tdoBomber:
                return GetBomberWithOperations(Color);
            case TdObject.tdoArtilery:
                return GetArtileryWithOperations(Color);
        }
        A.ssert(false,"No unit of type "+UnitType);
        return null;
    }

    /// <summary>
    /// Clones the prefab in the color's slot. An empty slot logs at LEVEL_2 and returns null, so
    /// callers must handle null.
    /// </summary>
    public static UnitWithOperations GetFighterWithOperations(PlayerColor Color)
    {
        var Original = Instance.FightersWithOperations[(int) Color];
        if (Original == null)
        {
            DebugLayer.SendLog("Can't get instance of " + Color + " fighter", DebugLayer.MessagePriority.LEVEL_2);
        }
        else
        {
            return (UnitWithOperations) Instantiate(Original);
        }
        return null;
    }

    public static UnitWithOperations GetBomberWithOperations(PlayerColor Color)
    {
        var Original = Instance.BombersWithOperations[(int) Color];
        if (Original == null)
        {
            DebugLayer.SendLog("Can't get instance of " + Color + " bomber", DebugLayer.MessagePriority.LEVEL_2);
        }
        else
        {
            return (UnitWithOperations) Instantiate(Original);
        }
        return null;
    }

    public static UnitWithOperations GetArtileryWithOperations(PlayerColor Color)
    {
        var Original = Instance.ArtileryWithOperations[(int) Color];
        if (Original == null)
        {
            DebugLayer.SendLog("Can't get instance of " + Color + " artilery", DebugLayer.MessagePriority.LEVEL_2);
        }
        else
        {
            return (UnitWithOperations) Instantiate(Original);
        }
        return null;
    }

    /// <summary>
    /// Each call creates a new effect; UnitWithOperations caches the one it receives.
    /// </summary>
    public static FxCriticalPlane GetCriticalEffect()
    {
        return (FxCriticalPlane) Instantiate(Instance.CriticalShoot);
    }

    /// <summary>
    /// Spawns the explosion prefab unrotated at the position, with no scaling and no sound.
    /// </summary>
    public static void MakeExplosion(Vector3 position)
    {
        var exp = Instantiate(Instance.Explosion, position, Quaternion.identity) as GameObject;
    }

    /// <summary>
    /// Scales every child particle system: size by fixedScale and speed by half of it. E.g.
    /// fixedScale 2 doubles size and keeps speed, while 0.5 halves size and quarters speed. It then
    /// plays a clip loaded from the Clash sound folder.
    /// </summary>
    public static void MakeExplosion(Vector3 position, float fixedScale)
    {
        var exp = Instantiate(Instance.Explosion, position, Quaternion.identity) as GameObject;
        var parts = exp.transform.GetComponentsInChildren<ParticleSystem>();
        foreach (var part in parts)
        {
            part.startSize *= fixedScale;
            part.startSpeed *= fixedScale/2;
        }
        AudioManager.PlayClip(Resources.Load(CLASH_SOUNDS_PATH + "test5") as AudioClip);
    }

    /// <summary>
    /// Returns the prefab reference itself, not a copy, so callers must instantiate it; changing
    /// the returned object changes the shared prefab.
    /// </summary>
    public static MissileScript GetMissilePrototype()
    {
        return Instance.Missile;
    }

    /// <summary>
    /// Also returns the prefab itself rather than a copy.
    /// </summary>
    public static GameObject GetRicochete()
    {
        return Instance.Ricochet;
    }
}
