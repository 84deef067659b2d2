using Evdalor.DUCK.Signals;

namespace Evdalor.DUCK.UI.DebugMenu
{
	/// <summary>
	/// The signals of the debug menu.
	/// </summary>
	public static class DebugEvents
	{
		/// <summary>
		/// Adds an entry to the debug menu.
		/// </summary>
		public static readonly Signal<DebugMenuAction> AddAction = new Signal<DebugMenuAction>();

		/// <summary>
		/// Shows the debug menu.
		/// </summary>
		public static readonly Signal ShowMenu = new Signal();

		static DebugEvents()
		{
			// The menu listens from the first use of these signals, so no added action is missed.
			new DebugMenuController();
		}
	}
}
