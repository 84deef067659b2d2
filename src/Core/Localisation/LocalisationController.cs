#pragma warning disable 1591

namespace Assets.Scripts.Core.Localisation
{
    using SimpleJSON;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Everything loads in the static constructor on first use. A missing or malformed resource
    /// makes that first access throw TypeInitializationException.
    /// </summary>
    public static class LocalisationController
    {
        public const string FALL_BACK_SPRITE_SUFFIX = "fallback";

        public const string FALL_BACK_LANGUAGE_CODE = "en_US";

        public const string LOCALISATION_FOLDER = "Localisation";

        public const int LANGUAGE_ID_LENGTH = 2;

        private static readonly string languageIdString;

        private static JSONNode localisationData;
        private static readonly Dictionary<string, Sprite> localisationSpriteByName;
        private static JSONClass localisedTextData;

        static LocalisationController()
        {
            // Resources paths use '/', which this character is on every platform.
            char pathSeparator = Path.AltDirectorySeparatorChar;

            // load all data about languages and localisation for text and sprites
            var localisationDataTextAsset = Resources.Load<TextAsset>(LOCALISATION_FOLDER + pathSeparator + "localisation_data");
            // Expects "localisation_data" to hold "languages", each entry with a "code" and an
            // "id", and "localised_text".
            localisationData = JSON.Parse(localisationDataTextAsset.text)["localisation_data"];
            var languageData = (JSONClass)localisationData.AsObject["languages"];

            // gather all the language codes that are supported by building respecting project
            List<string> languageCodesSupported = languageData.keys.Select(key => languageData[key]).Select(language => language["code"].Value).ToList();

            string userLanguageCode = string.Empty;

            // gather all languages that the user's device supports
            List<string> allUserLanguagesSerialized = Babelfish.GetAllSerializations();

            // The first device language, in the order GetAllSerializations returns them, that the
            // project supports is chosen.
            foreach (var deviceLanguageCode in allUserLanguagesSerialized)
            {
                if (languageCodesSupported.Contains(deviceLanguageCode))
                {
                    // matched the users language with a supported one
                    userLanguageCode = deviceLanguageCode;
                    break;
                }
            }

            // no supported user language found on device fall back to default language (english)
            if (string.IsNullOrEmpty(userLanguageCode) || !languageCodesSupported.Contains(userLanguageCode))
            {
                // en_US must be listed among the languages, otherwise no id is assigned.
                userLanguageCode = FALL_BACK_LANGUAGE_CODE;
            }

            // find the user language's corresponding id
            foreach (var language in languageData.keys.Select(key => languageData[key])
                                        .Select(language => new
                                        {
                                            language,
                                            languageCode = language["code"].Value
                                        })
                                        .Where(
                                            // only care about the user's supported language
                                            a => a.languageCode == userLanguageCode)
                                        .Select(a => a.language))
            {
                // If several languages share a code, the id of the last one wins.
                languageIdString = language["id"];
            }

            //Load all sprites related to language and set fall back as means to fail safe another language being displayed on screen and not the users set language
            var localisedSprites = Resources.LoadAll<Sprite>(LOCALISATION_FOLDER + pathSeparator + "Sprites" + pathSeparator + languageIdString);
            var fallbackLocalisedSprites = Resources.LoadAll<Sprite>(LOCALISATION_FOLDER + pathSeparator + "Sprites" + pathSeparator + FALL_BACK_SPRITE_SUFFIX);
            localisationSpriteByName = new Dictionary<string, Sprite>();
            foreach (Sprite localisedSprite in localisedSprites)
            {
                localisationSpriteByName[localisedSprite.name] = localisedSprite;
            }

            // Both sets share one map, and GetLocalisedSprite tells them apart by name suffix. On
            // an identical name the fallback sprite, added last, wins.
            foreach (Sprite fallbackLocalisedSprite in fallbackLocalisedSprites)
            {
                localisationSpriteByName[fallbackLocalisedSprite.name] = fallbackLocalisedSprite;
            }

            localisedTextData = (JSONClass)localisationData.AsObject["localised_text"];
        }

        public static string CurrentLanguageIdString
        {
            get
            {
                return languageIdString;
            }
        }

        public static Sprite GetLocalisedSprite(string imageName)
        {
            // Drops the last 2 characters. For example, "title_en" with id "de" looks up
            // "title_de", then "title_fallback". Names shorter than 2 characters make Substring
            // throw.
            var imageNameWithoutLanguageId = imageName.Substring(0, imageName.Length - LANGUAGE_ID_LENGTH);
            var localisedSpriteName = imageNameWithoutLanguageId + languageIdString;

            Sprite localisedSprite;
            localisationSpriteByName.TryGetValue(localisedSpriteName, out localisedSprite);

            // no image found revert to fallback
            if (!localisedSprite)
            {
                var fallBackSpriteName = imageNameWithoutLanguageId + FALL_BACK_SPRITE_SUFFIX;
                localisationSpriteByName.TryGetValue(fallBackSpriteName, out localisedSprite);
            }

            return localisedSprite;
        }

        public static string GetLocalisedText(string textName)
        {
            // Layout: localised_text[textName][languageId]. For example,
            // localised_text["play"]["de"].
            return localisedTextData[textName][languageIdString].Value;
        }
    }
}
