namespace SharpKom.GUI
{
    partial class VersionCheckForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.versionCheckControl1 = new SharpKom.GUI.VersionCheckControl();
            this.SuspendLayout();
            // 
            // versionCheckControl1
            // 
            this.versionCheckControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.versionCheckControl1.Location = new System.Drawing.Point(0, 0);
            this.versionCheckControl1.Name = "versionCheckControl1";
            this.versionCheckControl1.Size = new System.Drawing.Size(535, 177);
            this.versionCheckControl1.TabIndex = 0;
            // 
            // VersionCheckForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(535, 177);
            this.Controls.Add(this.versionCheckControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "VersionCheckForm";
            this.Text = "VersionCheckForm";
            this.ResumeLayout(false);

        }

        #endregion

        private VersionCheckControl versionCheckControl1;

    }
}
