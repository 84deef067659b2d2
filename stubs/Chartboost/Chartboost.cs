// Stand-in for the Chartboost ad SDK (ChartboostSDK.Chartboost): shows no ad, keeps the state the calls set and
// reports each call to the host. The host plays the user on the ad through SimulateClick and SimulateClose.
namespace ChartboostSDK
{
	using System;
	using UnityEngine;

	public static class Chartboost
	{
		/// <summary>Raised when an ad is clicked while clicks pause for confirmation; didPassAgeGate answers it.</summary>
		public static event Action didPauseClickForConfirmation;

		/// <summary>Location of the interstitial on screen, or null when none is.</summary>
		public static CBLocation VisibleInterstitial { get; private set; }

		/// <summary>Location of the last interstitial shown, kept after it closes.</summary>
		public static CBLocation LastInterstitial { get; private set; }

		public static int InterstitialsShown { get; private set; }

		public static bool ShouldPauseClickForConfirmation { get; private set; }

		/// <summary>True while a paused click waits for didPassAgeGate.</summary>
		public static bool ClickPaused { get; private set; }

		/// <summary>Location whose ad click went on (its link opened) last, or null.</summary>
		public static CBLocation LastClickCompleted { get; private set; }

		public static void showInterstitial(CBLocation location)
		{
			VisibleInterstitial = location;
			LastInterstitial = location;
			InterstitialsShown++;
			Engine.Report("Chartboost.showInterstitial(" + location + ")");
		}

		public static bool isAnyViewVisible()
		{
			bool visible = VisibleInterstitial != null;
			Engine.Report("Chartboost.isAnyViewVisible() = " + visible);
			return visible;
		}

		public static void setShouldPauseClickForConfirmation(bool shouldPause)
		{
			ShouldPauseClickForConfirmation = shouldPause;
			Engine.Report("Chartboost.setShouldPauseClickForConfirmation(" + shouldPause + ")");
		}

		/// <summary>Goes on with the paused click (true) or drops it (false); without a paused click it does nothing.</summary>
		public static void didPassAgeGate(bool pass)
		{
			Engine.Report("Chartboost.didPassAgeGate(" + pass + ")" + (ClickPaused ? string.Empty : ": no paused click"));
			if (ClickPaused)
			{
				ClickPaused = false;
				if (pass)
				{
					CompleteClick();
				}
			}
		}

		/// <summary>
		/// Host: the user clicks the interstitial on screen. With pausing on, the click waits and
		/// didPauseClickForConfirmation is raised; otherwise the click goes on at once. Returns false when no ad is on screen.
		/// </summary>
		public static bool SimulateClick()
		{
			if (VisibleInterstitial == null)
			{
				Engine.Report("Chartboost: click ignored, no ad on screen");
				return false;
			}

			if (ShouldPauseClickForConfirmation)
			{
				ClickPaused = true;
				Engine.Report("Chartboost: click on " + VisibleInterstitial + " paused for confirmation");
				var handler = didPauseClickForConfirmation;
				if (handler != null)
				{
					handler();
				}
			}
			else
			{
				CompleteClick();
			}
			return true;
		}

		/// <summary>Host: the user closes the interstitial on screen.</summary>
		public static void SimulateClose()
		{
			Engine.Report("Chartboost: ad " + VisibleInterstitial + " closed");
			VisibleInterstitial = null;
			ClickPaused = false;
		}

		/// <summary>Host: forgets all state (between tests); the event's handlers stay.</summary>
		public static void Reset()
		{
			VisibleInterstitial = null;
			LastInterstitial = null;
			InterstitialsShown = 0;
			ShouldPauseClickForConfirmation = false;
			ClickPaused = false;
			LastClickCompleted = null;
		}

		// The click opens the ad's link and the ad closes.
		private static void CompleteClick()
		{
			LastClickCompleted = VisibleInterstitial;
			VisibleInterstitial = null;
			Engine.Report("Chartboost: click on " + LastClickCompleted + " went on, ad closed");
		}
	}
}
