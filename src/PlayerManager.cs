/*
 * Owns the four players, each created with a colour equal to its index, and keeps their ranks
 * current. UpdateScore changes a counter and, for global coins, diamonds and power, re-sorts the
 * players by that score and writes dense 1-based places back into them. The static WinCoins and
 * WinSuperPowers tables map a place to its reward. Saving, loading and avatar assignment are
 * passed on to each Player and to AvatarManager.
 */
using UnityEngine;

public class PlayerManager : Singleton<PlayerManager>
{
    public const int PlayerCount = 4;

    public Player[] playerList = new Player[PlayerCount];
    protected PlayerManager()
    {
        // Because colour i sits at index i, several methods index playerList by (int)color
        // directly.
        for (int i = 0; i < PlayerCount; i++)
        {
            this.playerList[i] = new Player((PlayerColor)i);
        }
    }

    public static bool LocalSceneMode = true;

    //0 - first place, 3 - last place
    private static int[] _winCoins = new int[] { 5, 3, 2, 1 };
    /// <summary>
    /// Every entry is None unless the table is replaced through WinSuperPowers.
    /// </summary>
    private static TdSuperpower[] _winSuperPowers = new TdSuperpower[] { TdSuperpower.None, TdSuperpower.None, TdSuperpower.None, TdSuperpower.None };

    public enum ScoreType
    {
        GlobalCoins,
        LocalCoins,
        Diamonds,
        Power,
    };

    public static int[] WinCoins
    {
        get
        {
            return _winCoins;
        }

        // Replaces the whole table; lookups index it with place - 1, so it needs an entry for each
        // place up to 4.
        set
        {
            _winCoins = value;
        }
    }

    public static TdSuperpower[] WinSuperPowers
    {
        get
        {
            return _winSuperPowers;
        }

        set
        {
            _winSuperPowers = value;
        }
    }

    public static Player[] GetPlayers()
    {
        return Instance.playerList;
    }

    public static bool IsHumanPlayer(PlayerColor player)
    {
        return GetPlayerByColor(player).IsHumanPlayer;
    }

    private static void UpdateGlobalPlacesForPlayers()
    {
        SetPlacesForPlayers(ScoreType.GlobalCoins);
    }

    private static void UpdateLocalPlacesForPlayers()
    {
        // Diamond places are stored in LocalPlace, since SetPlayerPlace sends every type other
        // than GlobalCoins and Power there.
        SetPlacesForPlayers(ScoreType.Diamonds);
    }

	private static void UpdateTDPlacesForPlayers()
	{
		SetPlacesForPlayers(ScoreType.Power);
	}

    private static Player[] GetSortedPlayers(ScoreType type)
    {
        int[] scores = new int[PlayerManager.PlayerCount];
        for (int index = 0; index < PlayerManager.PlayerCount; index++)
        {
            switch (type)
            {
                case ScoreType.GlobalCoins:
                    scores[index] = Instance.playerList[index].GlobalCoins;
                    break;
                case ScoreType.LocalCoins:
                    scores[index] = Instance.playerList[index].LocalCoins;
                    break;
                case ScoreType.Diamonds:
                    scores[index] = Instance.playerList[index].Diamonds;
                    break;
                case ScoreType.Power:
                    scores[index] = Instance.playerList[index].PlayerPower;
                    break;
            }
        }

        // Sorting a clone leaves playerList in colour order for the index lookups.
        Player[] temp = (Player[])Instance.playerList.Clone();
        SortArray(temp, scores);

        return temp;
    }

    /// <summary>
    /// Sorts the array and returns sorted array
    /// </summary>
    private static Player[] SortArray(Player[] array, int[] keys)
    {
        // Sorts the keys ascending and moves the players in step, then reverses only the players
        // so the highest score comes first; the order of tied players is not fixed.
        System.Array.Sort(keys, array);
        System.Array.Reverse(array);

        return array;
    }

    private static void SetPlacesForPlayers(ScoreType type)
    {
        Player[] players = GetSortedPlayers(type);

        // Dense ranking: scores 10, 7, 7, 3 give places 1, 2, 2, 3, because nextPlace only grows
        // when the score changes.
        int nextPlace = 0;
        for (int i = 0; i < PlayerManager.PlayerCount; i++)
        {
            if (i > 0 && players[i - 1].GetScore(type) == players[i].GetScore(type))
            {
                players[i].SetPlayerPlace(type, players[i - 1].GetPlayerPlace(type));
            }
            else
            {
                nextPlace++;
                players[i].SetPlayerPlace(type, nextPlace);
            }
        }
    }

	public static int GetPlaceForPlayer(PlayerColor player, ScoreType type)
	{
        return Instance.playerList[(int)player].GetPlayerPlace(type);
	}

