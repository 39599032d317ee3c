using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace SharpKom.GUI
{
    /// <summary>
    /// The program's texts in English and Swedish, read from the string tables Strings.en-US.txt and
    /// Strings.sv-SE.txt (one "key=value" a line, \n for a new line).
    /// </summary>
    public static class LanguageManager
    {
        private static Dictionary<string, string> strings;
        private static string currentLanguage;

        public static string CurrentLanguage
        {
            get { return currentLanguage ?? "en-US"; }
        }

        /// <summary>The first key of the review commands (Swedish "Återse" on å, English "Review" on r).</summary>
        public static Keys ReviewKey
        {
            get { return CurrentLanguage == "sv-SE" ? Keys.Oem6 : Keys.R; }
        }

        public static string GetString(string key)
        {
            if (strings == null)
                strings = ReadTable(CurrentLanguage);
            string value;
            if (strings.TryGetValue(key, out value))
                return value;
            return key;
        }

        /// <summary>Switches to "en-US" or "sv-SE" and sets the texts of every open ILanguageControl again.</summary>
        public static void SetLanguage(string language)
        {
            if (language != "sv-SE")
                language = "en-US";
            currentLanguage = language;
            strings = ReadTable(language);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);

            var done = new HashSet<ILanguageControl>();
            foreach (Form form in Application.OpenForms)
                InitializeStrings(form, done);
        }

        private static void InitializeStrings(Control control, HashSet<ILanguageControl> done)
        {
            var languageControl = control as ILanguageControl;
            if (languageControl != null && done.Add(languageControl))
                languageControl.InitializeStrings();
            foreach (Control child in control.Controls)
                InitializeStrings(child, done);
        }

        private static Dictionary<string, string> ReadTable(string language)
        {
            var table = new Dictionary<string, string>();
            using (var stream = typeof(LanguageManager).Assembly.GetManifestResourceStream("SharpKom.GUI.Strings." + language + ".txt"))
            using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int eq = line.IndexOf('=');
                    if (eq <= 0 || line.StartsWith("#"))
                        continue;
                    table[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", Environment.NewLine);
                }
            }
            return table;
        }
    }
}
