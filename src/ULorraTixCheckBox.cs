/*
 * Checkbox that sets g1's alpha to one minus g2's every frame.
 */
using UnityEngine;

public class ULorraTixCheckBox : UICheckbox 
{
   public UISprite g1; // On
   public UISprite g2; // off


	void Update()
	{
        g1.alpha = 1f - g2.alpha;
	}


}
