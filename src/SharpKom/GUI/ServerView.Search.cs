using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace SharpKom.GUI
{
    /// <summary>Find texts: one search window per server view.</summary>
    public partial class ServerView
    {
        private SearchTextsWindow searchWindow;

        /// <summary>Opens the Find texts window of this server, or brings it forward.</summary>
        public void FindTexts()
        {
            if (searchWindow == null || searchWindow.IsDisposed)
            {
                var window = searchWindow = new SearchTextsWindow(this);
                FormClosed += delegate { if (!window.IsDisposed) window.Close(); };
            }
            searchWindow.Show(mainForm.dockPanel, DockState.Float);
        }

        /// <summary>The floating window that holds the SearchTextsControl of one server view.</summary>
        private class SearchTextsWindow : DockContent
        {
            public SearchTextsWindow(ServerView serverView)
            {
                var control = new SearchTextsControl { Dock = DockStyle.Fill };
                control.SetServerView(serverView);
                ClientSize = control.Size;
                StartPosition = FormStartPosition.CenterScreen;
                Controls.Add(control);
                Text = string.Format(LanguageManager.GetString("FindTexts_Title"), serverView.Server.ServerName);
                Icon = Properties.Resources.SharpKom;
                BackColor = Options.Colors.CommonBackColor;
            }

            /// <summary>Not part of the saved layout: it needs a login.</summary>
            protected override string GetPersistString()
            {
                return null;
            }
        }
    }
}
