/*
 * Opens a freshly instantiated parent gate when clicked, disabling itself and stopping the play
 * button animation meanwhile. Either gate outcome restores both, and success also shows the parent
 * zone.
 */
using Assets.Scripts.Core.Events;
using Assets.Scripts.PlaymatHub.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.PlaymatHub.UI
{
	public class ForParentsBtn : MonoBehaviour
	{
		[SerializeField]
		Animation playButton;

		[SerializeField]
		ParentZone parentZone;

		[SerializeField]
		ParentGate parentGatePrefab;
		ParentGate activeParentGate;
		Button forParentsButton;

		public void Awake()
		{
			forParentsButton = GetComponent<Button>();
		}

		public void OnClickHandler()
		{
			// Disabled first so repeated taps cannot open a second gate before this one resolves.
			forParentsButton.interactable = false;

			activeParentGate = Instantiate(parentGatePrefab);
			activeParentGate.Show( ParentGateSuccess, ParentGateFail );
			playButton.Stop();
		}
		
		private void ParentGateFail()
		{
			Reset();
		}

		private void ParentGateSuccess()
		{
			Reset();
			parentZone.Show();
		}

		private void Reset()
		{
			playButton.Play();
			forParentsButton.interactable = true;
		}


	}
}
