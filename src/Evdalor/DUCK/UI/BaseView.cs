using UnityEngine;

namespace Evdalor.DUCK.UI
{
	/// <summary>
	/// The component at the root of a view that a BaseViewController loads.
	/// </summary>
	public abstract class BaseView : MonoBehaviour
	{
		public abstract void Show();

		public abstract void Hide();
	}
}
