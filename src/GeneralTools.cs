/*
 * Combines two ownership colors: NoPlayer yields to the other, equal colors stay, and differing
 * colors merge into MultiPlayer.
 */
using UnityEngine;

public class GeneralTools {
    public GeneralTools() {
	}

	public static PlayerColor SumColors(PlayerColor Color1, PlayerColor Color2)
	{
		// Checked first, so MultiPlayer wins even when paired with NoPlayer.
		if (Color1 == PlayerColor.MultiPlayer || Color2 == PlayerColor.MultiPlayer)
		{
			return PlayerColor.MultiPlayer;
		}
		else if (Color1 == PlayerColor.NoPlayer)
		{
			return Color2;
		}
		else if (Color2 == PlayerColor.NoPlayer)
		{
			return Color1;
		}
		else if (Color1 == Color2)
		{
			return Color1;
		}
		else
		{
			return PlayerColor.MultiPlayer;
		}
	}
}
