/*
 * Holds one player's identity and scores: colour, human or CPU flag, chosen avatar, four score
 * counters, and a place from 1 to 4 for each ranking. PlayerManager writes the places through
 * SetPlayerPlace after it sorts the players. Name, human flag and avatar type persist in
 * PlayerPrefs under keys built from the colour. Claiming or releasing an avatar also sets that
 * avatar's shared Taken flag.
 */
using UnityEngine;

[System.Serializable]
public class Player
{
    public bool IsHumanPlayer = false;
    public PlayerColor Color;
	/// <summary>
	/// Kept private so they change only through SetPlayerPlace, which holds them within 1 to 4.
	/// </summary>
	private int LocalPlace = 0;
	private int GlobalPlace = 0;
	private int TDPlace = 0;
    public bool PlayerAvatarRandom = false;
    public Avatar PlayerAvatar;

    public int GlobalCoins;
    public int LocalCoins;
    public int Diamonds;
    public int PlayerPower;
    public TdSuperpower SuperPowerAward = TdSuperpower.None;

    /// <summary>
    /// Leaves all three places at 0, below the range kept by the other constructor and by
    /// SetPlayerPlace.
    /// </summary>
    public Player()
    {
    }

    public Player(PlayerColor color)
    {
        this.Color = color;

        this.GlobalCoins = 0;
        this.LocalCoins = 0;
        this.Diamonds = 0;
        this.PlayerPower = 0;
		this.LocalPlace = 1;
		this.GlobalPlace = 1;
		this.TDPlace = 1;
		this.SuperPowerAward = TdSuperpower.None;
    }

    public void ClearScore()
    {
        this.GlobalCoins = 0;
        this.LocalCoins = 0;
        this.Diamonds = 0;
        this.PlayerPower = 0;
		this.LocalPlace = 1;
		this.GlobalPlace = 1;
		this.TDPlace = 1;       
		this.SuperPowerAward = TdSuperpower.None;
    }

	public void SetPlayerPlace(PlayerManager.ScoreType type, int val)
	{
		// Clamps the value, e.g. 6 becomes 4 and 0 becomes 1.
		if (val > 4)
			val = 4;
		else if (val < 1)
			val = 1;
		
		// GlobalCoins and Power have their own places; LocalCoins and Diamonds both read and write
		// LocalPlace.
		if (type == PlayerManager.ScoreType.Power)
			TDPlace = val;
		else if (type == PlayerManager.ScoreType.GlobalCoins)
			GlobalPlace = val;
		else
			LocalPlace = val;
	}
	
	public int GetPlayerPlace(PlayerManager.ScoreType type)
	{
		if (type == PlayerManager.ScoreType.Power)
			return TDPlace;
		else if (type == PlayerManager.ScoreType.GlobalCoins)
			return GlobalPlace;
		else
			return LocalPlace;
	}
	
	public int GetScore(PlayerManager.ScoreType type)
	{
		int val = 0;
		if (type == PlayerManager.ScoreType.GlobalCoins)
			val = GlobalCoins;
		else if (type == PlayerManager.ScoreType.LocalCoins)
			val = LocalCoins;
		else if (type == PlayerManager.ScoreType.Diamonds)
			val = Diamonds;
		else if (type == PlayerManager.ScoreType.Power)
			val = PlayerPower;
		
		return val;
	}
	
	public TdSuperpower GetSuperPowerAward()
	{
		return SuperPowerAward;
	}

    public void SetName(string name)
    {
        string playerPrefsKey = GetPlayerPrefsKey();
        PlayerPrefs.SetString(playerPrefsKey, name);
    }

    public string GetName()
    {
        string playerPrefsKey = GetPlayerPrefsKey();

        string name = PlayerPrefs.GetString(playerPrefsKey, string.Empty);

        // An empty stored name falls back to the default, so saving an empty name restores it.
        if (name == string.Empty)
        {
            return GetDefaultName();
        }
        else
        {
            return name;
        }
    }

    private string GetDefaultName()
    {
        string name = "Empty";
        if (IsHumanPlayer == true)
        {
            // The colour's index is 0-based, so colour 0 is shown as Player 1 or CPU 1.
            name = "Player " + ((int)Color + 1);
        }
        else
        {
			name = "CPU " + ((int)Color + 1);
        }

        return name;
    }

    private string GetPlayerPrefsKey()
    {
        string key = "PLAYER_NAME_" + Color.ToString();
        return key;
    }

    public void SavePlayer()
    {
        PlayerPrefs.SetInt(Color + "IsHumanPlayer", IsHumanPlayer ? 1 : 0);
        
        if(HasAvatar())
        {
            PlayerPrefs.SetInt(Color + "Avatar", (int)PlayerAvatar.Type);
        }
        else
        {
            // The key is removed when no avatar is held, so LoadPlayer does not restore a stale
            // one.
            PlayerPrefs.DeleteKey(Color + "Avatar");
        }
    }

    public void LoadPlayer()
    {
        // Absent keys leave the current values unchanged.
        if (PlayerPrefs.HasKey(Color + "IsHumanPlayer"))
            IsHumanPlayer = System.Convert.ToBoolean(PlayerPrefs.GetInt(Color + "IsHumanPlayer"));

        if(PlayerPrefs.HasKey(Color + "Avatar"))
        {
            // GetAvatarById returns null for an unknown id, and such an id is then ignored.
            Avatar avatar = AvatarManager.GetAvatarById(PlayerPrefs.GetInt(Color + "Avatar"));

            if (avatar != null)
            {
                this.PlayerAvatar = avatar;
                // Marks the avatar taken so GetFirstFreeAvatar will not hand it to another player.
                avatar.Taken = true;
                this.PlayerAvatarRandom = false;
            }
        }
    }

    /// <summary>
    /// Unlike DeleteAvatar, this also resets the human and random flags.
    /// </summary>
    public void DeletePlayerInfo()
    {
        if(PlayerAvatar != null)
            PlayerAvatar.Taken = false;

        PlayerAvatar = null;
        IsHumanPlayer = false;
        PlayerAvatarRandom = false;
    }
	    
    public void DeleteAvatar()
    {
        if(PlayerAvatar != null)
            PlayerAvatar.Taken = false;

        PlayerAvatar = null;
    }

    public bool HasAvatar()
    {
        if(this.PlayerAvatar == null)
            return false;

        if(PlayerAvatar.Type == AvatarType.None)
            return false;

        return true;
    }
		
    public void SetAvatar(Avatar avatar)
    {
        // A null or already taken avatar is ignored and the current one is kept.
        if (avatar != null && avatar.Taken == false)
        {
            this.PlayerAvatar = avatar;
            PlayerAvatar.Taken = true;
        }
    }

    public AvatarType GetAvatarType()
    {
        if (PlayerAvatar != null)
            return PlayerAvatar.Type;
        else
        {
            Debug.LogWarning("No avatar for " + Color + ", create default ");
            return AvatarType.None;
        }
    }
}
