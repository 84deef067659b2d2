/*
 * Pairs a label text with an Action delegate.
 */
using System;
namespace Evdalor.DUCK.UI.DebugMenu{
	public struct DebugMenuAction {
		public string text;
		public Action debugAction;
	}
}
