/*
 * Shows a coin amount as text beside an icon, or a plain label with no icon, and positions the
 * holders so the pair sits centered.
 */
using UnityEngine;

public class CoinsDisplay : MonoBehaviour
{
    public GameObject Icon;
    public GameObject IconHolder;
    public TextMesh Text;
    public GameObject TextHolder;
	
	public void SetCoins(float coins)
	{
		// Amounts of zero or less change nothing.
		if(coins > 0)
		{
			Text.text = coins.ToString();
			Icon.SetActive(true);
			
			float textSize = GetSizeOf(Text.gameObject).x;
			float iconSize = GetSizeOf(Icon).x;
			
			// Centers icon and text side by side. Text width 2 and icon width 1 give center 1.5,
			// so the icon sits at x -1 and the text at 0.5, together spanning -1.5 to 1.5.
			float center = (textSize + iconSize) / 2f;
			float textShift = center - textSize / 2f;
			float iconShift = center - iconSize / 2f;
			
			IconHolder.transform.localPosition =
				Vector3.left * iconShift + Vector3.up * 0.2f;
			TextHolder.transform.localPosition =
				Vector3.right * textShift + Vector3.up * 0.2f;
		}
	}
	
	public void SetCoins(string label)
	{
		Text.text = label;
		Icon.SetActive(false);
		TextHolder.transform.localPosition =  Vector3.right * 0.2f + Vector3.up * 0.2f;
	}
	
	Vector3 GetSizeOf(GameObject obj)
	{
		float scale = Text.transform.localScale.x /
			Text.transform.lossyScale.x;
		Quaternion rot = obj.transform.rotation;
		obj.transform.rotation = Quaternion.identity;
		Vector3 result = obj.renderer.bounds.size * scale;
		obj.transform.rotation = rot;
		return result;
	}
}
