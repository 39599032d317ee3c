namespace SharpKom.GUI
{
    partial class ConfInfoControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("Loading ...");
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("deleted");
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("inherit");
            System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem("secret");
            System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem("hide-creator");
            System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem("dont-garb");
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.chkLinkToOldPresentation = new System.Windows.Forms.CheckBox();
            this.btnNavigateToPresentation = new System.Windows.Forms.Button();
            this.btnCreatePresentation = new System.Windows.Forms.Button();
            this.txtPresentationArticle = new WhelkMud.WindowOutput.ExtendedRichTextBox();
            this.txtPresentationSubject = new System.Windows.Forms.TextBox();
            this.tabPageMembers = new System.Windows.Forms.TabPage();
            this.lstMembers = new System.Windows.Forms.ListView();
            this.colMemberName = new System.Windows.Forms.ColumnHeader();
            this.colMembershipType = new System.Windows.Forms.ColumnHeader();
            this.colRcptAddedBy = new System.Windows.Forms.ColumnHeader();
            this.colRcptAddedDate = new System.Windows.Forms.ColumnHeader();
            this.tabPageMyMembership = new System.Windows.Forms.TabPage();
            this.btnDenyInvitation = new System.Windows.Forms.Button();
            this.btnAcceptInvitation = new System.Windows.Forms.Button();
            this.lblInivtedBy = new System.Windows.Forms.Label();
            this.numMembershipWhere = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.numMembershipPrio = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.btnMembershipAddConf = new System.Windows.Forms.Button();
            this.btnMembershipLeaveConference = new System.Windows.Forms.Button();
            this.lblIsMember = new System.Windows.Forms.Label();
            this.chkMembershipPassiveMessageInvert = new System.Windows.Forms.CheckBox();
            this.chkMembershipSecret = new System.Windows.Forms.CheckBox();
            this.chkMembershipPassive = new System.Windows.Forms.CheckBox();
            this.chkMembershipInvitation = new System.Windows.Forms.CheckBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lstAuxFlags = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.btnAddAuxItem = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.numAuxInheritLevel = new System.Windows.Forms.NumericUpDown();
            this.txtAuxData = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cboAuxTags = new System.Windows.Forms.ComboBox();
            this.lstAuxItems = new System.Windows.Forms.ListView();
            this.colAuxTag = new System.Windows.Forms.ColumnHeader();
            this.colAuxData = new System.Windows.Forms.ColumnHeader();
            this.colAuxCreator = new System.Windows.Forms.ColumnHeader();
            this.colCreatedAt = new System.Windows.Forms.ColumnHeader();
            this.colAuxFlags = new System.Windows.Forms.ColumnHeader();
            this.colAuxInheritLimit = new System.Windows.Forms.ColumnHeader();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.txtMiscInfo = new System.Windows.Forms.TextBox();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.btnSetKeepCommented = new System.Windows.Forms.Button();
            this.btnSetNice = new System.Windows.Forms.Button();
            this.btnUnlockCritical = new System.Windows.Forms.Button();
            this.btnInviteUser = new System.Windows.Forms.Button();
            this.btnChangeConfName = new System.Windows.Forms.Button();
            this.btnDeleteConference = new System.Windows.Forms.Button();
            this.btnSetSupervisor = new System.Windows.Forms.Button();
            this.btnSetSuperConf = new System.Windows.Forms.Button();
            this.btnLeaveConference = new System.Windows.Forms.Button();
            this.tabPageMOTD = new System.Windows.Forms.TabPage();
            this.btnRemoveMOTD = new System.Windows.Forms.Button();
            this.btnNavigateToMOTD = new System.Windows.Forms.Button();
            this.btnSaveMOTD = new System.Windows.Forms.Button();
            this.txtMOTDArticle = new System.Windows.Forms.TextBox();
            this.txtMOTDSubject = new System.Windows.Forms.TextBox();
            this.lblMOTD = new System.Windows.Forms.Label();
            this.tabPageMemberOf = new System.Windows.Forms.TabPage();
            this.lstMemberOf = new System.Windows.Forms.ListView();
            this.colMemberOfConference = new System.Windows.Forms.ColumnHeader();
            this.colMemberOfLastTimeRead = new System.Windows.Forms.ColumnHeader();
            this.colMemberOfPriority = new System.Windows.Forms.ColumnHeader();
            this.colMemberOfType = new System.Windows.Forms.ColumnHeader();
            this.colMemberOfAddedBy = new System.Windows.Forms.ColumnHeader();
            this.colMemberOfAddedAt = new System.Windows.Forms.ColumnHeader();
            this.colMemberOfUnreads = new System.Windows.Forms.ColumnHeader();
            this.tabPagePersonStat = new System.Windows.Forms.TabPage();
            this.txtPersonStat = new System.Windows.Forms.TextBox();
            this.lblConfNo = new System.Windows.Forms.Label();
            this.txtConfNo = new System.Windows.Forms.TextBox();
            this.txtConfName = new System.Windows.Forms.TextBox();
            this.lblConfName = new System.Windows.Forms.Label();
            this.auxItemsContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyAuxItemdataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyCompleteAuxItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnWiki = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPageMembers.SuspendLayout();
            this.tabPageMyMembership.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMembershipWhere)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMembershipPrio)).BeginInit();
            this.tabPage3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAuxInheritLevel)).BeginInit();
            this.tabPage4.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tabPageMOTD.SuspendLayout();
            this.tabPageMemberOf.SuspendLayout();
            this.tabPagePersonStat.SuspendLayout();
            this.auxItemsContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPageMembers);
            this.tabControl1.Controls.Add(this.tabPageMyMembership);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Controls.Add(this.tabPageMOTD);
            this.tabControl1.Controls.Add(this.tabPageMemberOf);
            this.tabControl1.Controls.Add(this.tabPagePersonStat);
            this.tabControl1.Location = new System.Drawing.Point(0, 41);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(434, 468);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.btnWiki);
            this.tabPage1.Controls.Add(this.chkLinkToOldPresentation);
            this.tabPage1.Controls.Add(this.btnNavigateToPresentation);
            this.tabPage1.Controls.Add(this.btnCreatePresentation);
            this.tabPage1.Controls.Add(this.txtPresentationArticle);
            this.tabPage1.Controls.Add(this.txtPresentationSubject);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(426, 442);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Presentation";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // chkLinkToOldPresentation
            // 
            this.chkLinkToOldPresentation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkLinkToOldPresentation.AutoSize = true;
            this.chkLinkToOldPresentation.Checked = true;
            this.chkLinkToOldPresentation.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLinkToOldPresentation.Location = new System.Drawing.Point(225, 414);
            this.chkLinkToOldPresentation.Name = "chkLinkToOldPresentation";
            this.chkLinkToOldPresentation.Size = new System.Drawing.Size(136, 17);
            this.chkLinkToOldPresentation.TabIndex = 10;
            this.chkLinkToOldPresentation.Text = "Link to old presentation";
            this.chkLinkToOldPresentation.UseVisualStyleBackColor = true;
            // 
            // btnNavigateToPresentation
            // 
            this.btnNavigateToPresentation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNavigateToPresentation.Location = new System.Drawing.Point(73, 410);
            this.btnNavigateToPresentation.Name = "btnNavigateToPresentation";
            this.btnNavigateToPresentation.Size = new System.Drawing.Size(150, 23);
            this.btnNavigateToPresentation.TabIndex = 9;
            this.btnNavigateToPresentation.Text = "Navigate to presentation";
            this.btnNavigateToPresentation.UseVisualStyleBackColor = true;
            this.btnNavigateToPresentation.Click += new System.EventHandler(this.btnNavigateToPresentation_Click);
            // 
            // btnCreatePresentation
            // 
            this.btnCreatePresentation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreatePresentation.Location = new System.Drawing.Point(304, 410);
            this.btnCreatePresentation.Name = "btnCreatePresentation";
            this.btnCreatePresentation.Size = new System.Drawing.Size(121, 23);
            this.btnCreatePresentation.TabIndex = 8;
            this.btnCreatePresentation.Text = "Save presentation";
            this.btnCreatePresentation.UseVisualStyleBackColor = true;
            this.btnCreatePresentation.Click += new System.EventHandler(this.btnCreatePresentation_Click);
            // 
            // txtPresentationArticle
            // 
            this.txtPresentationArticle.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPresentationArticle.DetectUrls = true;
            this.txtPresentationArticle.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPresentationArticle.LastDetectedDiffMode = WhelkMud.WindowOutput.ExtendedRichTextBox.VisualDiffMode.NoDiff;
            this.txtPresentationArticle.LastRot13Mode = WhelkMud.WindowOutput.ExtendedRichTextBox.Rot13Mode.NoRot13;
            this.txtPresentationArticle.Location = new System.Drawing.Point(0, 32);
            this.txtPresentationArticle.Name = "txtPresentationArticle";
            this.txtPresentationArticle.Size = new System.Drawing.Size(426, 363);
            this.txtPresentationArticle.TabIndex = 7;
            this.txtPresentationArticle.Text = "";
            this.txtPresentationArticle.TextChanged += new System.EventHandler(this.presentationChangeToggleSave_TextChanged);
            // 
            // txtPresentationSubject
            // 
            this.txtPresentationSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPresentationSubject.Location = new System.Drawing.Point(0, 6);
            this.txtPresentationSubject.Name = "txtPresentationSubject";
            this.txtPresentationSubject.Size = new System.Drawing.Size(426, 20);
            this.txtPresentationSubject.TabIndex = 6;
            this.txtPresentationSubject.TextChanged += new System.EventHandler(this.presentationChangeToggleSave_TextChanged);
            // 
            // tabPageMembers
            // 
            this.tabPageMembers.Controls.Add(this.lstMembers);
            this.tabPageMembers.Location = new System.Drawing.Point(4, 22);
            this.tabPageMembers.Name = "tabPageMembers";
            this.tabPageMembers.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageMembers.Size = new System.Drawing.Size(426, 442);
            this.tabPageMembers.TabIndex = 1;
            this.tabPageMembers.Text = "Members";
            this.tabPageMembers.UseVisualStyleBackColor = true;
            // 
            // lstMembers
            // 
            this.lstMembers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstMembers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colMemberName,
            this.colMembershipType,
            this.colRcptAddedBy,
            this.colRcptAddedDate});
            this.lstMembers.FullRowSelect = true;
            this.lstMembers.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.lstMembers.Location = new System.Drawing.Point(0, 0);
            this.lstMembers.Name = "lstMembers";
            this.lstMembers.Size = new System.Drawing.Size(426, 442);
            this.lstMembers.TabIndex = 1;
            this.lstMembers.UseCompatibleStateImageBehavior = false;
            this.lstMembers.View = System.Windows.Forms.View.Details;
            this.lstMembers.ItemActivate += new System.EventHandler(this.lstMembers_ItemActivate);
            this.lstMembers.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lstMembers_MouseClick);
            this.lstMembers.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstMembers_ColumnClick);
            // 
            // colMemberName
            // 
            this.colMemberName.Tag = "Member";
            this.colMemberName.Text = "Member name";
            this.colMemberName.Width = 155;
            // 
            // colMembershipType
            // 
            this.colMembershipType.Tag = "Type";
            this.colMembershipType.Text = "Type";
            this.colMembershipType.Width = 82;
            // 
            // colRcptAddedBy
            // 
            this.colRcptAddedBy.Tag = "AddedBy";
            this.colRcptAddedBy.Text = "Added by";
            this.colRcptAddedBy.Width = 90;
            // 
            // colRcptAddedDate
            // 
            this.colRcptAddedDate.Tag = "AddedDate";
            this.colRcptAddedDate.Text = "Added time";
            this.colRcptAddedDate.Width = 85;
            // 
            // tabPageMyMembership
            // 
            this.tabPageMyMembership.Controls.Add(this.btnDenyInvitation);
            this.tabPageMyMembership.Controls.Add(this.btnAcceptInvitation);
            this.tabPageMyMembership.Controls.Add(this.lblInivtedBy);
            this.tabPageMyMembership.Controls.Add(this.numMembershipWhere);
            this.tabPageMyMembership.Controls.Add(this.label6);
            this.tabPageMyMembership.Controls.Add(this.numMembershipPrio);
            this.tabPageMyMembership.Controls.Add(this.label5);
            this.tabPageMyMembership.Controls.Add(this.btnMembershipAddConf);
            this.tabPageMyMembership.Controls.Add(this.btnMembershipLeaveConference);
            this.tabPageMyMembership.Controls.Add(this.lblIsMember);
            this.tabPageMyMembership.Controls.Add(this.chkMembershipPassiveMessageInvert);
            this.tabPageMyMembership.Controls.Add(this.chkMembershipSecret);
            this.tabPageMyMembership.Controls.Add(this.chkMembershipPassive);
            this.tabPageMyMembership.Controls.Add(this.chkMembershipInvitation);
            this.tabPageMyMembership.Location = new System.Drawing.Point(4, 22);
            this.tabPageMyMembership.Name = "tabPageMyMembership";
            this.tabPageMyMembership.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageMyMembership.Size = new System.Drawing.Size(426, 442);
            this.tabPageMyMembership.TabIndex = 6;
            this.tabPageMyMembership.Text = "My Membership";
            this.tabPageMyMembership.UseVisualStyleBackColor = true;
            // 
            // btnDenyInvitation
            // 
            this.btnDenyInvitation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDenyInvitation.Location = new System.Drawing.Point(322, 287);
            this.btnDenyInvitation.Name = "btnDenyInvitation";
            this.btnDenyInvitation.Size = new System.Drawing.Size(98, 23);
            this.btnDenyInvitation.TabIndex = 13;
            this.btnDenyInvitation.Text = "Deny invitation";
            this.btnDenyInvitation.UseVisualStyleBackColor = true;
            this.btnDenyInvitation.Click += new System.EventHandler(this.btnDenyInvitation_Click);
            // 
            // btnAcceptInvitation
            // 
            this.btnAcceptInvitation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAcceptInvitation.Location = new System.Drawing.Point(322, 258);
            this.btnAcceptInvitation.Name = "btnAcceptInvitation";
            this.btnAcceptInvitation.Size = new System.Drawing.Size(98, 23);
            this.btnAcceptInvitation.TabIndex = 12;
            this.btnAcceptInvitation.Text = "Accept invitation";
            this.btnAcceptInvitation.UseVisualStyleBackColor = true;
            this.btnAcceptInvitation.Click += new System.EventHandler(this.btnAcceptInvitation_Click);
            // 
            // lblInivtedBy
            // 
            this.lblInivtedBy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInivtedBy.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.lblInivtedBy.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInivtedBy.Location = new System.Drawing.Point(6, 258);
            this.lblInivtedBy.Name = "lblInivtedBy";
            this.lblInivtedBy.Size = new System.Drawing.Size(310, 52);
            this.lblInivtedBy.TabIndex = 11;
            this.lblInivtedBy.Text = "Invited by";
            this.lblInivtedBy.Visible = false;
            // 
            // numMembershipWhere
            // 
            this.numMembershipWhere.Location = new System.Drawing.Point(6, 85);
            this.numMembershipWhere.Maximum = new decimal(new int[] {
            32768,
            0,
            0,
            0});
            this.numMembershipWhere.Name = "numMembershipWhere";
            this.numMembershipWhere.Size = new System.Drawing.Size(120, 20);
            this.numMembershipWhere.TabIndex = 10;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 69);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(39, 13);
            this.label6.TabIndex = 9;
            this.label6.Text = "Where";
            // 
            // numMembershipPrio
            // 
            this.numMembershipPrio.Location = new System.Drawing.Point(6, 40);
            this.numMembershipPrio.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numMembershipPrio.Name = "numMembershipPrio";
            this.numMembershipPrio.Size = new System.Drawing.Size(120, 20);
            this.numMembershipPrio.TabIndex = 8;
            this.numMembershipPrio.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 24);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(25, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Prio";
            // 
            // btnMembershipAddConf
            // 
            this.btnMembershipAddConf.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMembershipAddConf.Location = new System.Drawing.Point(6, 203);
            this.btnMembershipAddConf.Name = "btnMembershipAddConf";
            this.btnMembershipAddConf.Size = new System.Drawing.Size(414, 23);
            this.btnMembershipAddConf.TabIndex = 6;
            this.btnMembershipAddConf.Text = "Add this conference";
            this.btnMembershipAddConf.UseVisualStyleBackColor = true;
            this.btnMembershipAddConf.Click += new System.EventHandler(this.btnMembershipAddConf_Click);
            // 
            // btnMembershipLeaveConference
            // 
            this.btnMembershipLeaveConference.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMembershipLeaveConference.Location = new System.Drawing.Point(6, 232);
            this.btnMembershipLeaveConference.Name = "btnMembershipLeaveConference";
            this.btnMembershipLeaveConference.Size = new System.Drawing.Size(414, 23);
            this.btnMembershipLeaveConference.TabIndex = 5;
            this.btnMembershipLeaveConference.Text = "Leave this conference";
            this.btnMembershipLeaveConference.UseVisualStyleBackColor = true;
            this.btnMembershipLeaveConference.Click += new System.EventHandler(this.btnLeaveConference_Click);
            // 
            // lblIsMember
            // 
            this.lblIsMember.AutoSize = true;
            this.lblIsMember.Location = new System.Drawing.Point(6, 3);
            this.lblIsMember.Name = "lblIsMember";
            this.lblIsMember.Size = new System.Drawing.Size(35, 13);
            this.lblIsMember.TabIndex = 4;
            this.lblIsMember.Text = "label5";
            // 
            // chkMembershipPassiveMessageInvert
            // 
            this.chkMembershipPassiveMessageInvert.AutoSize = true;
            this.chkMembershipPassiveMessageInvert.Location = new System.Drawing.Point(6, 180);
            this.chkMembershipPassiveMessageInvert.Name = "chkMembershipPassiveMessageInvert";
            this.chkMembershipPassiveMessageInvert.Size = new System.Drawing.Size(137, 17);
            this.chkMembershipPassiveMessageInvert.TabIndex = 3;
            this.chkMembershipPassiveMessageInvert.Text = "Passive message invert";
            this.chkMembershipPassiveMessageInvert.UseVisualStyleBackColor = true;
            // 
            // chkMembershipSecret
            // 
            this.chkMembershipSecret.AutoSize = true;
            this.chkMembershipSecret.Location = new System.Drawing.Point(6, 157);
            this.chkMembershipSecret.Name = "chkMembershipSecret";
            this.chkMembershipSecret.Size = new System.Drawing.Size(57, 17);
            this.chkMembershipSecret.TabIndex = 2;
            this.chkMembershipSecret.Text = "Secret";
            this.chkMembershipSecret.UseVisualStyleBackColor = true;
            // 
            // chkMembershipPassive
            // 
            this.chkMembershipPassive.AutoSize = true;
            this.chkMembershipPassive.Location = new System.Drawing.Point(6, 134);
            this.chkMembershipPassive.Name = "chkMembershipPassive";
            this.chkMembershipPassive.Size = new System.Drawing.Size(63, 17);
            this.chkMembershipPassive.TabIndex = 1;
            this.chkMembershipPassive.Text = "Passive";
            this.chkMembershipPassive.UseVisualStyleBackColor = true;
            this.chkMembershipPassive.CheckedChanged += new System.EventHandler(this.chkMembershipPassive_CheckedChanged);
            // 
            // chkMembershipInvitation
            // 
            this.chkMembershipInvitation.AutoSize = true;
            this.chkMembershipInvitation.Location = new System.Drawing.Point(6, 111);
            this.chkMembershipInvitation.Name = "chkMembershipInvitation";
            this.chkMembershipInvitation.Size = new System.Drawing.Size(69, 17);
            this.chkMembershipInvitation.TabIndex = 0;
            this.chkMembershipInvitation.Text = "Invitation";
            this.chkMembershipInvitation.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.groupBox1);
            this.tabPage3.Controls.Add(this.lstAuxItems);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(426, 442);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Aux items";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.lstAuxFlags);
            this.groupBox1.Controls.Add(this.btnAddAuxItem);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.numAuxInheritLevel);
            this.groupBox1.Controls.Add(this.txtAuxData);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.cboAuxTags);
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(426, 246);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Add Aux-Item";
            // 
            // lstAuxFlags
            // 
            this.lstAuxFlags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstAuxFlags.CheckBoxes = true;
            this.lstAuxFlags.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            listViewItem2.StateImageIndex = 0;
            listViewItem3.StateImageIndex = 0;
            listViewItem4.StateImageIndex = 0;
            listViewItem5.StateImageIndex = 0;
            listViewItem6.StateImageIndex = 0;
            this.lstAuxFlags.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem2,
            listViewItem3,
            listViewItem4,
            listViewItem5,
            listViewItem6});
            this.lstAuxFlags.Location = new System.Drawing.Point(88, 69);
            this.lstAuxFlags.Name = "lstAuxFlags";
            this.lstAuxFlags.Size = new System.Drawing.Size(332, 115);
            this.lstAuxFlags.TabIndex = 9;
            this.lstAuxFlags.UseCompatibleStateImageBehavior = false;
            this.lstAuxFlags.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Flags";
            this.columnHeader1.Width = 115;
            // 
            // btnAddAuxItem
            // 
            this.btnAddAuxItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddAuxItem.Location = new System.Drawing.Point(310, 216);
            this.btnAddAuxItem.Name = "btnAddAuxItem";
            this.btnAddAuxItem.Size = new System.Drawing.Size(110, 23);
            this.btnAddAuxItem.TabIndex = 8;
            this.btnAddAuxItem.Text = "Add Aux Item";
            this.btnAddAuxItem.UseVisualStyleBackColor = true;
            this.btnAddAuxItem.Click += new System.EventHandler(this.btnAddAuxItem_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 192);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(61, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Inherit level";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 69);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(32, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Flags";
            // 
            // numAuxInheritLevel
            // 
            this.numAuxInheritLevel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numAuxInheritLevel.Location = new System.Drawing.Point(88, 190);
            this.numAuxInheritLevel.Name = "numAuxInheritLevel";
            this.numAuxInheritLevel.Size = new System.Drawing.Size(332, 20);
            this.numAuxInheritLevel.TabIndex = 4;
            // 
            // txtAuxData
            // 
            this.txtAuxData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAuxData.Location = new System.Drawing.Point(88, 43);
            this.txtAuxData.Name = "txtAuxData";
            this.txtAuxData.Size = new System.Drawing.Size(332, 20);
            this.txtAuxData.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(30, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Data";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(26, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Tag";
            // 
            // cboAuxTags
            // 
            this.cboAuxTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboAuxTags.FormattingEnabled = true;
            this.cboAuxTags.Location = new System.Drawing.Point(88, 16);
            this.cboAuxTags.Name = "cboAuxTags";
            this.cboAuxTags.Size = new System.Drawing.Size(332, 21);
            this.cboAuxTags.TabIndex = 0;
            // 
            // lstAuxItems
            // 
            this.lstAuxItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstAuxItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colAuxTag,
            this.colAuxData,
            this.colAuxCreator,
            this.colCreatedAt,
            this.colAuxFlags,
            this.colAuxInheritLimit});
            this.lstAuxItems.FullRowSelect = true;
            this.lstAuxItems.Location = new System.Drawing.Point(0, 252);
            this.lstAuxItems.Name = "lstAuxItems";
            this.lstAuxItems.Size = new System.Drawing.Size(426, 190);
            this.lstAuxItems.TabIndex = 1;
            this.lstAuxItems.UseCompatibleStateImageBehavior = false;
            this.lstAuxItems.View = System.Windows.Forms.View.Details;
            this.lstAuxItems.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lstAuxItems_MouseClick);
            this.lstAuxItems.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstAuxItems_KeyUp);
            // 
            // colAuxTag
            // 
            this.colAuxTag.Tag = "tag";
            this.colAuxTag.Text = "Tag";
            this.colAuxTag.Width = 65;
            // 
            // colAuxData
            // 
            this.colAuxData.Tag = "data";
            this.colAuxData.Text = "Data";
            this.colAuxData.Width = 72;
            // 
            // colAuxCreator
            // 
            this.colAuxCreator.Tag = "creator";
            this.colAuxCreator.Text = "Creator";
            this.colAuxCreator.Width = 93;
            // 
            // colCreatedAt
            // 
            this.colCreatedAt.Tag = "created-at";
            this.colCreatedAt.Text = "Created at";
            this.colCreatedAt.Width = 66;
            // 
            // colAuxFlags
            // 
            this.colAuxFlags.Tag = "flags";
            this.colAuxFlags.Text = "Flags";
            this.colAuxFlags.Width = 52;
            // 
            // colAuxInheritLimit
            // 
            this.colAuxInheritLimit.Tag = "inherit-limit";
            this.colAuxInheritLimit.Text = "Inherit limit";
            this.colAuxInheritLimit.Width = 63;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.txtMiscInfo);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(426, 442);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Misc";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // txtMiscInfo
            // 
            this.txtMiscInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMiscInfo.Location = new System.Drawing.Point(0, 0);
            this.txtMiscInfo.Multiline = true;
            this.txtMiscInfo.Name = "txtMiscInfo";
            this.txtMiscInfo.ReadOnly = true;
            this.txtMiscInfo.Size = new System.Drawing.Size(425, 442);
            this.txtMiscInfo.TabIndex = 0;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.btnSetKeepCommented);
            this.tabPage5.Controls.Add(this.btnSetNice);
            this.tabPage5.Controls.Add(this.btnUnlockCritical);
            this.tabPage5.Controls.Add(this.btnInviteUser);
            this.tabPage5.Controls.Add(this.btnChangeConfName);
            this.tabPage5.Controls.Add(this.btnDeleteConference);
            this.tabPage5.Controls.Add(this.btnSetSupervisor);
            this.tabPage5.Controls.Add(this.btnSetSuperConf);
            this.tabPage5.Controls.Add(this.btnLeaveConference);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(426, 442);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "Actions";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // btnSetKeepCommented
            // 
            this.btnSetKeepCommented.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSetKeepCommented.Location = new System.Drawing.Point(6, 180);
            this.btnSetKeepCommented.Name = "btnSetKeepCommented";
            this.btnSetKeepCommented.Size = new System.Drawing.Size(414, 23);
            this.btnSetKeepCommented.TabIndex = 6;
            this.btnSetKeepCommented.Text = "Set keep commented";
            this.btnSetKeepCommented.UseVisualStyleBackColor = true;
            this.btnSetKeepCommented.Click += new System.EventHandler(this.btnSetKeepCommented_Click);
            // 
            // btnSetNice
            // 
            this.btnSetNice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSetNice.Location = new System.Drawing.Point(6, 151);
            this.btnSetNice.Name = "btnSetNice";
            this.btnSetNice.Size = new System.Drawing.Size(414, 23);
            this.btnSetNice.TabIndex = 5;
            this.btnSetNice.Text = "Set days to keep articles (nice)";
            this.btnSetNice.UseVisualStyleBackColor = true;
            this.btnSetNice.Click += new System.EventHandler(this.btnSetNice_Click);
            // 
            // btnUnlockCritical
            // 
            this.btnUnlockCritical.Location = new System.Drawing.Point(6, 209);
            this.btnUnlockCritical.Name = "btnUnlockCritical";
            this.btnUnlockCritical.Size = new System.Drawing.Size(75, 23);
            this.btnUnlockCritical.TabIndex = 7;
            this.btnUnlockCritical.Text = "Unlock";
            this.btnUnlockCritical.UseVisualStyleBackColor = true;
            this.btnUnlockCritical.Click += new System.EventHandler(this.btnUnlockCritical_Click);
            // 
            // btnInviteUser
            // 
            this.btnInviteUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInviteUser.Location = new System.Drawing.Point(6, 122);
            this.btnInviteUser.Name = "btnInviteUser";
            this.btnInviteUser.Size = new System.Drawing.Size(414, 23);
            this.btnInviteUser.TabIndex = 4;
            this.btnInviteUser.Text = "Invite user to this conference";
            this.btnInviteUser.UseVisualStyleBackColor = true;
            this.btnInviteUser.Click += new System.EventHandler(this.btnInviteUser_Click);
            // 
            // btnChangeConfName
            // 
            this.btnChangeConfName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChangeConfName.Location = new System.Drawing.Point(6, 93);
            this.btnChangeConfName.Name = "btnChangeConfName";
            this.btnChangeConfName.Size = new System.Drawing.Size(414, 23);
            this.btnChangeConfName.TabIndex = 3;
            this.btnChangeConfName.Text = "Change name";
            this.btnChangeConfName.UseVisualStyleBackColor = true;
            this.btnChangeConfName.Click += new System.EventHandler(this.btnChangeConfName_Click);
            // 
            // btnDeleteConference
            // 
            this.btnDeleteConference.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeleteConference.Enabled = false;
            this.btnDeleteConference.Location = new System.Drawing.Point(87, 209);
            this.btnDeleteConference.Name = "btnDeleteConference";
            this.btnDeleteConference.Size = new System.Drawing.Size(333, 23);
            this.btnDeleteConference.TabIndex = 8;
            this.btnDeleteConference.Text = "Delete conference";
            this.btnDeleteConference.UseVisualStyleBackColor = true;
            this.btnDeleteConference.Click += new System.EventHandler(this.btnDeleteConference_Click);
            // 
            // btnSetSupervisor
            // 
            this.btnSetSupervisor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSetSupervisor.Location = new System.Drawing.Point(6, 64);
            this.btnSetSupervisor.Name = "btnSetSupervisor";
            this.btnSetSupervisor.Size = new System.Drawing.Size(414, 23);
            this.btnSetSupervisor.TabIndex = 2;
            this.btnSetSupervisor.Text = "Set supervisor";
            this.btnSetSupervisor.UseVisualStyleBackColor = true;
            this.btnSetSupervisor.Click += new System.EventHandler(this.btnSetSupervisor_Click);
            // 
            // btnSetSuperConf
            // 
            this.btnSetSuperConf.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSetSuperConf.Location = new System.Drawing.Point(6, 35);
            this.btnSetSuperConf.Name = "btnSetSuperConf";
            this.btnSetSuperConf.Size = new System.Drawing.Size(414, 23);
            this.btnSetSuperConf.TabIndex = 1;
            this.btnSetSuperConf.Text = "Set super conference";
            this.btnSetSuperConf.UseVisualStyleBackColor = true;
            this.btnSetSuperConf.Click += new System.EventHandler(this.btnSetSuperConf_Click);
            // 
            // btnLeaveConference
            // 
            this.btnLeaveConference.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLeaveConference.Location = new System.Drawing.Point(6, 6);
            this.btnLeaveConference.Name = "btnLeaveConference";
            this.btnLeaveConference.Size = new System.Drawing.Size(414, 23);
            this.btnLeaveConference.TabIndex = 0;
            this.btnLeaveConference.Text = "Leave this conference";
            this.btnLeaveConference.UseVisualStyleBackColor = true;
            this.btnLeaveConference.Click += new System.EventHandler(this.btnLeaveConference_Click);
            // 
            // tabPageMOTD
            // 
            this.tabPageMOTD.Controls.Add(this.btnRemoveMOTD);
            this.tabPageMOTD.Controls.Add(this.btnNavigateToMOTD);
            this.tabPageMOTD.Controls.Add(this.btnSaveMOTD);
            this.tabPageMOTD.Controls.Add(this.txtMOTDArticle);
            this.tabPageMOTD.Controls.Add(this.txtMOTDSubject);
            this.tabPageMOTD.Controls.Add(this.lblMOTD);
            this.tabPageMOTD.Location = new System.Drawing.Point(4, 22);
            this.tabPageMOTD.Name = "tabPageMOTD";
            this.tabPageMOTD.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageMOTD.Size = new System.Drawing.Size(426, 442);
            this.tabPageMOTD.TabIndex = 5;
            this.tabPageMOTD.Text = "MOTD";
            this.tabPageMOTD.UseVisualStyleBackColor = true;
            // 
            // btnRemoveMOTD
            // 
            this.btnRemoveMOTD.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveMOTD.Location = new System.Drawing.Point(188, 413);
            this.btnRemoveMOTD.Name = "btnRemoveMOTD";
            this.btnRemoveMOTD.Size = new System.Drawing.Size(111, 23);
            this.btnRemoveMOTD.TabIndex = 14;
            this.btnRemoveMOTD.Text = "Remove MOTD";
            this.btnRemoveMOTD.UseVisualStyleBackColor = true;
            this.btnRemoveMOTD.Click += new System.EventHandler(this.btnRemoveMOTD_Click);
            // 
            // btnNavigateToMOTD
            // 
            this.btnNavigateToMOTD.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNavigateToMOTD.Location = new System.Drawing.Point(0, 413);
            this.btnNavigateToMOTD.Name = "btnNavigateToMOTD";
            this.btnNavigateToMOTD.Size = new System.Drawing.Size(127, 23);
            this.btnNavigateToMOTD.TabIndex = 13;
            this.btnNavigateToMOTD.Text = "Navigate to MOTD";
            this.btnNavigateToMOTD.UseVisualStyleBackColor = true;
            this.btnNavigateToMOTD.Click += new System.EventHandler(this.btnNavigateToMOTD_Click);
            // 
            // btnSaveMOTD
            // 
            this.btnSaveMOTD.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveMOTD.Location = new System.Drawing.Point(305, 413);
            this.btnSaveMOTD.Name = "btnSaveMOTD";
            this.btnSaveMOTD.Size = new System.Drawing.Size(121, 23);
            this.btnSaveMOTD.TabIndex = 12;
            this.btnSaveMOTD.Text = "Save MOTD";
            this.btnSaveMOTD.UseVisualStyleBackColor = true;
            this.btnSaveMOTD.Click += new System.EventHandler(this.btnSaveMOTD_Click);
            // 
            // txtMOTDArticle
            // 
            this.txtMOTDArticle.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMOTDArticle.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtMOTDArticle.Location = new System.Drawing.Point(0, 45);
            this.txtMOTDArticle.Multiline = true;
            this.txtMOTDArticle.Name = "txtMOTDArticle";
            this.txtMOTDArticle.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtMOTDArticle.Size = new System.Drawing.Size(426, 362);
            this.txtMOTDArticle.TabIndex = 11;
            // 
            // txtMOTDSubject
            // 
            this.txtMOTDSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMOTDSubject.Location = new System.Drawing.Point(-1, 19);
            this.txtMOTDSubject.Name = "txtMOTDSubject";
            this.txtMOTDSubject.Size = new System.Drawing.Size(426, 20);
            this.txtMOTDSubject.TabIndex = 10;
            // 
            // lblMOTD
            // 
            this.lblMOTD.AutoSize = true;
            this.lblMOTD.Location = new System.Drawing.Point(6, 3);
            this.lblMOTD.Name = "lblMOTD";
            this.lblMOTD.Size = new System.Drawing.Size(100, 13);
            this.lblMOTD.TabIndex = 0;
            this.lblMOTD.Text = "Message of the day";
            // 
            // tabPageMemberOf
            // 
            this.tabPageMemberOf.Controls.Add(this.lstMemberOf);
            this.tabPageMemberOf.Location = new System.Drawing.Point(4, 22);
            this.tabPageMemberOf.Name = "tabPageMemberOf";
            this.tabPageMemberOf.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageMemberOf.Size = new System.Drawing.Size(426, 442);
            this.tabPageMemberOf.TabIndex = 7;
            this.tabPageMemberOf.Text = "Member of";
            this.tabPageMemberOf.UseVisualStyleBackColor = true;
            // 
            // lstMemberOf
            // 
            this.lstMemberOf.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstMemberOf.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colMemberOfConference,
            this.colMemberOfLastTimeRead,
            this.colMemberOfPriority,
            this.colMemberOfType,
            this.colMemberOfAddedBy,
            this.colMemberOfAddedAt,
            this.colMemberOfUnreads});
            this.lstMemberOf.FullRowSelect = true;
            this.lstMemberOf.Location = new System.Drawing.Point(0, 0);
            this.lstMemberOf.Name = "lstMemberOf";
            this.lstMemberOf.Size = new System.Drawing.Size(426, 442);
            this.lstMemberOf.TabIndex = 2;
            this.lstMemberOf.UseCompatibleStateImageBehavior = false;
            this.lstMemberOf.View = System.Windows.Forms.View.Details;
            this.lstMemberOf.ItemActivate += new System.EventHandler(this.lstMembers_ItemActivate);
            this.lstMemberOf.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lstMembers_MouseClick);
            this.lstMemberOf.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstMemberOf_ColumnClick);
            // 
            // colMemberOfConference
            // 
            this.colMemberOfConference.Tag = "";
            this.colMemberOfConference.Text = "Conference";
            this.colMemberOfConference.Width = 153;
            // 
            // colMemberOfLastTimeRead
            // 
            this.colMemberOfLastTimeRead.Tag = "";
            this.colMemberOfLastTimeRead.Text = "Last time read";
            this.colMemberOfLastTimeRead.Width = 112;
            // 
            // colMemberOfPriority
            // 
            this.colMemberOfPriority.Tag = "";
            this.colMemberOfPriority.Text = "Priority";
            this.colMemberOfPriority.Width = 65;
            // 
            // colMemberOfType
            // 
            this.colMemberOfType.Tag = "";
            this.colMemberOfType.Text = "Type";
            this.colMemberOfType.Width = 53;
            // 
            // colMemberOfAddedBy
            // 
            this.colMemberOfAddedBy.Text = "Added by";
            this.colMemberOfAddedBy.Width = 153;
            // 
            // colMemberOfAddedAt
            // 
            this.colMemberOfAddedAt.Text = "Added at";
            this.colMemberOfAddedAt.Width = 112;
            // 
            // colMemberOfUnreads
            // 
            this.colMemberOfUnreads.Text = "Unread";
            // 
            // tabPagePersonStat
            // 
            this.tabPagePersonStat.Controls.Add(this.txtPersonStat);
            this.tabPagePersonStat.Location = new System.Drawing.Point(4, 22);
            this.tabPagePersonStat.Name = "tabPagePersonStat";
            this.tabPagePersonStat.Padding = new System.Windows.Forms.Padding(3);
            this.tabPagePersonStat.Size = new System.Drawing.Size(426, 442);
            this.tabPagePersonStat.TabIndex = 8;
            this.tabPagePersonStat.Text = "Person stat";
            this.tabPagePersonStat.UseVisualStyleBackColor = true;
            // 
            // txtPersonStat
            // 
            this.txtPersonStat.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPersonStat.Location = new System.Drawing.Point(-1, 0);
            this.txtPersonStat.Multiline = true;
            this.txtPersonStat.Name = "txtPersonStat";
            this.txtPersonStat.ReadOnly = true;
            this.txtPersonStat.Size = new System.Drawing.Size(425, 442);
            this.txtPersonStat.TabIndex = 1;
            // 
            // lblConfNo
            // 
            this.lblConfNo.AutoSize = true;
            this.lblConfNo.Location = new System.Drawing.Point(3, 3);
            this.lblConfNo.Name = "lblConfNo";
            this.lblConfNo.Size = new System.Drawing.Size(100, 13);
            this.lblConfNo.TabIndex = 1;
            this.lblConfNo.Text = "Conference number";
            // 
            // txtConfNo
            // 
            this.txtConfNo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtConfNo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtConfNo.Location = new System.Drawing.Point(109, 3);
            this.txtConfNo.Name = "txtConfNo";
            this.txtConfNo.ReadOnly = true;
            this.txtConfNo.Size = new System.Drawing.Size(325, 13);
            this.txtConfNo.TabIndex = 2;
            this.txtConfNo.Text = "txtConfNo";
            // 
            // txtConfName
            // 
            this.txtConfName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtConfName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtConfName.Location = new System.Drawing.Point(109, 22);
            this.txtConfName.Name = "txtConfName";
            this.txtConfName.ReadOnly = true;
            this.txtConfName.Size = new System.Drawing.Size(325, 13);
            this.txtConfName.TabIndex = 4;
            this.txtConfName.Text = "txtConfName";
            // 
            // lblConfName
            // 
            this.lblConfName.AutoSize = true;
            this.lblConfName.Location = new System.Drawing.Point(3, 22);
            this.lblConfName.Name = "lblConfName";
            this.lblConfName.Size = new System.Drawing.Size(91, 13);
            this.lblConfName.TabIndex = 3;
            this.lblConfName.Text = "Conference name";
            // 
            // auxItemsContextMenu
            // 
            this.auxItemsContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyAuxItemdataToolStripMenuItem,
            this.copyCompleteAuxItemToolStripMenuItem});
            this.auxItemsContextMenu.Name = "auxItemsContextMenu";
            this.auxItemsContextMenu.Size = new System.Drawing.Size(208, 48);
            // 
            // copyAuxItemdataToolStripMenuItem
            // 
            this.copyAuxItemdataToolStripMenuItem.Name = "copyAuxItemdataToolStripMenuItem";
            this.copyAuxItemdataToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.copyAuxItemdataToolStripMenuItem.Text = "Copy Aux-Item &data";
            this.copyAuxItemdataToolStripMenuItem.Click += new System.EventHandler(this.copyAuxItemToolStripMenuItem_Click);
            // 
            // copyCompleteAuxItemToolStripMenuItem
            // 
            this.copyCompleteAuxItemToolStripMenuItem.Name = "copyCompleteAuxItemToolStripMenuItem";
            this.copyCompleteAuxItemToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.copyCompleteAuxItemToolStripMenuItem.Text = "Copy &complete Aux-Item";
            this.copyCompleteAuxItemToolStripMenuItem.Click += new System.EventHandler(this.copyAuxItemToolStripMenuItem_Click);
            // 
            // btnWiki
            // 
            this.btnWiki.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnWiki.Image = global::SharpKom.Properties.Resources.Globe_Question_32;
            this.btnWiki.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnWiki.Location = new System.Drawing.Point(-1, 401);
            this.btnWiki.Name = "btnWiki";
            this.btnWiki.Size = new System.Drawing.Size(68, 41);
            this.btnWiki.TabIndex = 11;
            this.btnWiki.Text = "&Info";
            this.btnWiki.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnWiki.UseVisualStyleBackColor = true;
            this.btnWiki.Click += new System.EventHandler(this.btnWiki_Click);
            // 
            // ConfInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtConfName);
            this.Controls.Add(this.lblConfName);
            this.Controls.Add(this.txtConfNo);
            this.Controls.Add(this.lblConfNo);
            this.Controls.Add(this.tabControl1);
            this.Name = "ConfInfoControl";
            this.Size = new System.Drawing.Size(434, 509);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPageMembers.ResumeLayout(false);
            this.tabPageMyMembership.ResumeLayout(false);
            this.tabPageMyMembership.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMembershipWhere)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMembershipPrio)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAuxInheritLevel)).EndInit();
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            this.tabPageMOTD.ResumeLayout(false);
            this.tabPageMOTD.PerformLayout();
            this.tabPageMemberOf.ResumeLayout(false);
            this.tabPagePersonStat.ResumeLayout(false);
            this.tabPagePersonStat.PerformLayout();
            this.auxItemsContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPageMembers;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.Label lblConfNo;
        private System.Windows.Forms.TextBox txtConfNo;
        private System.Windows.Forms.TextBox txtMiscInfo;
        private System.Windows.Forms.TextBox txtConfName;
        private System.Windows.Forms.Label lblConfName;
        private System.Windows.Forms.ListView lstMembers;
        private System.Windows.Forms.ColumnHeader colMemberName;
        private System.Windows.Forms.ColumnHeader colMembershipType;
        private System.Windows.Forms.ColumnHeader colRcptAddedBy;
        private System.Windows.Forms.ColumnHeader colRcptAddedDate;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ListView lstAuxFlags;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Button btnAddAuxItem;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown numAuxInheritLevel;
        private System.Windows.Forms.TextBox txtAuxData;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboAuxTags;
        private System.Windows.Forms.ListView lstAuxItems;
        private System.Windows.Forms.ColumnHeader colAuxTag;
        private System.Windows.Forms.ColumnHeader colAuxData;
        private System.Windows.Forms.ColumnHeader colAuxCreator;
        private System.Windows.Forms.ColumnHeader colCreatedAt;
        private System.Windows.Forms.ColumnHeader colAuxFlags;
        private System.Windows.Forms.ColumnHeader colAuxInheritLimit;
        private System.Windows.Forms.Button btnCreatePresentation;
        private WhelkMud.WindowOutput.ExtendedRichTextBox txtPresentationArticle;
        private System.Windows.Forms.TextBox txtPresentationSubject;
        private System.Windows.Forms.Button btnNavigateToPresentation;
        private System.Windows.Forms.CheckBox chkLinkToOldPresentation;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.Button btnLeaveConference;
        private System.Windows.Forms.Button btnSetSupervisor;
        private System.Windows.Forms.Button btnSetSuperConf;
        private System.Windows.Forms.Button btnDeleteConference;
        private System.Windows.Forms.Button btnChangeConfName;
        private System.Windows.Forms.TabPage tabPageMOTD;
        private System.Windows.Forms.Button btnNavigateToMOTD;
        private System.Windows.Forms.Button btnSaveMOTD;
        private System.Windows.Forms.TextBox txtMOTDArticle;
        private System.Windows.Forms.TextBox txtMOTDSubject;
        private System.Windows.Forms.Label lblMOTD;
        private System.Windows.Forms.Button btnRemoveMOTD;
        private System.Windows.Forms.TabPage tabPageMyMembership;
        private System.Windows.Forms.Button btnMembershipAddConf;
        private System.Windows.Forms.Button btnMembershipLeaveConference;
        private System.Windows.Forms.Label lblIsMember;
        private System.Windows.Forms.CheckBox chkMembershipPassiveMessageInvert;
        private System.Windows.Forms.CheckBox chkMembershipSecret;
        private System.Windows.Forms.CheckBox chkMembershipPassive;
        private System.Windows.Forms.CheckBox chkMembershipInvitation;
        private System.Windows.Forms.NumericUpDown numMembershipWhere;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown numMembershipPrio;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TabPage tabPageMemberOf;
        private System.Windows.Forms.ListView lstMemberOf;
        private System.Windows.Forms.ColumnHeader colMemberOfConference;
        private System.Windows.Forms.ColumnHeader colMemberOfLastTimeRead;
        private System.Windows.Forms.ColumnHeader colMemberOfPriority;
        private System.Windows.Forms.ColumnHeader colMemberOfType;
        private System.Windows.Forms.ColumnHeader colMemberOfAddedBy;
        private System.Windows.Forms.ColumnHeader colMemberOfAddedAt;
        private System.Windows.Forms.TabPage tabPagePersonStat;
        private System.Windows.Forms.TextBox txtPersonStat;
        private System.Windows.Forms.ColumnHeader colMemberOfUnreads;
        private System.Windows.Forms.Button btnInviteUser;
        private System.Windows.Forms.Label lblInivtedBy;
        private System.Windows.Forms.Button btnDenyInvitation;
        private System.Windows.Forms.Button btnAcceptInvitation;
        private System.Windows.Forms.Button btnUnlockCritical;
        private System.Windows.Forms.Button btnSetKeepCommented;
        private System.Windows.Forms.Button btnSetNice;
        private System.Windows.Forms.ContextMenuStrip auxItemsContextMenu;
        private System.Windows.Forms.ToolStripMenuItem copyAuxItemdataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyCompleteAuxItemToolStripMenuItem;
        private System.Windows.Forms.Button btnWiki;
    }
}
