namespace SharpKom.GUI
{
    public partial class PageServerFriendsidiots
    {
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        protected override void InitializeComponent()
        {
            this.splitContainerFriendsIdiots = new System.Windows.Forms.SplitContainer();
            this.lstFriends = new System.Windows.Forms.ListBox();
            this.btnRemoveFriend = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelFriendPicker = new System.Windows.Forms.Panel();
            this.btnAddFriend = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lstMorons = new System.Windows.Forms.ListBox();
            this.btnRemoveMoron = new System.Windows.Forms.Button();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panelMoronPicker = new System.Windows.Forms.Panel();
            this.btnAddMoron = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.chkFilterIdiots = new System.Windows.Forms.CheckBox();
            this.splitContainerFriendsIdiots.Panel1.SuspendLayout();
            this.splitContainerFriendsIdiots.Panel2.SuspendLayout();
            this.splitContainerFriendsIdiots.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel5.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerFriendsIdiots
            // 
            this.splitContainerFriendsIdiots.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerFriendsIdiots.IsSplitterFixed = true;
            this.splitContainerFriendsIdiots.Location = new System.Drawing.Point(0, 0);
            this.splitContainerFriendsIdiots.Name = "splitContainerFriendsIdiots";
            this.splitContainerFriendsIdiots.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerFriendsIdiots.Panel1
            // 
            this.splitContainerFriendsIdiots.Panel1.Controls.Add(this.lstFriends);
            this.splitContainerFriendsIdiots.Panel1.Controls.Add(this.btnRemoveFriend);
            this.splitContainerFriendsIdiots.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainerFriendsIdiots.Panel2
            // 
            this.splitContainerFriendsIdiots.Panel2.Controls.Add(this.lstMorons);
            this.splitContainerFriendsIdiots.Panel2.Controls.Add(this.btnRemoveMoron);
            this.splitContainerFriendsIdiots.Panel2.Controls.Add(this.panel5);
            this.splitContainerFriendsIdiots.Size = new System.Drawing.Size(702, 376);
            this.splitContainerFriendsIdiots.SplitterDistance = 176;
            this.splitContainerFriendsIdiots.TabIndex = 1;
            // 
            // lstFriends
            // 
            this.lstFriends.DisplayMember = "Value";
            this.lstFriends.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstFriends.FormattingEnabled = true;
            this.lstFriends.Location = new System.Drawing.Point(0, 27);
            this.lstFriends.Name = "lstFriends";
            this.lstFriends.Size = new System.Drawing.Size(627, 147);
            this.lstFriends.TabIndex = 1;
            // 
            // btnRemoveFriend
            // 
            this.btnRemoveFriend.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnRemoveFriend.Location = new System.Drawing.Point(627, 27);
            this.btnRemoveFriend.Name = "btnRemoveFriend";
            this.btnRemoveFriend.Size = new System.Drawing.Size(75, 149);
            this.btnRemoveFriend.TabIndex = 0;
            this.btnRemoveFriend.Text = "&Remove selected";
            this.btnRemoveFriend.UseVisualStyleBackColor = true;
            this.btnRemoveFriend.Click += new System.EventHandler(this.btnRemoveFriend_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panelFriendPicker);
            this.panel1.Controls.Add(this.btnAddFriend);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(702, 27);
            this.panel1.TabIndex = 1;
            // 
            // panelFriendPicker
            // 
            this.panelFriendPicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFriendPicker.Location = new System.Drawing.Point(41, 0);
            this.panelFriendPicker.Name = "panelFriendPicker";
            this.panelFriendPicker.Size = new System.Drawing.Size(586, 27);
            this.panelFriendPicker.TabIndex = 0;
            // 
            // btnAddFriend
            // 
            this.btnAddFriend.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnAddFriend.Location = new System.Drawing.Point(627, 0);
            this.btnAddFriend.Name = "btnAddFriend";
            this.btnAddFriend.Size = new System.Drawing.Size(75, 27);
            this.btnAddFriend.TabIndex = 1;
            this.btnAddFriend.Text = "&Add";
            this.btnAddFriend.UseVisualStyleBackColor = true;
            this.btnAddFriend.Click += new System.EventHandler(this.btnAddFriend_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Left;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Friends";
            // 
            // lstMorons
            // 
            this.lstMorons.DisplayMember = "Value";
            this.lstMorons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstMorons.FormattingEnabled = true;
            this.lstMorons.Location = new System.Drawing.Point(0, 27);
            this.lstMorons.Name = "lstMorons";
            this.lstMorons.Size = new System.Drawing.Size(627, 160);
            this.lstMorons.TabIndex = 3;
            // 
            // btnRemoveMoron
            // 
            this.btnRemoveMoron.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnRemoveMoron.Location = new System.Drawing.Point(627, 27);
            this.btnRemoveMoron.Name = "btnRemoveMoron";
            this.btnRemoveMoron.Size = new System.Drawing.Size(75, 169);
            this.btnRemoveMoron.TabIndex = 2;
            this.btnRemoveMoron.Text = "R&emove selected";
            this.btnRemoveMoron.UseVisualStyleBackColor = true;
            this.btnRemoveMoron.Click += new System.EventHandler(this.btnRemoveMoron_Click);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.panelMoronPicker);
            this.panel5.Controls.Add(this.btnAddMoron);
            this.panel5.Controls.Add(this.label2);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.Location = new System.Drawing.Point(0, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(702, 27);
            this.panel5.TabIndex = 4;
            // 
            // panelMoronPicker
            // 
            this.panelMoronPicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMoronPicker.Location = new System.Drawing.Point(32, 0);
            this.panelMoronPicker.Name = "panelMoronPicker";
            this.panelMoronPicker.Size = new System.Drawing.Size(595, 27);
            this.panelMoronPicker.TabIndex = 0;
            // 
            // btnAddMoron
            // 
            this.btnAddMoron.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnAddMoron.Location = new System.Drawing.Point(627, 0);
            this.btnAddMoron.Name = "btnAddMoron";
            this.btnAddMoron.Size = new System.Drawing.Size(75, 27);
            this.btnAddMoron.TabIndex = 1;
            this.btnAddMoron.Text = "A&dd";
            this.btnAddMoron.UseVisualStyleBackColor = true;
            this.btnAddMoron.Click += new System.EventHandler(this.btnAddMoron_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Left;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Idiots";
            // 
            // chkFilterIdiots
            // 
            this.chkFilterIdiots.AutoSize = true;
            this.chkFilterIdiots.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.chkFilterIdiots.Location = new System.Drawing.Point(0, 376);
            this.chkFilterIdiots.Name = "chkFilterIdiots";
            this.chkFilterIdiots.Size = new System.Drawing.Size(702, 17);
            this.chkFilterIdiots.TabIndex = 2;
            this.chkFilterIdiots.Text = "Filter idiots";
            this.chkFilterIdiots.UseVisualStyleBackColor = true;
            this.chkFilterIdiots.CheckedChanged += new System.EventHandler(this.anyOption_CheckedChanged);
            // 
            // PageServerFriendsidiots
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerFriendsIdiots);
            this.Controls.Add(this.chkFilterIdiots);
            this.Name = "PageServerFriendsidiots";
            this.Size = new System.Drawing.Size(702, 393);
            this.splitContainerFriendsIdiots.Panel1.ResumeLayout(false);
            this.splitContainerFriendsIdiots.Panel2.ResumeLayout(false);
            this.splitContainerFriendsIdiots.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainerFriendsIdiots;
        private System.Windows.Forms.ListBox lstFriends;
        private System.Windows.Forms.Button btnRemoveFriend;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panelFriendPicker;
        private System.Windows.Forms.Button btnAddFriend;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lstMorons;
        private System.Windows.Forms.Button btnRemoveMoron;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panelMoronPicker;
        private System.Windows.Forms.Button btnAddMoron;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chkFilterIdiots;

    }
}
