/*
 * Drives one player's bar on the end-of-minigame scoreboard. It fills the bar from PlayerManager,
 * counts the diamonds up, and runs two animated transfers: diamonds into local coins, then local
 * coins into global coins. The board (scrScoreBoardWin) starts each transfer on one bar, and each
 * transfer coroutine calls back into the board when it ends, so the board steps through the four
 * bars in turn. The playing, isRun and skip flags are shared with the board: it will not advance
 * while playing or isRun is set, and it sets skip to cut a running transfer short.
 */
using System.Collections;
using UnityEngine;

public class ScrScoreBoardWinItem : LorraTix
{	
	#region Hide/Unhide description
    /// <summary>
    /// Effect objects shown only while a transfer runs: dodator1 during diamonds to local coins,
    /// dodator2 during local to global coins. SetBar hides both.
    /// </summary>
    public GameObject dodator1;
    public GameObject dodator2;
	#endregion
/*-----------------------------------------------------------------------------*/  
	#region Player description
	public PlayerColor color;
	/// <summary>
	/// imgGO holds one object per player color and RefreshBarColor activates the one at the color's
	/// value; miejsceGO holds one object per place and is indexed by place minus one.
	/// </summary>
	public GameObject avatar;
	public GameObject[] imgGO;
	public GameObject[] miejsceGO;
	public UILabel playerName;
	
    /// <summary>
    /// Set by SetLocalTransfer once global coins are credited. The board picks the next
    /// local-to-global transfer from the last bar where this is still false, and its
    /// SetAwardsForPlayers credits global coins only to bars still false.
    /// </summary>
    public bool IsCalculated { get; set; }
    /// <summary>
    /// Global coin total this bar stands for: taken from the player in SetBar, set to the
    /// transfer's end value by LocalToGlobal, and zeroed by Reset.
    /// </summary>
    public int VirtualScore { get; set; }
    public int VirtualPlace { get; set; }
    /// <summary>
    /// Fetched in SetBar; the transfer coroutines and StartDiamondCnt read its Diamonds and coin
    /// totals.
    /// </summary>
    public Player player { get; set; }
	#endregion
/*-----------------------------------------------------------------------------*/  
	#region Texts description
	public UILabel points;
	/// <summary>
	/// points shows diamonds, points2 the coins they turn into, gamePoints local coins and glob
	/// global coins. LocalToGlobal parses glob as an integer, so it must hold only digits.
	/// </summary>
	public UILabel points2;
	public UILabel gamePoints;
	public UILabel glob;
	#endregion
/*-----------------------------------------------------------------------------*/  
	#region Coins transfer
	public UILabel TowerDefenceCoinLabel;
	/// <summary>
	/// Used only by ShowCoins, which replaces the p1 to p3 display with a single coin or superpower
	/// label.
	/// </summary>
	public UISprite TowerDefenceCoinSprite;
	/// <summary>
	/// SetSprite toggles p1 to p3, and Reset restores their positions and scales.
	/// </summary>
	public GameObject p1;
	public GameObject p2;
	public GameObject p3;
	public GameObject s1;
	public GameObject l1;
	#endregion
/*-----------------------------------------------------------------------------*/  
	#region Counters description
	public bool isRun { get; set; }
	/// <summary>
	/// skip is set by the board's OnContinue and checked each frame by the transfer loops. playing
	/// is set for the length of a transfer.
	/// </summary>
	public bool skip { get; set; }
	public bool playing { get; set; }
	/// <summary>
	/// Length in seconds of each animated transfer.
	/// </summary>
	private const float transferTime = 2f;
	#endregion
/*-----------------------------------------------------------------------------*/  
	#region Awake
	/// <summary>
	/// Awake this instance.
	/// </summary>
	
