/*
 * A corner button that sends one direction's bombers from the player's base onto the attack track
 * and brings them back home. GhostsSet routes taps and long presses to SendBombers. The button
 * caps amounts by GhostsSet's static limits and by what is in the base or on the track, and it
 * starts take-off or landing feedback when the count in that direction moves between zero and
 * non-zero. UpdateCounter then mirrors the on-track count into BomberCounter.
 */
using UnityEngine;

public class GhostBomberButton : CornerButton
{
	public GhostsSet MyGhostsSet;
	public TDcounterClass BomberCounter;
	public TakeOffAnimation TakeOffAnim;

	public override void OnTouch()
    {
		//if this button is for cpu-planet, do NOT send
		if (!TowerDefense.IsHumanPlayer(MyGhostsSet.Parent.Planet.MyColor))
			return;

		MyGhostsSet.OnBombersClick(1);
	}

	/// <summary>
	/// There is no human check here; OnBombersClick applies it. The big counter stays locked until
	/// OnReleaseAsButton unlocks it.
	/// </summary>
	protected override void OnLongPress(int RepeatCounter)
	{

		MyGhostsSet.OnBombersClick(RepeatCounter);
	    MyGhostsSet.Parent.Planet.Corner.BiggerCounter.Lock = true;
	}


	/// <summary>
	/// If the first-click lock is still set, it is cleared and both send hints on the selecting arm
	/// start pulsing.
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
	/// Works only in phase 2. For a human planet with an empty base it only stops the bomber pulse;
	/// a CPU planet goes on, and the clamp below then sends 0.
	/// </summary>
	public void SendBombers(int amount)
	{
		if (TowerDefense.GetPhase() != 2)
			return;

		TDPlayer Player = MyGhostsSet.Parent.Planet.Corner.Panel.PlayerData;
		float BombersInBase = Player.GetBombersInBase();

		if (BombersInBase <= 0 && TowerDefense.IsHumanPlayer(MyGhostsSet.Parent.Planet.MyColor))
		{
			MyGhostsSet.Parent.Planet.Arms.SelectingArm.StopPulsingBomber();
			return;
		}

		int BombersAttackingInDir = Player.GetBombersAttackingInDirection(MyGhostsSet.AttackDirection);
		// Caps the total in this direction at the limit: with 9990 already attacking, a limit of
		// 9999 and a request of 20, amount becomes 9.
		if (BombersAttackingInDir + amount > GhostsSet.BomberSendLimit)
			amount = GhostsSet.BomberSendLimit - BombersAttackingInDir;
		// Stops when the direction is already at or above the limit, which also keeps a negative
		// amount from going further.
		if (BombersAttackingInDir >= GhostsSet.BomberSendLimit)
			return;

		//0-- -> 1--
		if (BombersAttackingInDir == 0 && amount > 0)
		{
			// The count is rising from zero, so the take-off animation and the return hint start.
			TakeOffAnim.ShowAnimationOut();
			if(TowerDefense.IsHumanPlayer(MyGhostsSet.Parent.Planet.MyColor))
				MyGhostsSet.Parent.Planet.Arms.BomberArm.SetPulsingReturn();
			AudioManager.PlayClip(Resources.Load("Planning/test2") as AudioClip);
		}

		MyGhostsSet.Parent.LastSentUnit = TdObject.tdoBomber;

		// Cannot send more than the base holds: a request of 5 with 3 in base sends 3.
		float BombersToSend = Mathf.Clamp(amount, 0, BombersInBase);
		Player.MoveBombersOnTrack(BombersToSend, MyGhostsSet.AttackDirection);

		UpdateCounter(true);
	}

	public void BackHomeBombers(int amount)
	{
		TDPlayer Player = MyGhostsSet.Parent.Planet.Corner.Panel.PlayerData;
		float BombersOnTrack = Player.GetBombersOnTrack(MyGhostsSet.AttackDirection);
		if (BombersOnTrack > 0)
		{
			float BombersInBase = Player.GetBombersInBase();
			// Caps the base total: with 9995 in base, a limit of 9999 and a request of 10, amount
			// becomes 4; the clamp then limits it to what is on the track.
			if (BombersInBase + amount > GhostsSet.BomberReturnLimit)
				amount = (int)(GhostsSet.BomberReturnLimit - BombersInBase);

			float BombersToReturn = Mathf.Clamp(amount,0,BombersOnTrack);
			Player.MoveBombersToBase(BombersToReturn, MyGhostsSet.AttackDirection);

			int BombersAttackingInDir = Player.GetBombersAttackingInDirection(MyGhostsSet.AttackDirection);

			//1-- -> 0--
			if (BombersAttackingInDir == 0)
			{
				// The last bomber in this direction came home, so the landing animation runs and
				// the return hint stops.
				TakeOffAnim.ShowAnimationIn();
				if(TowerDefense.IsHumanPlayer(MyGhostsSet.Parent.Planet.MyColor))
					MyGhostsSet.Parent.Planet.Arms.BomberArm.StopPulsing();
				AudioManager.PlayClip(Resources.Load("Planning/test3") as AudioClip);
			}

			UpdateCounter(true);
		} else
		if (BombersOnTrack == 0 || TowerDefense.IsHumanPlayer(MyGhostsSet.Parent.Planet.MyColor))
		{
			// With nothing on the track, the arm prompts sending bombers instead; a negative track
			// count does so only for a human planet.
			MyGhostsSet.Parent.Planet.Arms.SelectingArm.SetPulsingSendBombers();
		}
	}

	public bool AnyBombersLeft()
	{
		TDPlayer Player = MyGhostsSet.Parent.Planet.Corner.Panel.PlayerData;
		float BombersOnTrack = Player.GetBombersOnTrack(MyGhostsSet.AttackDirection);
		if (BombersOnTrack > 0)
		{
			return true;
		}
		return false;
	}
	
	public void UpdateCounter(bool WithFeedback)
	{
		int OldValue = BomberCounter.currentValue;

		TDPlayer Player = MyGhostsSet.Parent.Planet.Corner.Panel.PlayerData;
		int NewValue = (int)Player.GetBombersOnTrack(MyGhostsSet.AttackDirection);

		// When the on-track count is unchanged, the counter, inventory and feedback are left as
		// they are.
		if (NewValue == OldValue) return;

		SetCounter(NewValue);

		MyGhostsSet.Parent.Planet.Corner.Inventory.UpdateState();

		if (WithFeedback)
			MyGhostsSet.Parent.Planet.Corner.SetBigCounter(TdObject.tdoBomber, NewValue, BomberCounter);

		// A silent refresh that reaches zero also hides the take-off model.
		if (!WithFeedback && NewValue == 0) TakeOffAnim.gameObject.SetActive(false);
	}

	/// <summary>
	/// A zero count hides the counter object; any other value shows it.
	/// </summary>
	public void SetCounter(int counter)
	{
		BomberCounter.setCounterValue(counter);
		if (counter == 0)
		{
			BomberCounter.gameObject.SetActive(false);
		} else
		{
			BomberCounter.gameObject.SetActive(true);
		}

	}

	public void UpdateLevel()
	{
		TDPlayer Player = MyGhostsSet.Parent.Planet.Corner.Panel.PlayerData;

		int bomberLevel = Player.GetUnitLevel(TdObject.tdoBomber);
        BomberCounter.setLevel(bomberLevel);
    }
}
