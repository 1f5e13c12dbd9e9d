using System;

// The start: plays Unity's part for the game (scene table and frame loop).
public static class Program
{
	public static int Main(string[] args)
	{
		Console.WriteLine("The game's start: the engine stand-in is not in the build yet.");
		return 0;
	}
}
