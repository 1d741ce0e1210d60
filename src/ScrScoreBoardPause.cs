/*
 * Runs the multiplayer scoreboard panel used when pausing, between minigames and at the end of a
 * party. Show resets the panel, destroys winner avatars left from before and orders the player
 * bars by global coins; Pause, NextGame and FinishGame call Show and then enable their own
 * buttons. Each button handler starts ScoreBoardOff, which plays the exit animations, waits for
 * the last bar's clip, hides the panel and only then acts. OnFinish instead returns to tower
 * defence or, after a one-second delay, shows every first-place player as an avatar with a name
 * label over particles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScrScoreBoardPause : LorraTix
{
    public GameObject HomeBtn;
    public GameObject OptionsBtn;
    public GameObject FinishBtn;
    public GameObject NextBtn;
    public GameObject RestartBtn;
    public GameObject ResumeBtn;
    /// <summary>
    /// Header label; also the template cloned for each winner's name label.
    /// </summary>
    public GameObject text;

    /// <summary>
    /// Created by OnFinish, parented by ShowWinner and destroyed on the next Show.
    /// </summary>
    private GameObject winnerParticles;

    /// <summary>
    /// Parallel lists: the label at an index names the avatar at the same index, and Show empties
    /// both.
    /// </summary>
    private List<GameObject> _avatarTextList = new List<GameObject>();
    private List<GameObject> _winnerAvatarList = new List<GameObject>();

    /// <summary>
    /// Score bars; PlayersShuffleFixed reorders this array so that index 0 is the top row.
    /// </summary>
    public ScoreBoardItem[] playerItems = new ScoreBoardItem[4];

    private enum Buttons
    {
        Restart,
        Home,
        Resume,
        Next,
        Options,
        Finish,
        ReturnTD
    }

    public override void Awake()
    {
        base.Awake();
        LorraTix.scrScoreBoardPause = this;
    }

    /// <summary>
    /// In tower defence the button leads straight back to that game; otherwise the bars are hidden
    /// and the winner view follows.
    /// </summary>
    public void OnFinish()
    {
        if (GameManager.IsTowerDefenceOn())
        {
            LorraTix.scrPanel.circle.animation.Play("CircleFullOn");
            StartCoroutine(ScoreBoardOff(Buttons.ReturnTD));
        }
        else
        {
            // The header stays empty while the winners are shown.
            text.GetComponent<UILabel>().text = "" + string.Empty + "";
            animation.Play("ScoreboardOff");
            PlayScoreBoardOff(); //Ramka Wynikow - Schowaj Paski

            // Spawned at the panel's world pose; ShowWinner later parents it to the child named
            // panel.
            winnerParticles = Instantiate(Resources.Load("WinnerParticles"),
                transform.position, transform.rotation) as GameObject;

            StartCoroutine(ShowWinner()); 
        }
    }

    /// <summary>
    /// The one-second wait lets the off animations run before the panel returns with only the Home
    /// button, centred at x 0.
    /// </summary>
    private IEnumerator ShowWinner()
    {
        yield return new WaitForSeconds(1);

        FinishBtn.SetActive(false);
        animation.Play("ScoreboardOn");
        HomeBtn.SetActive(true);
        HomeBtn.transform.localPosition = new Vector3(0.0f, -408.0f, 0.0f);

        AudioManager.PlayTorrovanSound(AudioManager.TorrovanSound.Winner);

        winnerParticles.transform.parent = transform.Find("panel").transform;
        winnerParticles.transform.localScale = new Vector3(10, 10, 10);
        winnerParticles.transform.localRotation = Quaternion.Euler(Vector3.zero);

        // Every player whose GlobalCoins place is 1 is a winner, so ties add more than one. The
        // index comes from the list count, which Show reset to zero.
        for (int i = 0; i < 4; i++)
        {
            if (PlayerManager.GetPlaceForPlayer((PlayerColor) i, PlayerManager.ScoreType.GlobalCoins) == 1)
            {
                Player player = PlayerManager.GetPlayerByColor((PlayerColor) i);

                int index = _winnerAvatarList.Count;

                // The prefab path is postacie/ plus the avatar type; its scale is the prefab's own
                // scale times 100.
                _winnerAvatarList.Add(Instantiate(Resources.Load("postacie/" + player.GetAvatarType())) as GameObject);
                _avatarTextList.Add(Instantiate(text, text.transform.position, text.transform.rotation) as GameObject);
                _avatarTextList[index].GetComponent<UILabel>().text = player.GetName();
                
                SetWinnerAvatar(index, new Vector3(_winnerAvatarList[index].transform.localScale.x * 100, _winnerAvatarList[index].transform.localScale.y * 100, _winnerAvatarList[index].transform.localScale.z * 100), new Vector3(0.0f, -100, -50.0f));
            }
        }

        // Several winners are shrunk to 0.75 and spread 333 apart in x: two sit at -150 and 183,
        // three at -333, 0 and 333, four at -500, -167, 166 and 499. A single winner keeps the
        // placement from SetWinnerAvatar.
        if (_winnerAvatarList.Count == 2)
        {
            for (int i = 0; i < _winnerAvatarList.Count; i++)
            {
                _winnerAvatarList[i].transform.localScale = new Vector3(_winnerAvatarList[i].transform.localScale.x*0.75f,_winnerAvatarList[i].transform.localScale.y*0.75f,_winnerAvatarList[i].transform.localScale.z* 0.75f);
                _winnerAvatarList[i].transform.localPosition = new Vector3(-150 + i*333,_winnerAvatarList[i].transform.position.y - 150,_winnerAvatarList[i].transform.position.z);

                _avatarTextList[i].transform.localScale = new Vector3(120, 120, 120);
                _avatarTextList[i].transform.localPosition = new Vector3(-150 + i * 333, _avatarTextList[i].transform.position.y - 150, _avatarTextList[i].transform.position.z - 500);
            }
        }
        else if (_winnerAvatarList.Count == 3)
        {
            for (int i = 0; i < _winnerAvatarList.Count; i++)
            {
                _winnerAvatarList[i].transform.localScale = new Vector3(_winnerAvatarList[i].transform.localScale.x * 0.75f, _winnerAvatarList[i].transform.localScale.y * 0.75f, _winnerAvatarList[i].transform.localScale.z * 0.75f);
                _winnerAvatarList[i].transform.localPosition = new Vector3(-333 + i*333, _winnerAvatarList[i].transform.position.y - 150, _winnerAvatarList[i].transform.position.z);

                _avatarTextList[i].transform.localScale = new Vector3(120, 120, 120);
                _avatarTextList[i].transform.localPosition = new Vector3(-333 + i * 333, _avatarTextList[i].transform.position.y - 150, _avatarTextList[i].transform.position.z - 500);
            }
        }
        else if (_winnerAvatarList.Count == 4)
        {
            for (int i = 0; i < _winnerAvatarList.Count; i++)
            {
                _winnerAvatarList[i].transform.localScale = new Vector3(_winnerAvatarList[i].transform.localScale.x * 0.75f, _winnerAvatarList[i].transform.localScale.y * 0.75f, _winnerAvatarList[i].transform.localScale.z * 0.75f);
                _winnerAvatarList[i].transform.localPosition = new Vector3(-500 + i*333, _winnerAvatarList[i].transform.position.y - 150, _winnerAvatarList[i].transform.position.z);

                _avatarTextList[i].transform.localScale = new Vector3(120, 120, 120);
                _avatarTextList[i].transform.localPosition = new Vector3(-500 + i * 333, _avatarTextList[i].transform.position.y - 150, _avatarTextList[i].transform.position.z - 500);
            }
        }
        GetComponent<TorrovanRotation>().Reset();
    }
    /// <summary>
    /// Parents the avatar and its label to the panel child and turns the avatar to a fixed 70/180/0
    /// rotation. The label goes to (0, -160, -600) with the template's scale. The winner clip plays
    /// only when the avatar's animation has one, since a missing state tests false.
    /// </summary>
    private void SetWinnerAvatar(int index, Vector3 scale, Vector3 position)
    {
        _winnerAvatarList[index].transform.parent = transform.Find("panel").transform;
        _winnerAvatarList[index].transform.localScale = scale;
        _winnerAvatarList[index].transform.localPosition = position;
        _winnerAvatarList[index].transform.localRotation = Quaternion.Euler(new Vector3(70, 180, 0));
        if (_winnerAvatarList[index].animation["winner"])
        {
            _winnerAvatarList[index].animation.Play("winner");
        }

        _avatarTextList[index].transform.parent = transform.Find("panel").transform;
        _avatarTextList[index].transform.localPosition = new Vector3(0.0f, -160, -600);
        _avatarTextList[index].transform.localScale = text.transform.localScale;
    }

    /// <summary>
    /// Linear scale change over overTime seconds that snaps to destination at the end; nothing
    /// inside it stops it early.
    /// </summary>
    private IEnumerator ScaleObject(Transform target, Vector3 source, Vector3 destination, float overTime)
    {
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            target.localScale = Vector3.Lerp(source, destination, (Time.time - startTime) /overTime);
            yield return null;
        }
        target.localScale = destination;
    }

    /// <summary>
    /// While the minigame is still running, Home first switches to the finish view; after the
    /// minigame, the panel closes and the party ends.
    /// </summary>
    public void OnHome()
    {
        if (!GameManager.IsMiniGameFinished())
        {
            FinishGame();
        }
        else
        {
            StartCoroutine(ReturnHome());
        }
    }

    public void OnOptions()
    {
        StartCoroutine(ScoreBoardOff(Buttons.Options));
    }

    public void OnNext()
    {
        LorraTix.scrPanel.circle.animation.Play("CircleFullOn");
        StartCoroutine(ScoreBoardOff(Buttons.Next));
    }

    public void OnRestart()
    {
        LorraTix.scrPanel.circle.animation.Play("CircleFullOn");
        StartCoroutine(ScoreBoardOff(Buttons.Restart));
    }

    public void OnResume()
    {
        LorraTix.scrPanel.circle.animation.Play("CircleOff");
        StartCoroutine(ScoreBoardOff(Buttons.Resume));
    }

    private IEnumerator ReturnHome()
    {
        animation.Play("ScoreboardOff");
        LorraTix.scrPanel.circle.animation.Play("CircleFullOn");
        // Ends the party only after the CircleFullOn clip has played its full length.
        yield return new WaitForSeconds(LorraTix.scrPanel.circle.animation["CircleFullOn"].length);
        
        LorraTix.scrPanel.blackBG.SetActive(false);
        Hide();
        LorraTix.gameManager.FinishPartyGames();
    }
    /// <summary>
    /// Waits for the clip of the last bar (ScoreboardOff4 with four bars), which PlayScoreBoardOff
    /// started; the panel hides before the chosen action runs.
    /// </summary>
    private IEnumerator ScoreBoardOff(Buttons button)
    {
        animation.Play("ScoreboardOff");
        PlayScoreBoardOff();
        yield return new WaitForSeconds(playerItems[playerItems.Length - 1].animation["ScoreboardOff" + playerItems.Length].length);
        Hide();

        switch (button)
        {
            case Buttons.Finish:
                LorraTix.gameManager.FinishPartyGames();
                break;

            case Buttons.Options:
                LorraTix.scrOptions.Show(ScrOptions.ScrBack.pause);
                LorraTix.scrOptions.transform.rotation = transform.rotation;
                break;

            case Buttons.Next:
                LorraTix.gameManager.GoToNextGame();
                break;

            case Buttons.Restart:
                // Restarting a finished minigame first takes back the coins each player got for
                // it. The amount HowManyCoinsPlayerWin reports for the player's Diamonds place
                // goes negated into UpdateScore, so a player given N coins loses N before
                // ResetGame.
                if (GameManager.IsMiniGameFinished())
                {
                    for (int i = 0; i < 4; i++)
                    {
                        PlayerManager.UpdateScore(-PlayerManager.HowManyCoinsPlayerWin(PlayerManager.GetPlaceForPlayer((PlayerColor) i, PlayerManager.ScoreType.Diamonds)),
                            PlayerManager.ScoreType.GlobalCoins, (PlayerColor) i);
                        DebugLayer.SendLog("Player : " + ((PlayerColor) i) + " "+
                            " coins to grab from player : " 
                            + PlayerManager.HowManyCoinsPlayerWin(PlayerManager.GetPlaceForPlayer((PlayerColor)i, PlayerManager.ScoreType.Diamonds)),
                            DebugLayer.MessagePriority.LEVEL_ALL);
                    }
                }
                LorraTix.gameManager.ResetGame();
                break;

            case Buttons.Resume:
                LorraTix.scrPanel.blackBG.SetActive(false);
                LorraTix.scrPanel.Hide();
                LorraTix.scrTimer.Resume();
                break;

            // Clears the dark background, hides the panel and resets the game manager before
            // returning to tower defence.
            case Buttons.ReturnTD:
                LorraTix.scrPanel.blackBG.SetActive(false);
                LorraTix.scrPanel.Hide();
                LorraTix.gameManager.Reset();
                GameManager.BackToTowerDefence();
                
                break;
        }
    }

    /// <summary>
    /// Called by Pause, NextGame and FinishGame. HomeBtn moves back to (403, -408) because
    /// ShowWinner centres it. Leftover particles, avatars and labels are destroyed, so the next
    /// winner view starts from empty lists.
    /// </summary>
    public override void Show()
    {
        base.Show();
        LorraTix.scrPanel.Show();
        HideButtons();
        HomeBtn.transform.localPosition = new Vector3(403.0f, -408.0f, 0.0f);
        text.GetComponent<UILabel>().text = "" + "LEADERBOARD" + "";
        Destroy(winnerParticles);
        for (int i = 0; i < _winnerAvatarList.Count; i++)
        {
            Destroy(_winnerAvatarList[i].gameObject);
            Destroy(_avatarTextList[i].gameObject);
        }
        _winnerAvatarList.Clear();
        _avatarTextList.Clear();

        animation.Play("ScoreboardOn");

        ShowScores();
        GetComponent<TorrovanRotation>().Reset();
    }

    public void HideButtons()
    {
        HomeBtn.SetActive(false);
        FinishBtn.SetActive(false);
        NextBtn.SetActive(false);
        RestartBtn.SetActive(false);
        ResumeBtn.SetActive(false);
        OptionsBtn.SetActive(false);
    }

    public void Pause()
    {
        Show();
        LorraTix.scrPanel.blackBG.SetActive(true);
        PlayScoreBoardOn(); //Ramka wynikow - Pokaz Kubki ze Statami
        LorraTix.scrPanel.circle.animation.Play("CircleOn");

        // Header text: PAUSE in tower defence; otherwise the round, so round 3 of 10 gives " Game
        // 3/10". A RoundsNumber of -1 shows "/X" in place of a count.
        if (GameManager.IsTowerDefenceOn())
        {
            text.GetComponent<UILabel>().text = "" + " " + "PAUSE" + " " + "";
        }
        else if (LorraTix.gameManager.RoundsNumber != -1)
        {
            text.GetComponent<UILabel>().text = "" + " " + "Game" + " " + LorraTix.gameManager.CalculateCurrentRound() +
                "/" + LorraTix.gameManager.RoundsNumber + "";
        }
        else
        {
            text.GetComponent<UILabel>().text = "" + " " + "Game" + " " + LorraTix.gameManager.CalculateCurrentRound() +
                "/X" + "";
        }

        LorraTix.scrPanel.blackBG.SetActive(true);
        OptionsBtn.SetActive(true);
        RestartBtn.SetActive(true);
        ResumeBtn.SetActive(true);
    }

    public void NextGame()
    {
        Show();
        OptionsBtn.SetActive(true);
        RestartBtn.SetActive(true);
        NextBtn.SetActive(true);
    }

    public void FinishGame()
    {
        Show();
        FinishBtn.SetActive(true);
    }

    /// <summary>
    /// SetPlayerBar runs per slot before sorting; then the bars are reordered and play their On
    /// clips by new slot.
    /// </summary>
    private void ShowScores()
    {
        for (int i = 0; i < playerItems.Length; i++)
        {
            playerItems[i].SetPlayerBar(i);
        }
        PlayersShuffleFixed();

        PlayScoreBoardOn();
    }

    //Ordering Score List by GlobalSort - Setting up only positions of bars
    private void SetQuickGloabalSort()
    {
        for (int i = 0; i < playerItems.Length; i++)
        {
            // Rows step down by 159 from y 383, so slots 0 to 3 land at 383, 224, 65 and -94.
            playerItems[i].transform.localPosition = new Vector3(0, 383 - 159*(i), 0);
        }
    }

    /// <summary>
    /// Array.Sort with a keys array reorders playerItems in step with the coin totals, ascending,
    /// and the reverse puts the richest first: coins 5, 12, 0, 7 give bars ordered 12, 7, 5, 0.
    /// Array.Sort is unstable, so tied bars may land in either order. The key array has four
    /// entries, matching the default size of playerItems.
    /// </summary>
    private void PlayersShuffleFixed()
    {
        int[] globalCoins = new int[4];
        for (int i = 0; i < playerItems.Length; i++)
        {
            globalCoins[i] = PlayerManager.GetScoreForPlayer(PlayerManager.ScoreType.GlobalCoins, playerItems[i].color);
        }
        System.Array.Sort(globalCoins,playerItems);
        System.Array.Reverse(playerItems);

        SetQuickGloabalSort();
    }


    private void PlayScoreBoardOff()
    {
        for (int i = 0; i < playerItems.Length; i++)
        {
            // Clip names are numbered by slot, so the top bar plays ScoreboardOff1.
            playerItems[i].animation.Play("ScoreboardOff" + (i + 1));
        }
    }

    private void PlayScoreBoardOn()
    {
        for (int i = 0; i < playerItems.Length; i++)
        {
            playerItems[i].animation.Play("ScoreboardOn" + (i + 1));
        }
    }
}
