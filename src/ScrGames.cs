/*
 * Drives the minigame selection screen. The player picks a mode (Quick, Custom or All) and games
 * from a slider list, then Next, Back or Skip plays an exit animation before handing control on.
 * OnPlay turns the screen state into gameManager.mapList through GenerateMapList. GamesOff then
 * either starts tower defence with the stored run info or sets the round count and starts the
 * minigames. In tower defence the same screen is reused through ChooseGameForTD and
 * GetMapListForRandomSelectionMode, which show it, choose which maps appear and place the Next
 * button for the choosing player. Outside tower defence, the last list position and mode are kept
 * in PlayerPrefs between visits.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ScrGames : LorraTix
{
    public ULorraTixSlider GameList;
    public UISlider RoundSlider;
    public GameObject MapList;
    public GameObject backButton;
    public GameObject nextButton;
    public GameObject skipButton;
    public UILabel AwardLabel;
    public UITexture AwardCoinImage;

    private TdGameState game;
    private MapManager mapManager;
    public UICheckbox CustomCheckBox;
    public UICheckbox QuickCheckBox;
    public UICheckbox AllCheckBox;

    /// <summary>
    /// The setup methods hide every entry here and then show one by index with its own text.
    /// </summary>
    public GameObject[] Labels = new GameObject[2];

    /// <summary>
    /// Each mode handler acts only when its checkbox becomes checked: it stores the mode globally
    /// and switches the list view. Unchecks are ignored, so only the box being selected changes the
    /// mode.
    /// </summary>
    public void OnCustom(bool check) { if (check) { GameManager.SetGameMode(GameMode.Custom); Refresh(GameMode.Custom); } }
    public void OnQuick(bool check) { if (check) { GameManager.SetGameMode(GameMode.Quick); Refresh(GameMode.Quick); } }
    public void OnAll(bool check) { if (check) { GameManager.SetGameMode(GameMode.All); Refresh(GameMode.All); } }

    enum Buttons { Back, Next, Skip };

    public override void Awake()
    {
        scrGames = this;
        base.Awake();
        mapManager = MapManager.Instance;
    }

    public void FixedUpdate()
    {
        // Runs only while the award label is shown, which ChooseGameForTD turns on in tower
        // defence. On each physics tick it refreshes the prize text for the map currently centred
        // in GameList.
        if (GameManager.IsTowerDefenceOn() && AwardLabel.gameObject.activeSelf)
        {
            Minigame pickedMiniGame = GameList.tempItem.Type;
            // A superpower prize takes precedence over coins when its first entry is set, and the
            // coin image is hidden then.
            if (MapManager.GetMap(pickedMiniGame).WinSuperPowers.Length > 0 && MapManager.GetMap(pickedMiniGame).WinSuperPowers[0] != TdSuperpower.None)
            {              
                if (MapManager.GetMap(pickedMiniGame).WinSuperPowers.Length > 0)
                {                    
                    AwardLabel.text = "WIN " + MapManager.GetMap(pickedMiniGame).WinSuperPowers[0];
                }
                AwardCoinImage.enabled = false;
            }
            else if (MapManager.GetMap(pickedMiniGame).WinCoins.Length > 0)
            {
                int awardCount = MapManager.GetMap(pickedMiniGame).WinCoins[0];
                AwardLabel.text = "WIN " + awardCount;
                AwardCoinImage.enabled = true;
                Vector3 originalPosition = AwardCoinImage.transform.localPosition;
                int awardCountLength = 0;

                if (awardCount > 0)
                {
                    // Digit count of the coin award: 250 gives floor(log10 250) + 1 = 3. Zero or
                    // negative awards keep 0.
                    awardCountLength = (int)(Mathf.Floor(Mathf.Log10(Mathf.Abs(awardCount))) + 1);
                }


                // The coin icon is shifted right 13 units per digit from x = 100 so it sits after
                // the text, e.g. 250 coins puts it at 139 and 0 coins at 100.
                AwardCoinImage.transform.localPosition = new Vector3(100 + awardCountLength * 13, originalPosition.y, originalPosition.z);
            }
            // In a test build the selection is confirmed straight away on every tick while the
            // award is shown.
            if (GameManager.IsTowerDefenceOn() && BuildSettings.Instance.Test)
            {
                OnPlay();
            }
        }
    }

    public void OnPlay()
    {
        // GenerateMapList must run first, since the checks below and the round count in GamesOff
        // read the list it builds.
        GenerateMapList();

        // If nothing was selected, or the first entry is null, the screen stays open and nothing
        // is saved or started.
        if (gameManager.mapList.Count == 0 || gameManager.mapList[0] == null)
        {
            return;
        }

        // The map list is saved in every case except the single-game build outside tower defence.
        if (!GameManager.IsFPGsingleModeOn() || GameManager.IsTowerDefenceOn())
        {
            MapManager.SaveMapList();
        }

        StartCoroutine(GamesOff(Buttons.Next));
    }
    public void OnBack()
    {
        StartCoroutine(GamesOff(Buttons.Back));
    }
    public void OnSkip()
    {
        TowerDefense.MiniGamesSkipped = true;
        StartCoroutine(GamesOff(Buttons.Skip));
    }

    IEnumerator GamesOff(Buttons button)
    {
        // Preferences are saved on every exit, Back and Skip included.
        SavePlayerPrefs();

        animation.Play("GamesOff");

        // The screen is hidden and the next one opened only after the GamesOff clip has played for
        // its full length.
        yield return new WaitForSeconds(animation["GamesOff"].length);

        Hide();

        switch (button)
        {
            case Buttons.Back:

                if (GameManager.IsTowerDefenceOn())
                {
                    scrGameModeSelect.Show();
                }
                else
                {
                    scrPlayer.Show();
                }

                break;
            case Buttons.Next:
                // In tower defence with no saved state, a new run starts with the info stored by
                // GetMapListForRandomSelectionMode, and the round logic below is skipped.
                if (GameManager.IsTowerDefenceOn() && !TDSave.IsAnyStateSaved())
                {
                    GameManager.StartTowerDefence(info);
                    yield break;
                }


                // Slider value 8 means endless play and is stored as -1, which the loading screen
                // shows as X. Any other value gives rounds = value × selected maps, e.g. 3 with 4
                // maps gives 12.
                if (RoundSlider.GetComponent<TorrovanSlider>().GetSliderValue() == 8)
                    gameManager.RoundsNumber = -1;
                else
                    gameManager.RoundsNumber = RoundSlider.GetComponent<TorrovanSlider>().GetSliderValue() * gameManager.mapList.Count;

                GameManager.StartMiniGames();
                break;
            case Buttons.Skip:
                DebugLayer.SendLog("Nothing to do", DebugLayer.MessagePriority.LEVEL_ALL);
                break;
            default:
                break;
        }
    }

    public void GenerateMapList()
    {
        // The list is rebuilt from scratch on each call: the global list is emptied and every
        // map's IsChecked flag cleared, so only the current mode decides what is selected.
        gameManager.mapList.Clear();

        // Reset all the checks of the maps
        foreach (Map map in mapManager.mapList)
        {
            map.IsChecked = false;
        }

        switch (gameManager.gameMode)
        {
            case GameMode.Quick:
                // Quick plays just the map centred in the slider.
                MapManager.GetMap(GameList.tempItem.Type).IsChecked = true;
                break;
            case GameMode.All:
                foreach (Map map in mapManager.mapList)
                {
                    map.IsChecked = true;
                }
                break;
            case GameMode.Custom:
                {
                    // In tower defence the item checkboxes mark maps as active instead of
                    // selecting them, and only the centred map is checked to be played.
                    foreach (ULorraTixSliderItem item in GameList.itemList)
                    {
                        if (GameManager.IsTowerDefenceOn())
                        {
                            MapManager.GetMap(item.Type).IsActive = item.checkbox.isChecked;
                        }
                        else
                        {
                            MapManager.GetMap(item.Type).IsChecked = item.checkbox.isChecked;
                        }
                    }
                    if (GameManager.IsTowerDefenceOn())
                    {
                        MapManager.GetMap(GameList.tempItem.Type).IsChecked = true;
                    }
                }
                break;
        }

        // Checked maps are collected in mapManager order, then shuffled outside tower defence.
        foreach (Map map in mapManager.mapList)
        {
            if (map.IsChecked)
            {
                gameManager.mapList.Add(map);
            }
        }

        if (!GameManager.IsTowerDefenceOn())
        {
            GameManager.RandomizeMapList();
        }
    }

    public override void Show()
    {
        base.Show();


        // The award display starts hidden; ChooseGameForTD turns it back on.
        AwardLabel.gameObject.SetActive(false);
        AwardCoinImage.enabled = false;
        animation.Play("GamesOn");

        // Outside tower defence the list is filled once and the saved mode and position are
        // restored. Tower defence callers fill the list themselves and keep the mode checkboxes
        // hidden.
        if (!GameManager.IsTowerDefenceOn())
        {
            SetGameList();
        }

        if (GameManager.IsTowerDefenceOn())
        {
            ActiveCheckBoxes(false);
        }
        else
        {
            ActiveCheckBoxes(true);
            LoadPlayerPrefs();
        }
    }

    /// <summary>
    /// Run setup kept from GetMapListForRandomSelectionMode and passed to StartTowerDefence when
    /// Next is pressed.
    /// </summary>
    private TDGameRunInfo info = null;

    /// <summary>
    /// Shows the full list in Custom mode with item checkboxes so favourites can be marked for a
    /// tower defence run, and holds config until Next.
    /// </summary>
    public void GetMapListForRandomSelectionMode(TDGameRunInfo config)
    {
        Show();
        info = config;

        SetGameList();

        skipButton.SetActive(false);

        OnCustom(true);

        for (int i = 0; i < Labels.Length; i++)
        {
            Labels[i].SetActive(false);
        }

        Labels[2].SetActive(true);
        Labels[2].GetComponent<UILabel>().text = "Select Your Favorites MiniGames:";
    }

    public void FPGSingle(Map map)
    {
        // Shows a list holding only the given map in Quick mode, with the round slider visible, so
        // only the number of plays is chosen.
        Show();
        GameList.Clear();

        ActiveCheckBoxes(false);
        RoundSlider.gameObject.SetActive(true);
        GameList.AddItem(map.name, MapManager.GetMiniGameImage(map.name), map.name.ToString(), map.IsChecked);

        OnQuick(true);

        for (int i = 0; i < Labels.Length; i++)
        {
            Labels[i].SetActive(false);
        }

        Labels[0].SetActive(true);
        Labels[0].GetComponent<UILabel>().text = "Select how many times this game will be played:";
    }

    /// <summary>
    /// If a computer player is choosing, or the mode is Randomize, the list holds a single random map.
    /// Only outside Randomize are all maps made active again.
    /// </summary>
    public void ChooseGameForTD()
    {
        GameManager.TryFreeMemory();
        Show();

        if (!GameManager.IsSelectorPlayerHuman() || TowerDefense.GetSelectMinigameMode() == SelectMinigameMode.Randomize)
        {
            foreach (Map map in mapManager.mapList)
            {
                map.IsChecked = false;
                if (TowerDefense.GetSelectMinigameMode() != SelectMinigameMode.Randomize)
                    map.IsActive = true;
            }
            // The list is cleared before adding, so it holds exactly one random map. That map is
            // drawn after every IsChecked flag has been reset.
            GameList.Clear();
            Map randMap = MapManager.GetRandomMap();
            GameList.AddItem(randMap.name, MapManager.GetMiniGameImage(randMap.name), randMap.name.ToString(), randMap.IsChecked);

        }
        else
        {
            // A human chooser gets the full list. Clearing first makes SetGameList refill it,
            // since SetGameList does nothing while items exist.
            GameList.Clear();
            SetGameList();
        }


        // Back and Skip are hidden, so Next is the only way out.
        backButton.SetActive(false);
        skipButton.SetActive(false);

        OnQuick(true);

        for (int i = 0; i < Labels.Length; i++)
        {
            Labels[i].SetActive(false);
        }


        Labels[2].SetActive(true);

        // In Randomize, and when a computer chooses, Next is centred; a human chooser gets it in
        // their own corner through SetButtonForPlayer.
        if (TowerDefense.GetSelectMinigameMode() == SelectMinigameMode.Randomize)
        {
            Labels[2].GetComponent<UILabel>().text = "RANDOM";
            nextButton.transform.localPosition = new Vector3(0f, -525f, 0f);
        }
        else
        {
            Labels[2].GetComponent<UILabel>().text = "\n" + PlayerManager.GetPlayerByColor(GameManager.GetSelectorPlayer()).GetName() + "\n IS CHOOSING";

            if (GameManager.IsSelectorPlayerHuman())
                SetButtonForPlayer(GameManager.GetSelectorPlayer());
            else
                nextButton.transform.localPosition = new Vector3(0f, -525f, 0f);
        }
        AwardLabel.gameObject.SetActive(true);

    }
    /// <summary>
    /// The three mode checkboxes and the round slider are toggled together, while the list's item
    /// checkboxes follow the current mode whatever visible is.
    /// </summary>
    private void ActiveCheckBoxes(bool visible)
    {
        QuickCheckBox.gameObject.SetActive(visible);
        CustomCheckBox.gameObject.SetActive(visible);
        AllCheckBox.gameObject.SetActive(visible);
        RoundSlider.gameObject.SetActive(visible);
        GameList.UseCheckBoxes(GameManager.GetGameMode() == GameMode.Custom);
    }

    /// <summary>
    /// Restores the last slider position and mode. Stored values 0, 1 and 2 select Custom, Quick
    /// and All, matching the GameMode value SavePlayerPrefs writes. Quick is the default when
    /// nothing is stored.
    /// </summary>
    private void LoadPlayerPrefs()
    {
        if (PlayerPrefs.HasKey("GameCurrent"))
        {
            GameList.Current = PlayerPrefs.GetInt("GameCurrent");
        }
        else
        {
            GameList.Current = 0;
        }

        // Load the game mode selection tick boxes

        if (PlayerPrefs.HasKey("FPG_GameMode"))
        {
            if (PlayerPrefs.GetInt("FPG_GameMode") == 1)
            {
                QuickCheckBox.isChecked = true;
            }
            else if (PlayerPrefs.GetInt("FPG_GameMode") == 2)
            {
                AllCheckBox.isChecked = true;
            }
            else if (PlayerPrefs.GetInt("FPG_GameMode") == 0)
            {
                CustomCheckBox.isChecked = true;
            }
        }
        else
        {
            QuickCheckBox.isChecked = true;
        }
    }

    private void SavePlayerPrefs()
    {
        // Save the latest chosen game
        DebugLayer.SendLog("saving player preferences for game choosing", DebugLayer.MessagePriority.LEVEL_2);

        PlayerPrefs.SetInt("GameCurrent", GameList.Current);

        // Save the latest chosen game mode

        PlayerPrefs.SetInt("FPG_GameMode", (int)GameManager.GetGameMode());
    }

    private void SetDefaultKeys()
    {
        if (!PlayerPrefs.HasKey("GameCurrent"))
        {
            PlayerPrefs.SetInt("GameCurrent", 0);
        }

        if (!PlayerPrefs.HasKey("GameMode"))
        {
            PlayerPrefs.SetInt("FPG_GameMode", 1);
        }
    }


    /// <summary>
    /// Red and Blue put Next at the bottom right and left, tilted 45° and 315°. Green and Yellow
    /// use the same spots, but SetupButton also turns the whole screen 180°. Other colours leave
    /// the button where it is.
    /// </summary>
    private void SetButtonForPlayer(PlayerColor player)
    {
        switch (player)
        {
            case PlayerColor.Red:

                SetupButton(nextButton.transform, new Vector3(805f, -525f, 0f), Quaternion.Euler(0f, 0f, 45f), Quaternion.identity);
                break;
            case PlayerColor.Blue:
                SetupButton(nextButton.transform, new Vector3(-805f, -525f, 0f), Quaternion.Euler(0f, 0f, 315f), Quaternion.identity);

                break;
            case PlayerColor.Green:
                SetupButton(nextButton.transform, new Vector3(805f, -525f, 0f), Quaternion.Euler(0f, 0f, 45f), Quaternion.Euler(0f, 0f, 180f));

                break;
            case PlayerColor.Yellow:
                SetupButton(nextButton.transform, new Vector3(-805f, -525f, 0f), Quaternion.Euler(0f, 0f, 315f), Quaternion.Euler(0f, 0f, 180f));
                break;
            default:
                break;
        }
    }

    private void SetupButton(Transform button, Vector3 pos, Quaternion rot, Quaternion screenRot)
    {
        button.localPosition = pos;
        button.localRotation = rot;
        // This rotates the screen itself, not the button, so screenRot orients everything toward
        // the choosing player.
        transform.localRotation = screenRot;
    }

    public void SetGameList()
    {
        // GameList is filled with every map only while it is empty, so repeated calls keep the
        // existing items and their checkbox state.
        if (GameList.itemList.Count > 0)
            return;
        foreach (Map map in mapManager.mapList)
        {
            GameList.AddItem(map.name, MapManager.GetMiniGameImage(map.name), map.name.ToString(), map.IsChecked);
        }
    }

    private void Refresh(GameMode Mode)
    {
        // All mode swaps the list for the joined "All" view, and item checkboxes appear only in
        // Custom. The list is then laid out again and scrolled back.
        SetActiveJoinedListOfGames(Mode == GameMode.All);
        GameList.UseCheckBoxes(Mode == GameMode.Custom);
        GameList.Reposition();
        GameList.ResetPosition();
    }

    public void SetActiveJoinedListOfGames(bool visible)
    {
        // The "All" view and the map list are shown one at a time, and the matching intro clip
        // plays only when no other animation is running.
        transform.FindChild("All").gameObject.SetActive(visible);
        MapList.SetActive(!visible);

        if (!animation.isPlaying) // animacje na to nak³adaj¹ siê!
        {
            if (visible)
            {
                animation.Play("GamesAllOn");
            }
            else
            {
                animation.Play("GamesListOn");
            }

        }
    }
}
