using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace SharpKom.GUI
{
    /// <summary>
    /// The program's settings, kept in SharpKom.settings.xml under PreferencePath.
    /// Every change is written to the file at once, so a setting survives a restart.
    /// </summary>
    public static class Options
    {
        private const string SettingsFileName = "SharpKom.settings.xml";
        private static readonly object optionsLock = new object();
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static string preferencePath;
        private static readonly ColorOptions colors = new ColorOptions();

        /// <summary>The folder of the settings file, the log and the caches; created when first asked for.</summary>
        public static string PreferencePath
        {
            get
            {
                if (preferencePath == null)
                    preferencePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SharpKom");
                Directory.CreateDirectory(preferencePath);
                return preferencePath;
            }
            set
            {
                preferencePath = value;
            }
        }

        private static string SettingsFile
        {
            get { return Path.Combine(PreferencePath, SettingsFileName); }
        }

        /// <summary>Reads the settings file, forgetting what was set before; a missing file gives the defaults.</summary>
        public static void Load()
        {
            lock (optionsLock)
            {
                values.Clear();
                if (!File.Exists(SettingsFile))
                    return;
                var doc = new XmlDocument();
                try
                {
                    doc.Load(SettingsFile);
                }
                catch (XmlException)
                {
                    return;
                }
                foreach (XmlElement option in doc.DocumentElement.GetElementsByTagName("Option"))
                    values[option.GetAttribute("name")] = option.InnerText;
            }
        }

        private static void Save()
        {
            var doc = new XmlDocument();
            var root = doc.CreateElement("Options");
            doc.AppendChild(root);
            foreach (var pair in values)
            {
                var option = doc.CreateElement("Option");
                option.SetAttribute("name", pair.Key);
                option.InnerText = pair.Value;
                root.AppendChild(option);
            }
            doc.Save(SettingsFile);
        }

        private static string GetValue(string name, string defaultValue)
        {
            lock (optionsLock)
            {
                string value;
                return values.TryGetValue(name, out value) ? value : defaultValue;
            }
        }

        private static void SetValue(string name, string value)
        {
            lock (optionsLock)
            {
                values[name] = value;
                Save();
            }
        }

        private static bool GetBool(string name, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetValue(name, null), out value) ? value : defaultValue;
        }

        private static void SetBool(string name, bool value)
        {
            SetValue(name, value.ToString());
        }

        public static int GetIntValue(string name)
        {
            int value;
            return int.TryParse(GetValue(name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public static void SetIntValue(string name, int value)
        {
            SetValue(name, value.ToString(CultureInfo.InvariantCulture));
        }

        public static ColorOptions Colors
        {
            get { return colors; }
        }

        public static string Language
        {
            get { return GetValue("Language", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "sv" ? "sv-SE" : "en-US"); }
            set { SetValue("Language", value); }
        }

        public static bool StartAsMinimized { get { return GetBool("StartAsMinimized", false); } set { SetBool("StartAsMinimized", value); } }
        public static bool StartAsMaximized { get { return GetBool("StartAsMaximized", false); } set { SetBool("StartAsMaximized", value); } }
        public static bool MinimizeToTray { get { return GetBool("MinimizeToTray", false); } set { SetBool("MinimizeToTray", value); } }
        public static bool SaveInstantMessageHistory { get { return GetBool("SaveInstantMessageHistory", false); } set { SetBool("SaveInstantMessageHistory", value); } }
        public static bool ShowGravatars { get { return GetBool("ShowGravatars", false); } set { SetBool("ShowGravatars", value); } }
        public static bool ShowThreadTree { get { return GetBool("ShowThreadTree", false); } set { SetBool("ShowThreadTree", value); } }
        public static bool ShowDiffmarkersByDefault { get { return GetBool("ShowDiffmarkersByDefault", false); } set { SetBool("ShowDiffmarkersByDefault", value); } }

        /// <summary>Raised (on the thread that set it) when UseFixedFont changes, so that open text views switch font.</summary>
        public static event EventHandler UseFixedFontChanged;

        /// <summary>Texts are shown in a fixed-width font.</summary>
        public static bool UseFixedFont
        {
            get { return GetBool("UseFixedFont", false); }
            set
            {
                bool changed = value != UseFixedFont;
                SetBool("UseFixedFont", value);
                EventHandler handler = UseFixedFontChanged;
                if (changed && handler != null)
                    handler(null, EventArgs.Empty);
            }
        }
        /// <summary>Raised (on the thread that set it) when BreakAt70 changes, so that open new texts switch.</summary>
        public static event EventHandler BreakAt70Change;

        /// <summary>New texts break their lines at 70 characters while typing and are sent as text/x-kom-basic.</summary>
        public static bool BreakAt70
        {
            get { return GetBool("BreakAt70", true); }
            set
            {
                bool changed = value != BreakAt70;
                SetBool("BreakAt70", value);
                EventHandler handler = BreakAt70Change;
                if (changed && handler != null)
                    handler(null, EventArgs.Empty);
            }
        }

        /// <summary>The charset new texts are sent in: "UTF-8", or else ISO-8859-1 (asking before UTF-8 when a text needs it).</summary>
        public static string DefaultSendEncoding { get { return GetValue("DefaultSendEncoding", "ISO-8859-1"); } set { SetValue("DefaultSendEncoding", value); } }
        public static bool SaveLayout { get { return GetBool("SaveLayout", true); } set { SetBool("SaveLayout", value); } }
        public static bool RememberConnections { get { return GetBool("RememberConnections", false); } set { SetBool("RememberConnections", value); } }
        public static bool UseOfflineCache { get { return GetBool("UseOfflineCache", false); } set { SetBool("UseOfflineCache", value); } }
        public static bool AutoReconnect { get { return GetBool("AutoReconnect", false); } set { SetBool("AutoReconnect", value); } }
        public static bool LowBandwidth { get { return GetBool("LowBandwidth", false); } set { SetBool("LowBandwidth", value); } }

        /// <summary>Whether the who-is-on window was last maximized.</summary>
        public static System.Windows.Forms.FormWindowState WhoIsWindowState
        {
            get
            {
                System.Windows.Forms.FormWindowState state;
                return Enum.TryParse(GetValue("WhoIsWindowState", ""), out state) ? state : System.Windows.Forms.FormWindowState.Normal;
            }
            set { SetValue("WhoIsWindowState", value.ToString()); }
        }

        /// <summary>What the user last said he or she is doing.</summary>
        public static string WhatAmIDoing { get { return GetValue("WhatAmIDoing", ""); } set { SetValue("WhatAmIDoing", value); } }

        /// <summary>The servers connected to before, for the Connect dialog's list; never null.</summary>
        public static string[] KnownServers
        {
            get { return GetValue("KnownServers", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries); }
            set { SetValue("KnownServers", string.Join("\n", value)); }
        }

        /// <summary>The servers open at exit, reopened at start when RememberConnections is on: one line each, "host TAB port TAB person TAB password TAB invisible".</summary>
        public static string RememberedConnections { get { return GetValue("RememberedConnections", ""); } set { SetValue("RememberedConnections", value); } }

        /// <summary>The main window's dock layout, as the DockPanel writes it; empty when none is saved.</summary>
        public static string DockLayout { get { return GetValue("DockLayout", ""); } set { SetValue("DockLayout", value); } }

        /// <summary>Where the version check reads the newest version number (a URL or a file).</summary>
        public static string VersionCheckUrl { get { return GetValue("VersionCheckUrl", ""); } set { SetValue("VersionCheckUrl", value); } }
    }
}
