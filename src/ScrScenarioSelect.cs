/*
 * Drives the scenario choice screen: each checkbox picks a scenario, and its slider chooses
 * between default parameters and a saved custom set, written into
 * ScrGameModeSelect.info.RunScenario. Show restores the last picked scenario and slider position
 * from PlayerPrefs. The OnSelect handlers store the choice, rebuild the default parameters and
 * animate the list into a new layout, then let OnSliderChange swap in a custom file when the
 * slider is off zero. The Next, Edit and Back handlers run TD_SetupOff, which saves every slider
 * position and plays the exit animation before it copies the parameters into BuildSettings or
 * opens another screen.
 */
using UnityEngine;
using System.Collections;

public class ScrScenarioSelect : LorraTix
{
    /// <summary>
    /// Filled in Awake from the child checkbox container; its order matches SelectScenarioList, so
    /// an enum value is also an index into this array and into sliders.
    /// </summary>
    private UICheckbox[] checkBoxes;
    /// <summary>
    /// Parallel to checkBoxes: sliders[i] is the first UISlider found under checkBoxes[i], and
    /// Awake replaces anything assigned in the inspector.
    /// </summary>
    public UISlider[] sliders;
    public GameObject EditButton;
    /// <summary>
    /// Bumped by every RepostionScenarioSelectList call; a running ChangingPosition coroutine stops
    /// once this no longer matches the value it captured.
    /// </summary>
    private int tweenGeneration;
    private enum Buttons
    {
        Next,
        Back,
        Edit
    }

    /// <summary>
    /// Declared order gives each scenario its checkbox index and the value saved as
    /// SelectedScenario.
    /// </summary>
    private enum SelectScenarioList
    {
        EasyComeEasyGo,
        MathWizard,
        SpeedRun,
        BlackHole,
        LawAndOrder,
        Count
    }

    public override void Awake()
    {
        LorraTix.scrScenarioSelect = this;
        base.Awake();
        checkBoxes = gameObject.GetComponentInChildren<UICheckBoxContainer>().CheckBoxes;
        sliders = new UISlider[checkBoxes.Length];
        for (int i = 0; i < checkBoxes.Length; i++)
        {
            sliders[i] = checkBoxes[i].GetComponentInChildren<UISlider>();
        }

    }

    public override void Show()
    {
        base.Show();
        // Without a saved choice the first checkbox is used. A saved slider position is restored
        // only for the saved scenario, so the other sliders keep their current values.
        if (PlayerPrefs.HasKey("SelectedScenario") == true)
        {
            // The saved index goes straight into the arrays, so it has to stay below
            // checkBoxes.Length.
            checkBoxes[PlayerPrefs.GetInt("SelectedScenario")].isChecked = true;
            if (PlayerPrefs.HasKey("ScenarioSelectSliderPos" + PlayerPrefs.GetInt("SelectedScenario")))
            {
                sliders[PlayerPrefs.GetInt("SelectedScenario")].sliderValue = PlayerPrefs.GetFloat("ScenarioSelectSliderPos" + PlayerPrefs.GetInt("SelectedScenario"));
            }
        }
        else
        {
            checkBoxes[0].isChecked = true;
        }
    }

    private void OnNext()
    {
        StartCoroutine(TD_SetupOff(Buttons.Next));
    }

    private void OnEdit()
    {
        StartCoroutine(TD_SetupOff(Buttons.Edit));
    }

    private void OnBack()
    {
        StartCoroutine(TD_SetupOff(Buttons.Back));
    }

