// Stand-in for the FirefoxDialog library: an options dialog with a list of pages on the left,
// the chosen page on the right and OK / Cancel / Apply below.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FirefoxDialog
{
    public class PropertyPage : UserControl
    {
        public virtual void OnInit() { }
        public virtual void OnSetActive() { }
        public virtual void OnApply() { }
    }

    public class PageDialog : Form
    {
        private readonly ListBox pageList = new ListBox();
        private readonly Panel pagePanel = new Panel();
        private readonly List<PropertyPage> pages = new List<PropertyPage>();

        public event EventHandler Applied;

        public PageDialog()
        {
            Text = "Options";
            ClientSize = new Size(860, 520);
            StartPosition = FormStartPosition.CenterParent;
            pageList.IntegralHeight = false;
            pageList.SetBounds(8, 8, 150, 466);
            pageList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            pageList.SelectedIndexChanged += delegate { ShowPage(pageList.SelectedIndex); };
            pagePanel.SetBounds(166, 8, 686, 466);
            pagePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pagePanel.AutoScroll = true;
            Controls.Add(pageList);
            Controls.Add(pagePanel);

            Button ok = AddButton("OK", 610, delegate { Apply(); DialogResult = DialogResult.OK; Close(); });
            Button cancel = AddButton("Cancel", 692, delegate { DialogResult = DialogResult.Cancel; Close(); });
            AddButton("Apply", 774, delegate { Apply(); });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private Button AddButton(string text, int x, EventHandler click)
        {
            var button = new Button { Text = text };
            button.SetBounds(x, 484, 78, 26);
            button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        public IList<PropertyPage> Pages
        {
            get { return pages.AsReadOnly(); }
        }

        /// <summary>Adds a page under the given name and lets it read its settings.</summary>
        public void AddPage(string name, PropertyPage page)
        {
            pages.Add(page);
            pageList.Items.Add(name);
            page.Dock = DockStyle.Fill;
            page.Visible = false;
            pagePanel.Controls.Add(page);
            page.OnInit();
            if (pages.Count == 1)
                pageList.SelectedIndex = 0;
        }

        public void ShowPage(int index)
        {
            if (index < 0 || index >= pages.Count)
                return;
            for (int i = 0; i < pages.Count; i++)
                pages[i].Visible = i == index;
            if (pageList.SelectedIndex != index)
                pageList.SelectedIndex = index;
            pages[index].OnSetActive();
        }

        /// <summary>Lets every page store its settings.</summary>
        public void Apply()
        {
            foreach (PropertyPage page in pages)
                page.OnApply();
            if (Applied != null)
                Applied(this, EventArgs.Empty);
        }
    }
}
