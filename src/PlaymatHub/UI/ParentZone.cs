/*
 * Shows a parent-only page, opened after the gate succeeds. While it is open, audio is muted and
 * the play button is frozen, and a back action is registered that shows an interstitial ad and
 * then hides the page. Opening the EULA panel registers a second back action that closes the
 * panel.
 */
using Assets.Scripts.Core.Events;
using Assets.Scripts.Core.Localisation;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.PlaymatHub.UI
{
	public class ParentZone : MonoBehaviour
	{
		[SerializeField]
		GameObject eulaButton;
		[SerializeField]
		GameObject playButtonObj;
		[SerializeField]
		GameObject eula;

		readonly EventDispatcher eventDispatcher = EventDispatcher.Instance;
		Button playButton;
		Animation playButtonAnim;

		System.Action BackButtonAction;
		System.Action EulaBackButtonAction;

		void Start ()
		{
			BackButtonAction = ShowAdAndHide;
			EulaBackButtonAction = HideEula;

			string currentLanguage = LocalisationController.CurrentLanguageIdString;
			eula.SetActive (false);

			playButton = playButtonObj.GetComponent<Button>( );
			playButtonAnim = playButtonObj.GetComponent<Animation> ( );

			// Start caches the play button components before hiding the object, so they are ready
			// for Show.
			gameObject.SetActive (false);
		}

		public void Show()
		{
			AudioListener.volume = 0;
			gameObject.SetActive (true);

			playButtonAnim.Stop ( );
			playButton.interactable = false;

			eventDispatcher.SendEvent("AddAndroidBackAction", BackButtonAction);
		}

		public void Hide()
		{
			AudioListener.volume = 1;
			gameObject.SetActive (false);

			playButtonAnim.Play ( );
			playButton.interactable = true;

			eventDispatcher.SendEvent("RemoveAndroidBackAction", null);
		}

		public void ShowAdAndHide()
		{
			ChartboostSDK.Chartboost.showInterstitial( ChartboostSDK.CBLocation.locationFromName( "BTBBC_EXIT_PARENT_PAGE" ) );
			Hide();
		}

		public void LaunchPrivacyStatment( bool isSummary )
		{
			var localisationKey = isSummary ? "privacy_url_summary" : "privacy_url_full";
			var url = LocalisationController.GetLocalisedText( localisationKey );

			Application.OpenURL( url );
		}

		public void ShowEula()
		{
			eventDispatcher.SendEvent("AddAndroidBackAction", EulaBackButtonAction);
			eula.SetActive (true);
		}

		public void HideEula()
		{
			// Sends the remove event only when the panel is open, so a closed panel never removes
			// a back action it did not add.
			if (eula.activeSelf)
			{
				eventDispatcher.SendEvent("RemoveAndroidBackAction", null);
				eula.SetActive (false);
			}
		}

	}
}
