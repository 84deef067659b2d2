using System.Collections.Generic;
using Evdalor.DUCK.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Evdalor.DUCK.UI.DebugMenu
{
	/// <summary>
	/// The debug menu: it keeps every action added through DebugEvents.AddAction and, on
	/// DebugEvents.ShowMenu, shows one button per action, named and labelled with its text. A
	/// click closes the menu and runs that action.
	/// </summary>
	internal class DebugMenuController
	{
		private readonly List<DebugMenuAction> actions = new List<DebugMenuAction>();

		private GameObject menu;

		public DebugMenuController()
		{
			DebugEvents.AddAction.Add(actions.Add);
			DebugEvents.ShowMenu.Add(Show);
		}

		private void Show()
		{
			// Showing it again builds it afresh, with the actions added since.
			Hide();

			menu = new GameObject();
			menu.name = "DebugMenu";

			foreach(var action in actions)
			{
				var buttonObject = new GameObject();
				buttonObject.name = action.text;
				buttonObject.transform.SetParent(menu.transform);
				buttonObject.AddComponent<Text>().text = action.text;

				var debugAction = action.debugAction;
				buttonObject.AddComponent<Button>().onClick.AddListener(() =>
				{
					Hide();
					debugAction.SafeInvoke();
				});
			}
		}

		private void Hide()
		{
			if(menu != null)
			{
				Object.Destroy(menu);
				menu = null;
			}
		}
	}
}
