using System.Windows.Forms;
using SharpKom.Server;
namespace SharpKom.GUI
{
    partial class PageMain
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
            this.startAsGroupBox = new System.Windows.Forms.GroupBox();
            this.startAsNone = new System.Windows.Forms.RadioButton();
            this.startAsMaximized = new System.Windows.Forms.RadioButton();
            this.startAsMinimized = new System.Windows.Forms.RadioButton();
            this.startAsFullscreen = new System.Windows.Forms.RadioButton();
            this.chkMinimizeToTray = new System.Windows.Forms.CheckBox();
            this.chkSaveInstantMessageHistory = new System.Windows.Forms.CheckBox();
            this.languageLabel = new System.Windows.Forms.Label();
            this.languageComboBox = new System.Windows.Forms.ComboBox();
            this.layoutGroupBox = new System.Windows.Forms.GroupBox();
            this.btnResetLayout = new System.Windows.Forms.Button();
            this.optDontSaveLayout = new System.Windows.Forms.RadioButton();
            this.optSaveLayout = new System.Windows.Forms.RadioButton();
            this.btnConfigureSounds = new System.Windows.Forms.Button();
            this.chkShowGravatars = new System.Windows.Forms.CheckBox();
            this.chkShowDiffmarkersByDefault = new System.Windows.Forms.CheckBox();
            this.startAsGroupBox.SuspendLayout();
            this.layoutGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // startAsGroupBox
            // 
            this.startAsGroupBox.Controls.Add(this.startAsNone);
            this.startAsGroupBox.Controls.Add(this.startAsMaximized);
            this.startAsGroupBox.Controls.Add(this.startAsMinimized);
            this.startAsGroupBox.Controls.Add(this.startAsFullscreen);
            this.startAsGroupBox.Location = new System.Drawing.Point(3, 6);
            this.startAsGroupBox.Name = "startAsGroupBox";
            this.startAsGroupBox.Size = new System.Drawing.Size(210, 109);
            this.startAsGroupBox.TabIndex = 0;
            this.startAsGroupBox.TabStop = false;
            this.startAsGroupBox.Text = "Start as";
            // 
            // startAsNone
            // 
            this.startAsNone.AutoSize = true;
            this.startAsNone.Location = new System.Drawing.Point(12, 58);
            this.startAsNone.Name = "startAsNone";
            this.startAsNone.Size = new System.Drawing.Size(68, 17);
            this.startAsNone.TabIndex = 1;
            this.startAsNone.Text = "&Standard";
            this.startAsNone.UseVisualStyleBackColor = true;
            // 
            // startAsMaximized
            // 
            this.startAsMaximized.AutoSize = true;
            this.startAsMaximized.Location = new System.Drawing.Point(12, 35);
            this.startAsMaximized.Name = "startAsMaximized";
            this.startAsMaximized.Size = new System.Drawing.Size(74, 17);
            this.startAsMaximized.TabIndex = 2;
            this.startAsMaximized.Text = "M&aximized";
            this.startAsMaximized.UseVisualStyleBackColor = true;
            // 
            // startAsMinimized
            // 
            this.startAsMinimized.AutoSize = true;
            this.startAsMinimized.Location = new System.Drawing.Point(12, 12);
            this.startAsMinimized.Name = "startAsMinimized";
            this.startAsMinimized.Size = new System.Drawing.Size(71, 17);
            this.startAsMinimized.TabIndex = 3;
            this.startAsMinimized.Text = "M&inimized";
            this.startAsMinimized.UseVisualStyleBackColor = true;
            // 
            // startAsFullscreen
            // 
            this.startAsFullscreen.AutoSize = true;
            this.startAsFullscreen.Enabled = false;
            this.startAsFullscreen.Location = new System.Drawing.Point(12, 81);
            this.startAsFullscreen.Name = "startAsFullscreen";
            this.startAsFullscreen.Size = new System.Drawing.Size(73, 17);
            this.startAsFullscreen.TabIndex = 4;
            this.startAsFullscreen.Text = "F&ullscreen";
            this.startAsFullscreen.UseVisualStyleBackColor = true;
            // 
            // chkMinimizeToTray
            // 
            this.chkMinimizeToTray.AutoSize = true;
            this.chkMinimizeToTray.Location = new System.Drawing.Point(3, 121);
            this.chkMinimizeToTray.Name = "chkMinimizeToTray";
            this.chkMinimizeToTray.Size = new System.Drawing.Size(98, 17);
            this.chkMinimizeToTray.TabIndex = 2;
            this.chkMinimizeToTray.Text = "&Minimize to tray";
            this.chkMinimizeToTray.UseVisualStyleBackColor = true;
            // 
            // chkSaveInstantMessageHistory
            // 
            this.chkSaveInstantMessageHistory.AutoSize = true;
            this.chkSaveInstantMessageHistory.Location = new System.Drawing.Point(3, 144);
            this.chkSaveInstantMessageHistory.Name = "chkSaveInstantMessageHistory";
            this.chkSaveInstantMessageHistory.Size = new System.Drawing.Size(163, 17);
            this.chkSaveInstantMessageHistory.TabIndex = 3;
            this.chkSaveInstantMessageHistory.Text = "Save instant message &history";
            this.chkSaveInstantMessageHistory.UseVisualStyleBackColor = true;
            // 
            // languageLabel
            // 
            this.languageLabel.Location = new System.Drawing.Point(3, 210);
            this.languageLabel.Name = "languageLabel";
            this.languageLabel.Size = new System.Drawing.Size(80, 23);
            this.languageLabel.TabIndex = 6;
            this.languageLabel.Text = "&Language:";
            // 
            // languageComboBox
            // 
            this.languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.languageComboBox.FormattingEnabled = true;
            this.languageComboBox.Location = new System.Drawing.Point(91, 210);
            this.languageComboBox.Name = "languageComboBox";
            this.languageComboBox.Size = new System.Drawing.Size(110, 21);
            this.languageComboBox.TabIndex = 7;
            // 
            // layoutGroupBox
            // 
            this.layoutGroupBox.Controls.Add(this.btnResetLayout);
            this.layoutGroupBox.Controls.Add(this.optDontSaveLayout);
            this.layoutGroupBox.Controls.Add(this.optSaveLayout);
            this.layoutGroupBox.Location = new System.Drawing.Point(219, 6);
            this.layoutGroupBox.Name = "layoutGroupBox";
            this.layoutGroupBox.Size = new System.Drawing.Size(247, 109);
            this.layoutGroupBox.TabIndex = 1;
            this.layoutGroupBox.TabStop = false;
            this.layoutGroupBox.Text = "&Layout";
            // 
            // btnResetLayout
            // 
            this.btnResetLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnResetLayout.Location = new System.Drawing.Point(166, 12);
            this.btnResetLayout.Name = "btnResetLayout";
            this.btnResetLayout.Size = new System.Drawing.Size(75, 23);
            this.btnResetLayout.TabIndex = 3;
            this.btnResetLayout.Text = "&Reset layout";
            this.btnResetLayout.UseVisualStyleBackColor = true;
            this.btnResetLayout.Click += new System.EventHandler(this.btnResetLayout_Click);
            // 
            // optDontSaveLayout
            // 
            this.optDontSaveLayout.AutoSize = true;
            this.optDontSaveLayout.Location = new System.Drawing.Point(6, 35);
            this.optDontSaveLayout.Name = "optDontSaveLayout";
            this.optDontSaveLayout.Size = new System.Drawing.Size(141, 17);
            this.optDontSaveLayout.TabIndex = 1;
            this.optDontSaveLayout.TabStop = true;
            this.optDontSaveLayout.Text = "D&on\'t save layout on exit";
            this.optDontSaveLayout.UseVisualStyleBackColor = true;
            // 
            // optSaveLayout
            // 
            this.optSaveLayout.AutoSize = true;
            this.optSaveLayout.Location = new System.Drawing.Point(6, 12);
            this.optSaveLayout.Name = "optSaveLayout";
            this.optSaveLayout.Size = new System.Drawing.Size(115, 17);
            this.optSaveLayout.TabIndex = 0;
            this.optSaveLayout.TabStop = true;
            this.optSaveLayout.Text = "Sa&ve layout on exit";
            this.optSaveLayout.UseVisualStyleBackColor = true;
            // 
            // btnConfigureSounds
            // 
            this.btnConfigureSounds.Image = global::SharpKom.Properties.Resources.speaker;
            this.btnConfigureSounds.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnConfigureSounds.Location = new System.Drawing.Point(3, 236);
            this.btnConfigureSounds.Name = "btnConfigureSounds";
            this.btnConfigureSounds.Size = new System.Drawing.Size(198, 41);
            this.btnConfigureSounds.TabIndex = 8;
            this.btnConfigureSounds.Text = "Con&figure sounds";
            this.btnConfigureSounds.UseVisualStyleBackColor = true;
            this.btnConfigureSounds.Click += new System.EventHandler(this.btnConfigureSounds_Click);
            // 
            // chkShowGravatars
            // 
            this.chkShowGravatars.AutoSize = true;
            this.chkShowGravatars.Location = new System.Drawing.Point(3, 167);
            this.chkShowGravatars.Name = "chkShowGravatars";
            this.chkShowGravatars.Size = new System.Drawing.Size(412, 17);
            this.chkShowGravatars.TabIndex = 4;
            this.chkShowGravatars.Text = "Show from images &gravatar.com based on email addresses in author presentations";
            this.chkShowGravatars.UseVisualStyleBackColor = true;
            // 
            // chkShowDiffmarkersByDefault
            // 
            this.chkShowDiffmarkersByDefault.AutoSize = true;
            this.chkShowDiffmarkersByDefault.Location = new System.Drawing.Point(3, 190);
            this.chkShowDiffmarkersByDefault.Name = "chkShowDiffmarkersByDefault";
            this.chkShowDiffmarkersByDefault.Size = new System.Drawing.Size(159, 17);
            this.chkShowDiffmarkersByDefault.TabIndex = 5;
            this.chkShowDiffmarkersByDefault.Text = "Show &diff markers by default";
            this.chkShowDiffmarkersByDefault.UseVisualStyleBackColor = true;
            // 
            // PageMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkShowGravatars);
            this.Controls.Add(this.chkShowDiffmarkersByDefault);
            this.Controls.Add(this.btnConfigureSounds);
            this.Controls.Add(this.layoutGroupBox);
            this.Controls.Add(this.languageComboBox);
            this.Controls.Add(this.languageLabel);
            this.Controls.Add(this.startAsGroupBox);
            this.Controls.Add(this.chkMinimizeToTray);
            this.Controls.Add(this.chkSaveInstantMessageHistory);
            this.Name = "PageMain";
            this.Size = new System.Drawing.Size(711, 463);
            this.startAsGroupBox.ResumeLayout(false);
            this.startAsGroupBox.PerformLayout();
            this.layoutGroupBox.ResumeLayout(false);
            this.layoutGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.ComboBox languageComboBox;
        private System.Windows.Forms.Label languageLabel;
        private System.Windows.Forms.GroupBox startAsGroupBox;
        private System.Windows.Forms.RadioButton startAsFullscreen;
        private System.Windows.Forms.RadioButton startAsMinimized;
        private System.Windows.Forms.RadioButton startAsMaximized;
        private System.Windows.Forms.RadioButton startAsNone;
        private System.Windows.Forms.CheckBox chkMinimizeToTray;
        private System.Windows.Forms.CheckBox chkSaveInstantMessageHistory;
        private GroupBox layoutGroupBox;
        private Button btnResetLayout;
        private RadioButton optDontSaveLayout;
        private RadioButton optSaveLayout;
        private Button btnConfigureSounds;
        private CheckBox chkShowGravatars;
        private CheckBox chkShowDiffmarkersByDefault;



    }

}
