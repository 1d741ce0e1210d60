/// <summary>
/// Indexes the tutorial's per-unit arrays (TdTutorialPlayerInitState) with the values of TdObject,
/// so slot 0 (the factory) is unused. Count sizes the arrays.
/// </summary>
public enum BattleForces
{
    Factory = 0,
    Fighter = 1,
    Bomber = 2,
    Artillery = 3,
    Count
}
