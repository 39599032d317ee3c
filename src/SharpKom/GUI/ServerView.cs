using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace SharpKom.GUI
{
    /// <summary>The window of one logged-in server, docked as a document in the main window.</summary>
    public partial class ServerView : DockContent, ILanguageControl
    {
        public delegate void OnStatusChanged(string message);

        /// <summary>Raised with a new status line for this server, on any thread.</summary>
        public event OnStatusChanged StatusChanged;

        private readonly MainForm mainForm;
        private readonly Server.Server server;
        private string status = "";

        public ServerView(MainForm mainForm, Server.Server server)
        {
            this.mainForm = mainForm;
            this.server = server;
            Text = server.ServerName;
            BackColor = Options.Colors.CommonBackColor;
            Icon = Properties.Resources.SharpKom;
            SetStatus(string.Format(LanguageManager.GetString("Status_LoggedIn"), server.MyName, server.ServerName));
            InitializeReading();
            InitializeDisplay();
            InitializeMessages();
        }

        public void InitializeStrings()
        {
            InitializeReadingStrings();
        }

        public Server.Server Server
        {
            get { return server; }
        }

        public MainForm GetMainForm
        {
            get { return mainForm; }
        }

        /// <summary>The latest status line of this server.</summary>
        public string Status
        {
            get { return status; }
        }

        internal void SetStatus(string message)
        {
            status = message;
            if (StatusChanged != null)
                StatusChanged(message);
        }

        /// <summary>Server views are not part of the saved layout: they need a login.</summary>
        protected override string GetPersistString()
        {
            return null;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            DropMessages();
            SaveOfflineCache();
            server.UnreadChanged -= Server_UnreadChanged;
            server.TextUpdated -= Server_TextUpdated;
            server.DisconnectServer(true);
            base.OnFormClosed(e);
        }
    }
}
