/*
 * A corner button that sends one direction's fighters from the base onto the attack track and
 * recalls them. It follows the bomber button's flow: GhostsSet routes presses to SendFighters,
 * amounts are capped by GhostsSet's static limits and by the base or track contents, and take-off
 * or landing feedback starts when the direction's count moves between zero and non-zero.
 * UpdateCounter mirrors the on-track count into FighterCounter.
 */
using UnityEngine;

public class GhostFighterButton : CornerButton
{
	public GhostsSet MyGhostsSet;
	public TDcounterClass FighterCounter;
	public TakeOffAnimation TakeOffAnim;

	public override void OnTouch()
	{
		//if this button is for cpu-planet, do NOT send
		if (!TowerDefense.IsHumanPlayer(MyGhostsSet.Parent.Planet.MyColor))
			return;

		MyGhostsSet.OnFightersClick(1);
	}

	/// <summary>
	/// Unlike the bomber button, this rejects CPU planets itself and does not lock the big counter
	/// during a long press.
	/// </summary>
	protected override void OnLongPress(int RepeatCounter)
	{
		if (!TowerDefense.IsHumanPlayer(MyGhostsSet.Parent.Planet.MyColor))
			return;

		MyGhostsSet.OnFightersClick(RepeatCounter);
	}

	/// <summary>
	/// Clears the set's lock, and on the first release after the first-click lock it starts both
	/// send hints pulsing.
	/// </summary>
	protected override void OnReleaseAsButton()
	{
		// We can no longer be over the GhostsSet
		MyGhostsSet.Lock = false;
		if (MyGhostsSet.FirstClickHumanPlayerLock)
		{
			MyGhostsSet.FirstClickHumanPlayerLock = false;
			MyGhostsSet.Parent.Planet.Arms.SelectingArm.SetPulsingSendFighters();
			MyGhostsSet.Parent.Planet.Arms.SelectingArm.SetPulsingSendBombers();
		}
		MyGhostsSet.Parent.Planet.Corner.BiggerCounter.Lock = false;
	}



	/// <summary>
	/// Works only in phase 2. A human planet with an empty base only stops the fighter pulse; a CPU
	/// planet continues and ends up sending 0.
	/// </summary>
	public void SendFighters(int amount)
	{
		if (TowerDefense.GetPhase() != 2)
			return;

		TDPlayer Player = MyGhostsSet.Parent.Planet.Corner.Panel.PlayerData;
		float FightersInBase = Player.GetFightersInBase();

		if (FightersInBase <= 0 && TowerDefense.IsHumanPlayer(MyGhostsSet.Parent.Planet.MyColor))
		{
			MyGhostsSet.Parent.Planet.Arms.SelectingArm.StopPulsingFighter();
            return;
		}

		int FightersAttackingInDir = Player.GetFightersAttackingInDirection(MyGhostsSet.AttackDirection);
		// Caps the total in this direction: with 9995 attacking and a limit of 9999, a request of
		// 10 becomes 4. If the direction is already above the limit, amount turns negative and the
		// clamp below sends 0.
		if (FightersAttackingInDir + amount > GhostsSet.FighterSendLimit)
			amount = GhostsSet.FighterSendLimit - FightersAttackingInDir;

		//0-- -> 1--
		if(FightersAttackingInDir == 0 && amount > 0)
		{
			TakeOffAnim.ShowAnimationOut();
			if(TowerDefense.IsHumanPlayer(MyGhostsSet.Parent.Planet.MyColor))
				MyGhostsSet.Parent.Planet.Arms.FighterArm.SetPulsingReturn();
			AudioManager.PlayClip(Resources.Load("Planning/test2") as AudioClip);
		}

		MyGhostsSet.Parent.LastSentUnit = TdObject.tdoFighter;

		// Limited to the fighters in base: a request of 7 with 2 in base sends 2.
		float FightersToSend = Mathf.Clamp(amount,0,FightersInBase);
		Player.MoveFightersNoTrack(FightersToSend, MyGhostsSet.AttackDirection);
		UpdateCounter(true);
	}

	/// <summary>
	/// Does nothing when no fighters of this direction are on the track.
	/// </summary>
	public void BackHomeFighters(int amount)
	{
		TDPlayer Player = MyGhostsSet.Parent.Planet.Corner.Panel.PlayerData;
		float FightersOnTrack = Player.GetFightersOnTrack(MyGhostsSet.AttackDirection);
		if (FightersOnTrack > 0)
		{
			float FighterInBase = Player.GetFightersInBase();
			// Caps the base total at the return limit before clamping to the fighters on the
			// track.
			if (FighterInBase + amount > GhostsSet.FighterReturnLimit)
				amount = (int)(GhostsSet.FighterReturnLimit - FighterInBase);

			float FightersToReturn = Mathf.Clamp(amount, 0, FightersOnTrack);
			Player.MoveFightersToBase(FightersToReturn, MyGhostsSet.AttackDirection);

			int FightersAttackingInDir = Player.GetFightersAttackingInDirection(MyGhostsSet.AttackDirection);

			//1-- -> 0--
			if (FightersAttackingInDir == 0)
			{
				TakeOffAnim.ShowAnimationIn();
				if(TowerDefense.IsHumanPlayer(MyGhostsSet.Parent.Planet.MyColor))
					MyGhostsSet.Parent.Planet.Arms.FighterArm.StopPulsing();
				AudioManager.PlayClip(Resources.Load("Planning/test3") as AudioClip);
			} else
			{
				// While some fighters remain out, a human planet is prompted to send more.
				if (TowerDefense.IsHumanPlayer(MyGhostsSet.Parent.Planet.MyColor))
					MyGhostsSet.Parent.Planet.Arms.SelectingArm.SetPulsingSendFighters();
			}

			UpdateCounter(true);
		}
	}


	public bool AnyFigthersLeft()
	{
		TDPlayer Player = MyGhostsSet.Parent.Planet.Corner.Panel.PlayerData;
		float FightersOnTrack = Player.GetFightersOnTrack(MyGhostsSet.AttackDirection);
		if (FightersOnTrack > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Truncates the on-track count to an int and skips all updates when it matches the displayed
	/// value.
	/// </summary>
	public void UpdateCounter(bool WithFeedback)
	{
		int OldValue = FighterCounter.currentValue;
		
		TDPlayer Player = MyGhostsSet.Parent.Planet.Corner.Panel.PlayerData;
		int NewValue = (int)Player.GetFightersOnTrack(MyGhostsSet.AttackDirection);

		if (NewValue == OldValue) return;

		SetCounter(NewValue);

		MyGhostsSet.Parent.Planet.Corner.Inventory.UpdateState();

		if (WithFeedback) 
			MyGhostsSet.Parent.Planet.Corner.SetBigCounter(TdObject.tdoFighter, NewValue,FighterCounter);

		// A silent refresh that reaches zero hides the take-off model.
		if (!WithFeedback && NewValue == 0) TakeOffAnim.gameObject.SetActive(false);
	}

	public void SetCounter(int counter)
	{
		FighterCounter.setCounterValue(counter);
		if (counter == 0)
		{
			FighterCounter.gameObject.SetActive(false);
		} else
		{
			FighterCounter.gameObject.SetActive(true);
		}

	}

	public void UpdateLevel()
	{
		TDPlayer Player = MyGhostsSet.Parent.Planet.Corner.Panel.PlayerData;

		int fighterLevel = Player.GetUnitLevel(TdObject.tdoFighter);
		FighterCounter.setLevel(fighterLevel);
	}
}
