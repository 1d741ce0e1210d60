/*
 * Holds the data for one step of a tutorial guide: the guided user action, player and opponent
 * colours, fighter, bomber and artillery counts, a description with a Vector2 position, and clash
 * phase details. Three constructors fill it: one with fixed starting values, one for steps outside
 * a clash that resets the clash fields, and one that takes every clash field from the caller. Each
 * public property is a plain read-write wrapper over one private field with no validation, so code
 * holding the object can change a step after construction.
 */
using UnityEngine;

//===============================================================================================================================================================
/// <summary> Клас опису конфігурації </summary>
public class TdTutorialGuideConfig
{
    private TdTutorialGuideStep _userStep;
    private PlayerColor _player;
    private int _fightersCount;
    private int _bombersCount;
    private int _artileryCount;

    private PlayerColor _opponent;
    private string _description;
    private Vector2 _position;

    private ClashPhase _phase;
    private ClashSubPhase _subPhase;
    private TdTutorialClashState _clashState;

    /// <summary>
    /// CurrentStep is this step's index and AllStepCount the total number of steps; nothing here
    /// checks that the index stays within the total.
    /// </summary>
    private int _allStepCount;
    private int _currentStep;

    private bool _artilerySubphasePart;
    //===============================================================================================================================================================
    /// <summary> Початкового стану конфігурації </summary>
    public TdTutorialGuideConfig()
    {
        UserStep = TdTutorialGuideStep.BuySellUnits;
        Player = PlayerColor.Red;
        // The fighter count is written straight to its field, which has the same effect as the
        // property because its setter only assigns. Fields not set here keep their type defaults:
        // bomber and artillery counts 0, description null, position (0,0) and both step counters
        // 0.
        _fightersCount = 5;
        Opponent = PlayerColor.NoPlayer;
    }
    //===============================================================================================================================================================
    /// <summary> Основний стан конфігурації</summary>
    public TdTutorialGuideConfig(TdTutorialGuideStep step, int stepId, int allStepCount, PlayerColor player, int fightersCount, int bombersCount, int artileryCount, PlayerColor opponent, string description, Vector2 position)
    {
        // stepId becomes CurrentStep and allStepCount becomes AllStepCount; the index comes first
        // in the parameter list, so arguments (step, 3, 10, ...) mean step 3 of 10.
        AllStepCount = allStepCount;
        CurrentStep = stepId;

        UserStep = step;
        Player = player;
        FightersCount = fightersCount;
        BombersCount = bombersCount;
        ArtileryCount = artileryCount;
        Opponent = opponent;
        Description = description;
        Position = position;

        // A step built by this constructor lies outside a clash, so the clash fields get fixed
        // values instead of being left at their type defaults.
        Phase = ClashPhase.NoClash;
        SubPhase = ClashSubPhase.Fighters;
        ClashState = TdTutorialClashState.Begin;
        ArtilerySubphasePart = false;
    }
    //===============================================================================================================================================================
    /// <summary> Конфігурація сутички </summary>
    public TdTutorialGuideConfig(TdTutorialGuideStep step, int stepId, int allStepCount, PlayerColor player, int fightersCount, int bombersCount, int artileryCount, PlayerColor opponent, string description, Vector2 position, ClashPhase phase, ClashSubPhase subPhase, bool artilerySubphasePart, TdTutorialClashState clashState)
    {
        UserStep = step;
        Player = player;
        FightersCount = fightersCount;
        BombersCount = bombersCount;
        ArtileryCount = artileryCount;
        Opponent = opponent;
        Description = description;
        Position = position;

        // Unlike the previous constructor, the clash fields come from the caller, so one step can
        // describe a specific point inside a clash.
        Phase = phase;
        SubPhase = subPhase;
        ClashState = clashState;

        AllStepCount = allStepCount;
        CurrentStep = stepId;

        // The artillery flag is stored as given; nothing ties it to the sub-phase passed above.
        ArtilerySubphasePart = artilerySubphasePart;
    }
    //===============================================================================================================================================================
    // Для фази обстрілу
    public bool ArtilerySubphasePart
    {
        get { return _artilerySubphasePart; }
        set { _artilerySubphasePart = value; }
    }
    public int AllStepCount
    {
        get { return _allStepCount; }
        set { _allStepCount = value; }
    }
    public int CurrentStep
    {
        get { return _currentStep; }
        set { _currentStep = value; }
    }
    public TdTutorialGuideStep UserStep
    {
        get { return _userStep; }
        set { _userStep = value; }
    }
    public string Description
    {
        get { return _description; }
        set { _description = value; }
    }
    public Vector2 Position
    {
        get { return _position; }
        set { _position = value; }
    }
    public PlayerColor Player
    {
        get { return _player; }
        set { _player = value; }
    }
    /// <summary>
    /// Unit counts are stored as given; zero or negative values are not rejected.
    /// </summary>
    public int FightersCount
    {
        get { return _fightersCount; }
        set { _fightersCount = value; }
    }
    public int BombersCount
    {
        get { return _bombersCount; }
        set { _bombersCount = value; }
    }
    public int ArtileryCount
    {
        get { return _artileryCount; }
        set { _artileryCount = value; }
    }
    public PlayerColor Opponent
    {
        get { return _opponent; }
        set { _opponent = value; }
    }

    /// <summary>
    /// Phase, SubPhase and ClashState together place the step inside a clash; steps built by the
    /// second constructor get NoClash, Fighters and Begin here.
    /// </summary>
    public ClashPhase Phase
    {
        get { return _phase; }
        set { _phase = value; }
    }
    public ClashSubPhase SubPhase
    {
        get { return _subPhase; }
        set { _subPhase = value; }
    }
    public TdTutorialClashState ClashState
    {
        get { return _clashState; }
        set { _clashState = value; }
    }
    //===============================================================================================================================================================
}
