using System;
using System.Reflection;
using System.Windows.Forms;

namespace SharpKom.GUI
{
	/// <summary>
	/// Summary description for AboutBox.
	/// </summary>
	public class AboutBox : BaseClosingForm, ILanguageControl
	{
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private TextBox TitelTextBox;
		private TextBox copyRightTextBox;
		private TextBox textBox2;
		private Button Ok;
		private Button btnDockPanelLicense;
	
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutBox));
			this.TitelTextBox = new System.Windows.Forms.TextBox();
			this.copyRightTextBox = new System.Windows.Forms.TextBox();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.Ok = new System.Windows.Forms.Button();
			this.btnDockPanelLicense = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// TitelTextBox
			// 
			this.TitelTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.TitelTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TitelTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.TitelTextBox.Location = new System.Drawing.Point(0, 0);
			this.TitelTextBox.Multiline = true;
			this.TitelTextBox.Name = "TitelTextBox";
			this.TitelTextBox.ReadOnly = true;
			this.TitelTextBox.Size = new System.Drawing.Size(540, 20);
			this.TitelTextBox.TabIndex = 1;
			this.TitelTextBox.TabStop = false;
			this.TitelTextBox.Text = "#Kom <This text is replaced by code>";
			this.TitelTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// copyRightTextBox
			// 
			this.copyRightTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.copyRightTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.copyRightTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.copyRightTextBox.Location = new System.Drawing.Point(0, 26);
			this.copyRightTextBox.Multiline = true;
			this.copyRightTextBox.Name = "copyRightTextBox";
			this.copyRightTextBox.ReadOnly = true;
			this.copyRightTextBox.Size = new System.Drawing.Size(540, 20);
			this.copyRightTextBox.TabIndex = 2;
			this.copyRightTextBox.TabStop = false;
			this.copyRightTextBox.Text = "Copyright © 2007-2009 <This text is replaced by code>";
			this.copyRightTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// textBox2
			// 
			this.textBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textBox2.Location = new System.Drawing.Point(12, 52);
			this.textBox2.Multiline = true;
			this.textBox2.Name = "textBox2";
			this.textBox2.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBox2.Size = new System.Drawing.Size(515, 298);
			this.textBox2.TabIndex = 3;
			this.textBox2.TabStop = false;
			this.textBox2.Text = resources.GetString("textBox2.Text");
			this.textBox2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// Ok
			// 
			this.Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Ok.Location = new System.Drawing.Point(452, 356);
			this.Ok.Name = "Ok";
			this.Ok.Size = new System.Drawing.Size(75, 23);
			this.Ok.TabIndex = 0;
			this.Ok.Text = "Ok";
			this.Ok.UseVisualStyleBackColor = true;
			this.Ok.Click += new System.EventHandler(this.Ok_Click);
			// 
			// btnDockPanelLicense
			// 
			this.btnDockPanelLicense.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDockPanelLicense.Location = new System.Drawing.Point(12, 356);
			this.btnDockPanelLicense.Name = "btnDockPanelLicense";
			this.btnDockPanelLicense.Size = new System.Drawing.Size(151, 23);
			this.btnDockPanelLicense.TabIndex = 4;
			this.btnDockPanelLicense.Text = "DockPanel Suite license...";
			this.btnDockPanelLicense.UseVisualStyleBackColor = true;
			this.btnDockPanelLicense.Click += new System.EventHandler(this.btnDockPanelLicense_Click);
			// 
			// AboutBox
			// 
			this.AcceptButton = this.Ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(539, 389);
			this.Controls.Add(this.btnDockPanelLicense);
			this.Controls.Add(this.Ok);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.copyRightTextBox);
			this.Controls.Add(this.TitelTextBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "AboutBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About #Kom";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public AboutBox()
		{
			InitializeComponent();
			// InitializeStrings overwrites the designer's window title with the localized one, so
			// it must run after InitializeComponent.
			InitializeStrings();
			TitelTextBox.Text = "#Kom Alpha (" + Application.ProductVersion + ")";
			TitelTextBox.BackColor = this.BackColor;

			// Expects the assembly to carry an AssemblyCopyrightAttribute and reads the first one
			// found.
			copyRightTextBox.Text = "Copyright © " + (Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0] as AssemblyCopyrightAttribute).Copyright;
			copyRightTextBox.BackColor = this.BackColor;
		}

		private void Ok_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void btnDockPanelLicense_Click(object sender, EventArgs e)
		{
			AboutDockPanels dockPanelLicenseForm = new AboutDockPanels();
			// Show is modeless, so the about box stays usable while the license window is open.
			dockPanelLicenseForm.Show();
		}

		public void InitializeStrings()
		{
			this.Text = LanguageManager.GetString("AboutTitle");
		}
	}
}
