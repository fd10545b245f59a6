/*
 * Loads a translation table keyed by English text into a static dictionary and lets listeners know
 * when it has been reloaded. The constructor reads the configured language name, turns it into a
 * LanguageEnum (falling back to English), and fills the map from the "LanguageData" table. The map
 * is static, so every Language instance shares it and each constructor replaces it. SetLanguage
 * only writes the choice to configuration and does not reload the map.
 */
using System.Collections.Generic;
using ConfigurationManager;
using DataBaseManage;

// ReSharper disable once CheckNamespace

namespace LanguageManage
{
    public class Language
    {
        public delegate void UpdateLanguages();

        /// <summary>
        /// Raised by InitLanguages only after the map has been filled.
        /// </summary>
        public event UpdateLanguages UpdateLanguagesEvent;
        private readonly DataBaseInterface _dataBaseInterface;
        private readonly LanguageEnum _currentLanguage;
        /// <summary>
        /// Keyed by the English column; for English, each value equals its key.
        /// </summary>
        public static Dictionary<string, string> MapLanguages;
        private void OnUpdateLanguagesEvent()
        {
            if (UpdateLanguagesEvent != null) UpdateLanguagesEvent();
        }

        public Language(DataBaseInterface dataBaseInterface)
        {
            _dataBaseInterface = dataBaseInterface;
            // Replaces the shared map, so any earlier instance's entries are dropped.
            MapLanguages = new Dictionary<string, string>();
            switch (Configuration.GetLanguage())
            {
                case "English":
                    _currentLanguage = LanguageEnum.English;
                    break;
                case "Chinese":
                    _currentLanguage = LanguageEnum.Chinese;
                    break;
                default:
                    _currentLanguage = LanguageEnum.English;
                    break;
            }

            InitLanguages(_currentLanguage);
        }

        public void InitLanguages(LanguageEnum languageEnum)
        {
            // Clearing first lets InitLanguages be called again; a repeated English text in the
            // table would still make Add throw.
            MapLanguages.Clear();
            var columnNames = new List<string> {"English"};
            switch (languageEnum)
            {
                case LanguageEnum.English:
                    foreach (var mDictionary in _dataBaseInterface.FindData("LanguageData", columnNames, null))
                    {
                        MapLanguages.Add(mDictionary[columnNames[0]], mDictionary[columnNames[0]]);
                    }
                    break;
                case LanguageEnum.Chinese:
                    // columnNames[0] stays "English" as the key and columnNames[1] "Chinese"
                    // supplies the value.
                    columnNames.Add("Chinese");
                    foreach (var mDictionary in _dataBaseInterface.FindData("LanguageData", columnNames, null))
                    {
                        MapLanguages.Add(mDictionary[columnNames[0]], mDictionary[columnNames[1]]);
                    }
                    break;
                default:
                    // Returns without raising the event, leaving the map empty.
                    return;
            }
            OnUpdateLanguagesEvent();
        }

        public LanguageEnum GetCurrentLanguage()
        {
            return _currentLanguage;
        }

        public bool SetLanguage(LanguageEnum language)
        {
            var mString = "";
            switch (language)
            {
                case LanguageEnum.English:
                    mString = "English";
                    break;
                case LanguageEnum.Chinese:
                    mString = "Chinese";
                    break;
                default:
                    mString = "English";
                    break;
            }

            // Only the configured name changes; _currentLanguage and the map keep their values.
            return Configuration.SetLanguage(mString);
        }

        /// <summary>
        /// Gives the label for showing a language, for example "简体中文" for Chinese.
        /// </summary>
        public static string ShowString(LanguageEnum language)
        {
            var mString = "";
            switch (language)
            {
                case LanguageEnum.English:
                    mString = "English";
                    break;
                case LanguageEnum.Chinese:
                    mString = "简体中文";
                    break;
                default:
                    mString = "English";
                    break;
            }

            return mString;
        }
    }
}
