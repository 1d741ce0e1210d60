/*
 * Tracks a four-part rocket, with each part's name, bought flag, default cost and actual cost. The
 * constructor sets default costs starting at 20 and rising by 10 per part. Actual costs are set
 * from outside, for example by TdPlayerDef.RecalculateRocketParts.
 */
using UnityEngine;
using System.Xml.Serialization;

public class TdRocket
{
	public Part[] parts = new Part[(int)RocketPart.PartsCount];

	public TdRocket()
	{
		for (int i = 0; i < (int)RocketPart.PartsCount; ++i)
		{
			parts[i] = new Part();
			parts[i].ID = i;
			// The name is the enum member's name; Engines, at index 2, gets a default cost of 40.
			parts[i].name = "" + (RocketPart)i;

			//20 first captured part price 10 secend..
			parts[i].DefaultCost = 20 + (10 * i);
		}
	}
    /// <summary>
    /// FirstElem aliases Chassis, so loops from FirstElem to PartsCount cover the four parts.
    /// PartsCount also sizes the parts array, so None is not a valid index.
    /// </summary>
    public enum RocketPart
    {
		FirstElem = 0,

		Chassis = 0,
		Capsule,
		Engines,
		PowerModule,
		PartsCount,
		None
	}
		
	public class Part
	{
		public int ID;
		public string name = "???";
		public bool bought = false;
		public int DefaultCost;
		public int ActualCost;
	}


    public bool IsBought(RocketPart id)
    {
        return parts[(int)id].bought;
    }
    public string GetNameOfPart(RocketPart id)
    {
        return parts[(int)id].name;
    }
    public void MarkPartIdBought(RocketPart id)
    {
        parts[(int)id].bought = true;
    }
    /// <summary>
    /// Returns true only when every part up to PartsCount is bought.
    /// </summary>
    public bool AreAllPartsBought()
    {
        for (RocketPart rp = RocketPart.FirstElem; rp < RocketPart.PartsCount; ++rp)
        {
            if (!parts[(int)rp].bought)
            {
                return (false);
            }
        }
        return (true);
    }
	public void SetActualPartCost(RocketPart Part, int PartCost)
	{
		parts[(int)Part].ActualCost = PartCost; 
	}
	public void SetDefaultPartCost(RocketPart Part, int PartCost)
	{
		parts[(int)Part].DefaultCost = PartCost;
	}

	public int GetActualPartCost(RocketPart Part)
	{
		return parts[(int)Part].ActualCost;
	}
	public int GetDefaultPartCost(RocketPart Part)
	{
		return parts[(int)Part].DefaultCost;
	}
}
