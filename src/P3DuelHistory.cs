/*
 * Records a clash's duel history and builds the on-screen unit icons. P3DuelOnePhase groups up to
 * four P3RunInfo runs for one phase or subphase. P3DuelHistory keeps those phases in list order,
 * together with per-player bombing entries, and RecalcFuelInitState walks the phases in that order
 * to give each duel side a running fuel start value. P3Tools instantiates and parents prefabs and
 * finds children by regex name. P3UnitIconHandler uses P3Tools in Awake to find or create its
 * counter, star, level label and insignia before AssignIcon, SetLevel or LoadInsignia touch them.
 */
using System.Collections.Generic;

/// <summary>
/// per phase (or subphase) we have up to 2 duels (4 runs)
/// </summary>
public class P3DuelOnePhase
{
    public ClashPhase Phase;
    public ClashSubPhase Subphase;
    public string DuelInfo; // string which describes the duel.

    /// <summary>
    /// Index of the next free slot in DuelList; AddDuel advances it once for each run it stores.
    /// </summary>
    private int DuelCount = 0;
    /// <summary>
    /// Slots are filled in the order runs are added, but RecalcFuelInitState reads slot (int)Color
    /// as that player's run, so the add order decides which player each run is counted for; slots
    /// never filled stay null.
    /// </summary>
    public P3RunInfo[] DuelList = new P3RunInfo[4];

    public P3DuelOnePhase(ClashPhase ForPhase, ClashSubPhase ForSubphase)
    {
        Phase = ForPhase;
        Subphase = ForSubphase;

        for (int i = 0; i < 4; i++)
        {
            DuelList[i] = null;
        }
    }

    public void AddDuelDesc(string Info)
    {
        DuelInfo = Info;
    }

    /// <summary>
    /// Copies each element of Duel, null entries included, into the next free slots in array order.
    /// </summary>
    public void AddDuel(P3RunInfo[] Duel)
    {
        A.ssert(DuelCount < 4, "Duel list too big!!");

        for (int i = 0; i < Duel.Length; i++)
        {
            DuelList[DuelCount] = Duel[i];
            DuelCount++;
        }
    }
}

public class P3DuelHistory
{    
    public P3DuelStateInfo InitState = new P3DuelStateInfo();
    /// <summary>
    /// Phases are kept in the order they were added, and RecalcFuelInitState accumulates fuel in
    /// exactly this list order.
    /// </summary>
    public List<P3DuelOnePhase> DuelList = new List<P3DuelOnePhase>(12);

    /// <summary>
    /// Indexed by (int)Color like P3DuelOnePhase.DuelList; null entries are skipped when fuel is
    /// recalculated.
    /// </summary>
    public P3BombingDesc[] Bombing = new P3BombingDesc[4];
    public string BombingDesc = string.Empty;

    private PlayerColor Defender = PlayerColor.NoPlayer;
 
    public P3DuelHistory()
    {
        for (int i = 0; i < 4; i++)
        {
            Bombing[i] = null;
        }
    }

    public void AddP3DuelOnePhase(P3DuelOnePhase Duel)
    {
        DuelList.Add(Duel);
    }
        
    public PlayerColor GetDefender()
    {
        return InitState.GetDefender();
    }

    /// <summary>
    /// For each player, walks every phase in list order and sets each duel side's FuelInitValue to
    /// what that side earned in the player's earlier duels, counting FuelEarned plus
    /// FuelEarnedByCH, with separate left and right totals. Example: left earnings of 3+1 and then
    /// 2+0 give FuelInitValue 0 and then 4, and a final left total of 6.
    /// </summary>
    public void RecalcFuelInitState()
    {
        int LeftFuel, RightFuel;
        
        // Calculate fuel init state per player
        for (PlayerColor Color = PlayerColor.Red; (int)Color < 4; ++Color)
        {
            // Totals restart for each player, so fuel never carries over from one color to the
            // next.
            LeftFuel = 0;
            RightFuel = 0;
            for (int PhaseNum = 0; PhaseNum < DuelList.Count; ++PhaseNum)
            {
                P3DuelOnePhase Phase = DuelList[PhaseNum];
                P3RunInfo PlayerRunInfo = Phase.DuelList[(int)Color];
                // A player with no run in a phase adds nothing there and keeps the running totals
                // unchanged.
                if (PlayerRunInfo != null)
                {
                    foreach (P3OneDuelInfo Duel in PlayerRunInfo.GetDuelList())
                    {
                        Duel.Left.FuelInitValue = LeftFuel;
                        LeftFuel += Duel.Left.FuelEarned + Duel.Left.FuelEarnedByCH;
                        Duel.Right.FuelInitValue = RightFuel;
                        RightFuel += Duel.Right.FuelEarned + Duel.Right.FuelEarnedByCH;
                    }
                }

            }

            // The bombing entry receives the player's final left-side total after all phases; the
            // right-side total is not used here.
            if (Bombing != null && Bombing[(int)Color] != null)
            {
                Bombing[(int)Color].InitScoredFuel = LeftFuel;
            }
        }
    }
}