	public override void Awake ()
	{
		// Both effect clips play at 1.25 times normal speed.
		base.Awake();
        dodator1.animation["dodator"].speed = 1.25f;
        dodator2.animation["dodator"].speed = 1.25f;
	}
	#endregion
/*-----------------------------------------------------------------------------*/  
	#region Setting bar data
	/// <summary>
	/// Sets the bar.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	
	public void SetBar (int id)
	{
	    // The id is cast to PlayerColor, so bar 0 to 3 gets the player of that color value, and
	    // color is then copied from that player. Coin labels show current totals, the diamond and
	    // coin counters start at "0", and the place image uses the local-coin place.
	    IsCalculated = false;
        player = PlayerManager.GetPlayerByColor((PlayerColor) id);
        
        glob.text = player.GlobalCoins.ToString();
        gamePoints.text = player.LocalCoins.ToString();
        playerName.text = player.GetName();
		points.text = "0";
	    points2.text = "0";
        
		VirtualScore = player.GlobalCoins;
		
				color = player.Color;
				avatar.renderer.material.mainTexture = PlayerManager.GetAvatarTextureForPlayer(color, TextureType.Small);
                RefreshPositionImg(PlayerManager.GetPlaceForPlayer(color, PlayerManager.ScoreType.LocalCoins));
                RefreshBarColor();
		
        dodator1.SetActive(false);
        dodator2.SetActive(false);
    }
	#endregion
/*-----------------------------------------------------------------------------*/  
	#region Reposition of Label images
	/// <summary>
	/// Refreshs the label.
	/// </summary>
	/// <param name='position'>
	/// Position.
	/// </param>

	public void RefreshPositionImg (int position)
	{
		// position is one-based: place 1 activates miejsceGO[0]. A position of 0 or above
		// miejsceGO.Length indexes out of range.
		for (int i=0; i<miejsceGO.Length; i++) miejsceGO[i].SetActive(false); 
        
        miejsceGO[position - 1].SetActive(true);
	}
	#endregion
/*-----------------------------------------------------------------------------*/  
    #region Refresh bar color 
	public void RefreshBarColor ()
	{
		// Only the image matching the player's color value stays active.
		for (int i=0; i<imgGO.Length; i++) imgGO[i].SetActive(false);
		
		imgGO[(int) color].SetActive(true);
	}
	#endregion
/*-----------------------------------------------------------------------------*/  
	#region Start diamond counter
	/// <summary>
	/// Starts the diamond count.
	/// </summary>
	
	public void StartDiamondCnt ()
	{		
		// Counts points up from 0 to the player's diamonds; isRun stays set until the count ends.
		StartCoroutine (DiamondCnt (0, player.Diamonds, transferTime));
	}
	#endregion
/*-----------------------------------------------------------------------------*/  
	#region Reset coins
	/// <summary>
	/// Reset coins transfer to coins counter
	/// </summary>
	
	public void Reset ()
	{
		// Stopping coroutines first cancels any unfinished transfer or count, so none can later
		// overwrite labels or call back into the board. Clearing the flags keeps the board from
		// staying blocked.
		StopAllCoroutines();
		
		IsCalculated = false;
		
		skip = false;
		playing = false;
		isRun = false;
		
		VirtualScore = 0;
		
        // Puts the counter graphics back where the transfer animations may have moved or scaled
        // them.
        s1.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        l1.transform.localScale = new Vector3(0.12f, 0.12f, 0.12f);

        p1.transform.localPosition = new Vector3(0.5488055f, 0, 0);
        p1.transform.localScale = Vector3.one;
        
        p2.transform.localPosition = new Vector3(3.339178f, 0, 0);
        p2.transform.localScale = Vector3.one;
        
        p3.transform.localPosition = new Vector3(0.02106007f, 0, 0);
        p3.transform.localScale = Vector3.one;
        
        // Shows p1 and p2 again and hides p3.
        SetSprite(true);
	}

    
    /// <summary>
    /// For zero transfer from local diamonds to global coins.
    /// </summary>
    
    public void ShowCoins ()
    {
	    // Tower defence path with no animated transfer. It credits local coins for the diamond
	    // place, records the superpower award for that place, and shows the coin total in the
	    // tower defence label.
	    PlayerManager.UpdateScore(PlayerManager.HowManyCoinsPlayerWin(PlayerManager.GetPlaceForPlayer(color, PlayerManager.ScoreType.Diamonds)), PlayerManager.ScoreType.LocalCoins, color);											// edito lokalne - diament
		
            PlayerManager.SetSuperPowerAward(color, PlayerManager.WhatSuperPowerPlayerWon(PlayerManager.GetPlaceForPlayer(color, PlayerManager.ScoreType.Diamonds)));

            p1.SetActive(false);
            p2.SetActive(false);
            p3.SetActive(false);
            
            TowerDefenceCoinLabel.enabled = true;
            TowerDefenceCoinSprite.enabled = true;

            TowerDefenceCoinLabel.text = player.LocalCoins.ToString();
            
            // When a superpower was won, the coin icon is hidden and the label, right-aligned,
            // shows the award's name in place of the coin count.
            if (PlayerManager.GetSuperPowerAwardForPlayer(this.color) != TdSuperpower.None)
            {
                TowerDefenceCoinSprite.enabled = false;
                TowerDefenceCoinLabel.pivot = UIWidget.Pivot.Right;

                TowerDefenceCoinLabel.transform.localPosition = new Vector3(0.8f, 0, 0); 
                TowerDefenceCoinLabel.text = PlayerManager.GetSuperPowerAwardForPlayer(this.color).ToString();
            }
	}
	#endregion
/*-----------------------------------------------------------------------------*/  
	#region Pokaż/Chowaj tablicę
	/// <summary>
	/// Scoreboards the on.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	
	public void ScoreBoardOn (int id)
	{
		// Clip names carry a one-based suffix: id 0 plays "ScoreboardOn1" and id 3 plays
		// "ScoreboardOn4".
		animation.Play("ScoreboardOn"+(id+1).ToString());
	}
	
	 
	/// <summary>
	/// Scoreboards the off.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	
	public void ScoreBoardOff (int id)
	{
		animation.Play("ScoreboardOff"+(id+1).ToString());
	}
	#endregion
/*-----------------------------------------------------------------------------*/  
	#region Set sprite description
	/// <summary>
	/// Sets the sprite.
	/// </summary>
	/// <param name='check'>
	/// If <c>true</c> check.
	/// </param>
	
