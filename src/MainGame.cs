using UnityEngine;

/// <summary>
/// MainGame draws a full-screen background box with the given texture and style
/// </summary>
	public class MainGame : MonoBehaviour {
		
		public Texture2D topGuiTopBG;
		public GUIStyle GuiBGStyle;
		
		void OnGUI()
		{
			

			 // Draws every frame over the whole screen, so it resizes with the window.
			 GUI.Box(new Rect(0f, 0f, Screen.width, Screen.height), topGuiTopBG, GuiBGStyle);
		}
	}
