/*
 * Builds the main window in code (menus, status bar, dock panel and tray icon), restores the saved
 * layout and, on load, reconnects to the remembered servers. Each connection runs Connect, Login
 * and the optional offline-cache load on a thread-pool thread. BeginInvoke then brings the outcome
 * back to the UI thread, which either docks a new ServerView as a document or shows the error. The
 * status bar shows the front view's status and is refreshed when the active document, a view's
 * status or a view's lifetime changes. Closing the window saves the layout and one line per
 * connection, then closes every view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SharpKom.Server;
using WeifenLuo.WinFormsUI.Docking;

namespace SharpKom.GUI
{
    /// <summary>The main window: menus, the dock panel that holds the server views and tool windows, and the status bar.</summary>
    public partial class MainForm : Form, ILanguageControl
    {
        /// <summary>
        /// Used both on a first start without a saved layout and by ResetAllLayouts.
        /// </summary>
        private static readonly Size DefaultWindowSize = new Size(1000, 700);

        private readonly MenuStrip mainMenu = new MenuStrip();
        private readonly ToolStripMenuItem mnuFile = new ToolStripMenuItem();
        private readonly ToolStripMenuItem mnuConnect = new ToolStripMenuItem();
        private readonly ToolStripMenuItem mnuDisconnect = new ToolStripMenuItem();
        private readonly ToolStripMenuItem mnuExit = new ToolStripMenuItem();
        private readonly ToolStripMenuItem mnuTools = new ToolStripMenuItem();
        private readonly ToolStripMenuItem mnuOptions = new ToolStripMenuItem();
        private readonly ToolStripMenuItem mnuHelp = new ToolStripMenuItem();
        private readonly ToolStripMenuItem mnuAbout = new ToolStripMenuItem();
        private readonly ToolStripMenuItem mnuCheckVersion = new ToolStripMenuItem();
        private readonly StatusStrip statusBar = new StatusStrip();
        private readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        private readonly NotifyIcon trayIcon = new NotifyIcon();
        internal readonly DockPanel dockPanel = new DockPanel();

        public MainForm()
        {
            Text = "SharpKOM";
            Icon = Properties.Resources.SharpKom;
            Size = DefaultWindowSize;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Options.Colors.CommonBackColor;
            KeyPreview = true;

            mnuFile.DropDownItems.AddRange(new ToolStripItem[] { mnuConnect, mnuDisconnect, new ToolStripSeparator(), mnuExit });
            mnuTools.DropDownItems.Add(mnuOptions);
            mnuHelp.DropDownItems.AddRange(new ToolStripItem[] { mnuAbout, mnuCheckVersion });
            mainMenu.Items.AddRange(new ToolStripItem[] { mnuFile, mnuTools, mnuHelp });
            mnuConnect.Click += delegate { new ConnectForm(this).Show(this); };
            mnuDisconnect.Click += delegate { if (ActiveServerView != null) ActiveServerView.Close(); };
            // The Disconnect item's state is worked out each time the File menu opens, from
            // whether any server view exists.
            mnuFile.DropDownOpening += delegate { mnuDisconnect.Enabled = ActiveServerView != null; };
            mnuExit.Click += delegate { Close(); };
            mnuOptions.Click += delegate { ShowOptions(); };
            mnuAbout.Click += delegate { new AboutBox().ShowDialog(this); };
            mnuCheckVersion.Click += delegate { new VersionCheckForm().Show(this); };

            statusBar.Items.Add(statusLabel);
            statusLabel.Spring = true;
            statusLabel.TextAlign = ContentAlignment.MiddleLeft;

            dockPanel.Dock = DockStyle.Fill;
            // Keeps the status bar on the status of whichever document is in front.
            dockPanel.ActiveDocumentChanged += delegate { ShowActiveStatus(); };
            // The Fill control is added first, so it is front-most in z-order and docked last. It
            // takes only the space left after the menu and the status bar have docked to their
            // edges.
            Controls.Add(dockPanel);
            Controls.Add(statusBar);
            Controls.Add(mainMenu);
            MainMenuStrip = mainMenu;

            trayIcon.Icon = Icon;
            trayIcon.Text = Text;
            trayIcon.MouseClick += delegate { RestoreFromTray(); };

            InitializeCommands();
            // Runs after InitializeCommands because it also calls InitializeCommandStrings.
            InitializeStrings();
            LoadLayout();
            // When both options are set, minimized wins.
            if (Options.StartAsMinimized)
                WindowState = FormWindowState.Minimized;
            else if (Options.StartAsMaximized)
                WindowState = FormWindowState.Maximized;
        }

        public void InitializeStrings()
        {
            mnuFile.Text = LanguageManager.GetString("Mnu_File");
            mnuConnect.Text = LanguageManager.GetString("Mnu_Connect");
            mnuDisconnect.Text = LanguageManager.GetString("Mnu_Disconnect");
            mnuExit.Text = LanguageManager.GetString("Mnu_Exit");
            mnuTools.Text = LanguageManager.GetString("Mnu_Tools");
            mnuOptions.Text = LanguageManager.GetString("Mnu_Options");
            mnuHelp.Text = LanguageManager.GetString("Mnu_Help");
            mnuAbout.Text = LanguageManager.GetString("Mnu_About");
            mnuCheckVersion.Text = LanguageManager.GetString("Mnu_CheckVersion");
            InitializeCommandStrings();
            ShowActiveStatus();
        }

        public void SetStatus(string text)
        {
            // May be called from any thread; off the UI thread it posts itself with BeginInvoke
            // and returns without waiting.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(SetStatus), text);
                return;
            }
            statusLabel.Text = text;
        }

        public string StatusText
        {
            get { return statusLabel.Text; }
        }

        /// <summary>The server views, in the order they were opened.</summary>
        public IEnumerable<ServerView> ServerViews
        {
            get { return dockPanel.Contents.OfType<ServerView>(); }
        }

        /// <summary>The server view in front, or null when none is open.</summary>
        public ServerView ActiveServerView
        {
            // Falls back to the first server view when the active document is not a ServerView.
            get { return dockPanel.ActiveDocument as ServerView ?? ServerViews.FirstOrDefault(); }
        }

        /// <summary>
        /// Connects and logs in (in the background) as the connection info says and opens a server view
        /// for it. A failed login shows the server's message and opens the Connect dialog again, with
        /// name completion through the still connected server.
        /// </summary>
        public void AddServerView(ConnectionInfo connectionInfo)
        {
            var server = new Server.Server(connectionInfo);
            SetStatus(string.Format(LanguageManager.GetString("Status_Connecting"), connectionInfo.serverName));
            // The network work runs off the UI thread. connected records whether Connect got
            // through, so a failure in Login or in the cache load can be told apart from a failed
            // connect.
            ThreadPool.QueueUserWorkItem(delegate
            {
                Exception error = null;
                bool connected = false;
                try
                {
                    server.Connect();
                    connected = true;
                    server.Login();
                    if (Options.UseOfflineCache)
                        server.LoadOfflineCache(ServerView.OfflineCacheFile(server));
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                // The result is handled on the UI thread, since the form and the new view are
                // touched there.
                BeginInvoke(new Action(delegate
                {
                    if (error == null)
                    {
                        OpenServerView(server);
                        return;
                    }
                    ShowActiveStatus();
                    MessageBox.Show(this, error.Message, Server.Server.client_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // After a successful connect, ConnectForm gets the live server, so the user
                    // can retry the login on the same connection. After a failed connect, only the
                    // message is shown.
                    if (connected)
                        new ConnectForm(this, server, connectionInfo).Show(this);
                }));
            });
        }

        private void OpenServerView(Server.Server server)
        {
            var serverView = new ServerView(this, server);
            serverView.StatusChanged += delegate { ShowActiveStatus(); };
            serverView.FormClosed += delegate { ShowActiveStatus(); };
            serverView.Show(dockPanel, DockState.Document);
            // Called after Show, so the view is docked before it takes the keyboard.
            serverView.EnterNavigationMode();
            ShowActiveStatus();
        }

        /// <summary>Brings the next open server view to the front.</summary>
        public void NextLysKOM()
        {
            var views = ServerViews.ToList();
            if (views.Count == 0)
                return;
            // If the front view is not in the list, IndexOf gives -1 and the first view is chosen;
            // with three views and the third in front, (2 + 1) % 3 = 0 wraps to the first.
            views[(views.IndexOf(ActiveServerView) + 1) % views.Count].Activate();
        }

        private void ShowActiveStatus()
        {
            var view = ActiveServerView;
            // A view whose FormClosed has just fired can still be returned here, so a disposed
            // view shows the not-connected text instead of its status.
            SetStatus(view != null && !view.IsDisposed ? view.Status : LanguageManager.GetString("Status_NotConnected"));
        }

        private void ShowOptions()
        {
            using (var dialog = new FirefoxDialog.PageDialog())
            {
                // Strips the access-key ampersand and trailing dots, so "&Options..." becomes
                // "Options".
                dialog.Text = mnuOptions.Text.Replace("&", "").TrimEnd('.');
                dialog.AddPage("General", new PageMain());
                dialog.AddPage("Network", new PageNetwork());
                foreach (var view in ServerViews)
                    AddServerPages(dialog, view.Server, view.SetStatus);
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// Adds the settings pages of one server, named with the server's name. On OK or Apply the
        /// changed pages write into a copy of the user area, which is saved on the server if it
        /// changed; <paramref name="report"/> gets the outcome on the reader thread. The pages stop
        /// listening to the server when the dialog closes.
        /// </summary>
        internal static void AddServerPages(FirefoxDialog.PageDialog dialog, Server.Server server, Action<string> report)
        {
            // pages and names are parallel arrays: index i of names is the string key for the
            // title of pages[i].
            var pages = new PageServerCommonSubpage[] { new PageServerFriendsidiots(server), new PageServerConferencefilters(server), new PageServerMarktypes(server) };
            var names = new[] { "PageServer_FriendsIdiots", "PageServer_Filters", "PageServer_MarkTypes" };
            for (int i = 0; i < pages.Length; i++)
                dialog.AddPage(string.Format(LanguageManager.GetString(names[i]), server.ServerName), pages[i]);
            dialog.Applied += delegate
            {
                // The copy is built from the current area's text, so pages change only the copy
                // until it is saved.
                var userArea = new Server.UserArea.UserArea(server.CurrentUserArea.ToText());
                foreach (var page in pages.Where(p => p.ContentChanged))
                    page.ApplyChanges(userArea);
                // A request is sent only when the text differs, so changes that cancel out save
                // nothing. The callback's message is built from request.error.
                if (userArea.ToText() != server.CurrentUserArea.ToText())
                    server.SaveUserArea(userArea, request => report(request.error.isError
                        ? string.Format(LanguageManager.GetString("Status_SettingsNotSaved"), server.ServerName, Errors.ErrorMessage(request.error))
                        : string.Format(LanguageManager.GetString("Status_SettingsSaved"), server.ServerName)));
            };
            dialog.FormClosed += delegate
            {
                // Detaches the pages from the server's events so they stop reacting after the
                // dialog is gone.
                foreach (var page in pages)
                    page.UnSubscribeEvents();
            };
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Only while visible: on a minimize with the tray option set, the window is hidden and
            // only the tray icon stays, and a click on it calls RestoreFromTray.
            if (WindowState == FormWindowState.Minimized && Options.MinimizeToTray && Visible)
            {
                trayIcon.Visible = true;
                Hide();
            }
        }

        private void RestoreFromTray()
        {
            Show();
            // Show comes before the state change and the icon is hidden last, so the window is on
            // screen before the tray icon goes away.
            WindowState = FormWindowState.Normal;
            trayIcon.Visible = false;
            Activate();
        }

        /// <summary>Puts the window and the dock areas back to the program's default layout.</summary>
        public void ResetAllLayouts()
        {
            WindowState = FormWindowState.Normal;
            Size = DefaultWindowSize;
            // The default dock layout is read from an XML resource embedded in the program.
            using (var stream = new MemoryStream(Properties.Resources.DockPanel_Default_config))
                dockPanel.LoadFromXml(stream, null);
        }

        private void LoadLayout()
        {
            // With layout saving off or nothing saved yet, the defaults are used.
            if (!Options.SaveLayout || Options.DockLayout.Length == 0)
            {
                ResetAllLayouts();
                return;
            }
            var bounds = new Rectangle(Options.GetIntValue("MainForm_Left"), Options.GetIntValue("MainForm_Top"),
                Options.GetIntValue("MainForm_Width"), Options.GetIntValue("MainForm_Height"));
            // A stored width or height of zero or less is ignored, and the window keeps its
            // centred default placement.
            if (bounds.Width > 0 && bounds.Height > 0)
            {
                StartPosition = FormStartPosition.Manual;
                Bounds = bounds;
            }
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(Options.DockLayout)))
                dockPanel.LoadFromXml(stream, null);
        }

        private void SaveLayout()
        {
            // When maximized or minimized, RestoreBounds is saved, so the next start opens at the
            // normal size rather than the maximized or minimized one.
            Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            Options.SetIntValue("MainForm_Left", bounds.Left);
            Options.SetIntValue("MainForm_Top", bounds.Top);
            Options.SetIntValue("MainForm_Width", bounds.Width);
            Options.SetIntValue("MainForm_Height", bounds.Height);
            using (var stream = new MemoryStream())
            {
                dockPanel.SaveAsXml(stream);
                // The decoded XML may start with a byte-order mark character; it is trimmed before
                // the text is stored.
                Options.DockLayout = Encoding.UTF8.GetString(stream.ToArray()).TrimStart('\uFEFF');
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Options.RememberConnections)
                return;
            // Each line is one connection in the tab-separated form written by OnFormClosing:
            // server, port, user, password, invisible. The user field holds the user's number, so
            // reconnecting logs in by number.
            foreach (string line in Options.RememberedConnections.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fields = line.Split('\t');
                AddServerView(new ConnectionInfo
                {
                    serverName = fields[0],
                    portNo = int.Parse(fields[1]),
                    userNameOrNumber = fields[2],
                    password = fields[3],
                    invisible = bool.Parse(fields[4])
                });
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // If another handler cancelled the close, nothing is saved and the views stay open.
            if (e.Cancel)
                return;
            if (Options.SaveLayout)
                SaveLayout();
            // Writes one line per open view, or an empty string when connections are not
            // remembered, which clears earlier entries.
            Options.RememberedConnections = !Options.RememberConnections ? "" : string.Join("\n", ServerViews.Select(view =>
                string.Join("\t", view.Server.ServerName, view.Server.ConnectionInfo.portNo.ToString(), view.Server.MyNumber.ToString(),
                    view.Server.ConnectionInfo.password, view.Server.ConnectionInfo.invisible.ToString())).ToArray());
            // Copied to a list first, so closing a view does not change the sequence being walked.
            foreach (var view in ServerViews.ToList())
                view.Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The tray icon is hidden before it is disposed, so it does not stay behind in the
            // notification area.
            trayIcon.Visible = false;
            trayIcon.Dispose();
            base.OnFormClosed(e);
        }
    }
}
