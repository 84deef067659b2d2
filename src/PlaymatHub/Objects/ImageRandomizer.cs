/*
 * Shows a random sprite from the serialized list on the required Image, once in Awake and again
 * each time ChooseImage is called.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Evdalor.DUCK.Utils;

namespace Assets.Scripts.PlaymatHub.Objects
{
	[RequireComponent(typeof(Image))]
	public class ImageRandomizer : MonoBehaviour 
	{
		[SerializeField] List<Sprite> sprites;
		Image image;
		void Awake()
		{
			image = GetComponent<Image>();
			ChooseImage();
		}
		public void ChooseImage()
		{
			var sprite = sprites.Random();
			image.sprite = sprite;
		}
	}	
}
