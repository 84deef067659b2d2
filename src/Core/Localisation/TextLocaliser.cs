/*
 * At start, replaces a Text component's content with the localised string found under a key set in
 * the editor.
 */
#pragma warning disable 1591

namespace Assets.Scripts.Core.Localisation
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Text))]
    public class TextLocaliser : MonoBehaviour
    {
        [SerializeField]
        private Text localisableText;

        [SerializeField]
        private string localisableTextName;

        private void Start()
        {
            var newText = LocalisationController.GetLocalisedText(localisableTextName);
            // An empty lookup result leaves the text authored in the editor in place.
            if (!string.IsNullOrEmpty(newText))
            {
                localisableText.text = newText;
            }
        }
    }
}
