using System.Windows.Forms;

namespace SharpKom.GUI
{
    /// <summary>The text info panel beside the text view: one text's recipients, links, aux items, mark and thread.</summary>
    public partial class ServerView
    {
        private TextInfoControl textInfo;
        private Splitter textInfoSplitter;
        private uint textInfoTextNo;

        /// <summary>Shows the panel for the text (it stays on that text while others are read), or hides it if it shows that text.</summary>
        public void ToggleTextInfo(uint textNo)
        {
            if (textInfo != null && textInfoTextNo == textNo)
                HideTextInfo();
            else
                ShowTextInfo(textNo);
        }

        public void ShowTextInfo(uint textNo)
        {
            OpenTextInfo();
            textInfoTextNo = textNo;
            textInfo.ShowText(textNo);
        }

        /// <summary>Opens the panel for the text on its mark, marking it with the default mark type if it is not marked.</summary>
        public void SetTextMark(uint textNo)
        {
            OpenTextInfo();
            textInfo.RequestSetTextMark();
            ShowTextInfo(textNo);
        }

        private void OpenTextInfo()
        {
            if (textInfo == null)
            {
                textInfo = new TextInfoControl(server) { Dock = DockStyle.Right };
                textInfo.SetServerView(this);
                textInfoSplitter = new Splitter { Dock = DockStyle.Right };
                splitter.Panel2.Controls.Add(textInfoSplitter);
                splitter.Panel2.Controls.Add(textInfo);
                ((Control)display).BringToFront();
                FormClosed += ServerView_FormClosedTextInfo;
            }
        }

        public void HideTextInfo()
        {
            if (textInfo == null)
                return;
            FormClosed -= ServerView_FormClosedTextInfo;
            textInfo.RemoveEvents();
            splitter.Panel2.Controls.Remove(textInfo);
            splitter.Panel2.Controls.Remove(textInfoSplitter);
            textInfo.Dispose();
            textInfoSplitter.Dispose();
            textInfo = null;
        }

        private void ServerView_FormClosedTextInfo(object sender, FormClosedEventArgs e)
        {
            HideTextInfo();
        }
    }
}
