// Stand-in for the Chartboost ad SDK (ChartboostSDK.CBLocation): a named place in the game where an ad may show.
namespace ChartboostSDK
{
	public sealed class CBLocation
	{
		private CBLocation(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public static CBLocation locationFromName(string name)
		{
			return new CBLocation(name);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
