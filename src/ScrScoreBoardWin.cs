using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Skrypt odpowiedzialny za wyświetlanie tablicy końcowej ScrScoreBoardWin.
/// </summary>
 
public class ScrScoreBoardWin : LorraTix
{
	// Label z nagłówkiem.
	public UILabel text;
	
	// Przyciski do przycisków.
	public GameObject ContinueBtn;
	public GameObject SkipBtn;
	
	// Tablice z playerami
	public ScrScoreBoardWinItem[] playerItems = new ScrScoreBoardWinItem[4];
	
	// Stany
	private int currentStateID;
	
	// Czy tablica jest już zamykana.
	private bool isClosing;
	
	// Automat.
	private enum Buttons
	{
		Skip,
		TowerDefenceReturn
	}
	
	
	public int counter = 0;
	private int[] keys = new int[4];
	
	
	/// <summary>
	/// Wykonywane podczas ładowania obiektu.
	/// </summary>
	
	public override void Awake ()
	{	
		base.Awake();
		LorraTix.scrScoreBoardWin = this;
	}
	
	
	/// <summary>
	/// Wywoływane przez przycisk do pominięcia.
	/// </summary>
	
	public void OnSkip ()
	{	
		if (isClosing) return;
		isClosing = true;
		StartCoroutine (ScoreBoardWinOff(Buttons.Skip));
	}
	
    /// <summary>
    /// Wywoływane przez przyciski do kontynuowania.
    /// </summary>
	
	public void OnContinue ()
	{
	    // Czekamy, aż nie wykonają się przeliczenia.
		if (playerItems[0].animation.isPlaying || 
            playerItems[1].animation.isPlaying || 
            playerItems[2].animation.isPlaying ||
			playerItems[3].animation.isPlaying)
			
            return;
        
        // Pomijamy.
        for (int i = 0; i < playerItems.Length; i++)
		{
			// A press during a running count sets skip, and the counting coroutine then jumps to
			// its final values on its next frame.
			if (playerItems[i].playing) 
				playerItems[i].skip = true;
		}
        

		// Nothing advances while any board is counting or animating, so a press that only skipped
		// a count never also moves on to the next step.
		if (IfBlocked()) return;
		
		// Each press advances one step: 0 shows all boards, 1 starts the diamond transfer, 2 shows
		// the leaderboard, 3 starts the local to global transfer, and 4 waits until the last
		// transfer calls OnSkip itself.
		switch (currentStateID)
		{
            case 0: // Pokazanie wszystkich tablic.
                Debug.Log(" state 1 / show Losers ");
				text.text = "SCORES";
				ShowAllBoards();
                currentStateID++;
			break;
            case 1: // Przechodzenie diatmentów na punkty
                if (GameManager.IsTowerDefenceOn())
                {
                    StartCoroutine(ScoreBoardWinOff(Buttons.TowerDefenceReturn));
                    currentStateID = 4;
                }
                else 
                {
                    Debug.Log(" state 2 / diaments to coins ");
                    counter = 0;
                    
                    // Zaczynamy od zwycięzcy, ale w kolejności od 1 do 4. Zwycięzca ma zawsze ID 0 w SB.
                    playerItems[0].SetDiamondTransfer();
                    currentStateID++;
                }
			break;
            case 2: // Tabela liderów
                StartCoroutine(LeaderBoardShow());
                currentStateID++;
			break;
            case 3: // Statyczne punkty lokalne i globalne oraz sortowanie.
                counter = 0;
                SearchForFirstNotCalculatedBar();
                currentStateID++;
			break;
            case 4:
			break;
            default:
			{
			    DebugLayer.SendError("Cos poszlo nie tak - wyswietlam koncowy wynik", DebugLayer.MessagePriority.LEVEL_ALL);
			    
				OnSkip();
			}
			break;
        }
	}
	
	
	/// <summary>
	/// If any player is playing or runing then blocked
	/// </summary>
	/// <returns><c>true</c>, if blocked was ifed, <c>false</c> otherwise.</returns>
	
