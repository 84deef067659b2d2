using UnityEngine;

namespace Evdalor.DUCK.UI
{
	/// <summary>
	/// A plain C# object that drives one view, made from a GameObject in Resources.
	/// </summary>
	/// <typeparam name="TView">The view component at the root of that GameObject.</typeparam>
	public abstract class BaseViewController<TView> where TView : BaseView
	{
		private TView view;

		/// <summary>
		/// The Resources path of the view's GameObject.
		/// </summary>
		protected abstract string ViewResourcePath { get; }

		/// <summary>
		/// The view: the GameObject at ViewResourcePath, instantiated on first use and kept after.
		/// </summary>
		protected TView View
		{
			get
			{
				// A plain reference test, so the view is made only once even if it is destroyed.
				if((object)view == null)
				{
					var prefab = Resources.Load<GameObject>(ViewResourcePath);
					view = Object.Instantiate(prefab).GetComponent<TView>();
				}

				return view;
			}
		}
	}
}
