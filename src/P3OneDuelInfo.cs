/*
 * Records the result of one duel between two unit groups. For each side it holds the unit and
 * opponent types, owner, starting and remaining count, losses split by normal and critical hits,
 * and the coins and fuel earned. P3OneDuelInfo pairs a Left and a Right side with the clash phase
 * and subphase. SumDuelInfo merges the duel at one index across several run lists into a single
 * record. Copy and AddDuelElems always produce new objects, so summing never writes into the lists
 * being read.
 */
using UnityEngine;


// кусочек информации об условиях конкретной дуэльки (сколько кораблей, какого цвета)
public class P3OneDuelElementInfo
{
	public TdObject UnitType;
	public int UnitLevel;	//( 0, 1 or 2)
	public TdObject OppUnitType;
	public PlayerColor Owner;
	public bool CHTaken;
	public bool CHGenerated;
	public int DestroyedNormal;
	public int DestroyedByCH;
	private int _StartCount;
	public int EndCount;
	public int CoinsEarned;
	public int FuelEarned;
	public int FuelEarnedByCH;
	public bool NormalShoot;
	/// <summary>
	/// SignalCriticalChance also stores this as a whole percentage in ExtraDesc.
	/// </summary>
	public float CriticalChance; //вдруг коэффициенты автоматически пересчитаны
	public string ExtraDesc = string.Empty;
	public int FuelInitValue;
	public P3OneDuelElementInfo()
	{
		Owner=PlayerColor.NoPlayer; 
	}
	public P3OneDuelElementInfo Copy()
	{
		// Every field is a value type or a string, so the memberwise clone shares no mutable state
		// with the source.
		return (P3OneDuelElementInfo) this.MemberwiseClone();
	}
	
