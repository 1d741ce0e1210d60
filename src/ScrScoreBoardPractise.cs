/*
 * Runs the practice-mode scoreboard panel. Show picks the buttons for a running or finished
 * minigame and orders the player bars by Diamonds score. Each button goes through ScoreBoardOff,
 * which plays the exit animations, waits for the last bar's clip, hides the panel and then acts.
 */
using UnityEngine;
using System.Collections;

public class ScrScoreBoardPractise : LorraTix
{
    public GameObject RestartBtn;
    public GameObject ResumeBtn;
    public GameObject EndBtn;

    public bool isFinish;

    public ScoreBoardItem[] playerItems = new ScoreBoardItem[4];
    private enum Buttons
    {
        Options,
        Resume,
        EndPractise
    }

    public override void Awake()
    {
        base.Awake();
        LorraTix.scrScoreBoardPractise = this;
    }

    public void OnOptions()
    {
        StartCoroutine(ScoreBoardOff(Buttons.Options));
    }

    public void OnEndPractise()
    {
        LorraTix.scrPanel.circle.animation.Play("CircleFullOn");
        StartCoroutine(ScoreBoardOff(Buttons.EndPractise));
    }

    public void OnResume()
    {
        LorraTix.scrPanel.circle.animation.Play("CircleOff");
        StartCoroutine(ScoreBoardOff(Buttons.Resume));
    }

//Ordering Score List by GlobalSort - Setting up only positions of bars
    private void SetQuickGloabalSort()
    {
        for (int i = 0; i < playerItems.Length; i++)
        {
            playerItems[i].transform.localPosition = new Vector3(0, 383 - 159 * (i), 0);
        }
    }

    /// <summary>
    /// Same ordering as the pause scoreboard, highest first after the reverse, but keyed on
    /// Diamonds; the array named globalCoins holds Diamonds scores here.
    /// </summary>
    private void PlayersShuffleFixed()
    {
        int[] globalCoins = new int[4];
        for (int i = 0; i < playerItems.Length; i++)
        {
            globalCoins[i] = PlayerManager.GetScoreForPlayer(PlayerManager.ScoreType.Diamonds, playerItems[i].color);
        }
        System.Array.Sort(globalCoins, playerItems);
        System.Array.Reverse(playerItems);

        SetQuickGloabalSort();
    }

    private IEnumerator ScoreBoardOff(Buttons button)
    {
        animation.Play("ScoreboardOff");
        PlayerScoreboardOff();
        // Waits for the last bar's clip (ScoreboardOff4 for four bars) before hiding and acting.
        yield return new WaitForSeconds(playerItems[playerItems.Length - 1].animation["ScoreboardOff" + playerItems.Length].length);
        Hide();
        switch (button)
        {
            case Buttons.EndPractise:
                LorraTix.gameManager.ResetGame();
                LorraTix.scrPanel.blackBG.SetActive(false);
                break;

            case Buttons.Options:
                LorraTix.scrOptions.Show(ScrOptions.ScrBack.practice);
                LorraTix.scrOptions.transform.rotation = transform.rotation;
                break;

            // Unlike ending practice, resuming clears the dark background and restarts the timer
            // without calling ResetGame.
            case Buttons.Resume:
                LorraTix.scrPanel.blackBG.SetActive(false);
                LorraTix.scrTimer.Resume();
                break;
        }
    }

    public override void Show()
    {
        base.Show();
        
        // A finished minigame offers only End, centred at x 0; otherwise End moves left to -403
        // beside Resume and Restart.
        if (GameManager.IsMiniGameFinished())
        {
            ResumeBtn.SetActive(false);
            RestartBtn.SetActive(false);
            EndBtn.transform.localPosition = new Vector3(0.0f, -408.0f, 0.0f);
            EndBtn.SetActive(true);
        }
        else
        {
            ResumeBtn.SetActive(true);
            RestartBtn.SetActive(true);
            EndBtn.transform.localPosition = new Vector3(-403.0f, -408.0f, 0.0f);
            EndBtn.SetActive(true);
        }

  
            LorraTix.scrPanel.circle.animation.Play("CircleOn");

        animation.Play("ScoreboardOn");
        LorraTix.scrPanel.blackBG.SetActive(true);
        GetComponent<TorrovanRotation>().Reset();



        for (int i = 0; i < playerItems.Length; i++)
        {
            playerItems[i].SetPlayerBar(i);
        }
        PlayersShuffleFixed();

        // On clips are chosen by slot after sorting, so the top bar plays ScoreboardOn1.
        for (int i = 0; i < playerItems.Length; i++)
        {
            playerItems[i].animation.Play("ScoreboardOn" + (i + 1));
        }
    }

    private void PlayerScoreboardOff()
    {
        for (int i = 0; i < playerItems.Length; i++)
        {
            playerItems[i].animation.Play("ScoreboardOff" + (i + 1));
        }
    }
}
