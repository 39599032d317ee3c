using System.Windows.Forms;

namespace SharpKom.GUI
{
    /// <summary>Writing: the new texts (NewTextControls) below the text view, and the debug flood form.</summary>
    public partial class ServerView
    {
        private NewTextControls newTextControls;
        private Splitter newTextSplitter;

        /// <summary>A new tab with an empty NewTextControl; the tabs and their splitter are made the first time.</summary>
        private NewTextControl NewTextTab()
        {
            if (newTextControls == null)
            {
                newTextControls = new NewTextControls(this) { Dock = DockStyle.Bottom, Height = 380 };
                newTextSplitter = new Splitter { Dock = DockStyle.Bottom };
                newTextControls.VisibleChanged += delegate
                {
                    newTextSplitter.Visible = newTextControls.Visible;
                    if (!newTextControls.Visible)
                        EnterNavigationMode();
                };
                splitter.Panel2.Controls.Add(newTextSplitter);
                splitter.Panel2.Controls.Add(newTextControls);
                ((Control)display).BringToFront();
            }
            return newTextControls.AddNewTextControl();
        }

        /// <summary>The texts being written on this server, null before the first.</summary>
        internal NewTextControls NewTextControls
        {
            get { return newTextControls; }
        }

        /// <summary>A new text to the current conference (no recipient when in none).</summary>
        public void CreateNewText()
        {
            NewTextTab().CreateNewText();
        }

        public void CreateNewText(uint confNo)
        {
            NewTextTab().CreateNewText(confNo);
        }

        /// <summary>A letter: to me, with the recipient to type.</summary>
        public void CreateNewLetter()
        {
            NewTextTab().CreateNewLetter();
        }

        /// <summary>A letter to the person, and to me.</summary>
        public void CreateNewLetter(uint personNo)
        {
            NewTextTab().CreateNewLetter(personNo);
        }

        public void CreateComment(uint textNo)
        {
            NewTextTab().CreateComment(textNo);
        }

        public void CreatePrivateReply(uint textNo)
        {
            NewTextTab().CreatePrivateReply(textNo);
        }

        public void CreateFootnote(uint textNo)
        {
            NewTextTab().CreateFootnote(textNo);
        }

        /// <summary>Opens the debug form that floods a conference with a tree of texts.</summary>
        public void ShowEvilSender()
        {
            new EvilSender(server).Show(this);
        }
    }
}