	/// <summary>
	/// Setting the count also resets EndCount to it, discarding any hits already applied;
	/// AddDuelElems therefore writes _StartCount directly to keep the summed EndCount.
	/// </summary>
	public int StartCount
	{set
		{
			_StartCount = value;
			EndCount = value;
		}
		get
		{
			return _StartCount;
		}
	}
	/// <summary>
	/// Adds the count to one of the two loss tallies and subtracts it from EndCount. This keeps
	/// StartCount = EndCount + DestroyedNormal + DestroyedByCH: a start of 5 with a normal hit of 2
	/// and a critical hit of 1 leaves 2, and 5 = 2 + 2 + 1.
	/// </summary>
	public void BeingHit(bool Critical,int Count)
	{
		if (Critical)
		{
			DestroyedByCH += Count;
			CHTaken=true;
		}
		else
		{
			DestroyedNormal+=Count;
		}
		EndCount -= Count;
	}
    /// <summary>
    /// Fuel won by this side goes to a separate tally for critical and for normal shots, and the
    /// matching flag is set.
    /// </summary>
    public void GenerateHit(bool Critical, int Fuel)
	{
		if (Critical)
        {
			CHGenerated=true;
			FuelEarnedByCH+=Fuel;
		}else
		{
			NormalShoot = true;
			FuelEarned+=Fuel;
		}
	}
	public void SignalCriticalChance(float CriticalChance)
	{
		this.CriticalChance=CriticalChance;
		// An input of 0.257 becomes "26", since "F0" rounds to no decimals.
		ExtraDesc = (CriticalChance * 100).ToString("F0");
	}
	public void CoinsChanged(int Coins)
	{
		CoinsEarned+=Coins;
	}
	/// <summary>
	/// Expects both elements to share UnitType and OppUnitType; type and level come from the first.
	/// Counts and earnings add, flags combine with OR and ExtraDesc joins with a comma. The
	/// critical chance is averaged pairwise, so chained sums weight later elements more: 0.2 and
	/// 0.4 give 0.3, and adding 0.6 then gives 0.45.
	/// </summary>
	public static P3OneDuelElementInfo AddDuelElems(P3OneDuelElementInfo OneElem, P3OneDuelElementInfo SecondElem)
	{
		P3OneDuelElementInfo Res=new P3OneDuelElementInfo();
		A.ssert(OneElem.UnitType==SecondElem.UnitType,"adding different elems P3DuelElem");
		A.ssert(OneElem.OppUnitType==SecondElem.OppUnitType,"adding different elems P3DuelElem");
		Res.Owner=GeneralTools.SumColors(OneElem.Owner,SecondElem.Owner);
		Res.UnitType = OneElem.UnitType;
		Res.OppUnitType = OneElem.OppUnitType;
		Res.UnitLevel = OneElem.UnitLevel;
		Res.CHTaken=OneElem.CHTaken | SecondElem.CHTaken;
		Res.CHGenerated=OneElem.CHGenerated | SecondElem.CHGenerated;
		Res.DestroyedByCH=OneElem.DestroyedByCH+SecondElem.DestroyedByCH;
		Res.DestroyedNormal=OneElem.DestroyedNormal+SecondElem.DestroyedNormal;
		Res._StartCount=OneElem._StartCount+SecondElem._StartCount;
		Res.EndCount=OneElem.EndCount+SecondElem.EndCount;
		Res.CoinsEarned=OneElem.CoinsEarned+SecondElem.CoinsEarned;
		Res.FuelEarned=OneElem.FuelEarned+SecondElem.FuelEarned;
		Res.FuelEarnedByCH=OneElem.FuelEarnedByCH+SecondElem.FuelEarnedByCH;
		Res.CriticalChance=(OneElem.CriticalChance + SecondElem.CriticalChance)/2;
		Res.ExtraDesc=OneElem.ExtraDesc+ "," + SecondElem.ExtraDesc;
		Res.NormalShoot=OneElem.NormalShoot | SecondElem.NormalShoot;
		Res.FuelInitValue=OneElem.FuelInitValue+SecondElem.FuelInitValue;
		return Res;
	}
	//это функция для выставления исходных параметров дуэльки, когда её ещё не проводили
	public void SetStartInfo(TdObject ObjType, TdObject OppType, PlayerColor Color, int Count, int Level)
	{
		UnitType = ObjType;
		OppUnitType = OppType;
		StartCount=Count;
		Owner = Color;
		UnitLevel = Level;
	}
	public void SetInitFuel(int InitFuel)
	{
		FuelInitValue=InitFuel;
	}
	/// <summary>
	/// Resets the flags, tallies, counts and initial fuel. Type, owner, level, NormalShoot,
	/// FuelEarnedByCH, CriticalChance and ExtraDesc keep their values.
	/// </summary>
	public void Clear()
	{
		CHTaken=false;
		CHGenerated=false;
		DestroyedByCH=0;
		DestroyedNormal=0;
		_StartCount=0;
		EndCount=0;
		CoinsEarned=0;
		FuelEarned=0;
		FuelInitValue=0;
	}
	public void Validate()
	{
		// The condition passed is the count balance kept by BeingHit and preserved by
		// AddDuelElems.
		A.ssert(_StartCount==EndCount+DestroyedNormal+DestroyedByCH,"inconsistent duel info");
	}
}
public class P3OneDuelInfo
{
	public P3OneDuelElementInfo Left;
	public P3OneDuelElementInfo Right;
	public ClashPhase Phase;
	public ClashSubPhase SubPhase;
	public P3OneDuelInfo(ClashPhase Phase, ClashSubPhase SubPhase)
	{
		Left = new P3OneDuelElementInfo();
		Right = new P3OneDuelElementInfo();
		this.Phase = Phase;
		this.SubPhase = SubPhase;
	}
	/// <summary>
	/// Copies both sides as well, so changes to the result never reach the duel it came from.
	/// </summary>
	public P3OneDuelInfo Copy()
	{
		P3OneDuelInfo Res=(P3OneDuelInfo)this.MemberwiseClone();
		Res.Left=Left.Copy();
		Res.Right=Right.Copy();
		return Res;
	}
	/// <summary>
	/// Skips null runs and runs with no duel at this index. The first usable one is copied, with
	/// sides swapped if asked, and later ones are added onto it. With SwitchSides each later Right
	/// is added to Left and each Left to Right. Returns null when the array is empty or no run
	/// reaches the index.
	/// </summary>
	public static P3OneDuelInfo SumDuelInfo(P3RunInfo[] Duels,int index, bool SwitchSides)
	{
		int iDuel;// по четырём игрокам
		bool FirstTime=true;// примитивный способ определить первую попавшуюся
		int firstIndex=0;
		P3OneDuelInfo ToRet=null;
		if (Duels.Length==0)
		{
			return ToRet;
		}else{
			for (iDuel=0; iDuel < Duels.Length;iDuel++)
			{
				if (Duels[iDuel]==null)
					continue;
				if (index>=Duels[iDuel].GetDuelList().Count)
					continue;
				if (FirstTime){
					ToRet=Duels[iDuel].GetDuelList()[index].Copy();//формальность
					if (SwitchSides){	//если мы в защите у нас в соответствующем анимационном спрайте атакующие и обороняющиеся на противоположных сторонах - переводим к этому эквиваленту
						P3OneDuelElementInfo Swap=ToRet.Left;
						ToRet.Left=ToRet.Right;
						ToRet.Right=Swap;
					}
					firstIndex=iDuel;
					FirstTime=false;
				}else{
					// всё промежуточное тоже является игровой "тайной"
					A.ssert(Duels[iDuel].GetDuelList()[index].Phase==Duels[firstIndex].GetDuelList()[index].Phase,"Inconsisten phaeses for summing duels");
					A.ssert(Duels[iDuel].GetDuelList()[index].SubPhase==Duels[firstIndex].GetDuelList()[index].SubPhase,"Inconsisten phaeses for summing duels");
					if (SwitchSides){
						ToRet.Left=P3OneDuelElementInfo.AddDuelElems(ToRet.Left,Duels[iDuel].GetDuelList()[index].Right);
						ToRet.Right=P3OneDuelElementInfo.AddDuelElems(ToRet.Right,Duels[iDuel].GetDuelList()[index].Left);
					}else{
						ToRet.Left=P3OneDuelElementInfo.AddDuelElems(ToRet.Left,Duels[iDuel].GetDuelList()[index].Left);
						ToRet.Right=P3OneDuelElementInfo.AddDuelElems(ToRet.Right,Duels[iDuel].GetDuelList()[index].Right);
					}
				}
			}
			return ToRet;
		}
	}
	/// <summary>
	/// Reports a missing side and checks each present side's count balance.
	/// </summary>
	public void Validate()
	{
		if (Left==null)
		{
			A.ssert(false,"Duel incomplete - no left member");
		}else{
			Left.Validate();
		}
		if (Right==null)
		{
			A.ssert(false,"Duel incomplete - no right member");
		}else{
			Right.Validate();
		}
	}
}
