using System;
using System.Windows.Forms;

namespace SharpKom.GUI
{
    /// <summary>
    /// The texts being written on one server: a tab for each NewTextControl, named by its NewTitle,
    /// after the first tab with the NewTextOptions they share. A NewTextControl that closes the last
    /// text tab hides this control.
    /// </summary>
    public class NewTextControls : UserControl, ILanguageControl
    {
        private readonly ServerView serverView;
        private readonly TabControl tabControl = new TabPagesControl();
        private readonly TabPage optionsPage = new TabPage();

        public NewTextControls(ServerView serverView)
        {
            this.serverView = serverView;
            BackColor = Options.Colors.CommonBackColor;
            optionsPage.Controls.Add(new NewTextOptions { Dock = DockStyle.Fill });
            tabControl.TabPages.Add(optionsPage);
            tabControl.Dock = DockStyle.Fill;
            Controls.Add(tabControl);
            InitializeStrings();
        }

        /// <summary>A new tab with an empty NewTextControl, shown and selected; the caller starts the text on it.</summary>
        internal NewTextControl AddNewTextControl()
        {
            var page = new TabPage(LanguageManager.GetString("NewText_Title"));
            var control = new NewTextControl(serverView) { Dock = DockStyle.Fill };
            control.NewTitle += (sender, e) => page.Text = e.Item;
            page.Controls.Add(control);
            tabControl.TabPages.Add(page);
            Show();
            tabControl.SelectedTab = page;
            return control;
        }

        public void InitializeStrings()
        {
            optionsPage.Text = LanguageManager.GetString("NewTextOptions_Title");
        }

        /// <summary>
        /// Mono moves the focus out of a removed tab page (NewTextControl.CloseControl) to the tab control
        /// before it mends SelectedIndex, and its OnEnter then reads a page past the end.
        /// </summary>
        private class TabPagesControl : TabControl
        {
            protected override void OnEnter(EventArgs e)
            {
                if (SelectedIndex < TabCount)
                    base.OnEnter(e);
            }
        }
    }
}