    /// <summary>
    /// Shared exit path of the three buttons. The loop saves each slider under
    /// ScenarioSelectSliderPos plus its index (ScenarioSelectSliderPos2 for SpeedRun), which Show
    /// reads back. The branch runs only after the OptionsOff clip has played its full length, and
    /// Hide comes last.
    /// </summary>
    private IEnumerator TD_SetupOff(Buttons button)
    {
        int cnt = 0;
        while (cnt < sliders.Length)
        {
            PlayerPrefs.SetFloat("ScenarioSelectSliderPos" + cnt, sliders[cnt].sliderValue);
            cnt++;
        }

        animation.Play("OptionsOff");
        yield return new WaitForSeconds(animation["OptionsOff"].length);
        switch (button)
        {
            case Buttons.Next:
                // Copies the chosen parameters into the build settings before the game starts;
                // PhaseDuration feeds both phase durations.
                BuildSettings.Instance.Phase1Duration = ScrGameModeSelect.info.RunScenario.PhaseDuration;
                BuildSettings.Instance.Phase2Duration = ScrGameModeSelect.info.RunScenario.PhaseDuration;
                BuildSettings.Instance.RandomClashResult = ScrGameModeSelect.info.RunScenario.BattleLuck;
                BuildSettings.Instance.ShortMiniGames = ScrGameModeSelect.info.RunScenario.ShortMinigames;
                BuildSettings.Instance.MinigamesRound = ScrGameModeSelect.info.RunScenario.MiniGamesFrequency;
                BuildSettings.Instance.CriticalHit = ScrGameModeSelect.info.RunScenario.CriticalHitDamage;
                BuildSettings.Instance.CriticalModifier = ScrGameModeSelect.info.RunScenario.CriticalHitFrequency;
                BuildSettings.Instance.CoinsEachRound = ScrGameModeSelect.info.RunScenario.CoinsPerWave;
                BuildSettings.Instance.InitialCoins = ScrGameModeSelect.info.RunScenario.CoinsAtStart;
                BuildSettings.Instance.InitialFuel = ScrGameModeSelect.info.RunScenario.FuelAtStart;
                DebugLayer.SendLog(" RunScenario Stat: " + "\nName: " + ScrGameModeSelect.info.RunScenario.Scenario +
                                                  "\nPhaseDuration: " + ScrGameModeSelect.info.RunScenario.PhaseDuration +
                                                  "\nSkipAIClashes: " + ScrGameModeSelect.info.RunScenario.SkipAIClashes +
                                                  "\nCoinsAtStart: " + ScrGameModeSelect.info.RunScenario.CoinsAtStart +
                                                  "\n"
                    , DebugLayer.MessagePriority.LEVEL_ALL);
                // With randomized minigame selection, the games screen picks the maps; otherwise
                // the tower defence game starts directly with info.
                if (ScrGameModeSelect.info.RunScenario.MinigamesSelection == SelectMinigameMode.Randomize)
                {
                    LorraTix.scrGames.GetMapListForRandomSelectionMode(ScrGameModeSelect.info);
                }
                else
                {
                    GameManager.StartTowerDefence(ScrGameModeSelect.info);
                }
                break;

            case Buttons.Edit:
                LorraTix.scrScenarioEdit.Show();
                DebugLayer.SendLog(ScrGameModeSelect.info.RunScenario.Scenario.ToString(), DebugLayer.MessagePriority.LEVEL_ALL);
                break;

            case Buttons.Back:
                LorraTix.scrGameModeSelect.Show();
                break;
        }
        Hide();
    }

    /// <summary>
    /// Hides the Description child of every box, then shows the one at ID, so exactly one
    /// description stays visible; each box needs a child named Description.
    /// </summary>
    private void ShowUpDescription(UICheckbox[] checkBox, int ID)
    {
        for (int i = 0; i < checkBox.Length; i++)

            checkBox[i].transform.FindChild("Description").gameObject.SetActive(false);
        
          checkBox[ID].transform.FindChild("Description").gameObject.SetActive(true);
        
    }