public class P3Tools
{
    /// <summary>
    /// Instantiates source at the origin, parents it under owner, places it at local (XPos, 0,
    /// ZPositionOwner) with identity rotation and the given uniform scale, then activates it.
    /// </summary>
    static public TDcounterClass ProduceCounter(TDcounterClass source, UnityEngine.GameObject owner, float XPos, float ZPositionOwner, float scale)
    {
        TDcounterClass tower = (TDcounterClass)UnityEngine.Object.Instantiate(source, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);

        if (tower == null)
        {
            DebugLayer.SendLog("No counter found for element!", DebugLayer.MessagePriority.LEVEL_2);
        }

        tower.transform.parent = owner.transform;
        tower.transform.localScale = UnityEngine.Vector3.one;
        tower.transform.position = UnityEngine.Vector3.zero;
        tower.transform.localPosition = new UnityEngine.Vector3(XPos, 0, ZPositionOwner);
        tower.transform.localRotation = UnityEngine.Quaternion.identity;

        tower.transform.localScale = UnityEngine.Vector3.one * scale;

        tower.gameObject.SetActive(true);

        return tower;
    }

    /// <summary>
    /// Clones the prefab manager's UnitIconLevel prefab under owner at the local origin, with
    /// identity rotation and the given uniform scale, and activates it.
    /// </summary>
    static public UnityEngine.GameObject ProduceLevelLabel(UnityEngine.GameObject source, UnityEngine.GameObject owner, float scale)
    {
        UnityEngine.GameObject tower = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(TDPrefabManager.GetInstance().UnitIconLevel, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);

        if (tower == null)
        {
            DebugLayer.SendLog("No label found for element!", DebugLayer.MessagePriority.LEVEL_2);
        }

        tower.transform.parent = owner.transform;
        tower.transform.localPosition = UnityEngine.Vector3.zero;
        tower.transform.localRotation = UnityEngine.Quaternion.identity;

        tower.transform.localScale = UnityEngine.Vector3.one * scale;

        tower.gameObject.SetActive(true);

        return tower;
    }

    /// <summary>
    /// Same placement as ProduceLevelLabel, but it clones the manager's UnitIconInsignia prefab.
    /// </summary>
    public static UnityEngine.GameObject ProduceInsignia(UnityEngine.GameObject source, UnityEngine.GameObject owner, float scale)
    {
        UnityEngine.GameObject tower = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(TDPrefabManager.GetInstance().UnitIconInsignia, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);

        if (tower == null)
        {
            DebugLayer.SendLog("No label found for element!", DebugLayer.MessagePriority.LEVEL_2);
        }

        tower.transform.parent = owner.transform;
        tower.transform.localPosition = UnityEngine.Vector3.zero;
        tower.transform.localRotation = UnityEngine.Quaternion.identity;

        tower.transform.localScale = UnityEngine.Vector3.one * scale;

        tower.gameObject.SetActive(true);

        return tower;
    }

    /// <summary>
    /// Same placement again, using the manager's UnitIconStar prefab at unit scale.
    /// </summary>
    static public UnityEngine.GameObject ProduceStarIcon(UnityEngine.GameObject source, UnityEngine.GameObject owner)
    {
        UnityEngine.GameObject tower = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(TDPrefabManager.GetInstance().UnitIconStar, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);

        if (tower == null)
        {
            DebugLayer.SendLog("No object found for element!", DebugLayer.MessagePriority.LEVEL_2);
        }

        tower.transform.parent = owner.transform;
        tower.transform.localPosition = UnityEngine.Vector3.zero;
        tower.transform.localRotation = UnityEngine.Quaternion.identity;

        tower.transform.localScale = UnityEngine.Vector3.one;

        tower.gameObject.SetActive(true);

        return tower;
    }

    /// <summary>
    /// Reparents Child so it sits on Parent's origin, unrotated, with uniform Scale.
    /// </summary>
    static public void AddSubObject(UnityEngine.GameObject Parent, UnityEngine.GameObject Child, float Scale)
    {
        Child.transform.parent = Parent.transform;
        Child.transform.localPosition = UnityEngine.Vector3.zero;
        Child.transform.localScale = UnityEngine.Vector3.one * Scale;
        Child.transform.localRotation = UnityEngine.Quaternion.identity;
    }


