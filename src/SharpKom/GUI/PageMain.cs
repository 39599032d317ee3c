/*
 * An options page for general settings. OnInit copies stored options into the controls, and
 * OnApply writes the controls back. Language is held as a combo index mapped to culture names, and
 * the language manager is told only when the culture actually changes. The two buttons reset the
 * main form's layouts or open the system sound settings.
 */
using System;
using System.Windows.Forms;
using FirefoxDialog;
using System.Diagnostics;
using SharpKom.Server;
using SharpKom.Properties;

namespace SharpKom.GUI
{
    public partial class PageMain : PropertyPage
    {
        public PageMain()
        {
            InitializeComponent();
            // Item order matters: OnInit and OnApply map index 0 to en-US and index 1 to sv-SE.
            languageComboBox.Items.Add("English");
            languageComboBox.Items.Add("Swedish");
        }

        public override void OnInit()
        {
            // Minimized wins when both stored flags are set, and neither flag checks Standard;
            // Fullscreen is never selected here.
            if (Options.StartAsMinimized)
            {
                startAsMinimized.Checked = true;
            }
            else if (Options.StartAsMaximized)
            {
                startAsMaximized.Checked = true;
            }
            else
            {
                startAsNone.Checked = true;
            }

            chkMinimizeToTray.Checked = Options.MinimizeToTray;
            chkSaveInstantMessageHistory.Checked = Options.SaveInstantMessageHistory;
            chkShowGravatars.Checked = Options.ShowGravatars;
            chkShowDiffmarkersByDefault.Checked = Options.ShowDiffmarkersByDefault;

            // Any culture other than sv-SE, including an unset one, shows English.
            if (Options.Language == "sv-SE")
            {
                languageComboBox.SelectedIndex = 1;
            }
            else
            {
                languageComboBox.SelectedIndex = 0;
            }

            optSaveLayout.Checked = Options.SaveLayout;
            optDontSaveLayout.Checked = !Options.SaveLayout;
        }

        public override void OnSetActive()
        {
        }

        public override void OnApply()
        {
            // The radio buttons are exclusive, so at most one of these flags becomes true;
            // Standard or Fullscreen leaves both false.
            Options.StartAsMinimized = startAsMinimized.Checked;
            Options.StartAsMaximized = startAsMaximized.Checked;
            Options.MinimizeToTray = chkMinimizeToTray.Checked;
            Options.SaveInstantMessageHistory = chkSaveInstantMessageHistory.Checked;
            Options.SaveLayout = optSaveLayout.Checked;
            Options.ShowGravatars = chkShowGravatars.Checked;
            Options.ShowDiffmarkersByDefault = chkShowDiffmarkersByDefault.Checked;

            string oldLanguage = Options.Language;
            // With no selection (index -1) neither branch runs, so the language stays as it was.
            if (languageComboBox.SelectedIndex == 0)
            {
                Options.Language = "en-US";
            }
            else if (languageComboBox.SelectedIndex == 1)
            {
                Options.Language = "sv-SE";
            }

            if (Options.Language != oldLanguage)
            {
                LanguageManager.SetLanguage(Options.Language);
            }
        }

        /// <summary>
        /// Returns the first open MainForm, or null when none is open.
        /// </summary>
        private static MainForm GetMainForm
        {
            get
            {
                foreach (Object form in Application.OpenForms)
                {
                    if (form is MainForm)
                    {
                        return form as MainForm;
                    }
                }
                return null;
            }
        }

        private void btnResetLayout_Click(object sender, EventArgs e)
        {
            GetMainForm.ResetAllLayouts();
        }

        private void btnConfigureSounds_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the Windows sound control panel applet through the control command.
                Process.Start("control", "mmsys.cpl,,2");
            }
            catch (Exception ex)
            {
                // A failure to start is only logged and is not shown to the user.
                SharpKomLog.Log(ex.ToString());
            }
        }
    }
}
