/*
 * Console entry point that prints one greeting line and exits.
 */
using System;

class MainClass
{
	public static void Main (string[] args)
	{
		Console.WriteLine ("Hello World!");
	}

}
