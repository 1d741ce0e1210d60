using UnityEngine;

/// <summary>
/// The circle of avatars on the player screen; its children are the avatar slots, collected when
/// it wakes so they are found while the screen is hidden too.
/// </summary>
public class PlayersCircleItems : MonoBehaviour
{
	public ScrPlayerCircleItem[] items;

	void Awake()
	{
		if (items == null || items.Length == 0)
			items = GetComponentsInChildren<ScrPlayerCircleItem>();
	}

	public ScrPlayerCircleItem GetItemByType(AvatarType type)
	{
		foreach (ScrPlayerCircleItem item in items)
		{
			if (item.Type == type)
				return item;
		}
		return null;
	}
}
