using UnityEngine;
using System.Collections;

/// <summary>
/// One GhostSet for each direction: Back, Left, Front, Right
/// for five players
/// </summary>
public class GhostsSet : MonoBehaviour
{
	public GhostsSets Parent;
	public PlayerColor AttackDirection;
	/// <summary>
	/// Arm position for this direction. Clicks act only while the selecting arm is at this
	/// position.
	/// </summary>
	public int Position;

	private enum direction
	{
		send,
		back
	}

	#region Limits

	/// <summary>
	/// All limits are 9999, which in practice means no cap. They are static, so they are shared by
	/// every set.
	/// </summary>
	public static int FighterSendLimit = 9999;

	public static int BomberSendLimit = 9999;

	public static int FighterReturnLimit = 9999;

	public static int BomberReturnLimit = 9999;

	#endregion

	// Buttons that launch and return the unit flight
	public GhostBomberButton BomberButton;

	public GhostFighterButton FighterButton;

	// Some ghosts may not allow interaction
	public bool Lock { get; set; }

	public bool FirstClickHumanPlayerLock { get; set; }

	private bool DuringClicking;

	/// <summary>
	/// Statics keep their values across scene loads, so each Awake restores the default limits.
	/// </summary>
	public void Awake()
	{
		FighterSendLimit = 9999;
		BomberSendLimit = 9999;
		FighterReturnLimit = 9999;
		BomberReturnLimit = 9999;
	}

	/// <summary>
	/// True while a scripted computer player send sequence is running.
	/// </summary>
	public bool PerformingClicking()
	{
		return DuringClicking;
	}

	public void LoadModels()
	{
		BomberButton.TakeOffAnim.LoadModelForColor(Parent.Planet.Corner.Color);
		FighterButton.TakeOffAnim.LoadModelForColor(Parent.Planet.Corner.Color);
	}

	//toto spousti GUI klikanim pres GhostBomberButton
	public void OnBombersClick(int RepeatCount)
	{
		if (TowerDefense.GetPhase() != 2)
			return;

		//ignore clicks in planets not designated for human players
		if (!TowerDefense.IsHumanPlayer(Parent.Planet.MyColor))
			return;

		if (Lock) return;

		// Set player as unready, in case he was ready.
		Parent.Planet.Corner.Driver.SetUnready();

		//If we are not in this position, we change it.
		if (Parent.Planet.Arms.SelectingArm.CurrentPosition != Position)
		{
			Lock = true; // Lock this till Arm's motion is finished
			Parent.Planet.Arms.SetArmAtPosition(Position); // Set the Arm
			return;
		}
			
		// Otherwise send or recall a bomber
		if (!FirstClickHumanPlayerLock){
			BomberButton.SendBombers(RepeatCount);
		}
	}

	//toto spousti GUI klikanim pres GhostFighterButton
	public void OnFightersClick(int RepeatCount)
	{
		if (TowerDefense.GetPhase() != 2)
			return;

		//ignore clicks in planets not designated for human players
		if (!TowerDefense.IsHumanPlayer(Parent.Planet.MyColor))
			return;

		if (Lock) return;

		// Set player as unready, in case he was ready.
		Parent.Planet.Corner.Driver.SetUnready();

		//If we are not in this position, we change it.
		if (Parent.Planet.Arms.SelectingArm.CurrentPosition != Position)
		{
			Lock = true; // Lock this till Arm's motion is finished
			Parent.Planet.Arms.SetArmAtPosition(Position); // Set the Arm
			return;
		}
			
		// Otherwise send or recall fighter
		if (!FirstClickHumanPlayerLock){
			FighterButton.SendFighters(RepeatCount);
		}
	}

	//toto spousti CPU platformer klikanim pres GhostBomberButton a fighterButton
	public void OnCPUClick(int FightersRepeatCount, int BombersRepeatCount)
	{
		if (FightersRepeatCount == 0 && BombersRepeatCount == 0)
			return;

		if (TowerDefense.GetPhase() != 2)
			return;

		StopAllCoroutines();
		DuringClicking = true;
		StartCoroutine(RepeatClick(FightersRepeatCount, BombersRepeatCount));
	}

	/// <summary>
	/// Sends fighters, then bombers, in growing batches 1, 2, 3 and so on, speeding up by 10% per
	/// step. The end result must equal the requested counts.
	/// </summary>
	private IEnumerator RepeatClick(int FightersRepeatCount, int BombersRepeatCount)
	{
		float shortEffectTime = 1.25f;
		int cnt = 0;
		int RepeatCounter;
		float Duration = 0.1f;

		direction dir = direction.back;
		dir = DetermineDirection(FightersRepeatCount);


		yield return new WaitForSeconds(shortEffectTime * 1.5f);

		if (Parent.Planet.Corner.Planet.Arms.SelectingArm.CurrentPosition != Position)
		{
			Parent.Planet.Corner.Planet.Arms.SetArmAtPosition(Position);
			yield return new WaitForSeconds(shortEffectTime);
		}


		//vypocitate delku - pocet prvku v prostern cisle - tyto hodnoty se pak zapisi do tabulek v kornerSyncedController
		RepeatCounter = (int)((Mathf.Sqrt(8 * FightersRepeatCount + 1) - 1) / 2);
		while (cnt < RepeatCounter)
		{
			cnt++;


			FighterButton.SendFighters(cnt);

			yield return new WaitForSeconds(Duration);
			Duration *= 0.9f;
			yield return 0;
		}

		cnt = FighterButton.FighterCounter.currentValue;
		// Sends the remainder, requested minus what the counter shows. For n = 12, that is 12 - 10
		// = 2.
		FighterButton.SendFighters(FightersRepeatCount - FighterButton.FighterCounter.currentValue);

		// The pause after fighters happens only if fighters were requested.
		if (FightersRepeatCount > 0)
		{
			yield return new WaitForSeconds(shortEffectTime);
		}


		RepeatCounter = (int)((Mathf.Sqrt(8 * BombersRepeatCount + 1) - 1) / 2);
		cnt = 0;
		Duration = 0.1f;

		dir = DetermineDirection(BombersRepeatCount);

		while (cnt < RepeatCounter)
		{
			cnt++;

			BomberButton.SendBombers(cnt);

			yield return new WaitForSeconds(Duration);
			Duration *= 0.9f;
			yield return 0;
		}

		cnt = BomberButton.BomberCounter.currentValue;
		BomberButton.SendBombers(BombersRepeatCount - BomberButton.BomberCounter.currentValue);

		//end of sending
		yield return new WaitForSeconds(shortEffectTime);

		// Cleared only when the sequence runs to the end. A stopped coroutine leaves it set until
		// a new run finishes.
		DuringClicking = false;
	}

	
	
	
	private direction DetermineDirection(int count)
	{
		if (count > 0) return direction.send;
		return direction.back;
	}

	public void UpdateLevels()
	{
		BomberButton.UpdateLevel();
		FighterButton.UpdateLevel();
	}

	/// <summary>
	/// Only the displayed counters are cleared. Units on track are not touched.
	/// </summary>
	public void ResetCounters()
	{
		BomberButton.SetCounter(0);
		FighterButton.SetCounter(0);
	}
}
