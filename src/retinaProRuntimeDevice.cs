/*
 * Plain data describing a device: name, pixel size, root sizing settings, and the screen sizes it
 * covers.
 */
using System.Collections.Generic;

public class retinaProRuntimeScreen
{
	public int width;
	public int height;
	public bool useForBothLandscapePortrait;
}

public class retinaProRuntimeDevice
{
	public string name;
	public float pixelSize;
	public bool rootAuto;
	public int rootHeight;
	public int rootWidth;
	public bool rootUseBothPortLand;
	public List<retinaProRuntimeScreen> screens;
	
	public retinaProRuntimeDevice()
	{
		// Starts with an empty list so screens can be added without a null check.
		screens = new List<retinaProRuntimeScreen>();
	}
}
