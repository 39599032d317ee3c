using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace SharpKom.GUI
{
    /// <summary>A tool window of one server view, docked in the main window; it closes with its server view.</summary>
    public class SharpKOMDockContent : DockContent
    {
        protected readonly ServerView serverView;

        protected SharpKOMDockContent(ServerView serverView)
        {
            this.serverView = serverView;
            if (serverView != null)
                serverView.FormClosed += ServerView_FormClosed;
        }

        private void ServerView_FormClosed(object sender, FormClosedEventArgs e)
        {
            HideOnClose = false;
            Close();
        }

        /// <summary>Not part of the saved layout: it needs its server view.</summary>
        protected override string GetPersistString()
        {
            return null;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (serverView != null)
                serverView.FormClosed -= ServerView_FormClosed;
            base.OnFormClosed(e);
        }
    }
}
