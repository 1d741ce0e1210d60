/*
 * Holds one bombing run's outcome, with coins and fuel scored, the defender's starting fuel and
 * bombers destroyed or surviving, filled by SetBombingInfo.
 */
using UnityEngine;
public class P3BombingDesc
{
    public P3BombingDesc()
    {

    }
	public int InitDefenderFuel;
	public int InitScoredFuel;
	public int CoinsScored;
	public int FuelScored;
	public int BombersDestroyed;
	public int BombersSurvived;
	/// <summary>
	/// Always resets InitScoredFuel to 0.
	/// </summary>
	public void SetBombingInfo(int Coins, int StartFuel, int Fuel, int Destroyed,int Survived)
	{
		CoinsScored=Coins;
		InitDefenderFuel=StartFuel;
		FuelScored=Fuel;
		BombersDestroyed=Destroyed;
		BombersSurvived=Survived;
		InitScoredFuel = 0;
	}
}
