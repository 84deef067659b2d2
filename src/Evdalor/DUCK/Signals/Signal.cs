using System;
using Evdalor.DUCK.Utils;

namespace Evdalor.DUCK.Signals
{
	/// <summary>
	/// A typed event object: every listener added receives each dispatched value, in the order the
	/// listeners were added. A listener added or removed during a dispatch takes effect from the
	/// next one.
	/// </summary>
	/// <typeparam name="T">The type of the dispatched value.</typeparam>
	public class Signal<T>
	{
		private Action<T> listeners;

		/// <summary>
		/// Adds a listener. Adding the same one twice makes it called twice.
		/// </summary>
		public void Add(Action<T> listener)
		{
			listeners += listener;
		}

		/// <summary>
		/// Removes one copy of a listener; an unknown listener is ignored.
		/// </summary>
		public void Remove(Action<T> listener)
		{
			listeners -= listener;
		}

		/// <summary>
		/// Calls every listener with the value.
		/// </summary>
		public void Dispatch(T value)
		{
			listeners.SafeInvoke(value);
		}
	}

	/// <summary>
	/// A signal that carries no value.
	/// </summary>
	public class Signal
	{
		private Action listeners;

		/// <summary>
		/// Adds a listener. Adding the same one twice makes it called twice.
		/// </summary>
		public void Add(Action listener)
		{
			listeners += listener;
		}

		/// <summary>
		/// Calls every listener.
		/// </summary>
		public void Dispatch()
		{
			listeners.SafeInvoke();
		}
	}
}
