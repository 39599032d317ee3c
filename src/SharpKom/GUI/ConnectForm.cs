/*
 * Dialog that collects a server, port, user, password and two flags, then hands a filled
 * ConnectionInfo to the main form to open a server view. Both constructors run CommonConstructor,
 * which builds the controls, sets localized texts, adds the user-entry control and fills the
 * server list from saved history followed by defaults not already in it. The user field is a plain
 * text box, plus a name-completion picker only when a Server is supplied. Connect validates the
 * input, appends the server to history and closes. Closing the form, whether by Connect or Cancel,
 * disconnects any supplied server.
 */
namespace SharpKom.GUI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using SharpKom.Server;

    public class ConnectForm : BaseToolStyleDialog, ILanguageControl
    {
        private string[] DefaultServers;
        private MainForm mainForm;
        /// <summary>
        /// When non-null, the user field becomes a ConferencePicker bound to this server instead of
        /// a plain text box.
        /// </summary>
        private Server server;
        private Label serverLabel;
        private Button connectButton;
        private Button cancelButton;
        private Label portLabel;
        private Label userLabel;
        private Label passwordLabel;
        private TextBox userName;
        private ConferencePicker userNamePicker;
        private TextBox password;
        private Container components;
        private NumericUpDown portNumber;
        private CheckBox invisible;
        private Panel userNamePanel;
        private TextBox confirmPassword;
        private CheckBox chkCreateNewUser;
        private ComboBox serverName;
        private Button btnClearServerHistory;
        
        public ConnectForm(MainForm mF)
        {
            CommonConstructor(mF);
        }

        public ConnectForm(MainForm mF, Server server, ConnectionInfo connectionInfo)
        {
            // Must be set before CommonConstructor, because SpecializedInitializeComponent reads
            // this.server to decide whether to create userNamePicker.
            this.server = server;
            this.CommonConstructor(mF);
            this.serverName.Text = connectionInfo.serverName;
            this.portNumber.Value = connectionInfo.portNo;
            this.password.Text = connectionInfo.password;
            // A known user number wins: it is completed as a conference lookup and the name text
            // is ignored.
            if (connectionInfo.userNumber > 0)
            {
                this.userNamePicker.SetText(connectionInfo.userNumber.ToString());
                this.userNamePicker.DoCompletion(NameLookup.LookupTypes.Conf);
                return;
            }

            // Blank or whitespace-only names are skipped, leaving the picker empty.
            if (connectionInfo.userNameOrNumber.Trim().Length > 0)
            {
                this.userNamePicker.SetText(connectionInfo.userNameOrNumber);
                this.userNamePicker.DoCompletion(NameLookup.LookupTypes.Unknown);
            }
        }

        private void CommonConstructor(MainForm mF)
        {
            this.DefaultServers = new[]
                                      {
                                          "kom.lysator.liu.se", "kom.cd.chalmers.se", "com.helsinki.fi",
                                          "kom.ludd.luth.se", "kom.mds.mdh.se", "myskom.kfib.org",
                                          "kom.sno.pp.se", "kom.stacken.kth.se", "kom.update.uu.se",
                                          "community.roxen.com", "kom.hem.liu.se"};

            // InitializeStrings and SpecializedInitializeComponent both use controls that
            // InitializeComponent creates, so it must run first.
            this.InitializeComponent();
            this.InitializeStrings();
            this.SpecializedInitializeComponent();

            string[] useservers = Options.KnownServers;
            // Array.Sort reorders the returned array in place with the default string comparer
            // before it is shown.
            Array.Sort(useservers);
            this.serverName.Items.AddRange(useservers);
            // A blank item separates history entries from the defaults below it, and is added only
            // when there is history.
            if (useservers.Length > 0)
                this.serverName.Items.Add(string.Empty);

            foreach (string defaultServer in DefaultServers)
            {
                // The comparison ignores case, so a history entry "KOM.LYSATOR.LIU.SE" suppresses
                // the default "kom.lysator.liu.se".
                if (!Array.Exists(useservers, s => s.ToLower() == defaultServer.ToLower()))
                {
                    this.serverName.Items.Add(defaultServer);
                }
            }

            this.mainForm = mF;
            this.ResizeDialogToFitControls();
        }

        /// <summary>
        /// Always creates the text box; with a server, hides it and adds a picker with the same
        /// size and tab index, both filling userNamePanel, so chkCreateNewUser_CheckedChanged can
        /// swap them.
        /// </summary>
        private void SpecializedInitializeComponent()
        {
            this.userName = new TextBox();

            if (this.server != null)
            {
                this.userName.Visible = false;
                this.userNamePicker = new ConferencePicker(this.server, true, false, false);
            }

            this.userName.Dock = DockStyle.Fill;
            this.userName.Name = "userName";
            this.userName.Size = new Size(192, 20);
            this.userName.TabIndex = 5;

            if (this.server != null)
            {
                this.userNamePicker.Dock = DockStyle.Fill;
                this.userNamePicker.Name = "userNamePicker";
                this.userNamePicker.Size = new Size(192, 20);
                this.userNamePicker.TabIndex = 5;
            }

            this.userNamePanel.Controls.Add(this.userName);
            if (this.userNamePicker != null)
                this.userNamePanel.Controls.Add(this.userNamePicker);
        }

        private void connectButton_Click(object sender, EventArgs e)
        {
            // The confirmation field only matters when creating a user; otherwise it is hidden and
            // ignored.
            if (this.chkCreateNewUser.Checked && this.password.Text != this.confirmPassword.Text)
            {
                MessageBox.Show(LanguageManager.GetString("ConnectForm_PasswordMismatch"));
                return;
            }

            string userNameOrNumber;
            // With no server there is no picker, and a new user cannot be looked up, so the raw
            // text is used.
            if (this.server == null || chkCreateNewUser.Checked)
                // New user or we are not logged in
            {
                userNameOrNumber = this.userName.Text;
            }
            else
            {
                // An unresolved name starts completion and returns without connecting; the user
                // must press Connect again.
                if (!this.userNamePicker.IsAllValidated)
                {
                    this.userNamePicker.DoCompletion(NameLookup.LookupTypes.Unknown);
                    return;
                }
                userNameOrNumber = this.userNamePicker.Conference.ToString();
            }

            var connectionInfo = new ConnectionInfo();
            connectionInfo.serverName = this.serverName.Text;
            connectionInfo.password = this.password.Text;
            connectionInfo.portNo = (int)this.portNumber.Value;
            connectionInfo.userNameOrNumber = userNameOrNumber;
            connectionInfo.invisible = this.invisible.Checked;
            connectionInfo.InitUserNumber();
            connectionInfo.CreateNewUser = this.chkCreateNewUser.Checked;
            this.mainForm.AddServerView(connectionInfo);

            // Appends the trimmed server name to the saved history.
            Options.KnownServers = new List<string>(Options.KnownServers)
                                       {
                                           connectionInfo.serverName.Trim()
                                       }.ToArray();

            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs after both Connect and Cancel; any exception from disconnecting is swallowed so
        /// base.OnClosed still runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            try
            {
                if (this.server != null)
                {
                    this.server.DisconnectServer(false);
                }
            }
            catch (Exception)
            {
            }
            base.OnClosed(e);
        }

        private void chkCreateNewUser_CheckedChanged(object sender, EventArgs e)
        {
            // confirmPassword and invisible share the location (152, 80), so exactly one of them
            // is shown.
            this.confirmPassword.Visible = this.chkCreateNewUser.Checked;
            this.invisible.Visible = !this.chkCreateNewUser.Checked;

            // Creating a user forces the plain text box; otherwise the picker returns if it
            // exists.
            if (this.chkCreateNewUser.Checked)
            {
                this.userName.Visible = true;
                if (this.userNamePicker != null)
                    this.userNamePicker.Visible = false;
            }
            else if (this.userNamePicker != null)
            {
                this.userNamePicker.Visible = true;
                this.userName.Visible = false;
            }
            else
            {
                userName.Visible = true;
            }
        }

        private void btnClearServerHistory_Click(object sender, EventArgs e)
        {
            // Empties the saved history and rebuilds the list from the defaults alone, without the
            // separator item.
            Options.KnownServers = new string[0];
            this.serverName.Items.Clear();
            this.serverName.Items.AddRange(DefaultServers);
        }

        #region ILanguageControl Members
        /// <summary>
        /// Set all text strings in current language.
        /// </summary>
        public void InitializeStrings()
        {
            this.serverLabel.Text = LanguageManager.GetString("ConnectForm_Server");
            this.connectButton.Text = LanguageManager.GetString("ConnectForm_btnConnect");
            this.cancelButton.Text = LanguageManager.GetString("btnCancel");
            this.portLabel.Text = LanguageManager.GetString("ConnectForm_Port");
            this.userLabel.Text = LanguageManager.GetString("ConnectForm_User");
            this.passwordLabel.Text = LanguageManager.GetString("ConnectForm_Password");
            this.invisible.Text = LanguageManager.GetString("ConnectForm_Invisible");
            this.chkCreateNewUser.Text = LanguageManager.GetString("ConnectForm_chkCreateNewUser");
            this.btnClearServerHistory.Text = LanguageManager.GetString("ConnectForm_btnClearServerHistory");
            this.Text = LanguageManager.GetString("ConnectForm_Title");
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Fixed layout: the port is limited to 1 through 65535 and starts at 4894, Enter triggers
        /// connectButton and Escape triggers cancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.serverLabel = new Label();
            this.connectButton = new Button();
            this.cancelButton = new Button();
            this.portLabel = new Label();
            this.userLabel = new Label();
            this.passwordLabel = new Label();
            this.password = new TextBox();
            this.portNumber = new NumericUpDown();
            this.invisible = new CheckBox();
            this.userNamePanel = new Panel();
            this.confirmPassword = new TextBox();
            this.chkCreateNewUser = new CheckBox();
            this.serverName = new ComboBox();
            this.btnClearServerHistory = new Button();
            this.portNumber.BeginInit();
            this.SuspendLayout();
            // 
            // serverLabel
            // 
            this.serverLabel.Location = new Point(12, 8);
            this.serverLabel.Name = "serverLabel";
            this.serverLabel.Size = new Size(134, 18);
            this.serverLabel.TabIndex = 0;
            this.serverLabel.Text = "&Server:";
            // 
            // connectButton
            // 
            this.connectButton.Location = new Point(353, 32);
            this.connectButton.Name = "connectButton";
            this.connectButton.Size = new Size(137, 21);
            this.connectButton.TabIndex = 8;
            this.connectButton.Text = "&Connect";
            this.connectButton.Click += new EventHandler(this.connectButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(353, 56);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(137, 21);
            this.cancelButton.TabIndex = 9;
            this.cancelButton.Text = "C&ancel";
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // portLabel
            // 
            this.portLabel.Location = new Point(350, 7);
            this.portLabel.Name = "portLabel";
            this.portLabel.Size = new Size(32, 21);
            this.portLabel.TabIndex = 2;
            this.portLabel.Text = "P&ort:";
            // 
            // userLabel
            // 
            this.userLabel.Location = new Point(12, 32);
            this.userLabel.Name = "userLabel";
            this.userLabel.Size = new Size(134, 18);
            this.userLabel.TabIndex = 4;
            this.userLabel.Text = "&User (name/number):";
            // 
            // passwordLabel
            // 
            this.passwordLabel.Location = new Point(12, 56);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new Size(134, 18);
            this.passwordLabel.TabIndex = 6;
            this.passwordLabel.Text = "&Password:";
            // 
            // password
            // 
            this.password.Location = new Point(152, 56);
            this.password.Name = "password";
            this.password.PasswordChar = '*';
            this.password.Size = new Size(192, 20);
            this.password.TabIndex = 3;
            this.password.UseSystemPasswordChar = true;
            // 
            // portNumber
            // 
            this.portNumber.Location = new Point(388, 7);
            this.portNumber.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.portNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.portNumber.Name = "portNumber";
            this.portNumber.Size = new Size(102, 20);
            this.portNumber.TabIndex = 7;
            this.portNumber.Value = new decimal(new int[] {
            4894,
            0,
            0,
            0});
            // 
            // invisible
            // 
            this.invisible.AutoSize = true;
            this.invisible.Location = new Point(152, 80);
            this.invisible.Name = "invisible";
            this.invisible.Size = new Size(64, 17);
            this.invisible.TabIndex = 5;
            this.invisible.Text = "&Invisible";
            this.invisible.UseVisualStyleBackColor = true;
            // 
            // userNamePanel
            // 
            this.userNamePanel.Location = new Point(152, 32);
            this.userNamePanel.Name = "userNamePanel";
            this.userNamePanel.Size = new Size(192, 17);
            this.userNamePanel.TabIndex = 2;
            // 
            // confirmPassword
            // 
            this.confirmPassword.Location = new Point(152, 80);
            this.confirmPassword.Name = "confirmPassword";
            this.confirmPassword.PasswordChar = '*';
            this.confirmPassword.Size = new Size(192, 20);
            this.confirmPassword.TabIndex = 6;
            this.confirmPassword.UseSystemPasswordChar = true;
            this.confirmPassword.Visible = false;
            // 
            // chkCreateNewUser
            // 
            this.chkCreateNewUser.AutoSize = true;
            this.chkCreateNewUser.Location = new Point(15, 79);
            this.chkCreateNewUser.Name = "chkCreateNewUser";
            this.chkCreateNewUser.Size = new Size(103, 17);
            this.chkCreateNewUser.TabIndex = 4;
            this.chkCreateNewUser.Text = "Create new user";
            this.chkCreateNewUser.UseVisualStyleBackColor = true;
            this.chkCreateNewUser.CheckedChanged += new EventHandler(this.chkCreateNewUser_CheckedChanged);
            // 
            // serverName
            // 
            this.serverName.Location = new Point(152, 8);
            this.serverName.Name = "serverName";
            this.serverName.Size = new Size(192, 21);
            this.serverName.TabIndex = 1;
            this.serverName.Text = "kom.lysator.liu.se";
            // 
            // btnClearServerHistory
            // 
            this.btnClearServerHistory.Location = new Point(353, 80);
            this.btnClearServerHistory.Name = "btnClearServerHistory";
            this.btnClearServerHistory.Size = new Size(137, 21);
            this.btnClearServerHistory.TabIndex = 10;
            this.btnClearServerHistory.Text = "Clear server &history";
            this.btnClearServerHistory.UseVisualStyleBackColor = true;
            this.btnClearServerHistory.Click += new EventHandler(this.btnClearServerHistory_Click);
            // 
            // ConnectForm
            // 
            this.AcceptButton = this.connectButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(502, 106);
            this.ControlBox = false;
            this.Controls.Add(this.btnClearServerHistory);
            this.Controls.Add(this.chkCreateNewUser);
            this.Controls.Add(this.userNamePanel);
            this.Controls.Add(this.invisible);
            this.Controls.Add(this.portNumber);
            this.Controls.Add(this.password);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.userLabel);
            this.Controls.Add(this.portLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.connectButton);
            this.Controls.Add(this.serverLabel);
            this.Controls.Add(this.serverName);
            this.Controls.Add(this.confirmPassword);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Connect to Server";
            this.portNumber.EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only on an explicit dispose, not from a finalizer.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
