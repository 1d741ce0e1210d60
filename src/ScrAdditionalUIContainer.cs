using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Overlays shown by a player's seat during a minigame: the "go" and "ready" countdowns and the
/// winner flag. seats holds one anchor per player, in PlayerColor order.
/// </summary>
public class ScrAdditionalUIContainer : LorraTix
{
	public GameObject goObject;
	public GameObject readyObject;
	public GameObject winnerObject;
	public Transform[] seats = new Transform[4];

	private GameObject[] _shown = new GameObject[4];

	public override void Awake()
	{
		scrAdditionalUIContainer = this;
		base.Awake();
	}

	/// <summary>
	/// Shows a copy of the overlay at that player's seat, in place of the one shown there before.
	/// </summary>
	public void ShowObject(int playerId, GameObject obj)
	{
		if (_shown[playerId] != null)
			Destroy(_shown[playerId]);
		GameObject copy = Instantiate(obj, seats[playerId].position, seats[playerId].rotation) as GameObject;
		copy.transform.parent = seats[playerId];
		copy.SetActive(true);
		_shown[playerId] = copy;
	}

	public void DestroyUIObjects()
	{
		for (int i = 0; i < _shown.Length; i++)
		{
			if (_shown[i] != null)
				Destroy(_shown[i]);
			_shown[i] = null;
		}
	}

	/// <summary>
	/// The overlay shown at a player's seat now, or null.
	/// </summary>
	public GameObject GetShownObject(int playerId)
	{
		return _shown[playerId];
	}
}
