namespace SharpKom.GUI
{
    partial class FriendsViewer
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FriendsViewer));
            this.lstFriends = new System.Windows.Forms.ListView();
            this.colFriend = new System.Windows.Forms.ColumnHeader();
            this.colIdleTime = new System.Windows.Forms.ColumnHeader();
            this.colWhatAmIDoing = new System.Windows.Forms.ColumnHeader();
            this.imgOnlineStatusList = new System.Windows.Forms.ImageList(this.components);
            this.tmrUpdateIdle = new System.Windows.Forms.Timer(this.components);
            this.lblGetSomeFriends = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lstFriends
            // 
            this.lstFriends.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colFriend,
            this.colIdleTime,
            this.colWhatAmIDoing});
            this.lstFriends.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstFriends.FullRowSelect = true;
            this.lstFriends.Location = new System.Drawing.Point(0, 0);
            this.lstFriends.Name = "lstFriends";
            this.lstFriends.Size = new System.Drawing.Size(284, 262);
            this.lstFriends.SmallImageList = this.imgOnlineStatusList;
            this.lstFriends.TabIndex = 0;
            this.lstFriends.UseCompatibleStateImageBehavior = false;
            this.lstFriends.View = System.Windows.Forms.View.Details;
            this.lstFriends.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstFriends_MouseDoubleClick);
            this.lstFriends.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lstFriends_MouseClick);
            this.lstFriends.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstFriends_ColumnClick);
            // 
            // colFriend
            // 
            this.colFriend.Text = "Friend";
            this.colFriend.Width = 150;
            // 
            // colIdleTime
            // 
            this.colIdleTime.Text = "Idle";
            this.colIdleTime.Width = 40;
            // 
            // colWhatAmIDoing
            // 
            this.colWhatAmIDoing.Text = "What's up?";
            this.colWhatAmIDoing.Width = 100;
            // 
            // imgOnlineStatusList
            // 
            this.imgOnlineStatusList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgOnlineStatusList.ImageStream")));
            this.imgOnlineStatusList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgOnlineStatusList.Images.SetKeyName(0, "offline.png");
            this.imgOnlineStatusList.Images.SetKeyName(1, "online_16.png");
            this.imgOnlineStatusList.Images.SetKeyName(2, "questionmark.png");
            this.imgOnlineStatusList.Images.SetKeyName(3, "idle.png");
            this.imgOnlineStatusList.Images.SetKeyName(4, "noteOffline.png");
            this.imgOnlineStatusList.Images.SetKeyName(5, "noteOnline.png");
            // 
            // tmrUpdateIdle
            // 
            this.tmrUpdateIdle.Enabled = true;
            this.tmrUpdateIdle.Interval = 60000;
            this.tmrUpdateIdle.Tick += new System.EventHandler(this.tmrUpdateIdle_Tick);
            // 
            // lblGetSomeFriends
            // 
            this.lblGetSomeFriends.Location = new System.Drawing.Point(0, 0);
            this.lblGetSomeFriends.Name = "lblGetSomeFriends";
            this.lblGetSomeFriends.Size = new System.Drawing.Size(95, 13);
            this.lblGetSomeFriends.TabIndex = 1;
            this.lblGetSomeFriends.Text = "lblGetSomeFriends";
            this.lblGetSomeFriends.Visible = false;
            // 
            // FriendsViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.lblGetSomeFriends);
            this.Controls.Add(this.lstFriends);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HideOnClose = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FriendsViewer";
            this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockTop;
            this.Text = "Friends";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView lstFriends;
        private System.Windows.Forms.ColumnHeader colFriend;
        private System.Windows.Forms.ColumnHeader colIdleTime;
        private System.Windows.Forms.ImageList imgOnlineStatusList;
        private System.Windows.Forms.ColumnHeader colWhatAmIDoing;
        private System.Windows.Forms.Timer tmrUpdateIdle;
        private System.Windows.Forms.Label lblGetSomeFriends;
    }
}