    /// <summary>
    /// Acts only when this box becomes checked; the four other handlers repeat these steps with
    /// their own index, layout and ScenarioType.
    /// </summary>
    private void OnSelectEasyComeEasyGo(bool isChecked)
    {
        if (isChecked == false)
        {
            return;
        }
        int sla = (int)SelectScenarioList.EasyComeEasyGo;
        PlayerPrefs.SetInt("SelectedScenario", sla);
        ShowUpDescription(checkBoxes, sla);
        // Y position per list slot: the box after the selected one sits 0.4 below it instead of
        // 0.2, leaving room for the description and slider. Here slot 0 at 0.6 is followed by 0.2.
        float[] newPos = { 0.6f, 0.2f, 0.0f, -0.2f, -0.4f };
        RepostionScenarioSelectList(newPos);
        // Only the selected scenario's slider stays active.
        foreach (UISlider sli in sliders)
        {
            sli.gameObject.SetActive(false);
        }
        sliders[sla].gameObject.SetActive(true);
        ScrGameModeSelect.info.RunScenario = ScenarioGenerator.CreateUserParams(ScenarioType.EasyComeEasyGo);
        // Runs after the default parameters are assigned, so OnSliderChange looks up the custom
        // file under this scenario's name.
        OnSliderChange(sliders[sla].sliderValue);
        Debug.Log("OnSelectEasyGo");
    }

    private void OnSelectMathWizard(bool isChecked)
    {
        if (isChecked == false)
        {
            return;
        }
        int sla = (int)SelectScenarioList.MathWizard;
        PlayerPrefs.SetInt("SelectedScenario", sla);
        ShowUpDescription(checkBoxes, sla);
        // Gap after slot 1: 0.4, then 0.0.
        float[] newPos = { 0.6f, 0.4f, 0.0f, -0.2f, -0.4f };
        RepostionScenarioSelectList(newPos);
        foreach (UISlider sli in sliders)
        {
            sli.gameObject.SetActive(false);
        }
        sliders[sla].gameObject.SetActive(true);
        ScrGameModeSelect.info.RunScenario = ScenarioGenerator.CreateUserParams(ScenarioType.MathWizzard);
        OnSliderChange(sliders[sla].sliderValue);
        Debug.Log("MathWizard");
    }

    private void OnSelectSpeedRun(bool isChecked)
    {
        if (isChecked == false)
        {
            return;
        }
        int sla = (int)SelectScenarioList.SpeedRun;
        PlayerPrefs.SetInt("SelectedScenario", sla);
        ShowUpDescription(checkBoxes, sla);
        foreach (UISlider sli in sliders)
        {
            sli.gameObject.SetActive(false);
        }
        // Gap after slot 2: 0.2, then -0.2.
        float[] newPos = { 0.6f, 0.4f, 0.2f, -0.2f, -0.4f };
        RepostionScenarioSelectList(newPos);
        sliders[sla].gameObject.SetActive(true);
        ScrGameModeSelect.info.RunScenario = ScenarioGenerator.CreateUserParams(ScenarioType.SpeedRun);
        OnSliderChange(sliders[sla].sliderValue);
    }

    private void OnSelectBlackHole(bool isChecked)
    {
        if (isChecked == false)
        {
            return;
        }
        int sla = (int)SelectScenarioList.BlackHole;
        PlayerPrefs.SetInt("SelectedScenario", sla);
        ShowUpDescription(checkBoxes, sla);
        foreach (UISlider sli in sliders)
        {
            sli.gameObject.SetActive(false);
        }
        // Gap after slot 3: 0.0, then -0.4.
        float[] newPos = { 0.6f, 0.4f, 0.2f, 0f, -0.4f };
        RepostionScenarioSelectList(newPos);
        sliders[sla].gameObject.SetActive(true);
        ScrGameModeSelect.info.RunScenario = ScenarioGenerator.CreateUserParams(ScenarioType.BlackHole);
        OnSliderChange(sliders[sla].sliderValue);
    }

