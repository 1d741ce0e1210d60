using UnityEngine;

/// <summary>
/// One card of a ULorraTixSlider: the minigame it stands for, its picture, caption and tick box.
/// </summary>
public class ULorraTixSliderItem : MonoBehaviour
{
	public Minigame Type = Minigame.NoName;
	public UITexture texture;
	public UIDraggablePanel draggablePanel;
	public UILabel label;
	public UICheckbox checkbox;
}
