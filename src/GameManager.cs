/*
 * Runs the party-game flow through one shared instance. Start reads build settings and stored
 * preferences, then opens either the home screen or a tower-defence state. StartMiniGames and
 * GoToNextGame pick currentMap from mapList and hand it to the loading screen. LoadMapConfig binds
 * the scene's MapConfig to the pads, timer, camera, items and music, and then sends Init to it.
 * StartMiniGame, StartOrResumeGame, PauseGame and ResumeGame drive the intro and the OnLetsGo,
 * OnResume and OnPause messages, while EnableInterface switches the pads and the pause button
 * together. The static helpers that read or write state go through Instance, so the constructor
 * must have run before they are called.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;

public class GameManager : LorraTix
{
    #region InternalVariables

    /// <summary>
    /// Logged through DebugLayer.SendError by LoadMapConfig when the scene holds no MapConfig
    /// object.
    /// </summary>
    private const string mapError =
        "nie znalazlem obiektu konfiguracyjnego mapy - otaguj go 'Map' i nazwij oraz przydziel do niego odpowiednio ustawiony skrypt ";
    /// <summary>
    /// Map of the minigame being played. StartMiniGames and GoToNextGame set it from mapList,
    /// ResetGame reloads it, and LoadMapConfig and StartMiniGame pick music by its name.
    /// </summary>
    public Map currentMap;
    public GameMode gameMode = GameMode.Quick;
    private bool _gameFinished;
    private bool _gameStarted;
    private bool _practice;
    private bool _paused;
    /// <summary>
    /// Backing value for valAI; it is written only through that property, so every change is also
    /// stored in PlayerPrefs.
    /// </summary>
    private float _artificialIntelligence;
    /// <summary>
    /// _roundsNumber is the party total and _roundsLeft counts down from it; the RoundsNumber
    /// setter assigns both at once.
    /// </summary>
    private int _roundsNumber;
    private int _roundsLeft;
    /// <summary>
    /// True when the build version is TD; Start sets it and IsTowerDefenceOn reads it to switch
    /// round handling, music and score setup onto the tower-defence paths.
    /// </summary>
    public bool TD;
    public MapConfig mapConfig;
    public List<Map> mapList = new List<Map>();
    /// <summary>
    /// Seconds that WaitToShowScoreBoard waits between placing the winner markers and opening the
    /// scoreboard.
    /// </summary>
    private float scoreBoardDelay = 4f;
    /// <summary>
    /// Starting item count that LoadMapConfig last gave to every pad, exposed through
    /// GetItemsCount.
    /// </summary>
    private int _itemsCount;
    // Wlasciwość która informuje czy mozliwe jest wlaczenie paska Interface
    // Ustawienie na true wlacza pasek na false wylacza
     private bool playerInterfaceEnabled = false;
    /// <summary>
    /// Publishes this object as the shared Instance at construction, which is earlier than Awake or
    /// Start run.
    /// </summary>
    public GameManager()
    {
        Instance = this;
    }

    public bool PlayerInterfaceEnabled
    {
        get { return playerInterfaceEnabled; }
    }

    private static Dictionary<string, int> hz;

    #endregion
    #region Static Variables

    public static GameManager Instance = null;
    /// <summary>
    /// AI difficulty. The setter also stores the value under "ValAI" in PlayerPrefs, and Start
    /// reads it back through LoadParameters on the next launch.
    /// </summary>
    public float valAI
    {
        get { return _artificialIntelligence; }
        set
        {
            _artificialIntelligence = value;
            PlayerPrefs.SetFloat("ValAI", value);
        }
    }

    /// <summary>
    /// Player recorded by BackToMiniGamesScreen when a real color, not NoPlayer, asks to go back.
    /// </summary>
    private static PlayerColor _selectorPlayer { get; set; }

    /// <summary>
    /// Assigning a total also restarts the countdown: setting 5 makes both the total and
    /// _roundsLeft equal to 5.
    /// </summary>
    public int RoundsNumber
    {
        get
        {
            return _roundsNumber;
        }
        set
        {
            _roundsNumber = value;
            _roundsLeft = value;
        }
    }

    /// <summary>
    /// Logs at LEVEL_2 and then forces a full, blocking garbage collection.
    /// </summary>
    public static void TryFreeMemory()
    {
        DebugLayer.SendLog("Garbage collector run!", DebugLayer.MessagePriority.LEVEL_2);
        GC.Collect();
    }

    /// <summary>
    /// Clears the four state flags and finds the scene's MapConfig. It applies that config to pads,
    /// timer, camera, items, scores and music, and ends by sending Init to the config's object.
    /// With no MapConfig it logs mapError and returns, so only the flags have been reset.
    /// </summary>
    public void LoadMapConfig()
    {
        _gameFinished = false;
        _gameStarted = false;
        _practice = false;
        _paused = false;

        mapConfig = FindObjectOfType(typeof(MapConfig)) as MapConfig;
        if (!mapConfig)
        {
            DebugLayer.SendError("[GameManager]" + mapError, DebugLayer.MessagePriority.LEVEL_ALL);
            return;
        }

        DebugLayer.SendLog("[GameManager] Loading map configuration", DebugLayer.MessagePriority.LEVEL_1);

        // Each pad gets the small avatar of the player whose PlayerColor equals the pad's index,
        // along with the pad style from the config.
        for (int i = 0; i < LorraTix.scrPads.player.Length; i++)
        {
            LorraTix.scrPads.player[i].ApplyAvatarTexture(PlayerManager.GetAvatarTextureForPlayer((PlayerColor)i, TextureType.Small));
            LorraTix.scrPads.player[i].SetPad(LorraTix.gameManager.mapConfig.padType);}

        // Pads and pause button stay off until EnableInterface(true) runs, through
        // StartOrResumeGame, ResumeGame or ActiveInterface.
        EnableInterface(false);

        //ustawienie zegara na odpowiedni czas
        LorraTix.scrTimer.SetTimer(GetGameDuration());

        LorraTix.scrTimer.SetRoundsCount(mapConfig.roundsCount);

        LorraTix.scrPads.ResetItem();
        // A minigame with its own camera turns the main one off. Otherwise the main camera is
        // switched on explicitly, because an earlier LoadMapConfig may have left it disabled.
        if (mapConfig.DontUseDefaultCamera)
        {
            LorraTix.cameraManager.mainCamera.enabled = false;
        }
        else
        {
            LorraTix.cameraManager.mainCamera.enabled = true;
        }

        // Item textures are indexed by pad position, so a non-empty itemsPlayer needs at least as
        // many entries as there are pads.
        if (mapConfig.useItemsTex && mapConfig.itemsPlayer.Length > 0)
        {
            for (int i = 0; i < LorraTix.scrPads.player.Length; i++)
            {
                LorraTix.scrPads.player[i].ApplyItemTexture(mapConfig.itemsPlayer[i]);
            }
        }

        // The count is chosen by build: the debug setting first, then the short version, then the
        // normal value. For example, with DebugMiniGames on every pad gets debugVersionStartItems
        // (default 1). When startItems is 0 no pad is touched and _itemsCount keeps its previous
        // value.
        if (mapConfig.startItems > 0)
        {
            for (int i = 0; i < LorraTix.scrPads.player.Length; i++)
            {
                if (BuildSettings.Instance.DebugMiniGames)
                {
                    _itemsCount = mapConfig.debugVersionStartItems;
                }
                else if (BuildSettings.Instance.ShortMiniGames)
                {
                    _itemsCount = mapConfig.shortVersionStartItems;
                }
                else
                {
                    _itemsCount = mapConfig.startItems;
                }

                LorraTix.scrPads.player[i].ApplyItem(_itemsCount);
                

            }
        }

        // Passes zero for every color through AddPoints, so each pad receives SetPoint(0) before
        // play.
        UpdateList(0, 0, 0, 0);
        EnableInterface(false);
        
        //ustawienie odpowiedniej muzyki podczas gry
        AudioManager.PlayMiniGameMusic(currentMap.name, true);

        // Init is sent last so the minigame's script finds pads, timer and items already set.
        // DontRequireReceiver lets configs with no Init method pass without an error.
        mapConfig.gameObject.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Metoda wlacza(przesylajac true)/wylacza(przesylajac false) interface w grze
    /// </summary>
    /// <param name="val"></param>
    private void EnableInterface(bool val)
    {
        //Wlasciwosc przechowuje informacje o tym czy interface wlaczony/wylaczony
        playerInterfaceEnabled = val;
        // The flag is set before this guard, so PlayerInterfaceEnabled follows val even when
        // scrPads is missing; the pause button is switched through scrTimer in either case.
        if (LorraTix.scrPads != null) //jest to potrzebne, ponieaz trying się inicjalizacja metody w momencie kiedy oni mogą ejszcze nie zostac ustawione -> blad nullReferenceExcist
            LorraTix.scrPads.EnablePlayerPads(val);
        else Debug.LogWarning("Can't find scrPads");
        LorraTix.scrTimer.EnablePauseBtn(val);
    }

    /// <summary>
    /// Clears the per-player markers first, then opens the practice board in practice mode and the
    /// win board otherwise.
    /// </summary>
    private void ShowScoreBoardWin()
    {
        LorraTix.scrAdditionalUIContainer.DestroyUIObjects();

        if (IsPractice())
        {
            LorraTix.scrScoreBoardPractise.Show();
        }
        else
        {
            LorraTix.scrScoreBoardWin.Show();
        }
    }

    /// <summary>
    /// The first call in a minigame sends OnLetsGo to the config object. Later calls, after a
    /// pause, send OnResume and run ResumeGame. Only LoadMapConfig sets _gameStarted back to false.
    /// </summary>
    public static void StartOrResumeGame()
    {
        if (!Instance._gameStarted) //mini gra jedest goowa do rusania
        {
            Instance._gameStarted = true;

            Instance.mapConfig.gameObject.SendMessage("OnLetsGo", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Instance.mapConfig.gameObject.SendMessage("OnResume", SendMessageOptions.DontRequireReceiver);
            Instance.ResumeGame();
               
        }
        // Only minigames whose round count is Null get the interface switched on here; on a first
        // start with any other round count the pads stay off.
        if (Instance.mapConfig.roundsCount == MapConfig.RoundCount.Null)
        {
            Instance.EnableInterface(true);
        }
    }

    /// <summary>
    /// A second pause is rejected with a warning, so OnPause and PauseMusic go out once per pause.
    /// </summary>
    public void PauseGame()
    {
        if (!IsPaused())
        {
            _paused = true;

            EnableInterface(false);

            LorraTix.scrAdditionalUIContainer.DestroyUIObjects();

            DebugLayer.SendLog("[GameManager] Succesfully paused", DebugLayer.MessagePriority.LEVEL_ALL);
            mapConfig.gameObject.SendMessage("OnPause", SendMessageOptions.DontRequireReceiver);
            AudioManager.PauseMusic();
        }
        else
        {
            DebugLayer.SendWarning("[GameManager] Can't do it, the game is already paused ", DebugLayer.MessagePriority.LEVEL_ALL);
        }
    }

    /// <summary>
    /// Unlike PauseGame this has no guard: it always clears _paused, turns the interface on and
    /// resumes the music.
    /// </summary>
    public void ResumeGame()
    {
        DebugLayer.SendLog("[GameManager] Succesfully resumed", DebugLayer.MessagePriority.LEVEL_ALL);
        _paused = false;

        EnableInterface(true);

        AudioManager.ResumeMusic();
    }

    /// <summary>
    /// items is read by each pad's color, not by pad order: items[2] goes to the pad whose color
    /// casts to 2. An array whose length differs from the pad count is rejected with a warning and
    /// nothing changes.
    /// </summary>
    public static void UpdateItems(int[] items)
    {
        if (items.Length != LorraTix.scrPads.player.Length)
        {
            DebugLayer.SendWarning("[GameManager] Can't update items, size of array not match. ", DebugLayer.MessagePriority.LEVEL_ALL);
            return;
        }

        foreach (ScrPadsItem padItem in LorraTix.scrPads.player)
        {
            padItem.ApplyItem(items[((int)padItem.color)]);
        }
    }

    /// <summary>
    /// The color is cast to an index into the pad array, so it must fall within that array's range.
    /// </summary>
    public static void UpdateItem(PlayerColor color, int val)
    {
        LorraTix.scrPads.player[(int)color].ApplyItem(val);
    }

    public static void UpdateItemTexture(PlayerColor color, Texture2D texture)
    {
        LorraTix.scrPads.player[(int)color].ApplyItemTexture(texture);
    }

    /// <summary>
    /// The same value goes to PlayerManager as a Diamonds score and to the pad's SetPoint, so both
    /// always receive identical numbers.
    /// </summary>
    static void AddPoints(PlayerColor color, int score)
    {
        PlayerManager.UpdateScore(score, PlayerManager.ScoreType.Diamonds, color);
        LorraTix.scrPads.player[(int)color].SetPoint(score);
    }

    #endregion

    /// <summary>
    /// Returns menu choices to defaults: empty map list, no current map, Quick mode, not paused and
    /// not practice. Round counters and the started and finished flags are left unchanged.
    /// </summary>
    public void Reset()
    {
        mapList.Clear();
        currentMap = null;
        gameMode = GameMode.Quick;
        _paused = false;
        _practice = false;
    }

    /// <summary>
    /// zwraca informacje o liczbie rund która pozostała do końca, 0 = koniec
    /// </summary>
    /// <returns></returns>
    public int HowManyRoundsLeft()
    {
        return _roundsLeft;
    }

    /// <summary>
    /// Round numbers start at 1. With RoundsNumber 5 and 5 left it returns 1; with 2 left it
    /// returns 4.
    /// </summary>
    public int CalculateCurrentRound()
    {
        return RoundsNumber - HowManyRoundsLeft() + 1;
    }

    public static Camera GetGuiCamera()
    {
        return LorraTix.cameraManager.guiCamera;
    }

    static public bool IsPaused()
    {
        return Instance._paused;
    }

    static public int GetItemsCount()
    {
        return Instance._itemsCount;
    }

    static public bool IsPractice()
    {
        return Instance._practice;
    }

    static public bool IsMiniGameStarted()
    {
        return Instance._gameStarted;
    }

    static public bool IsMiniGameFinished()
    {
        return Instance._gameFinished;
    }

    static public float GetCpuDifficult()
    {
        return Instance.valAI;
    }
    
    /// <summary>
    /// Without BuildSettings the scene cannot be configured, so scene index 0 is loaded instead and
    /// the method returns.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        if (BuildSettings.Instance == null) //instance of BuildSettings
        {
            Application.LoadLevel(0);
            return;
        }
    }

    static public bool IsFPGsingleModeOn()
    {
        return BuildSettings.Instance.BuildVersion == BuildSettings.GameVersion.FPGSingle;
    }

    /// <summary>
    /// The TD flag and the map list are set first, then stored preferences and players are loaded,
    /// and only then are the screens arranged. QuickStartGame loads the FPGSingleGame map directly
    /// and returns before any screen setup, leaving FirstRun as it was.
    /// </summary>
    public void Start()
    {
        gameManager = this;

        TD = BuildSettings.Instance.BuildVersion == BuildSettings.GameVersion.TD;

        // Scores are zeroed only outside tower defence; in TD, StartMiniGames seeds them from the
        // saved state.
        if (!IsTowerDefenceOn())
        {
            PlayerManager.ZeroScoresForAllPlayers();
        }
        // In an FPGSingle build every map except the configured one is unchecked, and the mode is
        // forced to Quick.
        if (BuildSettings.Instance.BuildVersion == BuildSettings.GameVersion.FPGSingle)
        {
            gameMode = GameMode.Quick;
            foreach (Map item in MapManager.Instance.mapList)
            {
                if (item.name != BuildSettings.Instance.FPGSingleGame)
                {
                    item.IsChecked = false; //FPG single
                }
            }
        }
        // Replaces MapManager's map array with the one saved in PlayerPrefs, if one exists.
        MapManager.LoadMapList();

        // SetDefault writes the FirstStart key, so the defaults are applied only on a launch where
        // that key is missing.
        if (!PlayerPrefs.HasKey("FirstStart"))
        {
            SetDefault();
        }

        // PlayerPrefs.GetFloat returns 0 for a missing key, so any value never written comes back
        // as 0.
        LoadParameters(PlayerPrefs.GetFloat("musicVolume"), PlayerPrefs.GetFloat("soundVolume"),
                       PlayerPrefs.GetFloat("ValAI"));

        PlayerManager.LoadPlayers(); //now, for load all information about active player
        PlayerManager.LocalSceneMode = false;

        if (BuildSettings.Instance.QuickStartGame)
        {
            LorraTix.scrLoading.LoadMiniGame(MapManager.GetMap(BuildSettings.Instance.FPGSingleGame));
            return;
        }

        //hide all screens on start
        LorraTix.scrPanel.LoadCircle();
        LorraTix.scrPanel.blackBG.SetActive(false);
        // The panel stays visible while the other screens start hidden; the branch below shows the
        // screen to begin with.
        if (LorraTix.scrPanel)
            LorraTix.scrPanel.Show(); //this screen is always displayed
        if (LorraTix.scrOptions)
            LorraTix.scrOptions.Hide();
        if (LorraTix.scrStore)
            LorraTix.scrStore.Hide();
        if (LorraTix.scrGames)
            LorraTix.scrGames.Hide();
        if (LorraTix.scrLoading)
            LorraTix.scrLoading.Hide();
        if (LorraTix.scrPlayer)
            LorraTix.scrPlayer.Hide();
        if (LorraTix.scrGameModeSelect)
            LorraTix.scrGameModeSelect.Hide();
        if (LorraTix.scrScenarioSelect)
            LorraTix.scrScenarioSelect.Hide();
        if (LorraTix.scrScenarioEdit)
            LorraTix.scrScenarioEdit.Hide();
        if (LorraTix.scrTowerDefenceSolo)
            LorraTix.scrTowerDefenceSolo.Hide();
        if (LorraTix.tdScrHelp)
            LorraTix.tdScrHelp.Hide();
        if (LorraTix.tdScrBriefing)
            LorraTix.tdScrBriefing.Hide();

        // Outside tower defence the player screen is prepared and home is shown. In TD,
        // DetermineState chooses between a saved game, a campaign return, home and minigame
        // choice.
        if (!TD)
        {
            //will proceed (show the first screen)
            LorraTix.scrPlayer.SetupPlayerScreen();
            LorraTix.scrHome.Show();
            
            LorraTix.scrPanel.LoadBackground();
        }
        else
        {
            DetermineState();
        }

        // Cleared after the first Start, so a later Start makes DetermineState take the
        // minigame-selection branch; FinishPartyGames sets it back to true.
        BuildSettings.Instance.FirstRun = false;
    }

    /// <summary>
    /// Music, sound and AI difficulty start at 0.5, Red is marked human, and roundCnt gets its
    /// stored default. Writing FirstStart keeps this from running again.
    /// </summary>
    private void SetDefault()
    {
        float _default = 0.5f;
        Debug.LogWarning("Set default parameters");
        AudioManager.MusicVolume = _default;
        AudioManager.SoundVolume = _default;
        valAI = _default; //now, as AI difficult
        PlayerPrefs.SetInt(PlayerColor.Red + "IsHumanPlayer", 1);
        PlayerPrefs.SetFloat("roundCnt", 0.4285714f);
        PlayerPrefs.SetString("FirstStart", "false");
    }

    /// <summary>
    /// The three values are music volume, sound volume and AI difficulty, in that order; Start
    /// passes the PlayerPrefs values in the same order.
    /// </summary>
    public void LoadParameters(float param1, float param2, float param3)
    {
        AudioManager.MusicVolume = param1;
        AudioManager.SoundVolume = param2;
        valAI = param3; //now, as AI difficult
    }

    /// <summary>
    /// On the first run a saved TD state wins unless a campaign return is pending; in that case it
    /// goes straight back to TD with ReturnTD(false) and skips the player screen and background. A
    /// pending campaign return opens the solo TD screen in the stored mode and deletes the key, so
    /// it is used once. Later runs go to minigame selection in Quick mode after the awards are set
    /// up.
    /// </summary>
    private void DetermineState()
    {
        if (BuildSettings.Instance.FirstRun)
        {
            if (TDSave.IsAnyStateSaved() && !IsBackFromCampaign())
            {

                DebugLayer.SendLog("<GameManager> Load TDSave", DebugLayer.MessagePriority.LEVEL_ALL);
                LorraTix.scrLoading.ReturnTD(false);//return without exectime
                return;
            }
            else if (IsBackFromCampaign())
            {
                DebugLayer.SendLog("<GameManager> Return form campaign", DebugLayer.MessagePriority.LEVEL_ALL);
                if (LorraTix.scrHome)
                    LorraTix.scrHome.Hide();
                LorraTix.scrTowerDefenceSolo.Show(PlayerPrefs.GetInt("CampaignMode"));
                PlayerPrefs.DeleteKey("CampaignMode");

            }
            else
            {
                DebugLayer.SendLog("<GameManager> Back to home", DebugLayer.MessagePriority.LEVEL_ALL);
                LorraTix.scrHome.Show();
            }

           LorraTix.scrPlayer.SetupPlayerScreen();
        }
        else
        {
            DebugLayer.SendLog("<GameManager> Go to minigames selection", DebugLayer.MessagePriority.LEVEL_ALL);
            SetGameMode(GameMode.Quick);
            SetupAwardsForMiniGames();
            if (LorraTix.scrHome)
                LorraTix.scrHome.Hide();
            LorraTix.scrGames.ChooseGameForTD();
        }

        LorraTix.scrPanel.LoadBackground();
        
    }

    /// <summary>
    /// A stored CampaignMode key alone marks a return from the campaign; its value is not checked
    /// here.
    /// </summary>
    bool IsBackFromCampaign()
    {
        if (PlayerPrefs.HasKey("CampaignMode"))
        {
            return true;
        }

        return false;
    }

    public static PlayerColor GetSelectorPlayer()
    {
        return _selectorPlayer;
    }

    /// <summary>
    /// Reads whichever color BackToMiniGamesScreen last stored.
    /// </summary>
    public static bool IsSelectorPlayerHuman()
    {
        return PlayerManager.IsHumanPlayer(GetSelectorPlayer());
    }

    public static bool IsTowerDefenceOn()
    {
        return Instance.TD;
    }

    /// <summary>
    /// Tasuje tablicice i sprawdza czy nadal nie ma takiej samej mini gry z poprzedniej!
    /// </summary>
    public static void RandomizeMapList()
    {
        // Lists with fewer than three maps are left unshuffled.
        if (Instance.mapList.Count < 3) return;

        // The last map is remembered before shuffling. If it lands first, the list is reversed,
        // which moves it to the end, so it never starts the reshuffled order.
        Map tempMap = Instance.mapList[Instance.mapList.Count - 1];

        Instance.mapList.Shuffle();

        if (tempMap == Instance.mapList[0])
        {
            Instance.mapList.Reverse();
        }
    }

    /// <summary>
    /// Mina jakas mini gra? Zablokuj co trzeba
    /// </summary>
    public static void EndMiniGame()
    {
        // Marks the minigame finished and turns pads and pause button off, with no winner display
        // or scoreboard.
        Instance._gameFinished = true;
        ActiveInterface(false);
    }

    /// <summary>
    /// Mini gra się skończyła!, wyswietl Winnera.
    /// </summary>
    public static void ShowWinner()
    {
        Instance._gameFinished = true;
        ActiveInterface(false);
        
        // Every player PlayerManager reports as a Diamonds winner gets the winner marker, so a tie
        // shows several.
        for (int i = 0; i < 4; i++)
        {
            if (PlayerManager.IsWinner(PlayerManager.ScoreType.Diamonds, (PlayerColor)i))
            {
                LorraTix.scrAdditionalUIContainer.ShowObject(i, LorraTix.scrAdditionalUIContainer.winnerObject);
            }
        }
        AudioManager.PlayTorrovanSound(AudioManager.TorrovanSound.Winner);

        // The scoreboard follows after scoreBoardDelay seconds, through a coroutine run on
        // Instance.
        Instance.StartCoroutine(Instance.WaitToShowScoreBoard());
    }

    public static void ActiveInterface(bool val)
    {
        Instance.EnableInterface(val);
    }

    /// <summary>
    /// WaitForSeconds runs on scaled time, so the delay stretches if Time.timeScale is lowered and
    /// does not end while it is 0.
    /// </summary>
    private IEnumerator WaitToShowScoreBoard()
    {
        yield return new WaitForSeconds(scoreBoardDelay);
        AudioManager.PlayTorrovanMusic(AudioManager.TorrovanMusic.ScoreBoard, true);
        ShowScoreBoardWin();
    }

    /// <summary>
    /// Wyswietla odpowiednia tablice rankinowa -> jak jeszcze jakieś mini gry są 
    /// to ukaze przejsciową jak nie to finalną
    /// </summary>
    public static void ShowSummaryScoreBoard()
    {
        // The count still includes the round just played. With 1 left, GoToNextGame would bring it
        // to 0 and finish, so the final board is shown. Any other value, including -1 when no
        // total is set, leads to the next game.
        if (Instance.HowManyRoundsLeft() != 1)
        {
            LorraTix.scrScoreBoardPause.NextGame();
        }
        else
        {
            LorraTix.scrScoreBoardPause.FinishGame();
        }
    }

    /// <summary>
    /// Aktualizuje sume punktów graczy
    /// 
    /// Wartosc = p1 : PlayerColor.Red
    /// </summary>
    /// <param name="p1">Punkty Player1</param>
    /// <param name="p2">Punkty Player2</param>
    /// <param name="p3">Punkty Player3</param>
    /// <param name="p4">Punkty Player4</param>
// ReSharper disable MemberHidesStaticFromOuterClass
    public static void UpdateList(int p1, int p2, int p3, int p4)
// ReSharper restore MemberHidesStaticFromOuterClass
    {
        // Parameters go to Red, Blue, Green and Yellow in that order.
        AddPoints(PlayerColor.Red,p1);
        AddPoints(PlayerColor.Blue,p2);
        AddPoints(PlayerColor.Green,p3);
        AddPoints(PlayerColor.Yellow,p4);
    }

    /// <summary>
    /// Aktualizuje sume punktów danego przez parametr color gracza
    /// </summary>
    /// <param name="color">Kolor gracza</param>
    /// <param name="score">Dodatkowe m-ce</param>
    public void UpdateScoreForPlayer(PlayerColor color, int score)
    {
        // Same path as UpdateList for a single color: a Diamonds score plus the pad's SetPoint.
        AddPoints(color,score);
    }

    /// <summary>
    /// Releasing the S key unloads assets that are no longer referenced, in every build.
    /// </summary>
    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.S))
        {
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Always starts from mapList[0], so the list must not be empty. In tower defence it copies the
    /// map's award arrays to PlayerManager and seeds each of the four players' Power and
    /// GlobalCoins scores from the saved state. The log reads four entries from each award array.
    /// </summary>
    public static void StartMiniGames()
    {
        Instance.currentMap = Instance.mapList[0];

        if (IsTowerDefenceOn())
        {
            TdGameState state = GameState.GetState();
            PlayerManager.WinCoins = Instance.currentMap.WinCoins;
            PlayerManager.WinSuperPowers = Instance.currentMap.WinSuperPowers;

            for (int i = 0; i < 4; i++)
            {
                PlayerManager.UpdateScore((int) state.PlayerObjects[i].PlayerValue(true), PlayerManager.ScoreType.Power,
                                          (PlayerColor) i);
                PlayerManager.UpdateScore(state.PlayerObjects[i].Coins, PlayerManager.ScoreType.GlobalCoins,
                                          (PlayerColor) i);
            }
        }

        DebugLayer.SendLog("Award selected, coins: " + PlayerManager.WinCoins[0] + "," + PlayerManager.WinCoins[1] + ","
                           + PlayerManager.WinCoins[2] + "," + PlayerManager.WinCoins[3]
                           + ", Superpowers: " + PlayerManager.WinSuperPowers[0] + "," +
                           PlayerManager.WinSuperPowers[1] + ","
                           + PlayerManager.WinSuperPowers[2] + "," + PlayerManager.WinSuperPowers[3],
                           DebugLayer.MessagePriority.LEVEL_2);

        LorraTix.scrLoading.LoadMiniGame(Instance.currentMap);
    }

    /// <summary>
    /// Metoda, która sprawdza awatary graczy, jeżeli coś jest nie tak ustawi wartości na default.
    /// </summary>
    public static void CheckIfAvatarNull()
    {
        PlayerManager.CheckAvatars();
    }

    /// <summary>
    /// Mozna sobie jeszcze raz zagrac
    /// </summary>
    public static void StartPractice()
    {
        // The practice flag stays set until Reset or LoadMapConfig clears it; while set,
        // ShowScoreBoardWin opens the practice board.
        Instance._practice = true;
        StartMiniGame();
    }

    public static void StartMiniGame()
    {
        AudioManager.PlayMiniGameMusic(Instance.currentMap.name, true);
        LorraTix.scrTimer.Show();

        // Without an intro, play starts at once. With one, the config object gets SkipIntro in
        // short builds and StartIntro otherwise, and RequireReceiver makes Unity report an error
        // if no script handles the message.
        if (!Instance.mapConfig.useIntro)
        {
            StartPlaying();
        }
        else if (Instance.mapConfig.useIntro)
        {
            if (BuildSettings.Instance.ShortMiniGames)
            {
                Instance.mapConfig.gameObject.SendMessage("SkipIntro", SendMessageOptions.RequireReceiver);
            }
            else
                Instance.mapConfig.gameObject.SendMessage("StartIntro", SendMessageOptions.RequireReceiver);
        }

    }

    public static void StartPlaying()
    {
        LorraTix.scrTimer.Go();
    }

    public static void StopTimer()
    {
        LorraTix.scrTimer.StopTimer();
    }

    public static void ResetTimer(float time)
    {
        LorraTix.scrTimer.ResetTimer(time);
    }

    public static void SetTimer(int time)
    {
        LorraTix.scrTimer.SetTimer(time);
    }

    public static void SetRoundBar(int round)
    {
        LorraTix.scrTimer.SetRoundBar(round);
    }

    public static int GetGameDuration()
    {
        // Short builds use ShortVersionRoundTime and all others use RoundTime; LoadMapConfig feeds
        // the result to the timer.
        return (BuildSettings.Instance.ShortMiniGames) ? Instance.mapConfig.ShortVersionRoundTime : Instance.mapConfig.RoundTime;
    }

    public static GameMode GetGameMode()
    {
        return Instance.gameMode;
    }

    public static void SetGameMode(GameMode mode)
    {
        Instance.gameMode = mode;
    }

    private void SetupAwardsForMiniGames()
    {
        // Builds fresh four-slot award arrays for the eight Minigame values 0 to 7, the same ones
        // MapManager's constructor makes maps for. It fills them from the saved TD state by map
        // name, so GetMap must find every one.
        TdGameState state = GameState.GetState();

        for (int i = 0; i < 8; i++)
        {
            Minigame name = (Minigame) i;
            Map map = MapManager.GetMap(name);
            map.WinCoins = new int[4];
            map.WinSuperPowers = new TdSuperpower[4];
            state.GetMinigameAward(map.name, ref map.WinCoins, ref map.WinSuperPowers);
        }
    }

    public void BackToMiniGamesScreen(PlayerColor player)
    {
        // NoPlayer goes home without changing the selector. Any other color is stored as the
        // selector, which GetSelectorPlayer and IsSelectorPlayerHuman read, before going home.
        if (player == PlayerColor.NoPlayer)
        {
            LorraTix.scrLoading.LoadHome();
        }
        else
        {
            _selectorPlayer = player;

            Player data = PlayerManager.GetPlayerByColor(player);

            if (!data.IsHumanPlayer)
            {
            }

            LorraTix.scrLoading.LoadHome();
        }
    }

    public void ShowScreen(LorraTix screen)
    {
        screen.Show();
    }

    /// <summary>
    /// Funkcja przechodzi do następnej mini-gry (gdy się zeskończyła).
    /// </summary>
    public void GoToNextGame()
    {
       // In tower defence this only returns to TD; rounds are not counted there.
       if (TD)//is TowerDefence on?
        {
            LorraTix.scrLoading.ReturnTD(true);//it's the reason that EX-time is invoking.
            return;
        }

        // The decrement comes first so that CheckFinishCondition sees the count left after this
        // game.
        _roundsLeft--;//decrease left round number

        if (CheckFinishCondition()) //sprawdza czy gra nie dobiegła konca
        {
            AudioManager.PlayTorrovanMusic(AudioManager.TorrovanMusic.ScoreBoard, true);
            FinishProceed();
            return;
        }

        int currentMap = 0;

        // Integer arithmetic for (current round − 1) modulo the list size. With 5 rounds, 4 left
        // after the decrement and 3 maps, the round is 2 and the index is 1 − 3 × (1 / 3) = 1.
        // Round 4 gives 3 − 3 × 1 = 0, wrapping back to the first map.
        currentMap = CalculateCurrentRound() - 1 - mapList.Count * ((CalculateCurrentRound() - 1) / mapList.Count);
        
        if (currentMap == mapList.Count)
        {
            RandomizeMapList();
        }

        // The field is updated when no total is set (RoundsNumber −1) or while rounds remain; the
        // load below uses the computed index in either case.
        if (RoundsNumber == -1)//if the number of rounds didn't set
        {
            this.currentMap = mapList[currentMap];
        }
        else if (HowManyRoundsLeft() > 0)
        {
            this.currentMap = mapList[currentMap];
        }

        LorraTix.scrLoading.LoadMiniGame(mapList[currentMap]);//ładuje nowa mini grę.

    }

    // MiniGame reset
    public void ResetGame()
    {
        // Unpauses the global audio listener and reloads the current map, which replays the same
        // minigame.
        AudioListener.pause = false;
        LorraTix.scrLoading.LoadMiniGame(currentMap);
    }

    public void FinishPartyGames()
    {
        // Setting FirstRun back to true makes the next Start's DetermineState take its first-run
        // branch.
        BuildSettings.Instance.FirstRun = true;
        LorraTix.scrLoading.LoadHome();
    }

    public static void BackToTowerDefence()
    {
        LorraTix.scrLoading.ReturnTD(true);
    }

    public static void StartTowerDefence(TDGameRunInfo info)
    {
        LorraTix.scrLoading.StartNewTD(info);
    }

    public void SetScreenChange(string name)
    {
        // Instantiated screens carry a "(Clone)" suffix, which is removed so that "Home(Clone)"
        // matches "Home". Home picks title or TD music; Player, Games and TD_Setup advance the
        // music only outside TD; every other name changes nothing.
        name = name.Replace("(Clone)", string.Empty);

        switch (name)
        {
            case "Home":
                if (!IsTowerDefenceOn())
                {
                    AudioManager.PlayTorrovanMusic(AudioManager.TorrovanMusic.MainTitle, false);
                }
                else
                {
                    AudioManager.PlayMPDMusic(AudioManager.MPDMusic.Spending, false);
                }
                break;
            case "Store":
                break;
            case "Player":
                if (!IsTowerDefenceOn()) AudioManager.PlayNext();
                break;
            case "Games":
                if (!IsTowerDefenceOn()) AudioManager.PlayNext();
                break;
            case "TD_Setup":
                if (!IsTowerDefenceOn()) AudioManager.PlayNext();
                break;
            case "Options":
                break;
            case "Options_in_game":
                break;
            case "Loading":
                break;
            case "Tutorial":
                break;
            case "ScoreBoardPause":
                break;
            case "ScoreBoardWin":
                break;
            case "scrScoreBoardPractise":
                break;
            case "Timer":
                break;
        }
    }

    public bool CheckFinishCondition()
    {
        // True only at exactly zero. A count that starts at −1 only moves further below zero, so
        // that setting never finishes here.
        if (HowManyRoundsLeft() == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void FinishProceed()
    {
        // Marks the party finished, hides the black background, unpauses the audio and opens the
        // final scoreboard with its music.
        LorraTix.scrPanel.blackBG.SetActive(false);
        _gameFinished = true;
        AudioListener.pause = false;
        AudioManager.PlayTorrovanMusic(AudioManager.TorrovanMusic.ScoreBoard, true);
        LorraTix.scrScoreBoardPause.FinishGame();
    }

    public void StartNextRound(int currentRound)
    {
        // currentRound is passed unchanged to the timer's round bar.
        LorraTix.scrTimer.SetRoundBar(currentRound);
    }

    /// <summary>
    /// Sets the object displayed next to the player's avatar
    /// </summary>
    /// <param name='playerID'>
    /// Player ID - 0 for red, 1 for blue, 2 for green, 3 for yellow
    /// </param>
    /// <param name='obj'>
    /// UI object to show (winner flag, expired hourglass)
    /// </param>
    public static void SetObjectOnScreen(int playerID, GameObject obj)
    {
        // playerID indexes the per-player slots of the additional UI container, as ShowWinner does
        // with 0 to 3.
        LorraTix.scrAdditionalUIContainer.ShowObject(playerID, obj);
    }

}
