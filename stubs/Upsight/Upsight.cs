// Stand-in for the Upsight analytics SDK (global Upsight): sends nothing, records that it was started.
using UnityEngine;

public static class Upsight
{
	public static bool IsStarted { get; private set; }

	public static void init()
	{
		IsStarted = true;
		Engine.Report("Upsight.init()");
	}
}
