/*
 * A dockable panel that edits a stored status text. On load it copies the saved option into the
 * text box. The Set button, which is also the accept button for Enter, writes the box back to
 * Options and sends it to the server. A floating panel then hides itself, and activation focuses
 * the text box.
 */
using System;
using SharpKom.Server;
using System.Data;
using System.Text;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using SharpKom.GUI;

namespace SharpKom.GUI {
    public partial class ChangeWhatAmIDoing : SharpKOMDockContent, ILanguageControl {


        private ChangeWhatAmIDoing() : this(null) { }

        public ChangeWhatAmIDoing(ServerView serverView) : base(serverView) {
            InitializeComponent();
            InitializeStrings();
        }

        public void InitializeStrings() {
            Text = LanguageManager.GetString("ChangeWhatAmIDoingTitle");
        }

        private void ChangeWhatAmIDoing_Load(object sender, EventArgs e) {
            txtWhatAmIDoing.Text = Options.WhatAmIDoing;
        }

        private void btnSet_Click(object sender, EventArgs e) {
            // Options is updated first, so the server receives exactly the value that is stored.
            Options.WhatAmIDoing = txtWhatAmIDoing.Text;
            serverView.SetWhatImDoing(Options.WhatAmIDoing);
            if (DockState == DockState.Float) {
                Hide();
            }
        }

        private void ChangeWhatAmIDoing_Activated(object sender, EventArgs e) {
            txtWhatAmIDoing.Focus();
        }
    }
}
