using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Markup;

namespace Feature_Manager.UC_Dynamic
{
    /// <summary>
    /// The string dictionaries lie in the Language folder beside the exe, one per UI culture, such
    /// as Language\en-US.xaml.
    /// </summary>
    public static class C_Localization
    {
        private const string DefaultLanguage = "en-US";

        private static string LanguageFilePath(string languageName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language", languageName + ".xaml");
        }

        /// <summary>
        /// The current UI culture's name, or en-US where the program ships no dictionary for it.
        /// </summary>
        public static string GetCurrentUILanguageResourceName()
        {
            string languageName = CultureInfo.CurrentUICulture.Name;
            return File.Exists(LanguageFilePath(languageName)) ? languageName : DefaultLanguage;
        }

        /// <summary>
        /// Merges the named dictionary into the window's resources, where TryFindResource finds
        /// its strings.
        /// </summary>
        public static void ChangeToSelectedLanguage(string languageName, Window window)
        {
            using (FileStream stream = File.OpenRead(LanguageFilePath(languageName)))
            {
                window.Resources.MergedDictionaries.Add((ResourceDictionary)XamlReader.Load(stream));
            }
        }
    }
}
