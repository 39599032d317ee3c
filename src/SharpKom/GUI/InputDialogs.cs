/*
 * Lays out a prompt, one input control, OK and Cancel in a fixed tool window. Each subclass builds
 * its input control and passes it through a private constructor, so the base places it while the
 * subclass keeps a typed reference to read on OK. OK calls Accept and then closes; Cancel only
 * closes, so the callback runs only on OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SharpKom.GUI
{
    /// <summary>A small modeless dialog: a prompt, one input field, OK and Cancel.</summary>
    public abstract class InputDialog : BaseToolStyleDialog
    {
        private readonly Label lblPrompt = new Label();
        private readonly Button btnOk = new Button();
        private readonly Button btnCancel = new Button();

        protected InputDialog(string title, string prompt, Control input)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            lblPrompt.Text = prompt;
            lblPrompt.SetBounds(12, 12, 300, 30);
            input.SetBounds(12, 46, 300, 22);
            btnOk.Text = "&Ok";
            btnOk.SetBounds(156, 78, 75, 24);
            // Accept runs before Close, so the callback reads the input while the form is still
            // open. AcceptButton and CancelButton below let Enter and Escape press these buttons.
            btnOk.Click += delegate { Accept(); Close(); };
            btnCancel.Text = LanguageManager.GetString("btnCancel");
            btnCancel.SetBounds(237, 78, 75, 24);
            btnCancel.Click += delegate { Close(); };
            Controls.AddRange(new Control[] { lblPrompt, input, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ResizeDialogToFitControls();
        }

        /// <summary>Hands the input on; called when OK is pressed.</summary>
        protected abstract void Accept();
    }

    /// <summary>Asks for a string and hands it to the callback on OK.</summary>
    public class StringInput : InputDialog
    {
        private readonly TextBox txtInput;
        private readonly Action<string> onAccept;

        public StringInput(string title, string prompt, string initialText, Action<string> onAccept)
            : this(title, prompt, new TextBox { Text = initialText }, onAccept)
        {
        }

        private StringInput(string title, string prompt, TextBox input, Action<string> onAccept)
            : base(title, prompt, input)
        {
            txtInput = input;
            this.onAccept = onAccept;
        }

        protected override void Accept()
        {
            onAccept(txtInput.Text);
        }
    }

    /// <summary>Asks for a whole number from 0 to a maximum and hands it to the callback on OK.</summary>
    public class NumericInput : InputDialog
    {
        private readonly NumericUpDown numInput;
        private readonly Action<decimal> onAccept;

        /// <summary>
        /// Maximum is set before Value in the initializer because NumericUpDown rejects a Value
        /// above Maximum. Math.Min clamps the start, so an initial 50 with maximum 20 shows 20.
        /// </summary>
        public NumericInput(string title, string prompt, uint initialValue, uint maximum, Action<decimal> onAccept)
            : this(title, prompt, new NumericUpDown { Maximum = maximum, Value = Math.Min(initialValue, maximum) }, onAccept)
        {
        }

        private NumericInput(string title, string prompt, NumericUpDown input, Action<decimal> onAccept)
            : base(title, prompt, input)
        {
            numInput = input;
            this.onAccept = onAccept;
            // When the dialog first appears, this puts the caret after the number with nothing
            // selected.
            Shown += delegate { numInput.Select(numInput.Text.Length, 0); };
        }

        protected override void Accept()
        {
            onAccept(numInput.Value);
        }
    }
}
