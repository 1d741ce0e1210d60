using System.Collections;
using UnityEngine;

/// <summary>
/// Tower defence briefing mission.
/// </summary>
public class TdScrBriefing : LorraTix {
	
	private TdTutorialDefinition _stage;
	private int _mission;
	
	// Local constants
	const int NUMBER_OF_MISSION = 15;
	const string OUT_OF_MISSION_RANGE = "<MissionDesc> You can't add another mission, increase max number of mission";
	
	/// <summary>
	/// Rows are missions and the columns follow DescVariables: Briefing, Objective, Hint.
	/// </summary>
	private string[,] _desc = new string[NUMBER_OF_MISSION,3];
	
	/// <summary>
    /// Elements added via Unity Inspector
    /// </summary>
    public UILabel MissionLabel;	
	public UILabel BriefingLabel;    
    public UILabel ObjectiveLabel;    
    public UILabel HintLabel;
	public UILabel BriefingDesc;    
    public UILabel ObjectiveDesc;    
    public UILabel HintDesc;
    
	/// <summary>
	/// Enumeration used to define the various button operations on this
	/// screen.
	/// </summary>
	private enum Buttons{ Next, Back };
    
    /// <summary>
    /// Enumeration with description content for MissionDesc
    /// </summary>
    private enum DescVariables{ Briefing, Objective, Hint, Count, None };
	
    /// <summary>
    /// Event handler for next button
    /// </summary>
	public void OnNext() {
		StartCoroutine(this.TdBriefingOff(Buttons.Next));
	}

	/// <summary>
	/// Event handler for back button
	/// </summary>
	public void OnBack() {
		StartCoroutine(this.TdBriefingOff(Buttons.Back));
	}
	
	/// <summary>
	/// Loads the td tutorial screen and performs the necessary action.
	/// </summary>
	/// <returns>The enumerator.</returns>
	/// <param name="button">Button.</param>
	IEnumerator TdBriefingOff(Buttons button) {
		// This uses the same "OptionsOff" clip as the selection screen, so it must exist on this
		// object's animation too.
		animation.Play("OptionsOff");
		
		yield return new WaitForSeconds(animation["OptionsOff"].length);
		
		Hide();
		
		switch (button) {
			case Buttons.Next:
				// Start the mission!
				LorraTix.scrLoading.StartSoloCampaignTD( _stage );
				break;
			case Buttons.Back:
				LorraTix.scrTowerDefenceSolo.Show();
				break;
		}
	}
	
    /// <summary>
    /// Awake function
    /// </summary>
	public override void Awake()
	{
		LorraTix.tdScrBriefing = this;
		base.Awake();
		this.ConfigureBriefingScreen();
	}
    
    /// <summary>
    /// Configure mission by adding description
    /// </summary>
    public void ConfigureBriefingScreen()
    {
        // Prefills every slot so missions without an AddMissionDesc call show "No description"
        // instead of null.
        for ( int i=0; i<NUMBER_OF_MISSION; i++ )
        {
            for ( int j=0; j<(int)DescVariables.Count; j++ )
            {
                _desc [i,j] = ("No description");
            }
        }
        
		// Mission 1
		AddMissionDesc("Bombers are fighting well against Anti-Aircaft Guns", 
						"Loot 1 coin from green player", 
						"Send as many Bombers as you can");

		// Mission 2
		AddMissionDesc("Upgrade your units to make them stronger", 
						"Loot 1 coin from green player",  
						"The higher level of Bombers, the more \nAnti-Aircaft Guns you can destroy");

		// Mission 3
		AddMissionDesc("Fighters are fighting well against other fighters so it is better to send more fighters than your opponent has", 
						"Loot 1 coin from green player", 
						"Send as many Fighters as you can");
        
        // Mission 4
		AddMissionDesc("You can change coins for extra Fuel",
						"Loot 1 coin from green player", 
						"Tap the drop icon in the corner");
        
        // Mission 5
		AddMissionDesc("You can upgrade your Base to produce more Fuel", 
						"Loot 1 coin from green player", 
						"The higher level of the Base, the more Fuel it's produce");
        
        // Mission 6
		AddMissionDesc("The more Fighters oan Anti-Aircraft Guns you leave in Base the more effective they will be in the defense", 
						"Loot 1 coin from green player", 
						"Beware of all opponents");
    }
    
    /// <summary>
    /// Add description value to MissionDesc array
    /// </summary>
    /// <param name="briefing">Description for breifing</param>
    /// <param name="objective">Description for objective</param>
    /// <param name="hint">Description for hint</param>
	public void AddMissionDesc( string briefing, string objective, string hint )
	{
		// Once NUMBER_OF_MISSION rows are used, further descriptions are dropped with a warning,
		// never written out of range.
		if ( _mission >= NUMBER_OF_MISSION )
		{
			DebugLayer.SendWarning(OUT_OF_MISSION_RANGE, DebugLayer.MessagePriority.LEVEL_ALL );
			return;
		}
		
		_desc [_mission,(int)DescVariables.Briefing] = briefing;
		_desc [_mission,(int)DescVariables.Objective] = objective;
		_desc [_mission,(int)DescVariables.Hint] = hint;
		_mission++;
	}
	
    /// <summary>
    /// Show screen
    /// </summary>
    /// <param name="definition">Mission definition</param>
	public void Show( TdTutorialDefinition definition )
	{
		base.Show();
		
		this._stage = definition;
		// Maps a tutorial Id to a row by subtracting 4. For example, Id 4 gives row 0 (Mission 1)
		// and Id 9 gives row 5. An Id below 4, or above 18, indexes out of range.
		int _currentMission = this._stage.Id - 3 - 1;
		
		MissionLabel.text = _stage.Name;
		BriefingDesc.text = _desc [_currentMission,(int)DescVariables.Briefing];
		ObjectiveDesc.text = _desc [_currentMission,(int)DescVariables.Objective];
		HintDesc.text = _desc [_currentMission,(int)DescVariables.Hint];
		
	}
}