    /// <summary>
    /// Only for Blue is the laser clone attached to the fighter, offset 2.5 units along the
    /// fighter's local z.
    /// </summary>
    static public void AddFighterShoot(PlayerColor Color, UnityEngine.GameObject Fighter, UnityEngine.GameObject ShootSource)
    {
        UnityEngine.GameObject LaserShoot = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(ShootSource);

        if (Color == PlayerColor.Blue)
        {
            AddSubObject(Fighter, LaserShoot, 1);
            LaserShoot.transform.localPosition = new UnityEngine.Vector3(0.0f, 0, 2.5f);
        }
    }

    /// <summary>
    /// RegExPattern is a .NET regular expression searched for anywhere in String without anchoring,
    /// so a name matches if any part of it matches; * and . have their regex meanings, not glob
    /// ones.
    /// </summary>
    static public bool Maches(string String, string RegExPattern)
    {
        return System.Text.RegularExpressions.Regex.Matches(String, RegExPattern).Count > 0;
    }

    /// <summary>
    /// Searches only direct children, in transform order, and returns the first whose name matches;
    /// returns null when none does.
    /// </summary>
    static public UnityEngine.GameObject FindChildByNamePattern(UnityEngine.GameObject obj, string Pattern)
    {
        foreach (UnityEngine.Transform t in obj.transform)
        {
            if (Maches(t.gameObject.name, Pattern))
            {
                return t.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Compares names exactly and case-sensitively; the first match in array order wins, otherwise
    /// null is returned.
    /// </summary>
    static public UnityEngine.Transform FindObject(UnityEngine.Transform[] ObjectList, string ObjectName)
    {
        for (int i = 0; i < ObjectList.Length; i++)
        {
            if (ObjectList[i].name == ObjectName)
            {
                return ObjectList[i];
            }
        }
        return null;
    }
}

/// <summary>
/// Drives one unit icon: the sprite texture for a player color and object type, a unit counter, a
/// level number with a star beside it, and an insignia.
/// </summary>
public class P3UnitIconHandler : UnityEngine.MonoBehaviour
{
    // properties
    public UnityEngine.Vector3 initialPosition { get; set; }
    public UnityEngine.Vector3 initialLocalPosition { get; set; }

    const float Xoffset = 0.2f;
    const float UnitLevelTextScale = 0.1f;

    /// <summary>
    /// Used as the local z of a level label created in Awake.
    /// </summary>
    private float IconHeight = 1.6f;

    PlayerColor IconColor = PlayerColor.NoPlayer;
    TdObject IconObject = TdObject.tdoNone;

    TDcounterClass Counter;
    UnityEngine.TextMesh UnitLevelText;
    UnityEngine.GameObject UnitInsignia;
    UnityEngine.GameObject StarIcon;

    /// <summary>
    /// Cached so that a count set before Awake creates the counter is still shown once the counter
    /// exists, and so GetUnitCount works without a counter.
    /// </summary>
    int CounterValue = 0;

    /// <summary>
    /// Repeating the current color and type does nothing. Otherwise both textures reload, and
    /// LoadInsignia needs the UnitInsignia that Awake sets up; a color and type set before Awake
    /// are applied there through LoadIcon.
    /// </summary>
    public void AssignIcon(PlayerColor Color, TdObject ObjectType)
    {
        if ((Color == IconColor) && (ObjectType == IconObject))
        {
            return;
        }

        IconColor = Color;
        IconObject = ObjectType;

        LoadIcon();
        LoadInsignia(ObjectType);
    }

    void LoadIcon()
    {
        // The sprite is the first direct child whose name matches; if none matches, only a log
        // entry is written.
        UnityEngine.GameObject Sprite = P3Tools.FindChildByNamePattern(gameObject, "icon_[AB]_*.");

        if (Sprite)
        {
            Sprite.renderer.material.mainTexture = UnitIconsManager.GetIconFor(IconColor, IconObject);
        }
        else
        {
            DebugLayer.SendLog("Can't find element to which load icon: " + this.name, DebugLayer.MessagePriority.LEVEL_2);
        }
    }

    /// <summary>
    /// Places the star left of the level text by 0.6 plus offset per character, and the insignia a
    /// further 1.2 left at local z 0. Example: level 12 has length 2, so with offset 0.2 the star
    /// sits at text x − 1.0 and the insignia at text x − 2.2. The insignia's local position is in
    /// StarIcon's space when Awake has parented it there.
    /// </summary>
    void SetStarIconToLevel(int length, float offset)
    {
        UnityEngine.Vector3 LocalOffset = UnitLevelText.transform.localPosition;

        LocalOffset.x = UnitLevelText.transform.localPosition.x - 0.6f - length * offset;

        StarIcon.transform.localPosition = new UnityEngine.Vector3(LocalOffset.x, LocalOffset.y, LocalOffset.z);

        LocalOffset.z = 0;

        LocalOffset.x -= 1.2f;

        UnitInsignia.transform.localPosition = new UnityEngine.Vector3(LocalOffset.x, LocalOffset.y, LocalOffset.z);
    }

    /// <summary>
    /// Needs UnitLevelText, StarIcon and UnitInsignia from Awake; the star and insignia shift
    /// further left as the digit count grows.
    /// </summary>
    public void SetLevel(int level)
    {
        UnitLevelText.text = level.ToString();

        SetStarIconToLevel(UnitLevelText.text.Length, Xoffset);
    }

    public void LoadInsignia(TdObject ObjectType)
    {
        UnitInsignia.renderer.material.mainTexture = UnitIconsManager.GetInsigniaFor(ObjectType);
    }

    public void SetUnitCount(int UnitCount)
    {
        CounterValue = UnitCount;

        if (Counter)
        {
            Counter.setCounterValue(UnitCount);
        }
    }

    public int GetUnitCount()
    {
        return CounterValue;
    }

    /// <summary>
    /// Stores the current world position, not the local one.
    /// </summary>
    public void SetInitialPosition()
    {
        initialPosition = gameObject.transform.position;
    }

    /// <summary>
    /// Each part is first looked up among the children by name pattern and otherwise created from
    /// the prefab manager, so prefabs that already contain the parts reuse them. StarIcon must be
    /// resolved before the insignia, because the insignia is looked up under it and reparented to
    /// it when created.
    /// </summary>
    public void Awake()
    {
        if (Counter == null)
        {
            if (P3Tools.FindChildByNamePattern(gameObject, "Counter*.") != null)
            {
                Counter = P3Tools.FindChildByNamePattern(gameObject, "Counter*.").gameObject.GetComponent<TDcounterClass>();
            }
            else
            {
                // A new counter goes at local (0, 0, -1.8) at half scale and immediately shows any
                // count set earlier.
                Counter = P3Tools.ProduceCounter(TDPrefabManager.GetInstance().Counter, gameObject, 0, -1.8f, 0.5f);
                Counter.setCounterValue(CounterValue);
            }
        }
        else
        {
            Counter.setCounterValue(CounterValue);
        }

        if (StarIcon == null)
        {
            if (P3Tools.FindChildByNamePattern(gameObject, "star*.") != null)
            {
                StarIcon = P3Tools.FindChildByNamePattern(gameObject, "star*.").gameObject;
            }
            else
            {
                StarIcon = P3Tools.ProduceStarIcon(TDPrefabManager.GetInstance().UnitIconStar, gameObject);
            }
        }

        if (UnitLevelText == null)
        {
            if (P3Tools.FindChildByNamePattern(gameObject, "UnitLevel*.") != null)
            {
                UnitLevelText = P3Tools.FindChildByNamePattern(gameObject, "UnitLevel*.").gameObject.GetComponent<UnityEngine.TextMesh>();
            }
            else
            {
                UnitLevelText = P3Tools.ProduceLevelLabel(TDPrefabManager.GetInstance().UnitIconLevel, gameObject, UnitLevelTextScale).GetComponent<UnityEngine.TextMesh>();
                // A new label is placed at (0.9, 0.5, IconHeight) and turned 90 degrees about x.
                UnitLevelText.transform.localPosition = new UnityEngine.Vector3(0.9f, 0.5f, IconHeight);
                UnitLevelText.transform.localRotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(90, 0, 0));
            }
        }

        if (UnitInsignia == null)
        {
            if (P3Tools.FindChildByNamePattern(StarIcon, "cr_unitInsignia*.") != null)
            {
                UnitInsignia = P3Tools.FindChildByNamePattern(StarIcon, "cr_unitInsignia*.").gameObject;
            }
            else
            {
                UnitInsignia = P3Tools.ProduceInsignia(TDPrefabManager.GetInstance().UnitIconInsignia, gameObject, 2);
                UnitInsignia.transform.parent = StarIcon.transform;
            }
        }

        // Applies a color and object type that were assigned before Awake ran.
        if ((IconColor != PlayerColor.NoPlayer) && (IconObject != TdObject.tdoNone))
        {
            LoadIcon();
        }
    }
}
