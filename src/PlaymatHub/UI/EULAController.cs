/*
 * On wake, activates the google object; the ios and amazon objects keep whatever state the scene
 * gives them.
 */
using Assets.Scripts.Core.Localisation;
using UnityEngine;
using UnityEngine.UI;
using Evdalor.DUCK.Singleton;

namespace Assets.Scripts.PlaymatHub.UI
{
	public class EULAController : MonoBehaviour
	{
		[SerializeField]
		GameObject ios;
		[SerializeField]
		GameObject google;
		[SerializeField]
		GameObject amazon;

		void Awake ()
		{
			google.SetActive (true);
		}
	}
}
