/*
 * Read-only, non-wrapping text window with a caption label above it. The constructor shows it at
 * once with its placeholder text, and SetMessage later replaces that text from any thread.
 */
using System;
using System.Windows.Forms;

namespace SharpKom.GUI
{
    public partial class GenericTextDisplay : BaseClosingForm
    {
        public GenericTextDisplay(string title, string description)
        {
            this.InitializeComponent();

            this.Text = title;
            this.lblDescription.Text = description;
            Show();
        }

        public void SetMessage(string message)
        {
            if (this.InvokeRequired)
            {
                // This queues the call to the UI thread without waiting, so the text may not be
                // set yet when this call returns.
                this.BeginInvoke(new Action<string>(SetMessage), message);
                return;
            }

            txtMessage.Text = message;
        }

        private void txtMessage_KeyUp(object sender, KeyEventArgs e)
        {
            // This is an exact match, so Ctrl+Shift+A does not select all.
            if (e.KeyCode == Keys.A && e.Modifiers == Keys.Control)
            {
                txtMessage.SelectionStart = 0;
                txtMessage.SelectionLength = txtMessage.Text.Length;
            }
        }
    }
}