    private void OnSelectLawAndOrder(bool isChecked)
    {
        if (isChecked == false)
        {
            return;
        }
        int sla = (int)SelectScenarioList.LawAndOrder;
        PlayerPrefs.SetInt("SelectedScenario", sla);
        ShowUpDescription(checkBoxes, sla);
        foreach (UISlider sli in sliders)
        {
            sli.gameObject.SetActive(false);
        }
        // The last slot has nothing below it, so the spacing stays an even 0.2.
        float[] newPos = { 0.6f, 0.4f, 0.2f, 0.0f, -0.2f };
        RepostionScenarioSelectList(newPos);
        sliders[sla].gameObject.SetActive(true);
        ScrGameModeSelect.info.RunScenario = ScenarioGenerator.CreateUserParams(ScenarioType.LawAndOrder);
        OnSliderChange(sliders[sla].sliderValue);
    }

    /// <summary>
    /// A value of exactly 0 means default parameters: Edit is hidden and RunScenario is rebuilt
    /// from its current Scenario type. Any other value shows Edit and swaps in the saved custom
    /// parameters. If the load yields null, RunScenario keeps what it had.
    /// </summary>
    private void OnSliderChange(float value)
    {
        if (value == 0.0f)
        {
            EditButton.SetActive(false);
            ScrGameModeSelect.info.RunScenario = ScenarioGenerator.CreateUserParams(ScrGameModeSelect.info.RunScenario.Scenario);
        }
        else
        {
            EditButton.SetActive(true);
            if (LoadCustomScenario() != null)
            {
                ScrGameModeSelect.info.RunScenario = LoadCustomScenario();
                Debug.Log(ScrGameModeSelect.info.RunScenario.PhaseDuration);
            }
        }
    }

    /// <summary>
    /// Loads the file named Custom plus the current RunScenario.Name through Serializer, so the
    /// caller must already have set that name; OnSliderChange treats a null result as no custom
    /// file.
    /// </summary>
    public TdGameUserParams LoadCustomScenario()
    {
        DebugLayer.SendLog("LoadCustomScenario " + ScrGameModeSelect.info.RunScenario.Name, DebugLayer.MessagePriority.LEVEL_2);
        TdGameUserParams TmpCustomGameParams = Serializer.Load<TdGameUserParams>("Custom" + ScrGameModeSelect.info.RunScenario.Name);
        return TmpCustomGameParams;
    }

    /// <summary>
    /// Supersedes every earlier tween, so two tweens never fight over the same transform. positions
    /// must not be longer than checkBoxes.
    /// </summary>
    private void RepostionScenarioSelectList(float[] positions)
    {
        // Tween length in seconds; x is fixed at -0.5 for every box.
        float time = 0.33f;
        // Incremented before the new coroutines start, so they capture the new value while older
        // ones see a mismatch and stop.
        tweenGeneration++;
        for (int i = 0; i < positions.Length; i++)
        {
            // Each tween starts from the box's current position, so an interrupted move continues
            // from where it stopped instead of jumping.
            StartCoroutine(ChangingPosition(checkBoxes[i].transform, checkBoxes[i].transform.localPosition, new Vector3(-0.5f, positions[i], 0), time));
        }
    }

    /// <summary>
    /// Linear move over overTime seconds: at 0.165 s of a 0.33 s tween the fraction is 0.5,
    /// halfway. The generation check follows each yield, so a superseded tween exits without its
    /// final snap. Otherwise the last line places target exactly on destination, because the loop
    /// ends before the fraction reaches 1.
    /// </summary>
    private IEnumerator ChangingPosition(Transform target, Vector3 source, Vector3 destination, float overTime)
    {
        float startTime = Time.time;
        int generation = tweenGeneration;
        while (Time.time < startTime + overTime)
        {
            target.localPosition = Vector3.Lerp(source, destination, (Time.time - startTime)/overTime);
            yield return null;
            if (generation != tweenGeneration)
            {
                yield break;
            }
        }
        target.localPosition = destination;
    }


}
