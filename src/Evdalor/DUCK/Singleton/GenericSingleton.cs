using System;

namespace Evdalor.DUCK.Singleton
{
	/// <summary>
	/// A plain C# singleton. The one instance of T is made on the first read of Instance, through
	/// T's parameterless constructor, which may be private so that nothing else can make one.
	/// </summary>
	/// <typeparam name="T">The class deriving from this one.</typeparam>
	public abstract class GenericSingleton<T> where T : class
	{
		private static T instance;

		/// <summary>
		/// The single instance of T, made on first use.
		/// </summary>
		public static T Instance
		{
			get
			{
				// The field is set only once the constructor has returned, so a constructor that
				// reads its own Instance would make a second one.
				if(instance == null)
				{
					instance = (T)Activator.CreateInstance(typeof(T), true);
				}

				return instance;
			}
		}
	}
}
