/// <summary>
/// Builds a TdGameUserParams preset for a predefined scenario. CreateUserParams dispatches on
/// ScenarioType to one private factory per scenario. Each factory passes a fixed list of positional
/// constructor arguments, starting with a display name and the matching scenario type. A type with
/// no case falls through to a default-constructed TdGameUserParams.
/// </summary>
public class ScenarioGenerator
{
	public static TdGameUserParams CreateUserParams(ScenarioType type)
	{
        // This default is returned unchanged for any ScenarioType outside the five cases.
        TdGameUserParams parameters = new TdGameUserParams();
        switch (type)
        {
            case ScenarioType.EasyComeEasyGo:
                parameters = CreateEasyComeEasyGo();
                break;
            case ScenarioType.MathWizzard:
                parameters = CreateMathWizard();
                break;
            case ScenarioType.SpeedRun:
                parameters = CreateSpeedRun();
                break;
            case ScenarioType.BlackHole:
                parameters = CreateBlackHole();
                break;
            case ScenarioType.LawAndOrder:
                parameters = CreateLawAndOrder();
                break;
        }
        return parameters;
	}

    private static TdGameUserParams CreateEasyComeEasyGo()
    {
        // Arguments are positional, so their meaning is set by the TdGameUserParams constructor;
        // reordering its parameters would silently change every preset here.
        return new TdGameUserParams("Easy Come Easy Go", ScenarioType.EasyComeEasyGo, 60, 10, false, SelectMinigameMode.ManualSeq, false, 5, CriticalHitPower.High, 0.5f, 0.2f, 5, 20, 2.0f, 1000);
    }

    private static TdGameUserParams CreateMathWizard()
    {
        return new TdGameUserParams("Math Wizard", ScenarioType.MathWizzard, 1000000, 0, false, SelectMinigameMode.ManualWeakest, false, 3, CriticalHitPower.Low, 0.0f, 0.07f, 0, 10, 0.5f, 1000);
    }

    private static TdGameUserParams CreateSpeedRun()
    {
        return new TdGameUserParams("Speedrun", ScenarioType.SpeedRun, 10, 10, true, SelectMinigameMode.NoMiniGames, false, 5, CriticalHitPower.High, 0.5f, 0.2f, 0, 20, 2.0f, 1000);
    }
    private static TdGameUserParams CreateBlackHole()
    {
        // The only preset with a negative value in the twelfth position and a last argument of 100
        // instead of 500 or 1000.
        return new TdGameUserParams("BlackHole", ScenarioType.BlackHole, 30, 5, false, SelectMinigameMode.Randomize, false, 1, CriticalHitPower.Medium, 0.2f, 0.12f, -1, 10, 1.0f, 100);
    }
    private static TdGameUserParams CreateLawAndOrder()
    {
        return new TdGameUserParams("LawAndOrder", ScenarioType.LawAndOrder, 1000000, 1, false, SelectMinigameMode.ManualSeq, false, 2, CriticalHitPower.Low, 0.2f, 0.07f, 1, 0, 2.0f, 500);
    }
}
