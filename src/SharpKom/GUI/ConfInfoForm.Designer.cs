namespace SharpKom.GUI
{
    public partial class ConfInfoForm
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
            this.textInfoControl1 = new SharpKom.GUI.ConfInfoControl();
            this.SuspendLayout();
            // 
            // textInfoControl1
            // 
            this.textInfoControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textInfoControl1.Location = new System.Drawing.Point(0, 0);
            this.textInfoControl1.Name = "textInfoControl1";
            this.textInfoControl1.Size = new System.Drawing.Size(764, 544);
            this.textInfoControl1.TabIndex = 0;
            // 
            // ConfInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(764, 544);
            this.Controls.Add(this.textInfoControl1);
            this.Name = "ConfInfoForm";
            this.Text = "ConfInfoForm";
            this.Load += new System.EventHandler(this.ConfInfoForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConfInfoForm_FormClosed);
            this.ResumeLayout(false);

        }

        #endregion

        private ConfInfoControl textInfoControl1;
    }
}
