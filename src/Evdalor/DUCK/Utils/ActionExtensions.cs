using System;

namespace Evdalor.DUCK.Utils
{
	public static class ActionExtensions
	{
		/// <summary>
		/// Calls the action if it is not null.
		/// </summary>
		/// <param name="action">The action, or an event with no handlers.</param>
		public static void SafeInvoke(this Action action)
		{
			if(action != null)
			{
				action();
			}
		}

		/// <summary>
		/// Calls the action with its argument if it is not null.
		/// </summary>
		/// <typeparam name="T">The type of the argument.</typeparam>
		/// <param name="action">The action, or an event with no handlers.</param>
		/// <param name="argument">The value passed to the action.</param>
		public static void SafeInvoke<T>(this Action<T> action, T argument)
		{
			if(action != null)
			{
				action(argument);
			}
		}
	}
}