	public void SetSprite (bool check)
	{
		// true shows p1 and p2 and hides p3; false does the reverse. The board passes false after
		// the leaderboard re-sort.
		if (check)
		{
            p1.SetActive (true);
            p2.SetActive (true);
            p3.SetActive (false);
		}
		
		else 
		{
            p1.SetActive (false);
            p2.SetActive (false);
            p3.SetActive (true);
		}
	}
	#endregion
/*-----------------------------------------------------------------------------*/  
	#region Przejście diamentów na coins oraz coins na glob
	/// <summary>
	/// Sets the diamond transfer.
	/// </summary>
	
	public void SetDiamondTransfer ()
	{	
        // Credits local coins for the player's diamond place first, so the coroutine's
        // destination, player.LocalCoins, already includes them.
        AudioManager.PlayTorrovanSound(AudioManager.TorrovanSound.Scores);

		// Edit local data.
		PlayerManager.UpdateScore(PlayerManager.HowManyCoinsPlayerWin(PlayerManager.GetPlaceForPlayer(color, PlayerManager.ScoreType.Diamonds)), PlayerManager.ScoreType.LocalCoins, color);											// edito lokalne - diament
        // The local coin label jumps to the new total at once, while points2 animates up to the
        // same number.
        gamePoints.text = player.LocalCoins.ToString();
        
        StartCoroutine (
			StartDiamondTransfer (
				player.Diamonds, 
				player.LocalCoins,
				transferTime 
			)
		);
		
		animation.Play("ScoreboardGo");
	}
	
    /// <summary>
    /// Sets the local transfer.
    /// </summary>
    
	public void SetLocalTransfer ()
	{			
        AudioManager.PlayTorrovanSound(AudioManager.TorrovanSound.Scores);
        
	    // The global reward depends on the place by local coins. Its destination,
	    // player.GlobalCoins, is read after UpdateScore.
	    int globalToAdd = PlayerManager.HowManyCoinsPlayerWin (PlayerManager.GetPlaceForPlayer(color, PlayerManager.ScoreType.LocalCoins));
		PlayerManager.UpdateScore(globalToAdd, PlayerManager.ScoreType.GlobalCoins, color);												// edito glob - punkty

        StartCoroutine(
    		LocalToGlobal(
    			player.LocalCoins,
                player.GlobalCoins,
                transferTime
    		)
    	);

        // Marked calculated as soon as the transfer starts, not when it ends, so the board's next
        // search skips this bar.
        IsCalculated = true;
	}
	#endregion
/*-----------------------------------------------------------------------------*/  
	#region Corutynki dla przejścia
	/// <summary>
	/// Starts the diamond transfer.
	/// </summary>
	/// <returns>
	/// 
	/// </returns>
	/// <param name='source'>
	/// Source.
	/// </param>
	/// <param name='destination'>
	/// Destination.
	/// </param>
	/// <param name='overTime'>
	/// Over time.
	/// </param>
	
