using System;

// The start: the engine's part of the boot scene, and no more.
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