    public static int HowManyCoinsPlayerWin(int place)
    {
        // Place is 1-based; with the default table, place 1 wins 5 coins and place 4 wins 1.
        return WinCoins[place - 1];
    }

	public static TdSuperpower WhatSuperPowerPlayerWon(int place)
	{
		return WinSuperPowers[place - 1];
	}

    public static void SetSuperPowerAward(PlayerColor player, TdSuperpower power)
    {
        PlayerManager.GetPlayerByColor(player).SuperPowerAward = power;
    }

	public static TdSuperpower GetSuperPowerForPlace(int place)
	{
		return WinSuperPowers[place-1];
	}

	public static void UpdateScore(int score, ScoreType type, PlayerColor player)
	{
		switch(type)
		{
			case ScoreType.GlobalCoins:
				// Global coins accumulate; the other types overwrite the counter. LocalCoins
				// changes do not re-rank anyone.
				Instance.playerList[(int)player].GlobalCoins += score;
				UpdateGlobalPlacesForPlayers();
				break;
			
			case ScoreType.LocalCoins:
				Instance.playerList[(int)player].LocalCoins = score;
				break;
			
			case ScoreType.Diamonds:
				Instance.playerList[(int)player].Diamonds = score;
				UpdateLocalPlacesForPlayers();
				break;
			
			case ScoreType.Power:
				Instance.playerList[(int)player].PlayerPower = score;
				UpdateTDPlacesForPlayers();
				break;
		}
	}

	public static int GetScoreForPlayer(ScoreType type, PlayerColor player)
	{
		return Instance.playerList[(int)player].GetScore(type);
	}

	public static TdSuperpower GetSuperPowerAwardForPlayer(PlayerColor player)
	{
		return Instance.playerList[(int)player].GetSuperPowerAward();
	}

    public static Player GetPlayerByColor(PlayerColor color)
    {
        foreach (Player player in Instance.playerList)
        {
            if (player.Color == color)
                return player;
        }

        return null;
    }

    public static bool IsWinner(ScoreType type,PlayerColor player)
    {
        return (Instance.playerList[(int)player].GetPlayerPlace(type) == 1);
    }

	public static bool AreAllPlayersOnFirstPlace()
	{
		// Checks diamond places only. After ZeroScoresForAllPlayers every place is 1, so this
		// returns true until scores are ranked again.
		for (int i = 0; i < PlayerManager.PlayerCount; ++i)
		{
			if (Instance.playerList[i].GetPlayerPlace(PlayerManager.ScoreType.Diamonds) != 1)
				return false;
		}

		return true;
	}

	public static void ZeroScoresForAllPlayers()
	{
		foreach(Player player in Instance.playerList)
		{
			player.ClearScore();
		}
	}

    public static void LoadPlayers()
    {
        foreach(Player player in Instance.playerList)
        {
            player.LoadPlayer();
        }
    }

    public static void SavePlayers()
    {
        foreach(Player player in Instance.playerList)
        {
            player.SavePlayer();
        }
    }

    public static void CheckAvatars()
    {
        foreach(Player player in Instance.playerList)
        {
            if(player.HasAvatar() == false)
            {
                // If no free avatar is left, the player keeps none because SetAvatar ignores null,
                // but is still flagged random and saved.
                Avatar freeAvatar = AvatarManager.GetFirstFreeAvatar();
                player.SetAvatar(freeAvatar);
                player.PlayerAvatarRandom = true;
                player.SavePlayer();
            }
        }
    }

    public static Texture2D GetAvatarTextureForPlayer(PlayerColor player, TextureType type)
    {
        Texture2D textureToReturn = null;
        switch(type)
        {
            case TextureType.Small:
                // Builds a path such as postacie/gui_<AvatarType>_Small.
                if(PlayerManager.GetPlayerByColor(player).PlayerAvatar != null)
                    textureToReturn = Resources.Load(AvatarManager.PathToAvatars + "gui_" + PlayerManager.GetPlayerByColor(player).PlayerAvatar.Type + "_" + type) as Texture2D;
                break;
            // Medium loads nothing, so it always returns null and logs a warning.
            case TextureType.Medium:
                break;
            case TextureType.Big:
                if(PlayerManager.GetPlayerByColor(player).PlayerAvatar != null)
                    textureToReturn = Resources.Load(AvatarManager.PathToAvatars + "gui_" + PlayerManager.GetPlayerByColor(player).PlayerAvatar.Type + "_" + type) as Texture2D;
                break;
        }

        if(textureToReturn == null)
        {
            if (PlayerManager.GetPlayerByColor(player).PlayerAvatar == null)
                Debug.LogWarning("Avatar empty");
            else
                Debug.LogWarning("No texture for selected avatar " + type + ", player: " + player);
        }

        return textureToReturn;
    }
}