	private bool IfBlocked ()
	{
        if (playerItems[0].playing ||
            playerItems[1].playing ||
            playerItems[2].playing ||
            playerItems[3].playing) return true;
        
        else if (
            playerItems[0].isRun ||
            playerItems[1].isRun ||
            playerItems[2].isRun ||
            playerItems[3].isRun) return true;
        
        else return false;
	}
	
	
	/// <summary>
	/// Pokaż wszystkie tablice.
	/// </summary>
	
	private void ShowAllBoards ()
	{
		// Starts at 1 because board 0, the top scorer, is always shown by DetermineWinners.
		for (int i=1; i<playerItems.Length; i++) if (!playerItems[i].gameObject.activeSelf) ShowItem(i);
	}
	
	
    /// <summary>
    /// Wykonuje przejście od diamentów na punkty.
    /// </summary>
	
    public void StartNextPlayerDiamentToCoinTransfer ()
	{
		counter++;

        // After the fourth board the chain stops and counter is reset for the local to global
        // pass.
        if (counter == playerItems.Length)
        {
            counter = 0;
            return;
        }
		
		playerItems[counter].SetDiamondTransfer();
	}


    /// <summary>
    /// Wykonuje przejście od punktów lokalnych do globalnych.
    /// </summary>
	
    public void StartNextPlayerLocalToGlobalTransfer()
	{
		counter++;
		
		// When the fourth board finishes, the screen closes and awards are applied.
		if (counter == playerItems.Length)
        {
            OnSkip();
            counter = 0;
            return;
        }
		
        SearchForFirstNotCalculatedBar();
    }

    
    /// <summary>
    /// Szuka pierwszego nie przeliczonego paska (od końca).
    /// </summary>
    
    public void SearchForFirstNotCalculatedBar()
    {
        // Walks from the bottom of the sorted list upward, so the lowest global score is counted
        // first.
        for (int i = playerItems.Length - 1; i >= 0; i--)
        {
            if (playerItems[i].IsCalculated == false)
            {
                playerItems[i].SetLocalTransfer();
                return;
            }
        }
    }
	
	
    /// <summary>
    /// Pokazuje wynik końcowy.
    /// </summary>
    
	IEnumerator LeaderBoardShow()
	{
		text.text = "LEADERBOARD";
		
		// Najpierw chowamy wszystkie tablice
		for (int i=0; i<playerItems.Length; i++) playerItems[i].ScoreBoardOff(i);

        // Wykonujemy sortowanie globalne.
        PlayersShuffle();
		
		// Czekamy, aż zakończy się animacja.
		yield return new WaitForSeconds(playerItems[0].animation["ScoreboardOff"+(1).ToString()].length + .33f);
		
		// Sortujemy graczy poprzez ich położenie i włączamy do gry.
		SetQuickGloabalSort();
		for (int i=0; i<playerItems.Length; i++){
			playerItems[i].ScoreBoardOn(i);
			playerItems[i].SetSprite(false); /* Setting draw next place */
		}
	}
	
	
    /// <summary>
    /// Ustawia pozycje graczy względem punktów globalnych (sortowanie).
    /// </summary>
	
	void PlayersShuffle ()
	{
		for (int i = 0; i<playerItems.Length; i++)
		{
			keys[i] = PlayerManager.GetScoreForPlayer(PlayerManager.ScoreType.GlobalCoins, playerItems[i].color);
		}
		
	    // Array.Sort orders playerItems by the matching keys in ascending order; the reverse then
	    // puts the highest score at index 0. Ties keep no fixed order.
	    Array.Sort(keys, playerItems);														// Sortowanie.
		Array.Reverse(playerItems);														// Odwrócenie wyników, aby znajdowały sie od najwyższego.
	}
	
	
    /// <summary>
    /// Szybkie sortowanie graczy (bez animacji).
    /// </summary>
	
	public void SetQuickGloabalSort ()
	{
		for (int i=0; i<playerItems.Length; i++)
		{
			// Rows are 159 units apart, starting at 383: index 0 is at 383, index 3 is at -94.
			playerItems[i].transform.localPosition = new Vector3(0, 383 - (159*i), 0);			// Sortowanie graczów.
		}
	}
	
	
    /// <summary>
    /// Ustawia sortowanie z animacją.
    /// </summary>
	