	IEnumerator StartDiamondTransfer (
		int source, 
		int destination, 
		float overTime)
	{
		// Sets playing for the whole transfer, so the board's IfBlocked holds the next step until
		// it ends.
		skip = false;
        playing = true;

        dodator1.SetActive(true);
        if (!dodator1.animation.isPlaying)
            dodator1.animation.Play("dodator");
        
        points.text = source.ToString();
        
		float startTime = Time.time;
        
        // Only human players see the counting; bots wait a fixed 0.66 seconds and then jump to the
        // final values.
        if (player.IsHumanPlayer)
        {
		    while (Time.time < startTime + overTime) 
		    {
			    // A skip breaks the loop early; the lines after it still set the final values.
			    if (skip) 
			    {
                    skip = false;
                    DebugLayer.SendLog("[ScoreBoardWinItem] User skiped transfer", DebugLayer.MessagePriority.LEVEL_1);
                    break;
                }
			    // Diamonds count down while coins count up. For example, with source 8,
			    // destination 30 and 2 seconds, at 1 second points shows 4 and points2 shows 15.
			    points.text = ((int)Mathf.Lerp(source, 0, (Time.time - startTime) / overTime)).ToString();
			    points2.text = ((int)Mathf.Lerp(0, destination, (Time.time - startTime) / overTime)).ToString();
			    yield return null;
		    }
        }
        else
        {
            yield return new WaitForSeconds(.66f);
        }
        
		points.text = "0";
        points2.text = destination.ToString();
        playing = false;

        dodator1.SetActive(false);
		
		animation.Play("ScoreboardGo2");
        // Hands control back to the board, which moves to the next bar until all four are done.
        scrScoreBoardWin.StartNextPlayerDiamentToCoinTransfer();
    }
	
	
	/// <summary>
	/// Locals to global.
	/// </summary>
	/// <returns>
	/// The to global.
	/// </returns>
	/// <param name='source'>
	/// Source.
	/// </param>
	/// <param name='destination'>
	/// Destination.
	/// </param>
	/// <param name='overTime'>
	/// Over time.
	/// </param>
	
	IEnumerator LocalToGlobal(
		int source, 
		int destination, 
		float overTime)
	{	
		playing = true;
		skip = false;

        // Fetched again by color rather than taken from the player property.
        Player player = PlayerManager.GetPlayerByColor(color);
		
		float startTime = Time.time;
		// The animation starts from the displayed global total, not from the source argument.
		int p = int.Parse(glob.text);
		
        dodator2.SetActive(true);
        if (!dodator2.animation.isPlaying)
            dodator2.animation.Play("dodator");
        
        if (player.IsHumanPlayer)
        {
		    // The loop ends once the displayed total reaches destination. For example, with p =
		    // 100, destination 140 and 2 seconds, glob shows 120 at 1 second and gamePoints half
		    // the source. If the label already shows destination or more, the loop is skipped.
		    while (int.Parse(glob.text) < destination) 
		    {
			    if (skip) 
			    {
                    skip = false;
				    Debug.Log("SKIP FEEDBACK");
				    break;
			    }
			    gamePoints.text = ((int)Mathf.Lerp(source, 0, (Time.time - startTime) / overTime)).ToString();
			    glob.text = ((int)Mathf.Lerp(p, destination, (Time.time - startTime) / overTime)).ToString();
			    
			    yield return null;
		    }
		}
		// Humans and bots both wait 0.66 seconds before the final values are set.
		yield return new WaitForSeconds(.66f);
		dodator2.SetActive (false);
		
		animation.Play("ScoreboardGo3");

		gamePoints.text = "0";
		glob.text = destination.ToString();
		VirtualScore = destination;
		
		// Re-sorts every bar by global coins, animating to the new positions, while this bar still
		// counts as playing.
		scrScoreBoardWin.SetGloabalSort();
		
        // Holds playing for 1.5 seconds, long enough for the 0.5-second sort animation, before
        // asking the board for the next bar.
        yield return new WaitForSeconds(1.5f);
        playing = false;
     
        scrScoreBoardWin.StartNextPlayerLocalToGlobalTransfer();
    }
	
	
	/// <summary>
	/// Corutyna do zliczania diamantów.
	/// </summary>
    
	IEnumerator DiamondCnt (
		int source, 
		int destination, 
		float overTime)
	{
		// The lerp factor is raw elapsed seconds, and Mathf.Lerp clamps it at 1, so the count
		// reaches destination after one second. For example, with destination 12, the label shows
		// 6 at 0.5 seconds. With destination 0 or less, the loop is skipped and the label is set
		// directly.
		isRun = true;
		
		float startTime = Time.time;
		while(int.Parse(points.text) < destination) 
		{
			points.text = ((int)Mathf.Lerp(source, destination, Time.time - startTime)).ToString();
			yield return null;
		}
		points.text = destination.ToString();
	
		isRun = false;
	}
    #endregion
}
