using System.Collections;
using UnityEngine;

/// <summary>
/// Tutorial selection screen for Tower Defence.
/// </summary>
public class ScrTowerDefenceSolo : LorraTix {
	/// <summary>
	/// The tutorial set that defines all the tutorial settings
	/// for Tower Defence.
	/// </summary>
	/// <value>The td tutorial set.</value>
	public static TdTutorialSetDefinition TdTutorialSet { get; set; }
	
	/// <summary>
	/// Enumeration used to define the various button operations on this
	/// screen.
	/// </summary>
	private enum Buttons{Next, Back};
	
	/// <summary>
	/// Checkbox prefab.
	/// </summary>
	public GameObject CheckBoxPrefab;

    /// <summary>
    /// Array of tutorial checkboxes
    /// </summary>
    private GameObject[] tutorialCheckboxes;
	
	/// <summary>
	/// The static screen reference is set before base.Awake so it is available as soon as the base
	/// setup runs; Initialize then builds one checkbox per tutorial.
	/// </summary>
	public override void Awake() {
		LorraTix.scrTowerDefenceSolo = this;
		base.Awake();
		Initialize();
	}
	
	/// <summary>
	/// Executed when Next button is clicked.
	/// </summary>
	public void OnNext() {
		StartCoroutine(this.TD_TutorialOff(Buttons.Next));
	}

	/// <summary>
	/// Executed when Back button is clicked.
	/// </summary>
	public void OnBack() {
		StartCoroutine(this.TD_TutorialOff(Buttons.Back));
	}
	
	/// <summary>
	/// Puts the tutorial off and proceeds to the next stage.
	/// </summary>
	/// <returns>IEnumerator.</returns>
	/// <param name="button">Button.</param>
	IEnumerator TD_TutorialOff(Buttons button) {
		animation.Play("OptionsOff");
		
		// Waits for the full length of the exit animation, so Hide and the next screen only run
		// once the panel has animated out.
		yield return new WaitForSeconds(animation["OptionsOff"].length);
		
		Hide();
		
		switch (button) {
			case Buttons.Next:
                // Is there any checked box in the tutorial options?
                GameObject currentlyChecked = null;
                // The scan keeps the last selected checkbox it finds. If none is selected,
                // currentlyChecked stays null and reading its ID below throws.
                foreach ( GameObject check in tutorialCheckboxes )
                {
                    if (check != null && check.GetComponent<CheckBoxProperties>().IsCurrentlySelected())
                    {
                        currentlyChecked = check;
                    }
                }

                int checkId = currentlyChecked.GetComponent<CheckBoxProperties>().ID;

                // The checkbox ID equals its creation index, so it is also the index passed to
                // GetTutorial.
                TdTutorialDefinition stage = TdTutorialSet.GetTutorial( checkId );              
				                
				// Do we go straight in and play the game or first show the user a mission briefing?
				if ( !stage.RunStepByStep )
				{
					LorraTix.tdScrBriefing.Show( stage );
				}			
				else
				{
					LorraTix.scrLoading.StartSoloCampaignTD(stage);
				}
				
				break;
			case Buttons.Back:
				LorraTix.scrHome.Show();
				break;
		}
	}
	
	/// <summary>
	/// Shows the screen.
	/// </summary>
	public void Show(int lastId)
	{
		base.Show();
		DebugLayer.SendLog("Last Id Was : " + lastId, DebugLayer.MessagePriority.LEVEL_2);
		// A lastId below Length - 1 re-checks that box; anything else, including Length - 1,
		// checks the last box. A negative lastId is not clamped and indexes out of range.
		if (lastId < ( tutorialCheckboxes.Length - 1 ) ) {
			tutorialCheckboxes [lastId].GetComponent<UICheckbox>().isChecked = true;
		}
		else {
			tutorialCheckboxes [tutorialCheckboxes.Length - 1 ].GetComponent<UICheckbox>().isChecked = true;
		}
	}

    /// <summary>
    /// The Initialize Function
    /// </summary>

    private void Initialize()
    {

        // Get a list of all the tutorial definitions
        TdTutorialSet = new TdTutorialSetDefinition();

        int tutCount = TdTutorialSet.GetCount();

        // The array size equals the tutorial count, so loop slots past tutCount are never filled.
        tutorialCheckboxes = new GameObject[tutCount];
        // Create all the checkboxes
        const int COUNT_PER_LINE = 6;
        const int COUNT_PER_COLUMN = 3;

        int checkCount = 0;

        const float OFFSET_X = 0.85f;
        const float OFFSET_Y = 0.2f;

        GameObject container = new GameObject();
        container.transform.parent = transform;
        container.transform.localPosition = new Vector3(-425f, 25f, 0f);

        for (int j = 0; j < COUNT_PER_COLUMN; j++)
        {
            for (int i = 0; i < COUNT_PER_LINE; i++)
            {
                // Stops filling once every tutorial has a checkbox. The break only leaves the
                // inner loop, so each remaining row hits it immediately.
                if (checkCount >= tutCount)
                {
                    break;
                }

                // When the fourth checkbox (checkCount 3) is reached, j is advanced and i is
                // reset, which moves it onto the next coordinate column.
                if (checkCount == COUNT_PER_COLUMN)
                {
                    j++;
                    i = 0;
                }

                tutorialCheckboxes[checkCount] = Instantiate(CheckBoxPrefab) as GameObject;
                tutorialCheckboxes[checkCount].transform.parent = container.transform;
                tutorialCheckboxes[checkCount].name = checkCount.ToString();
                Vector3 temp = tutorialCheckboxes[checkCount].transform.localPosition;
                // j sets x and i sets y. For example, j = 1 and i = 2 give x = -0.5 + 0.85 = 0.35
                // and y = 0.6 - 0.4 = 0.2.
                temp.x = -0.5f + OFFSET_X * j;
                temp.y = 0.6f - OFFSET_Y * i;
                tutorialCheckboxes[checkCount].transform.localPosition = temp;

                UILabel text = tutorialCheckboxes[checkCount].transform.GetComponentInChildren<UILabel>();

                // Giving every checkbox the same radioButtonRoot makes them one radio group, so
                // only one box can be selected at a time.
                tutorialCheckboxes[checkCount].GetComponent<UICheckbox>().radioButtonRoot = container.transform;
                if (checkCount == 0)
                {
                    // The first checkbox starts selected, so a fresh screen always has a selection
                    // for OnNext.
                    tutorialCheckboxes[checkCount].transform.GetComponent<UICheckbox>().startsChecked = true;
                }
                else
                {
                    tutorialCheckboxes[checkCount].transform.GetComponent<UICheckbox>().startsChecked = false;
                }

                tutorialCheckboxes[checkCount].GetComponent<UICheckbox>().eventReceiver = tutorialCheckboxes[checkCount];
                // The ID is stored on the checkbox, and OnNext reads it back to look up this
                // tutorial.
                tutorialCheckboxes[checkCount].GetComponent<CheckBoxProperties>().ID = checkCount;
                TdTutorialDefinition tutDef = TdTutorialSet.GetTutorial(checkCount);
                if (tutDef != null)
                    text.text = tutDef.Name;

                checkCount++;
            }
        }
    }

}
