using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace SharpKom.GUI
{
    /// <summary>The main window: menus, the dock panel that holds the server views and tool windows, and the status bar.</summary>
    public class MainForm : Form, ILanguageControl
    {
        private static readonly Size DefaultWindowSize = new Size(1000, 700);

        private readonly MenuStrip mainMenu = new MenuStrip();
        private readonly ToolStripMenuItem mnuFile = new ToolStripMenuItem();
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

            mnuFile.DropDownItems.Add(mnuExit);
            mnuTools.DropDownItems.Add(mnuOptions);
            mnuHelp.DropDownItems.AddRange(new ToolStripItem[] { mnuAbout, mnuCheckVersion });
            mainMenu.Items.AddRange(new ToolStripItem[] { mnuFile, mnuTools, mnuHelp });
            mnuExit.Click += delegate { Close(); };
            mnuOptions.Click += delegate { ShowOptions(); };
            mnuAbout.Click += delegate { new AboutBox().ShowDialog(this); };
            mnuCheckVersion.Click += delegate { new VersionCheckForm().Show(this); };

            statusBar.Items.Add(statusLabel);
            statusLabel.Spring = true;
            statusLabel.TextAlign = ContentAlignment.MiddleLeft;

            dockPanel.Dock = DockStyle.Fill;
            Controls.Add(dockPanel);
            Controls.Add(statusBar);
            Controls.Add(mainMenu);
            MainMenuStrip = mainMenu;

            trayIcon.Icon = Icon;
            trayIcon.Text = Text;
            trayIcon.MouseClick += delegate { RestoreFromTray(); };

            InitializeStrings();
            LoadLayout();
            if (Options.StartAsMinimized)
                WindowState = FormWindowState.Minimized;
            else if (Options.StartAsMaximized)
                WindowState = FormWindowState.Maximized;
        }

        public void InitializeStrings()
        {
            mnuFile.Text = LanguageManager.GetString("Mnu_File");
            mnuExit.Text = LanguageManager.GetString("Mnu_Exit");
            mnuTools.Text = LanguageManager.GetString("Mnu_Tools");
            mnuOptions.Text = LanguageManager.GetString("Mnu_Options");
            mnuHelp.Text = LanguageManager.GetString("Mnu_Help");
            mnuAbout.Text = LanguageManager.GetString("Mnu_About");
            mnuCheckVersion.Text = LanguageManager.GetString("Mnu_CheckVersion");
            SetStatus(LanguageManager.GetString("Status_NotConnected"));
        }

        public void SetStatus(string text)
        {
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

        private void ShowOptions()
        {
            using (var dialog = new FirefoxDialog.PageDialog())
            {
                dialog.Text = mnuOptions.Text.Replace("&", "").TrimEnd('.');
                dialog.AddPage("General", new PageMain());
                dialog.AddPage("Network", new PageNetwork());
                dialog.ShowDialog(this);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (WindowState == FormWindowState.Minimized && Options.MinimizeToTray && Visible)
            {
                trayIcon.Visible = true;
                Hide();
            }
        }

        private void RestoreFromTray()
        {
            Show();
            WindowState = FormWindowState.Normal;
            trayIcon.Visible = false;
            Activate();
        }

        /// <summary>Puts the window and the dock areas back to the program's default layout.</summary>
        public void ResetAllLayouts()
        {
            WindowState = FormWindowState.Normal;
            Size = DefaultWindowSize;
            using (var stream = new MemoryStream(Properties.Resources.DockPanel_Default_config))
                dockPanel.LoadFromXml(stream, null);
        }

        private void LoadLayout()
        {
            if (!Options.SaveLayout || Options.DockLayout.Length == 0)
            {
                ResetAllLayouts();
                return;
            }
            var bounds = new Rectangle(Options.GetIntValue("MainForm_Left"), Options.GetIntValue("MainForm_Top"),
                Options.GetIntValue("MainForm_Width"), Options.GetIntValue("MainForm_Height"));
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
            Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            Options.SetIntValue("MainForm_Left", bounds.Left);
            Options.SetIntValue("MainForm_Top", bounds.Top);
            Options.SetIntValue("MainForm_Width", bounds.Width);
            Options.SetIntValue("MainForm_Height", bounds.Height);
            using (var stream = new MemoryStream())
            {
                dockPanel.SaveAsXml(stream);
                Options.DockLayout = Encoding.UTF8.GetString(stream.ToArray()).TrimStart('\uFEFF');
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel && Options.SaveLayout)
                SaveLayout();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            trayIcon.Visible = false;
            trayIcon.Dispose();
            base.OnFormClosed(e);
        }
    }
}
