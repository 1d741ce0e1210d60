/*
 * Pages through a fixed set of 23 help images loaded by name from Resources, with a page counter
 * and Previous/Next buttons. Show always restarts at page 1, and each page turn unloads the
 * current texture before loading the next, so only one page is held at a time. Return unloads
 * unused assets, waits briefly, then opens the options screen and hides this one.
 */
using System.Collections;
using UnityEngine;

public class TdScrHelp : LorraTix {
	
	/// <summary>
	/// Enumeration used to define the various button operations on this
	/// screen.
	/// </summary>
	private enum Buttons{ Next, Previous, Return };
	
    /// <summary>
    /// Elements added via Unity Inspector
    /// </summary>
    public UITexture helpTexture;
    public UILabel textureNumberLabel;
    public GameObject BtnPrevious;
    public GameObject BtnNext;
    
    /// <summary>
    /// One-based page number, kept within 1..23 to match the resource names T01 to T23.
    /// </summary>
    private int textureId = 1;
    
    /// <summary>
    /// Awake function
    /// </summary>
	public override void Awake()
	{
		LorraTix.tdScrHelp = this;
		base.Awake();
	}
    
    /// <summary>
    /// Show screen
    /// </summary>
    public override void Show()
    {
		base.Show();
        this.BtnPrevious.SetActive( false );
        this.BtnNext.SetActive( true );
        this.textureId = 1;
        this.textureNumberLabel.text = textureId.ToString() + @"/" + "23";
        this.helpTexture.mainTexture = Resources.Load( "T01" ) as Texture;
    }
    
    /// <summary>
    /// Hide screen
    /// </summary>
    public override void Hide()
    {
        // Unloaded before the reference is cleared, since afterwards the texture can no longer be
        // reached here.
        Resources.UnloadAsset( this.helpTexture.mainTexture );
        this.helpTexture.mainTexture = null;
        base.Hide();
    }

    private void OnNext()
    {
        // Clamped at 23; stepping from 22 to 23 hides Next, and any page past 1 shows Previous.
        if ( textureId < 23 )
            textureId++;
        if ( textureId > 22 )
            this.BtnNext.SetActive(false);
        if ( textureId > 1 )
            BtnPrevious.SetActive(true);
        Resources.UnloadAsset(this.helpTexture.mainTexture);
        // Zero-pads single digits so page 7 loads "T07" and page 12 loads "T12".
        if ( textureId < 10 )
            this.helpTexture.mainTexture = Resources.Load( "T0" + textureId.ToString() ) as Texture;
        else
            this.helpTexture.mainTexture = Resources.Load( "T" + textureId.ToString() ) as Texture;
        textureNumberLabel.text = textureId.ToString() + @"/" + "23";
    }

    void OnPrevious()
    {
        // Clamped at 1; stepping from 2 to 1 hides Previous, and any page below 23 shows Next.
        if ( textureId > 1 )
            textureId--;
        if ( textureId < 2 )
            this.BtnPrevious.SetActive(false);
        if ( textureId < 23 )
            this.BtnNext.SetActive(true);
        Resources.UnloadAsset(this.helpTexture.mainTexture);
        if ( textureId < 10 )
            this.helpTexture.mainTexture = Resources.Load( "T0" + textureId.ToString() ) as Texture;
        else
            this.helpTexture.mainTexture = Resources.Load( "T" + textureId.ToString() ) as Texture;
        textureNumberLabel.text = textureId.ToString() + @"/" + "23";
    }

    /// <summary>
    /// Event handler for back button
    /// </summary>
	private void OnReturn() {
        Resources.UnloadUnusedAssets();
        StartCoroutine( this.TdScrHelpOff(Buttons.Return) );
	}

    /// <summary>
    /// Clear unused buffer and return to option screen
    /// </summary>
    /// <param name="button"></param>
    /// <returns></returns>
    IEnumerator TdScrHelpOff(Buttons button)
    {
        const float SECONDS = 0.01f;

        // Elapsed time.
        float pauseEndTime = Time.realtimeSinceStartup + SECONDS;
        // Counts real time rather than scaled time, so the wait still ends when Time.timeScale is
        // zero.
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }

        switch (button) {
	        case Buttons.Next:
	            break;
			case Buttons.Previous:
	            break;
	        case Buttons.Return:
	            LorraTix.scrOptions.Show();
	            break;
		}
        Hide();
    }
}
