using System.Windows.Forms;

namespace SharpKom.GUI
{
    /// <summary>The text view of the server view.</summary>
    public partial class ServerView
    {
        private IMessageDisplayControl display;

        private void InitializeDisplay()
        {
            var classic = new ClassicMessageView();
            classic.NewSelectedText += (sender, e) => SetNewText(e.Item);
            classic.RequestServerView += (sender, e) => e.Item = this;
            classic.Dock = DockStyle.Fill;
            splitter.Panel2.Controls.Add(classic);
            display = classic;
            server.TextUpdated += display.TextCollection_TextUpdated;
            FormClosed += delegate { server.TextUpdated -= display.TextCollection_TextUpdated; };
        }

        /// <summary>Puts the keyboard focus where keys are commands (not in the text).</summary>
        internal void EnterNavigationMode()
        {
            display.IsInNavigationMode = true;
        }

        private void ShowTextInView(uint textNo)
        {
            display.SetCurrentText(textNo, null);
        }

        private bool TryScrollText()
        {
            return CurrentTextNo != 0 && display.TryScroll();
        }

        public void ToggleRot13(uint textNo)
        {
            if (textNo != CurrentTextNo)
                SetNewText(textNo);
            display.DisplayRot13 = !display.DisplayRot13;
        }

        public void ToggleVisualTextDiff(uint textNo)
        {
            if (textNo != CurrentTextNo)
                SetNewText(textNo);
            display.DisplayDiff = !display.DisplayDiff;
        }
    }
}
