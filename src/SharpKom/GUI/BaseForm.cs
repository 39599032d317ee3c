/*
 * BaseForm gives a form the common background color and the application icon, and BaseClosingForm
 * also closes the form when Escape is released with no modifier keys.
 */
#region Using Directives

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SharpKom.Cache;
using SharpKom.Server.UserArea;
using SharpKom.Server;
using SharpKom.Requests;

#endregion

namespace SharpKom.GUI
{
	public class BaseForm : Form {
		private IContainer components;

		public BaseForm() {
			InitializeComponent();
			BackColor = Options.Colors.CommonBackColor;
		}

		#region Windows Forms Designer

		protected override void Dispose(bool disposing) {
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			SuspendLayout();
			AutoScaleDimensions = new SizeF(6, 13);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(284, 264);
			Icon = global::SharpKom.Properties.Resources.SharpKom;
			Name = "BaseForm";
			Text = "BaseForm";
			ResumeLayout(false);
		}
		#endregion
	}

	public class BaseClosingForm : BaseForm {
		public BaseClosingForm() {
			// Key preview lets the form see key events before the focused control does, so Escape
			// works from any child control.
			KeyPreview = true;
		}

		protected override void OnKeyUp(KeyEventArgs e) {
			base.OnKeyUp(e);
			if(!e.Handled && e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
				Close();
		}
	}
}
