/*
 * At start, swaps an Image's sprite for the current language's version, chosen by the sprite's own
 * name.
 */
#pragma warning disable 1591

namespace Assets.Scripts.Core.Localisation
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Image))]
    public class ImageLocaliser : MonoBehaviour
    {
        [SerializeField]
        private Image localisableImage;

        private void Start()
        {
            // The name's last two characters are replaced with the language id; a null result
            // keeps the original sprite.
            var newSprite = LocalisationController.GetLocalisedSprite(localisableImage.sprite.name);
            if (newSprite)
            {
                localisableImage.sprite = newSprite;
            }
        }
    }
}
