/*
 * Checks age before parent-only content is shown. The user types a birth year digit by digit, and
 * the fourth significant digit triggers a check against currentYear - maxAge to currentYear -
 * minAge. The field then turns green or red, input and the close button lock, and after hideDelay
 * seconds the gate closes and calls the success or fail callback given to Show. While locked, Hide
 * and HideAndFail return early, so the back action cannot close it mid-delay. Hide unmutes audio,
 * removes the back action and destroys the gate.
 */
using System;
using Assets.Scripts.PlaymatHub.Controllers;
using Assets.Scripts.Core.Events;
using Evdalor.DUCK.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.PlaymatHub.UI
{
	public class ParentGate : MonoBehaviour
	{
		private const int MIN_INPUT_CHECK_AGE = 999;
		private const int MAX_INPUT_CHECK_AGE = 10000;
		private const int NUMBER_STORAGE_MULTIPLIER = 10;

		[SerializeField]
		private int maxAge = 120;
		[SerializeField]
		private int minAge = 18;
		[SerializeField]
		private float hideDelay = 1f;

		private bool isInputActive = true;

		[SerializeField]
		private Text yearText;
		[SerializeField]
		private GameObject parentGateUI;
		[SerializeField]
		private Button closeBtn;

		private int inputYear;
		private int currentYear;

		private Action onCorrectInputAction;
		private Action onIncorrectInputAction;

		private Action BackButtonAction;
		private bool isClosingDisabled;

		readonly EventDispatcher eventDispatcher = EventDispatcher.Instance;
		void Awake ()
		{		
			DontDestroyOnLoad( gameObject );
		
			currentYear = DateTime.Now.Year;

			BackButtonAction = HideAndFail;
			eventDispatcher.SendEvent("AddAndroidBackAction", BackButtonAction);
		}
			
		public void Hide()
		{
			if( isClosingDisabled )
			{
				return;
			}

			AudioListener.volume = 1f;
			parentGateUI.SetActive(false);
			clearYear();
			eventDispatcher.SendEvent("RemoveAndroidBackAction", null);

			Destroy(gameObject);
		}

		public void Show(Action successCallBack = null, Action failCallBack = null)
		{
			isClosingDisabled = false;

			onCorrectInputAction = successCallBack;
			onIncorrectInputAction = failCallBack;

			isInputActive = true;

			yearText.color = Color.white;

			AudioListener.volume = 0f;
			parentGateUI.SetActive(true);
			closeBtn.interactable = true;
			clearYear();
		}

		public void HideAndFail()
		{
			if( isClosingDisabled )
			{
				return;
			}
			
			onIncorrectInputAction.SafeInvoke();
			Hide();
		}

		public void InputNumber( int digit )
		{
			if (!isInputActive)
			{
				return;
			}

			// Each digit shifts the value one decimal place: 1, 2, 3, 4 build 1, 12, 123, 1234,
			// and only 1234 exceeds 999; a leading 0 leaves the value at 0 and does not count.
			inputYear *= NUMBER_STORAGE_MULTIPLIER;
			inputYear += digit;
			var minYear = currentYear - maxAge;
			var maxYear = currentYear - minAge;
			yearText.text = inputYear.ToString();
			if (inputYear > MIN_INPUT_CHECK_AGE)
			{
				isClosingDisabled = true;

				// With the default ages, a value passes if it lies between currentYear - 120 and
				// currentYear - 18 inclusive.
				if( inputYear < MAX_INPUT_CHECK_AGE && inputYear >= minYear && inputYear <= maxYear )
				{
					yearText.color = Color.green;
					
					Timer.SetTimeout( hideDelay, () =>
					{
						// The flag is cleared first because Hide returns early while it is set.
						isClosingDisabled = false;
						Hide();
						onCorrectInputAction.SafeInvoke();
					}, false );
				}
				else
				{
					yearText.color = Color.red;
					
					Timer.SetTimeout( hideDelay, () =>
					{
						isClosingDisabled = false;
						HideAndFail();
					}, false );
				}

				isInputActive = false;
				closeBtn.interactable = false;
			}
		}

		void clearYear()
		{
			yearText.text = string.Empty;
			inputYear = 0;
		}

		void OnDestroy()
		{
			onCorrectInputAction = null;
			onIncorrectInputAction = null;
		}
	}
}
