/*
 * Holds anchor objects for artillery, bomber and fighter models, and its loader methods place a
 * player-colored model instance from TDPrefabManager under the matching anchor with a per-type
 * scale.
 */
using UnityEngine;

public class BuyUnitsPanel : MonoBehaviour
{
	public NewPlanet Planet;
	public GameObject Artilery;
	public GameObject Bombers;
	public GameObject Fighters;

	public float ArtiletyScale = 1;
	public float BombersScale = 1;
	public float FightersScale = 1;

	private void Start()
	{

	}

	private void LoadFighterModel(PlayerColor color)
	{
		GameObject go = TDPrefabManager.GetInstanceOfFighterModel(color);
		// Assigning parent keeps the world pose, so the local position, scale and rotation are
		// reset afterwards to sit the model exactly on its anchor.
		go.transform.parent = Fighters.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one * FightersScale;
		go.transform.localRotation = Quaternion.identity;
	}

	private void LoadBomberModel(PlayerColor color)
	{
		GameObject go = TDPrefabManager.GetInstanceOfBomberModel(color);
		go.transform.parent = Bombers.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one * BombersScale;
		go.transform.localRotation = Quaternion.identity;
	}

	private void LoadArtileryModel(PlayerColor color)
	{
		GameObject go = TDPrefabManager.GetInstanceOfArtileryModel(color);
		go.transform.parent = Artilery.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one * ArtiletyScale;
		go.transform.localRotation = Quaternion.identity;
	}
}