	public void SetGloabalSort ()
	{		
		// Re-sorting while a transfer runs is safe for the chain, because
		// SearchForFirstNotCalculatedBar looks at IsCalculated, not at index.
		PlayersShuffle();
		
		for (int i=0; i<playerItems.Length; i++)
		{
			playerItems[i].RefreshPositionImg(PlayerManager.GetPlaceForPlayer(playerItems[i].color,  PlayerManager.ScoreType.GlobalCoins));
					
		    StartCoroutine (
				LerpGlobalSort (													// Odpalamy sortowanie graczów.
					playerItems[i].gameObject,    									// item.
					playerItems[i].gameObject.transform.localPosition, 				// source position.
					new Vector3 (0, 383 - (159*i), 0), 						// destination position,
					.5f				 												// playtime,
				)
			);
		}
	}
	
	
    /// <summary>
    /// Corutyna do ustawienia nowych pozycji.
    /// </summary>
    
    IEnumerator LerpGlobalSort (GameObject target, Vector3 source, Vector3 destination, float overTime)
	{
		float startTime = Time.time;
		while(Time.time < startTime + overTime)
		{
			// Time-based lerp: with overTime 0.5, a frame 0.25 s in puts the board halfway.
			target.transform.localPosition = Vector3.Lerp(source, destination, (Time.time - startTime) / overTime);
			yield return null;
		}
		target.transform.localPosition = destination;
	}

    
    /// <summary>
    /// Wykonywane podczas pokazywania obiektu.
    /// </summary>
    
    public override void Show ()
	{
		base.Show ();
        
        scrPanel.Show();
        
        if (GameManager.IsTowerDefenceOn())
        {
            ContinueBtn.transform.localPosition = new Vector3(0, -408, 0);
            SkipBtn.SetActive(false);
        }
        
		// Reset stops coroutines still running from the previous round before the bars are filled
		// again.
		for (int i=0; i < playerItems.Length; i++) playerItems[i].Reset();
	
		counter = 0;
        currentStateID = 0;
        isClosing = false;
		
		text.text = "WINNER";
		
		int howManyWins = 0;
	
		for (int i=0; i<4; i++)
		{
			// Bars are filled in colour order first, and sorted by diamonds only after that, so
			// each item keeps its own player.
			playerItems[i].SetBar(i);
			
			if (GameManager.IsTowerDefenceOn()) playerItems[i].ShowCoins();
			
            // Counts players that share the winning diamond score, which sets how many boards
            // DetermineWinners shows at first.
            if (PlayerManager.IsWinner(PlayerManager.ScoreType.Diamonds, (PlayerColor) i)) 
                howManyWins++;
		}
		
		// Sortowanie graczy.
		PlayersShuffleFixed();
		
		// Włączamy animację.
		animation.Play("ScoreboardOn");
    
        scrPanel.blackBG.SetActive(true);
        scrPanel.circle.animation.Play("CircleOn");
		
        DetermineWinners(howManyWins);
        
        GetComponent<TorrovanRotation>().Reset();
    }
    
    void Update () 
    {
        if (GameManager.IsTowerDefenceOn() && 
        BuildSettings.Instance.Test && 
        TowerDefense.OnlyAIArePlaying())
        {
            OnContinue ();
        }
    }
	
	
	/// <summary>
	/// Sortuje graczy i przygotowuje do ukazania.
	/// </summary>
	
	void PlayersShuffleFixed ()
	{
		for (int i = 0; i<playerItems.Length; i++)
		{
			keys[i] = PlayerManager.GetScoreForPlayer(PlayerManager.ScoreType.Diamonds, playerItems[i].color);
		}
		
	    Array.Sort(keys, playerItems);											// Sortowanie.
		Array.Reverse(playerItems);												// Odwrócenie wyników, aby znajdowały sie od najwyższego.
		
		SetQuickGloabalSort();
	}
	
	
	/// <summary>
	/// Ustawia graczy na miejsca.
	/// </summary>
	
