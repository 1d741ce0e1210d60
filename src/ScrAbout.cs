using UnityEngine;

/// <summary>
/// The about screen, opened from the options; Back returns to the options facing the same way.
/// </summary>
public class ScrAbout : LorraTix
{
	public override void Awake()
	{
		scrAbout = this;
		base.Awake();
	}

	public void OnBack()
	{
		Hide();
		scrOptions.Show();
		scrOptions.transform.rotation = transform.rotation;
	}
}
