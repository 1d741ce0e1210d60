using UnityEngine;

/// <summary>
/// One player's bar on the pause and practise scoreboards: name, coins so far, diamonds of this
/// minigame, avatar, place and the bar in the player's colour.
/// </summary>
public class ScoreBoardItem : MonoBehaviour
{
	public PlayerColor color;
	public UILabel playerName;
	public UILabel glob;
	public UILabel points;
	public GameObject avatar;
	public GameObject[] imgGO;
	public GameObject[] miejsceGO;

	/// <summary>
	/// Fills the bar with the data of the player whose colour number is id.
	/// </summary>
	public void SetPlayerBar(int id)
	{
		Player player = PlayerManager.GetPlayerByColor((PlayerColor)id);
		color = player.Color;

		playerName.text = player.GetName();
		glob.text = player.GlobalCoins.ToString();
		points.text = player.Diamonds.ToString();
		avatar.renderer.material.mainTexture = PlayerManager.GetAvatarTextureForPlayer(color, TextureType.Small);

		// Place indicators are indexed from 1; bars by colour number.
		int place = PlayerManager.GetPlaceForPlayer(color, PlayerManager.ScoreType.GlobalCoins);
		for (int i = 0; i < miejsceGO.Length; i++)
			miejsceGO[i].SetActive(i == place - 1);
		for (int i = 0; i < imgGO.Length; i++)
			imgGO[i].SetActive(i == (int)color);
	}
}
