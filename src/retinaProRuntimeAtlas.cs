/// <summary>
/// Plain data pairing an atlas name with a flag that marks it as a font.
/// </summary>
public class retinaProRuntimeAtlas
{
	public string name;
	public bool isFont;
}
