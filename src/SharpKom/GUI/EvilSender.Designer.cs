namespace SharpKom.GUI
{
    partial class EvilSender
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
            this.btnSend = new System.Windows.Forms.Button();
            this.confPickerPanel = new System.Windows.Forms.Panel();
            this.numCommentTo = new System.Windows.Forms.NumericUpDown();
            this.numMaxChildren = new System.Windows.Forms.NumericUpDown();
            this.chkOneRoot = new System.Windows.Forms.CheckBox();
            this.chkOneChild = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numCommentTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxChildren)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSend
            // 
            this.btnSend.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnSend.Location = new System.Drawing.Point(0, 97);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(284, 23);
            this.btnSend.TabIndex = 7;
            this.btnSend.Text = "&Send";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // confPickerPanel
            // 
            this.confPickerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.confPickerPanel.Location = new System.Drawing.Point(0, 0);
            this.confPickerPanel.Name = "confPickerPanel";
            this.confPickerPanel.Size = new System.Drawing.Size(284, 20);
            this.confPickerPanel.TabIndex = 2;
            // 
            // numCommentTo
            // 
            this.numCommentTo.Dock = System.Windows.Forms.DockStyle.Top;
            this.numCommentTo.Location = new System.Drawing.Point(0, 40);
            this.numCommentTo.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this.numCommentTo.Name = "numCommentTo";
            this.numCommentTo.Size = new System.Drawing.Size(284, 20);
            this.numCommentTo.TabIndex = 3;
            this.numCommentTo.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // numMaxChildren
            // 
            this.numMaxChildren.Dock = System.Windows.Forms.DockStyle.Top;
            this.numMaxChildren.Location = new System.Drawing.Point(0, 20);
            this.numMaxChildren.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numMaxChildren.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numMaxChildren.Name = "numMaxChildren";
            this.numMaxChildren.Size = new System.Drawing.Size(284, 20);
            this.numMaxChildren.TabIndex = 3;
            this.numMaxChildren.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // chkOneRoot
            // 
            this.chkOneRoot.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkOneRoot.Location = new System.Drawing.Point(0, 60);
            this.chkOneRoot.Name = "chkOneRoot";
            this.chkOneRoot.Size = new System.Drawing.Size(284, 20);
            this.chkOneRoot.TabIndex = 3;
            this.chkOneRoot.Text = "oneRoot";
            // 
            // chkOneChild
            // 
            this.chkOneChild.AutoSize = true;
            this.chkOneChild.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkOneChild.Location = new System.Drawing.Point(0, 80);
            this.chkOneChild.Name = "chkOneChild";
            this.chkOneChild.Size = new System.Drawing.Size(284, 17);
            this.chkOneChild.TabIndex = 8;
            this.chkOneChild.Text = "oneChild";
            this.chkOneChild.UseVisualStyleBackColor = true;
            // 
            // EvilSender
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.chkOneChild);
            this.Controls.Add(this.chkOneRoot);
            this.Controls.Add(this.numCommentTo);
            this.Controls.Add(this.numMaxChildren);
            this.Controls.Add(this.confPickerPanel);
            this.Name = "EvilSender";
            this.Text = "EvilSender";
            ((System.ComponentModel.ISupportInitialize)(this.numCommentTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxChildren)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel confPickerPanel;
        private System.Windows.Forms.NumericUpDown numCommentTo;
        private System.Windows.Forms.NumericUpDown numMaxChildren;
        private System.Windows.Forms.CheckBox chkOneRoot;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.CheckBox chkOneChild;
    }
}