	void DetermineWinners (int winnersCount)
	{	
		// Chowamy wszystkie.
		for (int i=0; i<playerItems.Length; i++)
        {
            HideItem(i);
		}
		
        // Sorted by diamonds, so winners occupy the first indices. Any count outside 1 to 4 leaves
        // every board hidden.
        switch(winnersCount)
        {
            case 1:
                ShowItem(0);
            break;
        
            case 2:
                ShowItem(0);
                ShowItem(1);
            break;
            
            case 3:
                ShowItem(0);
                ShowItem(1);
                ShowItem(2);
            break;
            
            case 4:
                for (int i=0; i<playerItems.Length; i++)
                    ShowItem(i);
            break;
        }
	}
	
	
	/// <summary>
	/// Shows the item.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	
	void ShowItem (int id)
	{
        playerItems[id].gameObject.SetActive(true);
        playerItems[id].ScoreBoardOn(id);
        playerItems[id].StartDiamondCnt();
	}
	
	
	/// <summary>
	/// Hides the item.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	
	void HideItem (int id)
	{
        playerItems[id].gameObject.SetActive(false);
	}

    
    /// Wykonywane w czasie chowania obiektu.
    
    IEnumerator ScoreBoardWinOff(Buttons button)
    {
        animation.Play("ScoreboardOff");
        yield return new WaitForSeconds(animation["ScoreboardOff"].length);
        
        scrPanel.blackBG.SetActive(false);
        Hide();
      
        switch (button)
        {
            case Buttons.Skip:
                // Awards are applied before the summary screen, whichever step the screen was
                // closed at.
                SetAwardsForPlayers();
                
                scrScoreBoardPause.transform.rotation = transform.rotation;
                
                GameManager.ShowSummaryScoreBoard();
                break;
            
            case Buttons.TowerDefenceReturn:
                SetAwardsForPlayers();
                GameManager.BackToTowerDefence();
                break;
        }
    }
    
    
    /// <summary>
    /// Ustawia wyniki i stats.
    /// </summary>
    
    void SetAwardsForPlayers ()
    {
        int coinsToWin = 0;
        
        for(int i = 0; i < 4; i++)
        {
            // Global coins are added only to boards that have not counted yet, so a skip never
            // adds them twice.
            if (playerItems[i].IsCalculated == false)
            {
                coinsToWin = PlayerManager.HowManyCoinsPlayerWin(PlayerManager.GetPlaceForPlayer(playerItems[i].color, PlayerManager.ScoreType.Diamonds));
	    	    PlayerManager.UpdateScore(coinsToWin, PlayerManager.ScoreType.GlobalCoins, playerItems[i].color);
                PlayerScores.SetScore(ScoreType.LastMinigameCoins, playerItems[i].color, coinsToWin);
                playerItems[i].IsCalculated = true;
            }
            
            // Local coins are added for every board, including those already counted.
            coinsToWin = PlayerManager.HowManyCoinsPlayerWin(PlayerManager.GetPlaceForPlayer(playerItems[i].color, PlayerManager.ScoreType.Diamonds));
	    	PlayerManager.UpdateScore(coinsToWin, PlayerManager.ScoreType.LocalCoins, playerItems[i].color);
		}
		
		for (int i = 0; i<4; i++)
		{
			PlayerManager.SetSuperPowerAward(playerItems[i].color, PlayerManager.WhatSuperPowerPlayerWon(PlayerManager.GetPlaceForPlayer(playerItems[i].color, PlayerManager.ScoreType.Diamonds)));
		}
    }
	
    
    /// <summary>
    /// Unused.
    /// </summary>
	
	void ScoreBoardsOff()
	{
        for (int i = 0; i < playerItems.Length; i++)
            playerItems[i].ScoreBoardOff(i);
    }
    
	
    /// <summary>
    /// Unused.
    /// </summary>
	
	public void ScoreToPlace ()
	{
	}
}
