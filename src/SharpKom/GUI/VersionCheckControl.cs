/*
 * Compares the version read from Options.VersionCheckUrl with Application.ProductVersion and shows
 * the outcome beside an icon. Loading the control sets the parent form's title and starts the
 * check; an empty address is reported as Unreachable without a request. Otherwise a thread-pool
 * worker downloads and compares the numbers, and the result is posted to the UI thread, where
 * ShowResult stores it, shows the message and raises CheckCompleted.
 */
using System;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace SharpKom.GUI
{
    /// <summary>
    /// Reads the newest published version number from Options.VersionCheckUrl and says whether it is
    /// newer than, the same as or older than the running version.
    /// </summary>
    public class VersionCheckControl : UserControl, ILanguageControl
    {
        /// <summary>
        /// Result stays NotChecked until ShowResult first runs.
        /// </summary>
        public enum CheckResult { NotChecked, Newer, Same, Older, Unreachable }

        private readonly PictureBox picture = new PictureBox();
        private readonly Label lblMessage = new Label();

        public CheckResult Result { get; private set; }

        public event EventHandler CheckCompleted;

        public VersionCheckControl()
        {
            picture.Image = Properties.Resources.Globe_Question_32;
            picture.SizeMode = PictureBoxSizeMode.CenterImage;
            picture.Dock = DockStyle.Left;
            picture.Width = 64;
            lblMessage.Dock = DockStyle.Fill;
            lblMessage.TextAlign = ContentAlignment.MiddleLeft;
            lblMessage.Name = "lblMessage";
            Controls.Add(lblMessage);
            // The picture is added last so it docks first on the left and the Fill label takes the
            // rest.
            Controls.Add(picture);
        }

        public string Message
        {
            get { return lblMessage.Text; }
        }

        public void InitializeStrings()
        {
            // Outside a form there is no title to set.
            if (ParentForm != null)
                ParentForm.Text = LanguageManager.GetString("VersionCheck_Title");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitializeStrings();
            CheckVersion();
        }

        public void CheckVersion()
        {
            string address = Options.VersionCheckUrl;
            string current = Application.ProductVersion;
            lblMessage.Text = LanguageManager.GetString("VersionCheck_Checking");
            if (address.Trim().Length == 0)
            {
                ShowResult(CheckResult.Unreachable, LanguageManager.GetString("VersionCheck_NoAddress"));
                return;
            }
            ThreadPool.QueueUserWorkItem(delegate
            {
                CheckResult result;
                string message;
                try
                {
                    string published;
                    using (var client = new WebClient())
                        published = client.DownloadString(address).Trim().Split('\n')[0].Trim();
                    int order = ParseVersion(published).CompareTo(ParseVersion(current));
                    // A positive order means the published version is higher than the running one.
                    result = order > 0 ? CheckResult.Newer : order == 0 ? CheckResult.Same : CheckResult.Older;
                    // The resource key comes from the enum name, e.g. "VersionCheck_Newer",
                    // formatted with the running then the published version.
                    message = string.Format(LanguageManager.GetString("VersionCheck_" + result), current, published);
                }
                catch (Exception ex)
                {
                    // Any failure, a network error or an unparsable version, ends as Unreachable
                    // with the exception's message.
                    result = CheckResult.Unreachable;
                    message = string.Format(LanguageManager.GetString("VersionCheck_Unreachable"), ex.Message);
                }
                if (!IsDisposed)
                    BeginInvoke(new Action(() => ShowResult(result, message)));
            });
        }

        /// <summary>Reads "1.2" or "1.2.3" as "1.2.0.0" or "1.2.3.0", so that the two numbers compare by value.</summary>
        private static Version ParseVersion(string text)
        {
            var version = new Version(text);
            // Version gives -1 for a missing build or revision; clamping to 0 makes "1.2" equal to
            // "1.2.0" instead of lower.
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
        }

        private void ShowResult(CheckResult result, string message)
        {
            Result = result;
            lblMessage.Text = message;
            if (CheckCompleted != null)
                CheckCompleted(this, EventArgs.Empty);
        }
    }
}
