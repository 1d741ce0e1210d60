/*
 * Keeps, per player colour, the resources, unit counts and unit levels each player had when a duel
 * phase began. Records sit in a four-slot array indexed by the PlayerColor value. InitDuelInfo
 * replaces a slot with a fresh record, and ClearDuelInfo empties it. GetDefender finds the one
 * player whose Attacker flag is false.
 */
using UnityEngine;


public class P3DuelPlayerStateInfo
{
	//Для каждого игрока все цифры, которые были в начале фазы. Потом на основе протоколов они корректируются
	public PlayerColor Player;
	public bool Attacker=true;
	public int Coins;
	public int Fuel;
	public int Fighters;
	public int Bombers;
	public int Artilery;
	public int FightersLevel = 1;
	public int BombersLevel = 1;
	public int ArtileryLevel= 1;
	public P3DuelPlayerStateInfo()
	{
	}
	public void InitDuelInfo(PlayerColor ForPlayer, bool attacker, int coins, int fuel, int fighters, int bombers, int artilery, int flevel, int blevel, int alevel)
	{
		Player=ForPlayer;
		Attacker = attacker;
		Coins=coins;
		Fuel=fuel;
		Fighters = fighters;
		Bombers = bombers;
		Artilery = artilery;
		FightersLevel = flevel;
		BombersLevel = blevel;
		ArtileryLevel = alevel;
	}
}
public class P3DuelStateInfo
{
	/// <summary>
	/// Slots are indexed by (int)ForPlayer, so any colour whose value falls outside 0..3 throws
	/// IndexOutOfRangeException in every accessor.
	/// </summary>
	private P3DuelPlayerStateInfo[] StateInfo=new P3DuelPlayerStateInfo[4];
	public P3DuelStateInfo()
	{
		for (int iElem = 0; iElem < 4; iElem++)
		{
			StateInfo[iElem] = null;
		}
	}
	public void InitDuelInfo(PlayerColor ForPlayer, bool attacker, int coins, int fuel, int fighters, int bombers, int artilery, int flevel, int blevel, int alevel)
	{
		// Each call builds a new record, so a repeated colour overwrites the earlier state rather
		// than merging it.
		StateInfo[(int)ForPlayer] = new P3DuelPlayerStateInfo();
		StateInfo[(int)ForPlayer].InitDuelInfo(ForPlayer, attacker, coins, fuel, fighters, bombers, artilery, flevel, blevel, alevel);
	}
	public void ClearDuelInfo(PlayerColor ForPlayer)
	{
		StateInfo[(int)ForPlayer] = null;
	}
	public P3DuelPlayerStateInfo GetPlayerState(PlayerColor ForPlayer)
	{
		return StateInfo[(int)ForPlayer];
	}
	/// <summary>
	/// Searches slots in index order and returns the first filled one that is not an attacker. It
	/// returns NoPlayer when none qualifies, as for a slot never initialised, since Attacker
	/// defaults to true.
	/// </summary>
	public PlayerColor GetDefender()
	{
		foreach (P3DuelPlayerStateInfo Player in StateInfo)
		{
			if (Player != null)
				if (Player.Attacker == false)
					return Player.Player;
		}
		return PlayerColor.NoPlayer;
	}
}
