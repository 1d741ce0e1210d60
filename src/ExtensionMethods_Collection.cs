using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers on collections, numbers and player colours.
/// </summary>
public static class ExtensionMethods_Collection
{
	private static System.Random _random = new System.Random();

	/// <summary>
	/// Shuffles the list (or array) in place; it keeps the same items.
	/// </summary>
	public static void Shuffle<T>(this IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = _random.Next(i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	/// <summary>
	/// Sets every element of the array to value.
	/// </summary>
	public static void Fill<T>(this T[] array, T value)
	{
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = value;
		}
	}

	/// <summary>
	/// The number for a small label: thousands as "k" and millions as "M" (1500 gives "1k",
	/// 2500000 gives "2M"), smaller numbers as they are.
	/// </summary>
	public static string IntToTrimedString(this int value)
	{
		int abs = Math.Abs(value);
		if (abs >= 1000000)
			return (value / 1000000) + "M";
		if (abs >= 10000)
			return (value / 1000) + "k";
		return value.ToString();
	}

	/// <summary>
	/// The colour a player is drawn in; white for anything that is not a seat.
	/// </summary>
	public static Color PlayerColorToColor(PlayerColor color)
	{
		switch (color)
		{
			case PlayerColor.Red: return Color.red;
			case PlayerColor.Blue: return Color.blue;
			case PlayerColor.Green: return Color.green;
			case PlayerColor.Yellow: return Color.yellow;
			default: return Color.white;
		}
	}
}
