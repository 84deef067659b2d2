namespace Assets.Scripts.PlaymatHub.Objects.PlayableObjects
{
	/// <summary>
	/// List of animations Bubble can play.
	/// </summary>
	public class CharacterActionList
	{
		/// <summary>
		/// Use this when Bubble is happpy.
		/// </summary>
		public const string CELEBRATE = "Celebrate";

		/// <summary>
		/// Use this when Bubble is going to sleep.
		/// </summary>
		public const string SLEEP = "Sleep";

		/// <summary>
		/// Use this when Bubble has woken up.
		/// </summary>
		public const string AWAKE = "Awake";
	}
}
