/*
 * Draws Point as an outlined label at the screen x of PointPosition. The label starts at
 * mid-screen height and rises 50 pixels per second.
 */
using UnityEngine;

[AddComponentMenu("Belrodor/Floating Score/Score Effect Script")]
public class PointEffectScript : MonoBehaviour
{
	public float Point;
	private float targY;
	public Vector3 PointPosition;
	public GUISkin PointSkin;
	public GUISkin PointSkinShadow;
	
	void Start()
	{
		targY = Screen.height / 2;
	}
	
	void OnGUI()
	{	
		Vector3 pos = Camera.main.WorldToScreenPoint(PointPosition);
		
		GUI.skin = PointSkinShadow;
      	// Four shadow-skin copies offset one pixel diagonally form an outline, and the main label
      	// is drawn over them.
      	GUI.Label( new Rect(pos.x - 1, targY - 1, 80, 70), Point.ToString() );
		GUI.Label( new Rect(pos.x - 1, targY + 1, 80, 70), Point.ToString() );
		GUI.Label( new Rect(pos.x + 1, targY - 1, 80, 70), Point.ToString() );
		GUI.Label( new Rect(pos.x + 1, targY + 1, 80, 70), Point.ToString() );

		GUI.skin = PointSkin;
      	GUI.Label( new Rect(pos.x, targY, 80, 70), Point.ToString() );

	}
	
	void Update()
	{
		// GUI y grows downward, so reducing targY moves the label up.
		targY -= Time.deltaTime * 50;
	}
	
}
