using System.Windows.Forms;
using SharpKom.Cache;

namespace SharpKom.GUI
{
    /// <summary>The text view of the server view: the classic view or the thread tree view, and the walk through the text tree.</summary>
    public partial class ServerView
    {
        private IMessageDisplayControl display;
        private ClassicMessageView classicView;
        private MessageTreeControlWrapper treeView;

        private void InitializeDisplay()
        {
            ShowTreeView(Options.ShowThreadTree);
            server.TextUpdated += Server_TextUpdated;
        }

        /// <summary>Whether the thread tree view shows the texts (else the classic view).</summary>
        public bool IsTreeViewShown
        {
            get { return display == treeView; }
        }

        /// <summary>Switches between the classic view and the tree view, and keeps the choice for the next server view.</summary>
        public void ToggleTreeView()
        {
            ShowTreeView(!IsTreeViewShown);
            Options.ShowThreadTree = IsTreeViewShown;
        }

        private void ShowTreeView(bool tree)
        {
            if (display != null && tree == IsTreeViewShown)
                return;
            if (tree && treeView == null)
                Join(treeView = new MessageTreeControlWrapper());
            else if (!tree && classicView == null)
                Join(classicView = new ClassicMessageView());
            var old = display;
            display = tree ? (IMessageDisplayControl)treeView : classicView;
            ((Control)display).Visible = true;
            if (old == null)
                return;
            ((Control)old).Visible = false;
            old.SetCurrentText(0, null);
            display.DisplayRot13 = old.DisplayRot13;
            display.DisplayDiff = old.DisplayDiff;
            display.SetCurrentText(CurrentTextNo, null);
            display.IsInNavigationMode = true;
        }

        private void Join<T>(T view) where T : Control, IMessageDisplayControl
        {
            view.NewSelectedText += (sender, e) => SetNewText(e.Item);
            view.RequestServerView += (sender, e) => e.Item = this;
            view.RequestWalk += (sender, e) => NavigateTextTree(e.Item);
            view.Dock = DockStyle.Fill;
            view.Visible = false;
            splitter.Panel2.Controls.Add(view);
            view.BringToFront();
        }

        private void Server_TextUpdated(Text text)
        {
            display.TextCollection_TextUpdated(text);
        }

        /// <summary>Shows the text found from the shown one in the text tree; when there is none, stays and says so in the status bar.</summary>
        public void NavigateTextTree(TextWalker.SearchMode mode)
        {
            uint from = CurrentTextNo;
            if (from == 0)
                return;
            TextWalker.Find(server, from, mode, found => RunOnUI(delegate
            {
                if (CurrentTextNo != from)
                    return;
                if (found != 0)
                    SetNewText(found);
                else
                    SetStatus(string.Format(LanguageManager.GetString("Status_Walk" + mode), from));
            }));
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
